/*
 * Converts a bound value to Visible only when it converts to the integer 1, and to Collapsed
 * otherwise; converting back always returns null.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace LorraZo.Main.Extensions
{
    public class Prec1ToVisConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Null converts to 0 and collapses, and 0.6 rounds to 1 and shows.
            return System.Convert.ToInt32(value) == 1 ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
