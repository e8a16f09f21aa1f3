/*
 * Chooses an icon object for a bound boolean, using the converter parameter as the key. Only the
 * parameter "2" is recognised, and every other case, including any error, yields null.
 */
using System;
using System.Globalization;
using System.Windows.Data;


namespace LorraZo.Main.Extensions
{
    /// <summary>
    /// Converts a boolean value to a home page icon.
    /// </summary>
    public class BoolToHomePageImageConverter : IValueConverter
    {
        /// <summary>
        /// Converts boolean type, the normal or dark select patient icon is returned depending on the value
        /// when the parameter is "2". 
        /// </summary>
        /// <param name="value">boolean value true or false</param>
        /// <param name="culture"></param>
        /// <param name="parameter">Parameter that is passed from xaml (which defines which icon is returned).</param>
        /// <param name="targetType"></param>
        /// <returns>Converted value.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            object ret;

            try
            {
                // A parameter that is not a string makes this cast throw, and the catch below
                // returns null; a null parameter casts without error and reaches the default
                // branch.
                var icon = (string)parameter;

                switch (icon)
                {
                    case "2":
                        // false selects ico_Select_patient and true selects
                        // ico_Select_patient_dark. A null or non-bool value makes the cast throw,
                        // which also ends in null.
                        if (!(bool)value)
                            ret = new ImageResource.ico_Select_patient();
                        else
                            ret = new ImageResource.ico_Select_patient_dark();
                        break;

                    default:
                        ret = null;
                        break;
                }
            }
            catch
            {
                // Because every exception is swallowed, a misconfigured binding shows no icon
                // instead of raising an error.
                ret = null;
            }

            return ret;
        }

        /// <summary>
        /// Converts back: Currently not used
        /// </summary>
        /// <param name="culture"></param>
        /// <param name="parameter"></param>
        /// <param name="targetType"></param>
        /// <param name="value">Parameter that comes from xaml</param>
        /// <returns>Always null.</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
