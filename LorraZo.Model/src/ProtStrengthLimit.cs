/*
 * Holds the allowed ranges for the strength protocol named by ProtID. Each limit is a Min and Max
 * pair: one pair each for the two quantities named by the string codes Quan1 and Quan2, one for
 * the number of series and one for the pause.
 */
namespace LorraZo.Model
{
    public class ProtStrengthLimit
    {
        #region Basic Attributes
        public string ProtID { get; set; }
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
        #endregion

        #region Navigation Properties
        public virtual Quantity quantity { get; set; }

        public virtual Quantity quantity1 { get; set; }
        #endregion
    }
}
