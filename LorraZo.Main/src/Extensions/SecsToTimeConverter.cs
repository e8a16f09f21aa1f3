/*
 * Value converter that formats an integer number of seconds as time text through
 * TimeConverter.SecsToTime, and turns text back into seconds.
 */
using LorraZo.Main.View;
using System;
using System.Windows.Data;

namespace LorraZo.Main.Extensions
{
    public class SecsToTimeConverter : System.Windows.Data.IValueConverter
    {
        //*******************************************************
        // Convert From/To (code <-> binding usage)
        //*******************************************************
        public object Convert(object value, System.Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            int nr = System.Convert.ToInt32(value);
            string time = ViewModelHelper.TimeConverter.SecsToTime(nr);

            return time;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
        {
            // Reads the "mm:ss" text that Convert produces, e.g. "02:05" gives 125; plain integer
            // text is taken as seconds.
            string[] parts = value.ToString().Split(':');
            int secs = Int32.Parse(parts[parts.Length - 1]);
            if (parts.Length > 1)
                secs += Int32.Parse(parts[0]) * 60;
            return secs;
        }

    }
}
