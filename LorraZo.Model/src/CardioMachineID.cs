using System.Collections.Generic;

namespace LorraZo.Model
{
  /// <summary>
  /// List of cardio machine IDs.
  /// </summary>
  public enum CardioMachineID
  {
    /// <summary>
    /// Cardio 3in1
    /// </summary>
    MOTION = 50,
    /// <summary>
    /// Trimill
    /// </summary>
    MILL = 26,
    /// <summary>
    /// Ergocycle
    /// </summary>
    BIKE = 100,
    /// <summary>
    /// Not implemented
    /// </summary>
    CROSSWALKER = 101,
    /// <summary>
    /// Not implemented
    /// </summary>
    CRUISER = 102,
    /// <summary>
    /// Not implemented
    /// </summary>
    STEPPER = 130,
    /// <summary>
    /// Not implemented
    /// </summary>
    STAIRS = 131,
  }
}
