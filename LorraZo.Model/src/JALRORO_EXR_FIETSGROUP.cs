/*
 * Base numbers for bike-group cardio exercises; EXERCISE_CARDIO adds quantity offsets to these
 * bases to form exercise IDs.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Base IDs of the bike group cardio exercises.
  /// </summary>
  internal enum JALRORO_EXR_FIETSGROUP
  {
    EX_CARDIO_BIKETEST_BASE = 256,
    EX_CARDIO_CROS_BASE = 272,
    EX_CARDIO_CRUI_BASE = 288,
    EX_CARDIO_BIKE_BASE = 336,
    EX_CARDIO_BIKETEST_TEST = 304,
  }
}
