/*
 * Offsets for the secondary quantity: 0 for time and 8 for distance.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Secondary contributing cardio exercise to the overall quantity.
  /// </summary>
  internal enum JALRORO_EXR_SECONDARY_QUANTITY
  {
    TRSUB_TIME = 0,
    TRSUB_DISTANCE = 8
  }
}
