/*
 * One-way converter that shows an element when the bound value converts to the integer 0 and
 * collapses it otherwise. For example, 0 or "0" is shown, 2 is collapsed, and null converts to 0
 * and is shown.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace LorraZo.Main.Extensions
{
    public class Prec0ToVisConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Convert.ToInt32(value) == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
