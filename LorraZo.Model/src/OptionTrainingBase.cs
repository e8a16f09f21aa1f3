/*
 * Holds one training-target-basis choice as a label and an enum value. Either constructor fills
 * both properties, and both stay settable afterwards.
 */
using System;

namespace LorraZo.Model
{
    // displayname/valuepair to use in itemsource of a combobox
    // this one is used to get the user an option between the training target bases
    public class OptionTrainingBase
    {
        public OptionTrainingBase(String displayName, Enums.TrainingTargetBasis value)
        {
            this.DisplayName = displayName;
            this.Value = value;
        }
        // copy constructor
        public OptionTrainingBase(OptionTrainingBase oldOption)
        {
            this.DisplayName = oldOption.DisplayName;
            this.Value = oldOption.Value;
        }
        public string DisplayName { get; set; }
        public Enums.TrainingTargetBasis Value { get; set; }
    }
}
