/*
 * Maps a StatusDone value to a new solid brush that colour-codes completion status in bound views.
 * The conversion only goes one way, because ConvertBack always yields null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.Extensions
{
    /// <summary>
    /// Converts status of file (file does not exist, not started, in progress, etc) to a color value. 
    /// </summary>
    public class StatusDoneToColourConverter : IValueConverter
    {
        //####################################################################################################

        #region METHODS: IValueConverter

        /// <summary>
        /// Converts status of file (file does not exist, not started, in progress, etc) to a color value
        /// </summary>
        /// <param name="value">Status enum value</param>
        /// <returns>Color of status</returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws if the bound value is null or not a StatusDone, and nothing
            // in this method catches that exception.
            switch ((StatusDone)value)
            {
                // Every branch builds a fresh, fully opaque brush (alpha 255) on each call, so
                // bound elements never share a brush instance.
                case StatusDone.OK:
                    return new SolidColorBrush(Color.FromArgb(255, 125, 154, 65));
                case StatusDone.ALMOST:
                    return new SolidColorBrush(Color.FromArgb(255, 195, 233, 118));
                case StatusDone.NOT_STARTED:
                    return new SolidColorBrush(Color.FromArgb(255, 242, 174, 50));
                // Any other status value, including an undefined number cast to the enum, gets
                // this brush.
                default:
                    return new SolidColorBrush(Color.FromArgb(255, 244, 55, 36));
            }
        }

        /// <summary>
        /// Not supported, always returns null.
        /// </summary>
        /// <param name="value">Color of status</param>
        /// <returns>Always null</returns>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion


    } // public class ...
}
