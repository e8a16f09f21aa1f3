/*
 * Builds the two training-basis choices, relative first and then absolute, for strength and
 * heart-rate training, each labelled with the matching text from StringLibrary. Every call returns
 * a new list, so callers can change theirs without affecting anyone else's.
 */
using System.Collections.Generic;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using LorraZo.Business;

namespace LorraZo.Main.ViewModelHelper
{
    public class TrainingBaseOptionsCreation
    {
        public static List<OptionTrainingBase> InitialiseStrengthList()
        {
            return new List<OptionTrainingBase>()
            {
                new OptionTrainingBase(StringLibrary.GetStrengthTrainingTargetBasis(TrainingTargetBasis.TEST_RESULT), TrainingTargetBasis.TEST_RESULT),
                new OptionTrainingBase(StringLibrary.GetStrengthTrainingTargetBasis(TrainingTargetBasis.MACHINE_MAX), TrainingTargetBasis.MACHINE_MAX)
            };
        }

        /// <summary>
        /// Same order as the strength list; only the label source differs.
        /// </summary>
        public static List<OptionTrainingBase> InitialiseHRList()
        {
            return new List<OptionTrainingBase>()
            {
                new OptionTrainingBase(StringLibrary.GetHrTrainingTargetBasis(TrainingTargetBasis.TEST_RESULT), TrainingTargetBasis.TEST_RESULT),
                new OptionTrainingBase(StringLibrary.GetHrTrainingTargetBasis(TrainingTargetBasis.MACHINE_MAX), TrainingTargetBasis.MACHINE_MAX)
            };
        }
    }
}
