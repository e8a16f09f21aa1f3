using System.Collections.Generic;

namespace LorraZo.Model
{
  /// <summary>
  /// List of cardio machine test IDs.
  /// </summary>
  public enum CardioTestID
  {
    /// <summary>
    /// Cardio 3in1 Conconi
    /// </summary>
    MOTION_CONCONI = 85,
    /// <summary>
    /// Cardio 3in1 UKK Walktest
    /// </summary>
    MOTION_UKK = 86,
    /// <summary>
    /// Cardio 3in1 Cooper Runtest
    /// </summary>
    MOTION_COOPER = 87,
    /// <summary>
    /// Cardio 3in1 Six Minute Walk Test
    /// </summary>
    MOTION_6MWT = 88,
    /// <summary>
    /// Cardio 3in1 Claudicatio Intermittens
    /// </summary>
    MOTION_CLAUDICATIO = 89,
    /// <summary>
    /// Trimill Conconi
    /// </summary>
    MILL_CONCONI = 70,
    /// <summary>
    /// Trimill UKK Walktest
    /// </summary>
    MILL_UKK = 71,
    /// <summary>
    /// Cycle400/600 Conconi
    /// </summary>
    CYCLE_CONCONI = 65,
    /// <summary>
    /// Cycle400/600 VO2
    /// </summary>
    CYCLE_VO2 = 66,
    /// <summary>
    /// Cycle400/600 PWC
    /// </summary>
    CYCLE_PWC = 67,
    /// <summary>
    /// Ergocycle VO2
    /// </summary>
    CARDIO_BIKE_VO2 = 256,
    /// <summary>
    /// Ergocycle CP3
    /// </summary>
    CARDIO_BIKE_CP3 = 257,
    /// <summary>
    /// Ergocycle CB12
    /// </summary>
    CARDIO_BIKE_CB12 = 258,
    /// <summary>
    /// Ergocycle StepRamp
    /// </summary>
    CARDIO_BIKE_STEEPRAMP = 307,
  }
}
