/*
 * Converts stored values to display form and back. Integers carry a decimal precision, so 1234
 * with precision 2 stands for 12.34. Energy methods open a UnitOfWork to read the user's energy
 * unit on every call and apply the 4.187 factor, and the date methods pick a pattern from
 * GlobalSettings.DtFormat.
 */
using System;
using System.Windows;

using LorraZo.Common;
using LorraZo.Common.Extensions;
using LorraZo.Controller;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.TransferController;
using LorraZo.TransferInterface;



using static LorraZo.Model.DialogEnums;

namespace LorraZo.Business
{
    using static LorraZo.Controller.Msg;
    public static class ConvertToDisplay
    {
        public static double IntWithPrecisionToDouble(int value, int prec)
        {
            // Dividing by 10^prec moves the decimal point left, so 1234 with precision 2 gives
            // 12.34. A negative precision multiplies instead.
            return value / Math.Pow(10, prec);
        }

        public static double DoubleWithPrecisionToDouble(double value, int prec)
        {
            return value / Math.Pow(10, prec);
        }

        public static int DoubleWithPrecisionToInt(double value, int prec)
        {
            // The cast truncates toward zero, so 12.349 with precision 2 gives 1234. With
            // precision 0 or less the value is only truncated, never scaled.
            if (prec > 0)
                return (int)(value * Math.Pow(10, prec));
            return (int)value;
        }

        public static string IntWithPrecisionToString(int value, int prec)
        {
            // At precision 0 or less the raw integer text is returned. Otherwise the number of
            // decimals equals the precision, so 1234 with precision 2 gives "12.34", using the
            // current culture's decimal separator.
            if(prec > 0)
            {
                double v = value / Math.Pow(10, prec);
                return String.Format("{0:F" + Math.Abs(prec) + "}", v);
            }
            return value.ToString();
        }

        public static int GetStrengthTestPrecision(int exerciseID)
        {
            // Returns 0 when no quantity is found for the exercise ID.
            int prec = 0;
            MachineQuantity mQuan = GlobalData.ExerIDTestID_Quantity(exerciseID);
            if (mQuan != null)
                prec = mQuan.Prec;
            return prec;
        }

        #region Energy
        public static string kJOrKcalToString(int work, int prec)
        {
            bool isKJ = false;
	        // The UnitOfWork is disposed before formatting, so each call does one settings read.
	        using (UnitOfWork uw = new UnitOfWork())
	        {
		        QuantityID quantity = uw.UserSettings.GetUnitEnergy();
				isKJ = (quantity == QuantityID.ENERGY_KJ) ? true : false;
			}

            // For a kJ unit, the kcal value is scaled by 4.187 and shown with no
            // decimals. For example, 1000 at precision 1 gives 100.0, then 418.7, shown as "419".
            // Otherwise 1000 at precision 1 shows "100.0".
            if (isKJ)
            {
                double val = (double)work / Math.Pow(10, prec);
                val = val * 4.187;
                return String.Format("{0:F0}", val);
            }

            double v = work / Math.Pow(10, prec);
            return String.Format("{0:F" + Math.Abs(prec) + "}", v);
        }

        public static double kJOrKcalToDouble(int work, int prec)
        {
            bool isKJ = false;

	        using (UnitOfWork uw = new UnitOfWork())
	        {
		        QuantityID quantity = uw.UserSettings.GetUnitEnergy();
				isKJ = (quantity == QuantityID.ENERGY_KJ) ? true : false;
			}

            double val = 0;
            // This uses the same branches as kJOrKcalToString but returns a number. Here 418.7
            // rounds to 419.
            if (isKJ)
            {
                val = (double)work / Math.Pow(10, prec);
                val = val * 4.187;
                val = Math.Round(val, MidpointRounding.AwayFromZero);
            }
            else
            {
                val = (double)work / Math.Pow(10, prec);
                // Math.Round only accepts 0 to 15 digits, so a precision outside that range throws
                // here.
                val = Math.Round(val, prec, MidpointRounding.AwayFromZero);
            }

            return val;
        }

