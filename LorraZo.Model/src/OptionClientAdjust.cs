/*
 * Holds one client-adjustment choice, a label plus a TrainingClientAdjustment value, for binding.
 * The copy constructor makes a separate instance, so changing one option's DisplayName does not
 * alter the other.
 */
using System;

namespace LorraZo.Model 
{
    // displayname/valuepair to use in itemsource of a combobox
    // this one is used to get the user an option between ClientAdjust.Yes
    //                                                     ClientAdjust.No
    public class OptionClientAdjust
    {
        public OptionClientAdjust(String displayName, Enums.TrainingClientAdjustment value)
        {
            this.DisplayName = displayName;
            this.Value = value;
        }
        // copy constructor
        public OptionClientAdjust(OptionClientAdjust oldOption)
        {
            this.DisplayName = oldOption.DisplayName;
            this.Value = oldOption.Value;
        }
        public string DisplayName { get; set; }
        public Enums.TrainingClientAdjustment Value { get; set; }
    }
}
