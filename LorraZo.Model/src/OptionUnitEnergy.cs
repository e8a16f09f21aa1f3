/*
 * Holds one energy-unit choice as a label plus a quantity value. The copy constructor copies both
 * fields, so relabelling the copy leaves the source option unchanged.
 */
using System;

namespace LorraZo.Model
{
    // displayname/valuepair to use in itemsource of a combobox
    // this one is used to get the user an option between UnitEnergy - on
    //                                                     UnitEnergy - off
    public class OptionUnitEnergy
    {
        public OptionUnitEnergy(String displayName, Enums.QuantityID value)
        {
            this.DisplayName = displayName;
            this.Value = value;
        }
        // copy constructor
        public OptionUnitEnergy(OptionUnitEnergy oldOption)
        {
            this.DisplayName = oldOption.DisplayName;
            this.Value = oldOption.Value;
        }
        public string DisplayName { get; set; }
        public Enums.QuantityID Value { get; set; }
    }
}
