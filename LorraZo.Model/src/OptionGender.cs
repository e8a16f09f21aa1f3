/*
 * Pairs a display label with an Enums.Gender value. The second constructor copies both from
 * another option, so the two then change independently, and a null argument throws
 * NullReferenceException.
 */
namespace LorraZo.Model
{
    public class OptionGender
    {
        public OptionGender(string displayName, Enums.Gender value)
        {
            DisplayName = displayName;
            Value = value;
        }

        public OptionGender(OptionGender oldOption)
        {
            DisplayName = oldOption.DisplayName;
            Value = oldOption.Value;
        }

        public string DisplayName { get; set; }
        public Enums.Gender Value { get; set; }
    }
}
