/*
 * Converts a bool to a Visibility in reverse, so true collapses the bound element and false shows
 * it; the value must be a boxed bool, or the cast throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace LorraZo.Main.Extensions
{
    public class InvertedBoolToVisConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, 
                              System.Globalization.CultureInfo culture)
        {
            
            return (bool)value ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, 
                                  System.Globalization.CultureInfo culture)
        {
            Visibility visibility = (Visibility)value;
            
            // Going back, only Visible gives false, so both Collapsed and Hidden give true.
            if (visibility == Visibility.Visible)
                return false;
            else
                return true;
        }

    }
}
