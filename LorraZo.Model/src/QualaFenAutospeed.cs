/*
 * Autospeed settings numbered 0 through 5, each name matching its value.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Autospeed for cardio 3-in-1 machine.
  /// </summary>
  public enum QualaFenAutospeed
  {
    ZERO = 0,
    ONE,
    TWO,
    THREE,
    FOUR,
    FIVE,
  }
}
