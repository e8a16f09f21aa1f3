/*
 * Holds one training-stage choice as a label plus a TrainStage value. The copy constructor builds
 * a separate option from another option's two fields, and a null source throws.
 */
using System;

namespace LorraZo.Model
{
    // displayname/valuepair to use in itemsource of a combobox
    public class OptionTrainingStage
    {
        public OptionTrainingStage(String displayName, Enums.TrainStage value)
        {
            this.DisplayName = displayName;
            this.Value = value;
        }
        // copy constructor
        public OptionTrainingStage(OptionTrainingStage oldOption)
        {
            this.DisplayName = oldOption.DisplayName;
            this.Value = oldOption.Value;
        }
        public string DisplayName { get; set; }
        public Enums.TrainStage Value { get; set; }
    }
}
