/*
 * Shows a bound heart-rate number as text from HRConverter.ToRelativeHR, after turning the value
 * into an int; System.Convert.ToInt32 turns a null value into 0.
 */
using System;
using System.Windows;
using System.Windows.Data;
using LorraZo.Main.ViewModelHelper;

namespace LorraZo.Main.Extensions
{
    public class HRRelativeConverter: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                              System.Globalization.CultureInfo culture)
        {
            int val = System.Convert.ToInt32(value);
            string ret = HRConverter.ToRelativeHR(val);
            
            return ret;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                                  System.Globalization.CultureInfo culture)
        {
            // Going back, the text is read with int.Parse, so text that is not a whole number
            // throws FormatException.
            int val = int.Parse(value.ToString());
            return val;
            
        }
    }
}
