/*
 * Wraps one manually calculated extra test result as a graph point, copying its test identifiers
 * and storing its result as the only display value, keyed by the manual calculation quantity. Both
 * lookups scan that list and use the first entry whose quantity matches.
 */
using System;
using System.Collections.Generic;

using static LorraZo.Model.Enums;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    public class GraphManual : IGraphPoint
    {
        public GraphManual(Model.ExtratestResult _manual)
        {
            this.ExtraTestID = _manual.ExtraTestID;
            this.TestResultID = _manual.TestResultID;

            // Value_ExtratestResult is used here only to derive the Double result from the record.
            var res = new ViewModel.Value_ExtratestResult(_manual);

            GraphValues = new List<IGraphDisplayValue>();
            // The value is always stored as Double, so GetValue must be called with Double to read
            // NONE.
            GraphValues.Add(new GraphDisplayValue<Double>() { Quantity = QuantityID.NONE, Value = res.Result });
        }

        #region IGraphPoint Members

        public int SeqNr { get; set; }

        public DateTime DateDone { get; set; }

        public int TestResultID { get; set; }

        public int ExtraTestID { get; set; }

        public List<IGraphDisplayValue> GraphValues { get; private set; }

        public T GetValue<T>(QuantityID quantity)
        {
            if (GraphValues != null)
            {
                foreach (var d in GraphValues)
                {
                    if (d.Quantity == quantity)
                        return (d as GraphDisplayValue<T>).Value;
                }
            }
            // With no matching entry, the default of T comes back, such as 0 for Double.
            return default(T);
        }

        public double GetValueAsDouble(QuantityID quantity)
        {
            if (GraphValues != null)
            {
                foreach (var d in GraphValues)
                {
                    if (d.Quantity == quantity)
                    {
                        // Double is tried first and Int32 values are widened; any other stored
                        // type gives 0, just like a missing quantity.
                        if (d as GraphDisplayValue<Double> != null)
                            return (d as GraphDisplayValue<Double>).Value;
                        else if (d as GraphDisplayValue<Int32> != null)
                            return (d as GraphDisplayValue<Int32>).Value;
                        return 0;
                    }
                }
            }
            return 0;
        }
        #endregion
    }
}
