/*
 * Holds fixed reference tables for strength and running tests as static data. It has no logic, and
 * every value is read directly by the code that uses it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using LorraZo.Common.Extensions;

namespace LorraZo.Business
{
	/// <summary>
	/// Table1RM maps a repetition count from 1 to 25 to a percentage, for example 1 → 100 and 10 →
	/// 81. Keys 19 and 20 both give 72, and any count above 25 has no entry, so a lookup must check
	/// the key first.
	/// </summary>
	public class TrainingTables
	{

		// work out with 1 repetition maximum
        public static readonly ReadOnlyDictionary<int, int> Table1RM = new ReadOnlyDictionary<int, int>(
            new Dictionary<int, int>()
			{ {  1, 100 }, {  2, 95 },  {  3, 92 }, {  4, 90 }, {  5, 88 }, {  6, 86 }, {  7, 85 },
			  {  8, 84 },  {  9, 82 }, { 10, 81 }, { 11, 80 }, { 12, 79 }, { 13, 78 }, { 14, 77 },
			  { 15, 76 },  { 16, 75 }, { 17, 74 }, { 18, 73 }, { 19, 72 }, { 20, 72 }, { 21, 71 },
			  { 22, 70 },  { 23, 68 }, { 24, 67 }, { 25, 65 } 
			}
		);

		/// <summary>
		/// All members are static, so an instance adds nothing.
		/// </summary>
		public TrainingTables()
		{

		}

        /// <summary>
        /// The Cooper arrays come in Man/Woman pairs with the same suffix, and each holds four
        /// values in ascending order. A result can be placed into one of five bands by counting how
        /// many thresholds it reaches.
        /// </summary>
        public static ushort[] cooperMan12 = new ushort[] { 2062, 2287, 2437, 2562 };
        public static ushort[] cooperWoman12 = new ushort[] { 1662, 1787, 1912, 2137 };

        public static ushort[] cooperMan13 = new ushort[] { 2112, 2312, 2462, 2612 };
        public static ushort[] cooperWoman13 = new ushort[] { 1687, 1812, 1962, 2162 };

        public static ushort[] cooperMan14 = new ushort[] { 2137, 2362, 2512, 2662 };
        public static ushort[] cooperWoman14 = new ushort[] { 1712, 1837, 1987, 2187 };

        public static ushort[] cooperMan15 = new ushort[] { 2187, 2412, 2562, 2737 };
        public static ushort[] cooperWoman15 = new ushort[] { 1737, 1862, 2012, 2212 };

        public static ushort[] cooperMan16 = new ushort[] { 2262, 2462, 2587, 2787 };
        public static ushort[] cooperWoman16 = new ushort[] { 1762, 1912, 2037, 2237 };

        public static ushort[] cooperMan17 = new ushort[] { 2287, 2512, 2687, 2837 };
        public static ushort[] cooperWoman17 = new ushort[] { 1812, 1937, 2062, 2262 };

        public static ushort[] cooperMan18 = new ushort[] { 2337, 2562, 2737, 2912 };
        public static ushort[] cooperWoman18 = new ushort[] { 1837, 1987, 2112, 2287 };

        /// <summary>
        /// From this suffix on, the values are round hundreds and fall as the suffix rises, where
        /// the earlier pairs step by 25 or 50.
        /// </summary>
        public static ushort[] cooperMan29 = new ushort[] { 1600, 2000, 2400, 2800 };
        public static ushort[] cooperWoman29 = new ushort[] { 1500, 1800, 2200, 2700 };

        public static ushort[] cooperMan39 = new ushort[] { 1500, 1900, 2300, 2700 };
        public static ushort[] cooperWoman39 = new ushort[] { 1400, 1700, 2000, 2500 };

        public static ushort[] cooperMan49 = new ushort[] { 1400, 1700, 2100, 2500 };
        public static ushort[] cooperWoman49 = new ushort[] { 1200, 1500, 1900, 2300 };

        /// <summary>
        /// The Old pair has the lowest values of every group and takes whatever the numbered
        /// suffixes do not cover.
        /// </summary>
        public static ushort[] cooperManOld = new ushort[] { 1300, 1600, 2000, 2400 };
        public static ushort[] cooperWomanOld = new ushort[] { 1100, 1400, 1700, 2200 };
    }
}
