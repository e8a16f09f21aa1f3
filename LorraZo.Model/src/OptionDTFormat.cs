/*
 * Pairs a display name with a DateAndTimeFormat value for one selectable format option; the second
 * constructor copies both from an existing option.
 */
using System.ComponentModel;
using System.CodeDom.Compiler;

namespace LorraZo.Model
{
    public class OptionDTFormat
    {

        #region Construktor
        public OptionDTFormat(string displayName, LorraZo.Model.Enums.DateAndTimeFormat value)
        {
            this.DisplayName = displayName;
            this.Value = value;
        }

        /// <summary>
        /// A null oldOption throws NullReferenceException on the first property read.
        /// </summary>
        public OptionDTFormat(LorraZo.Model.OptionDTFormat oldOption)
        {
            this.DisplayName = oldOption.DisplayName;
            this.Value = oldOption.Value;
        }
        #endregion

        #region Basic Attributes
        public string DisplayName { get; set; }
        public LorraZo.Model.Enums.DateAndTimeFormat Value { get; set; }
        #endregion
    }
}
