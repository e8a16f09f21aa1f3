/*
 * A serializable series point with a date x value and a double y value.
 */
using System;

namespace LorraZo.Model
{
    [Serializable()]
    public class SeriesPointDate : ISeriesPoint
    {
        public DateTime XValue { get; set; }
        public double YValue { get; set; }
        public int SeqNr { get; set; }
    }
}
