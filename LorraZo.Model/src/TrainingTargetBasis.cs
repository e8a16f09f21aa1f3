/*
 * Converts the training target basis enum to and from the sbyte value stored in the database.
 */
using System;
using LorraZo.Common;

namespace LorraZo.Model
{
  /// <summary>
  /// For consistency of Enum key, DB values should go through this class
  /// when converting.
  /// </summary>
  public class TrainingTargetBasis
  {
    public const Enums.TrainingTargetBasis DEFAULT_TRAINING_BASE = Enums.TrainingTargetBasis.TEST_RESULT;

    public static sbyte Convert(Enums.TrainingTargetBasis input)
    {
      return (sbyte)input;
    }

    /// <summary>
    /// 0 maps to MACHINE_MAX and 1 maps to TEST_RESULT; any other byte, such as 5 or -1, falls back
    /// to TEST_RESULT, the same value as DEFAULT_TRAINING_BASE.
    /// </summary>
    public static Enums.TrainingTargetBasis Convert(sbyte input)
    {
      switch (input)
      {
        case 0:
          return Enums.TrainingTargetBasis.MACHINE_MAX;
        case 1:
          return Enums.TrainingTargetBasis.TEST_RESULT;
      }

      return Enums.TrainingTargetBasis.TEST_RESULT;
    }
  }
}
