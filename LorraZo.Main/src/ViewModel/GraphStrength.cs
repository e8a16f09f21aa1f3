/*
 * Turns one strength test result into a chart point that holds a list of typed values, each keyed
 * by the quantity it stands for: the one repetition maximum (ONE_RM, kg), the load lifted (F_KG,
 * kg; the strength overview graph charts it), that load as a percentage of the 1RM (ONE_RM_PERC;
 * the single strength graphs chart it), the repetitions and the duration. Loads are converted with
 * the exercise's precision. The constructor copies the result's IDs; the caller sets SeqNr and
 * DateDone. Callers look values up by quantity, either with their exact stored type or widened to
 * double.
 */
using System;
using System.Collections.Generic;
using LorraZo.Business;
using LorraZo.Model;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    public class GraphStrength : IGraphPoint
    {
        public GraphStrength(StrengthtestResult _strength)
        {
            ExerciseID = _strength.ExerciseID;
            TestResultID = _strength.TestResultID;

            // Load and 1RM are stored as integers with the exercise's precision, e.g. 625 with
            // precision 1 is 62.5 kg.
            int prec = ConvertToDisplay.GetStrengthTestPrecision(_strength.ExerciseID);
            double oneRM = ConvertToDisplay.IntWithPrecisionToDouble(_strength.OneRM, prec);
            double load = ConvertToDisplay.IntWithPrecisionToDouble(_strength.Resistance, prec);

            // Both values share one precision, so the stored integers give the ratio directly:
            // a load of 50 with a 1RM of 69 gives 72.5 %. Without a 1RM the percentage is 0.
            double loadPercOneRM = 0;
            if (_strength.OneRM > 0)
                loadPercOneRM = Math.Round(100.0 * _strength.Resistance / _strength.OneRM, 1);

            GraphValues = new List<IGraphDisplayValue>();
            GraphValues.Add(new GraphDisplayValue<double> { Quantity = QuantityID.ONE_RM, Value = oneRM });
            GraphValues.Add(new GraphDisplayValue<double> { Quantity = QuantityID.F_KG, Value = load });
            GraphValues.Add(new GraphDisplayValue<double> { Quantity = QuantityID.ONE_RM_PERC, Value = loadPercOneRM });
            GraphValues.Add(new GraphDisplayValue<int> { Quantity = QuantityID.REPS, Value = _strength.Reps });
            GraphValues.Add(new GraphDisplayValue<int> { Quantity = QuantityID.TIME_S, Value = _strength.Duration });
        }

        /// <summary>
        /// SeqNr and DateDone are not set by the constructor; GraphStrengthDetails assigns them.
        /// </summary>
        public int SeqNr
        {
            get;
            set;
        }

        public DateTime DateDone
        {
            get;
            set;
        }

        public int TestResultID
        {
            get;
            set;
        }

        public int ExerciseID
        {
            get;
            set;
        }

        public List<IGraphDisplayValue> GraphValues
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns the first entry with a matching quantity. T must be that entry's exact stored
        /// type (double for the loads and the percentage, int for repetitions and duration), or the
        /// as-cast yields null. An absent quantity gives default(T).
        /// </summary>
        public T GetValue<T>(QuantityID quantity)
        {
            if (GraphValues != null)
            {
                foreach (var value in GraphValues)
                {
                    if (value.Quantity == quantity)
                    {
                        return (value as GraphDisplayValue<T>).Value;
                    }
                }
            }

            return default(T);
        }

        /// <summary>
        /// An int entry is widened, so 8 repetitions return 8.0. Absent quantities return 0.
        /// </summary>
        public double GetValueAsDouble(QuantityID quantity)
        {
            if (GraphValues != null)
            {
                foreach (var value in GraphValues)
                {
                    if (value.Quantity == quantity)
                    {
                        if (value is GraphDisplayValue<double>)
                        {
                            return (value as GraphDisplayValue<double>).Value;
                        }
                        else if (value is GraphDisplayValue<int>)
                        {
                            return (value as GraphDisplayValue<int>).Value;
                        }
                        else
                            return 0;
                    }
                }
            }

            return 0;
        }
    }
}
