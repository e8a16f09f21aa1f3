/*
 * Limits for a cardio protocol: ranges for two quantities, for the number of series and for the
 * pause length, keyed by the string ProtID.
 */
namespace LorraZo.Model
{
    public class ProtCardioLimit
    {
        public string ProtID { get; set; }
        /// <summary>
        /// Quan1 and Quan2 are strings of the same kind as Quantity.QuantityID.
        /// </summary>
        public string Quan1 { get; set; }
        public int Min1 { get; set; }
        public int Max1 { get; set; }
        public string Quan2 { get; set; }
        public int Min2 { get; set; }
        public int Max2 { get; set; }
        public int MinSeries { get; set; }
        public int MaxSeries { get; set; }
        public int MinPause { get; set; }
        public int MaxPause { get; set; }
        public virtual Quantity quantity { get; set; }
        public virtual Quantity quantity1 { get; set; }
    }
}
