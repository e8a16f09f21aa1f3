/*
 * Holds one keyboard-and-mouse choice as a label plus a KeyboardMouse value. The copy constructor
 * yields a new, separate instance holding the source's two values, so later edits to either option
 * do not reach the other.
 */
using System;

namespace LorraZo.Model
{
    // displayname/valuepair to use in itemsource of a combobox
    // this one is used to get the user an option between KeyboardMouse.Yes
    //                                                     KeyboardMouse.No
    public class OptionKeyboardMouse
    {
        public OptionKeyboardMouse(String displayName, Enums.KeyboardMouse value)
        {
            this.DisplayName = displayName;
            this.Value = value;
        }
        // copy constructor
        public OptionKeyboardMouse(OptionKeyboardMouse oldOption)
        {
            this.DisplayName = oldOption.DisplayName;
            this.Value = oldOption.Value;
        }
        public string DisplayName { get; set; }
        public Enums.KeyboardMouse Value { get; set; }
    }
}
