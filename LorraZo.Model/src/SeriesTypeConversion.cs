/*
 * Maps the series type names stored as text to Enums.SeriesType and back again. Matching is exact
 * and case-sensitive, so "strength" gives NONE. A null or unknown string gives NONE, and any
 * unlisted enum value gives "NONE". NONE therefore survives a round trip, but an unknown name is
 * lost.
 */
using System;

namespace LorraZo.Model
{
    public class SeriesTypeConversion
    {
        public static Enums.SeriesType Convert(string input)
        {
            switch (input)
            {
                case "Strength":
                    return Enums.SeriesType.SERIES_STRENGTH;
                case "Cardio":
                    return Enums.SeriesType.SERIES_CARDIO;
                case "Mill":
                    return Enums.SeriesType.SERIES_MILL;
                case "Motion":
                    return Enums.SeriesType.SERIES_MOTION;
                default:
                    return Enums.SeriesType.NONE;
            }
        }

        /// <summary>
        /// The strings returned here are exactly the ones the string overload accepts, so the four
        /// named types convert back unchanged.
        /// </summary>
        public static string Convert(Enums.SeriesType input)
        {
            switch (input)
            {
                case Enums.SeriesType.SERIES_STRENGTH:
                    return "Strength";
                case Enums.SeriesType.SERIES_CARDIO:
                    return "Cardio";
                case Enums.SeriesType.SERIES_MILL:
                    return "Mill";
                case Enums.SeriesType.SERIES_MOTION:
                    return "Motion";
                default:
                    return "NONE";
            }
        }
    }
}
