/*
 * Keys for training default settings, grouped by strength, heart rate and general cardio, then by
 * bike, step, Motion and Mill machines, then the client adjustment flag, and ending with the
 * per-machine absolute defaults that TrainingDefaultRepository reads but no settings screen writes
 * yet (treadmill/incline/resistance/speed/frequency keys). No values are
 * given, so each key takes its position counted from 0, and reordering changes the number of every
 * later key.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// All custom settings strings are converted to enum before using.
  /// Defines the training defaults parameters for the <see cref="TrainingDefaultsViewModel"/>
  /// configuration.
  /// Keyword: AdvSettingsValueEnum.
  /// 
  /// Names are based on the final xml settings output exactly.
  /// Is converted to enum for using the config.
  /// </summary>
  public enum TrainingDefaultEnum
  {
    STRENGTH_TRAIN_BASE,
    STRENGTH_TARGET_PERC,
    STRENGTH_REPS,
    STRENGTH_TIME,
    STRENGTH_SERIES,
    STRENGTH_PAUSE,

    HR_TRAIN_BASE,

    CARDIO_TIME,
    CARDIO_STEPS,
    CARDIO_PAUSE,

    BIKE_PERC_MAX_HR,
    BIKE_POWER,
    BIKE_TORQUE,
    BIKE_DIST,

    STEP_PERC_MAX_HR,
    STEP_LEVEL,
    STEP_DIST,

    MOTION_PERC_MAX_HR,
    MOTION_SPEED,
    MOTION_DIST,
    MOTION_ENERGY,

    MILL_PERC_MAX_HR,
    MILL_SPEED,

    TRAIN_CLIENT_ADJUST,

    STRENGTH_TREADMILL_SPEED,
    STRENGTH_TREADMILL_INCLINE,
    CARDIO_INCLINE,
    MOTION_RESISTANCE,
    MOTION_INCLINE,
    MILL_RESISTANCE,
    BIKE_SPEED,
    STEP_FREQUENCY,
  }
}
