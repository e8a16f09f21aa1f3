/*
 * Converts the client-adjustment enum to and from the sbyte stored on training items, and names
 * UNLIMITED as the default.
 */
using System;

namespace LorraZo.Model
{
    public class TrainingClientAdjustment
    {
        public const Enums.TrainingClientAdjustment DEFAULT_CLIENT_CAN_ADJUST = Enums.TrainingClientAdjustment.UNLIMITED;

        /// <summary>
        /// A plain cast of the enum's underlying value.
        /// </summary>
        public static sbyte Convert(Enums.TrainingClientAdjustment input)
        {
            return (sbyte)input;
        }

        /// <summary>
        /// 0 gives LIMITED and 1 gives UNLIMITED; any other value, for example -1 or 2, also gives
        /// UNLIMITED.
        /// </summary>
        public static Enums.TrainingClientAdjustment Convert(sbyte input)
        {
            switch (input)
            {
                case 0: { return Enums.TrainingClientAdjustment.LIMITED; }
                case 1: { return Enums.TrainingClientAdjustment.UNLIMITED; }
            }

            // default return value
            return Enums.TrainingClientAdjustment.UNLIMITED;

        }


    }
}
