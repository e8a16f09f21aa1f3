/*
 * WPF value converter that shows a DateTime as text in the current language's date format through
 * ConvertToDisplay, and parses text back into a DateTime.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LorraZo.Business;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.Extensions
{
    public class DateFormatConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null binding value is shown as an empty string.
            if (value == null)
                return "";
            // A value that is not a DateTime makes the cast throw; the exception is logged and an
            // empty string is shown instead.
            try
            {
                //format value according to current language
                string dateFormatted = ConvertToDisplay.GetDateFormattedString((DateTime)value);
                return dateFormatted;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // DateTime.Parse uses the current thread culture rather than the culture argument;
            // unparsable text throws FormatException and a null value throws.
            return DateTime.Parse(value.ToString());
        }

    }
}
