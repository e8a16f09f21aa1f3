/*
 * Value converter that makes an element visible only when the bound precision value equals 2.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LorraZo.Main.Extensions
{
    public class Prec2ToVisConverter : IValueConverter
    {
        //*******************************************************
        // Visible when the precision value is 2, else collapsed
        //*******************************************************
        public object Convert(object value, System.Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            // Convert.ToInt32 accepts numbers and numeric strings, and null becomes 0, which
            // collapses the element. A double is rounded half to even first, so 2.5 also counts as
            // 2.
            return (System.Convert.ToInt32(value) == 2 ? Visibility.Visible : Visibility.Collapsed);
        }

        //*******************************************************
        // The reverse operation
        //*******************************************************
        public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            // Returning null means nothing can be written back, so the binding is used one-way.
            return null;
        }
    }
}
