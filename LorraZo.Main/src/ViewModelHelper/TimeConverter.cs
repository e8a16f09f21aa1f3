/*
 * Formats a count of seconds as a minutes:seconds string.
 */
#region << Using >>


using LorraZo.Business;

#endregion

namespace LorraZo.Main.ViewModelHelper
{
    public class TimeConverter
    {
        /// <summary>
        /// 125 seconds gives "02:05"; minutes are not wrapped into hours, so 6000 seconds gives
        /// "100:00".
        /// </summary>
        public static string SecsToTime(int totalSecs)
        {
            int mins = totalSecs / 60;
            int secs = totalSecs - mins * 60;

            string strTime = string.Format("{0:00}:{1:00}", mins, secs);
            return strTime;
        }
    }
}
