/*
 * One-way converter that shows an element only when the quantity type is OtherThanHR and collapses
 * it for every other Quantity1TypeEnum value. ConvertBack returns null.
 */
using System;
using System.Windows.Data;
using System.Windows;

using LorraZo.Main.ViewModel;

namespace LorraZo.Main.Extensions
{
    // Used to hide HR lines for MaxTimeHR
    public class Q1TypeToNonHRVisConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (Quantity1TypeEnum)value == Quantity1TypeEnum.NON_HR ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
