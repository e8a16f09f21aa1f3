/*
 * Binding converter that gives true only when the bound activity state is Started, for one-way
 * bindings such as enabling controls.
 */
namespace LorraZo.Main.Extensions
{
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using static LorraZo.Model.Enums;
    using System.Windows;

    /// <summary>
    /// Convert an activity state to true when it is started.
    /// </summary>
    public class StateStartedToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing to ActivityState throws if the value is null or of another type.
            return ((ActivityState)value == ActivityState.Started);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding back is not supported, and null is always returned.
            return null;
        }
    }
}
