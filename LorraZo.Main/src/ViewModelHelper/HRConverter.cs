/*
 * Formats a heart-rate band around a middle value. ToRelativeHR adds and subtracts 5 beats, so 120
 * gives "115 - 125". ToAbsoluteHR uses 5 percent either side, rounded by Convert.ToInt32, so 120
 * gives "114 - 126".
 */
using System;


namespace LorraZo.Main.ViewModelHelper
{
    public class HRConverter
    {
        public static String ToRelativeHR(int mid)
        {
            int minhr = mid - 5;
            int maxhr = mid + 5;
            string s = string.Format("{0} - {1}", minhr, maxhr);
            return s;
        }

        public static String ToAbsoluteHR(int mid)
        {

            double minhr = mid * 0.95;
            double maxhr = mid * 1.05;

            string s = String.Format("{0} - {1}", Convert.ToInt32(minhr), Convert.ToInt32(maxhr));
            return s;
        }
    }
}
