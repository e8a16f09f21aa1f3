/*
 * Value converter that shows an element only when a YesNoMaybe value is Maybe and collapses it for
 * Yes or No. ConvertBack returns null, so bindings are one-way.
 */
using System;
using System.Windows.Data;
using System.Windows;

using LorraZo.Model;

namespace LorraZo.Main.Extensions
{
    public class YNM_MaybeToVisConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((YesNoMaybe)value == YesNoMaybe.MAYBE ? Visibility.Visible : Visibility.Collapsed);
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
