/*
 * Represents one chart point with a whole-number X, a double Y and a sequence number.
 * GraphDataViewModel checks for this type when it sizes the X-axis step.
 */
using System;

namespace LorraZo.Model
{
    [Serializable]
    public class SeriesPointInt : ISeriesPoint
    {
        public int XValue { get; set; }
        public double YValue { get; set; }
        public int SeqNr { get; set; }
    }
}
