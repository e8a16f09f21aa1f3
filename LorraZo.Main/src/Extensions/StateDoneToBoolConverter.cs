/*
 * One-way binding converter that yields true only for ActivityState.Done and false for every other
 * state. ConvertBack returns null, so two-way bindings get nothing back.
 */
using System;
using System.Windows.Data;

using static LorraZo.Model.Enums;

namespace LorraZo.Main.Extensions
{
    public class StateDoneToBoolConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool done = (ActivityState)value == ActivityState.Done;
            return done;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }

}
