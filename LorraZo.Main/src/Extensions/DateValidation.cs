/*
 * Binding validation rule that accepts a value only if its text parses to a date other than
 * DateTime's minimum (year 1, January 1). Otherwise it returns one of three messages, each marked
 * with " (rule)".
 */
using System;
using System.Windows.Controls;
using LorraZo.Model;
using LorraZo.StringResource;

namespace LorraZo.Main.Extensions
{
    /// <summary>
    /// Validates that a value contains a non-empty date.
    /// </summary>
    public class DateValidation : ValidationRule
    {
        // ###########################################################################################################
        #region METHODS: ValidationRule

        /// <summary>
        /// Returns a valid result if the value can be parsed as a date that is not empty,
        /// an invalid result if not.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="cultureInfo">Culture info.</param>
        /// <returns>The result of the validation.</returns>
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            try
            {
                // invalid format
                DateTime dateFromValue = default(DateTime);
                // Parsing uses the current thread culture rather than the cultureInfo argument, so
                // the accepted formats follow the machine's regional settings.
                if (!DateTime.TryParse(value.ToString(), out dateFromValue)) { return new ValidationResult(false, Strings.Label_InvalidFormat + " (rule)"); }

                // date must not be empty
                if (dateFromValue.CompareTo(new DateTime(1, 1, 1)) == 0) { return new ValidationResult(false, Strings.Misc_Required + " (rule)"); }
                // success
                return new ValidationResult(true, null);
            }
            catch (Exception)
            {
                // This is reached when value is null, because value.ToString() then throws; the
                // rule reports a generic invalid message instead of failing the binding.
                return new ValidationResult(false, Strings.Misc_Invalid + " (rule)");
            }
        }

        #endregion

    } // public class ...
}
