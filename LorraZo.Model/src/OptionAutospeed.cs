/*
 * Pairs an QualaFenAutospeed value with the text shown for it.
 */
namespace LorraZo.Model
{
    public class OptionAutospeed
    {
        public OptionAutospeed(string displayName, QualaFenAutospeed value)
        {
            this.DisplayName = displayName;
            this.Value = value;
        }

        /// <summary>
        /// Copies both fields into a new instance; a null oldOption throws NullReferenceException.
        /// </summary>
        public OptionAutospeed(OptionAutospeed oldOption)
        {
            this.DisplayName = oldOption.DisplayName;
            this.Value = oldOption.Value;
        }
        public string DisplayName { get; set; }
        public QualaFenAutospeed Value { get; set; }
    }
}
