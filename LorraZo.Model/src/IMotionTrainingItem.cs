/*
 * Motion-specific training settings: the maximum speed and the autospeed, both held as plain ints.
 */
using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Interface for Motion cardio machine.
  /// </summary>
  public interface IMotionTrainingItem
  {
    int SpeedMax { get; set; }
    int Autospeed { get; set; }
  }
}
