/*
 * Describes one exercise on a machine, with its primary and secondary quantities, default
 * quantities, default test result, icon and two sbyte flags. The quantities are stored as code
 * strings. The Enum properties convert through QuantityIDConversion on every read and write, so
 * the string is always the stored value and the enum is only a view of it.
 */
using System;

namespace LorraZo.Model
{
    public partial class Exercise : ITestExercise
    {
        public Exercise()
        {
        }

        public int ExerciseID { get; set; }
        public int MachineID { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
        public string QuantityPrimary { get; set; }
        public string QuantitySecondary { get; set; }
        public int DefQuanPrimary { get; set; }
        public int DefQuanSecondary { get; set; }
        public int DefaultTestResult { get; set; }
        public string Icon { get; set; }
        public sbyte InGym { get; set; }
        public sbyte CanDelete { get; set; }

        /// <summary>
        /// Assigning the enum replaces QuantityPrimary with its string form, and the next read
        /// converts that string back.
        /// </summary>
        public Enums.QuantityID QuantityPrimaryEnum
        {
            get { return QuantityIDConversion.Convert(QuantityPrimary); }
            set { QuantityPrimary = QuantityIDConversion.Convert(value); }
        }

        public Enums.QuantityID QuantitySecondaryEnum
        {
            get { return QuantityIDConversion.Convert(QuantitySecondary); }
            set { QuantitySecondary = QuantityIDConversion.Convert(value); }
        }

        public virtual Machine machine { get; set; }
        public virtual Quantity quantity { get; set; }
        public virtual Quantity quantity1 { get; set; }
    }
}
