/*
 * Cardio test definition on one machine, with a primary and a secondary quantity stored as string
 * codes and a default value for each. The Enum properties read and write those same string fields
 * through QuantityIDConversion, so the strings remain the only stored state.
 */
using System;
using System.Text;

namespace LorraZo.Model
{
    public class CardioTest : ITestExercise
    {
        public int ExerciseID { get; set; }
        public int MachineID { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string QuantityPrimary { get; set; }
        public string QuantitySecondary { get; set; }
        public int DefQuanPrimary { get; set; }
        public int DefQuanSecondary { get; set; }
        public string Icon { get; set; }
        public sbyte InGym { get; set; }
        public virtual Machine machine { get; set; }
        public virtual Quantity quantity { get; set; }
        public virtual Quantity quantity1 { get; set; }


        /// <summary>
        /// Setting this overwrites QuantityPrimary; no separate enum value is kept.
        /// </summary>
        public Enums.QuantityID QuantityPrimaryEnum
        {
            get { return QuantityIDConversion.Convert(this.QuantityPrimary); }
            set { this.QuantityPrimary = QuantityIDConversion.Convert(value); }
        }

        /// <summary>
        /// The same pairing, for the secondary quantity.
        /// </summary>
        public Enums.QuantityID QuantitySecondaryEnum
        {
            get { return QuantityIDConversion.Convert(this.QuantitySecondary); }
            set { this.QuantitySecondary = QuantityIDConversion.Convert(value); }
        }


    }
}
