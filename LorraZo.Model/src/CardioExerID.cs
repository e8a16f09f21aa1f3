using System.Collections.Generic;

namespace LorraZo.Model
{
  /// <summary>
  /// List of cardio machine training exercise IDs.
  /// </summary>
  public enum CardioExerID
  {
    /// <summary>
    /// Cardio 3in1
    /// </summary>
    MOTION_HR = 80,
    /// <summary>
    /// Cardio 3in1
    /// </summary>
    MOTION_V = 81,
    /// <summary>
    /// Cardio 3in1
    /// </summary>
    MOTION_DIST = 82,
    /// <summary>
    /// Cardio 3in1
    /// </summary>
    MOTION_WORK = 83,
    /// <summary>
    /// Trimill
    /// </summary>
    MILL_HR = 70,
    /// <summary>
    /// Trimill
    /// </summary>
    MILL_V = 71,
    /// <summary>
    /// Cycle 400/600
    /// </summary>
    CYCLE_POWER = 65,
    /// <summary>
    /// Cycle 400/600
    /// </summary>
    CYCLE_TORQUE = 66,
    /// <summary>
    /// Cycle 400/600
    /// </summary>
    CYCLE_HR = 67,
    /// <summary>
    /// Ergocycle
    /// </summary>
    CARDIO_BIKE_POWER = 256,
    /// <summary>
    /// Ergocycle
    /// </summary>
    CARDIO_BIKE_TORQUE = 257,
    /// <summary>
    /// Ergocycle
    /// </summary>
    CARDIO_BIKE_HR = 258,
    /// <summary>
    /// Ergocycle
    /// </summary>
    CARDIO_BIKE_POWER_DIST = 264,

  }
}
