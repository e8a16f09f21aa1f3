/*
 * Offsets added to a group base. TR_LEVEL shares 0 with TR_POWER, so the two cannot be told apart
 * as numbers.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Primary contributing cardio exercise to the overall quantity.
  /// </summary>
  internal enum JALRORO_EXR_PRIMARY_QUANTITY
  {
    TR_POWER = 0,
    TR_LEVEL = 0,
    TR_TORQUE = 1,
    TR_HR = 2,
    TR_TEST1 = 3,
  }
}
