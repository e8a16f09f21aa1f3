/*
 * Base numbers for step-group cardio exercises, combined with quantity offsets in EXERCISE_CARDIO.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Base IDs of the step group cardio exercises.
  /// E.g. stepper, stair climber.
  /// </summary>
  internal enum JALRORO_EXR_STAPGROUP
  {
    EX_CARDIO_STEP_BASE = 384,
    EX_CARDIO_STAI_BASE = 400
  }
}
