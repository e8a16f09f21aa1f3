/*
 * Pairs a display label with an on or off value. The second constructor copies both from another
 * option, so later changes to either option leave the other alone, and a null argument throws
 * NullReferenceException.
 */
namespace LorraZo.Model
{
    public class OptionOnOff
    {
        public OptionOnOff(string displayName, bool value)
        {
            DisplayName = displayName;
            Value = value;
        }

        public OptionOnOff(OptionOnOff oldOption)
        {
            DisplayName = oldOption.DisplayName;
            Value = oldOption.Value;
        }

        public string DisplayName { get; set; }
        public bool Value { get; set; }
    }
}