        public static int KcalWithPrecisionTokJ(int kcal, int prec)
        {
            double kJ = ((double)kcal / Math.Pow(10, prec));
            kJ = kJ * 4.187;
            // Convert.ToInt32 rounds halves to even and throws on overflow. For example, 500 at
            // precision 1 becomes 50, then 209.35, which rounds to 209.
            return Convert.ToInt32(kJ);
        }

        public static int kJToKcalWithPrecision(int kJ, int prec)
        {
            // This reverses KcalWithPrecisionTokJ, but rounding does not come back to the start:
            // 209 at precision 1 gives 2090 / 4.187 = 499.16, which rounds to 499, not 500.
            double kcal = ((double)kJ * Math.Pow(10, prec));
            kcal = kcal / 4.187;
            return Convert.ToInt32(kcal);
        }
        #endregion

        public static string SecondsToTimeString(int seconds)
        {
            // Minutes are never folded into hours, so 125 gives "02:05" and 3725 gives "62:05".
            int minutes = seconds / 60;
            int sec = seconds - minutes * 60;
            return String.Format("{0:00}:{1:00}", minutes, sec);
        }

        public static string GetStrFitnessNivo(int level)
        {
            // Only these exact values have a symbol. Anything between them, such as 95, returns an
            // empty string.
            switch (level)
            {
                case 0: return "?";
                case 70: return "---";
                case 80: return "--";
                case 90: return "-";
                case 100: return "+/-";
                case 110: return "+";
                case 120: return "++";
                case 130: return "+++";
            }

            return "";
        }

        public static string GetDateTimeFormattedString(DateTime dt)
        {
            DateAndTimeFormat dtf = GlobalSettings.DtFormat;

            string strFormat = "";
            // Any unlisted format falls back to day first. In these patterns "/" is replaced by
            // the current culture's date separator.
            switch (dtf)
            {
                case DateAndTimeFormat.MDY:
                    strFormat = "MM/dd/yyyy HH:mm";
                    break;
                case DateAndTimeFormat.YMD:
                    strFormat = "yyyy/MM/dd HH:mm";
                    break;
                case DateAndTimeFormat.DMY:
                default:
                    strFormat = "dd/MM/yyyy HH:mm";
                    break;
            }

            string strDate = dt.ToString(strFormat);
            return strDate;
        }

        public static string GetDateFormattedString(DateTime dt)
        {
            DateAndTimeFormat dtf = GlobalSettings.DtFormat;

            string strFormat = "";
            switch (dtf)
            {
                case DateAndTimeFormat.MDY:
                    strFormat = "MM/dd/yyyy";
                    break;
                case DateAndTimeFormat.YMD:
                    strFormat = "yyyy/MM/dd";
                    break;
                case DateAndTimeFormat.DMY:
                default:
                    strFormat = "dd/MM/yyyy";
                    break;
            }

            string strDate = dt.ToString(strFormat);
            return strDate;
        }

        /// <summary>
        /// Uses two-digit years, so 2024 shows as "24".
        /// </summary>
        public static string GetShortDateFormattedString(DateTime dt)
        {
            DateAndTimeFormat dtf = GlobalSettings.DtFormat;

            string strFormat = "";
            switch (dtf)
            {
                case DateAndTimeFormat.MDY:
                    strFormat = "MM/dd/yy";
                    break;
                case DateAndTimeFormat.YMD:
                    strFormat = "yy/MM/dd";
                    break;
                case DateAndTimeFormat.DMY:
                default:
                    strFormat = "dd/MM/yy";
                    break;
            }

            string strDate = dt.ToString(strFormat);
            return strDate;
        }

        /// <summary>
        /// Returns the pattern itself, not a formatted date. It matches GetDateFormattedString, so
        /// the two switches must be changed together.
        /// </summary>
        public static string GetDateFormat_DMY()
        {
            DateAndTimeFormat dtf = GlobalSettings.DtFormat;

            string strFormat = "";
            switch (dtf)
            {
                case DateAndTimeFormat.MDY:
                    strFormat = "MM/dd/yyyy";
                    break;
                case DateAndTimeFormat.YMD:
                    strFormat = "yyyy/MM/dd";
                    break;
                case DateAndTimeFormat.DMY:
                default:
                    strFormat = "dd/MM/yyyy";
                    break;
            }
            return strFormat;
        } 
    }


}
