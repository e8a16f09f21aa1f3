/*
 * Turns one treadmill test result into a chart point that holds a list of typed values, each keyed
 * by a quantity. The constructor copies the result's IDs and fills the list in one pass. Work is
 * keyed by the unit the user's settings name at that moment. Callers look values up by quantity,
 * either with their exact stored type or widened to double.
 */
using System;
using System.Collections.Generic;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    public class GraphMill : IGraphPoint
    {
        public GraphMill(Model.MilltestResult _mill)
            : base()
        {
            ExerciseID = _mill.ExerciseID;
            TestResultID = _mill.TestResultID;
            Value_MilltestResult mt = new Value_MilltestResult(_mill);

            GraphValues = new List<IGraphDisplayValue>();

            // Heart rate and speed go in twice, under the test-specific quantities and the general
            // ones, so lookups by either key find them.
            GraphValues.Add(new GraphDisplayValue<int> { Quantity = Model.Enums.QuantityID.CON_HR_BPM, Value = mt.Hr });
            GraphValues.Add(new GraphDisplayValue<double> { Quantity = Model.Enums.QuantityID.CON_V_KMH, Value = mt.Speed });

            GraphValues.Add(new GraphDisplayValue<int> { Quantity = Model.Enums.QuantityID.HR_BPM, Value = mt.Hr });
            GraphValues.Add(new GraphDisplayValue<double> { Quantity = Model.Enums.QuantityID.V_KMH, Value = mt.Speed });
            GraphValues.Add(new GraphDisplayValue<int> { Quantity = Model.Enums.QuantityID.FIT_INDEX, Value = mt.FitnessIndex });
            GraphValues.Add(new GraphDisplayValue<int> { Quantity = Model.Enums.QuantityID.TIME_S, Value = mt.Duration });
            Model.Enums.QuantityID work;
            // The unit of work is disposed right after the one settings read, so every new point
            // does its own repository read.
            using (var unit = new DataAccess.Repositories.UnitOfWork())
                work = unit.UserSettings.GetUnitWork();
            GraphValues.Add(new GraphDisplayValue<double> { Quantity = work, Value = mt.Work });
            GraphValues.Add(new GraphDisplayValue<double> { Quantity = Model.Enums.QuantityID.DIST_KM, Value = mt.Distance });
        }

        /// <summary>
        /// SeqNr and DateDone are never set by the constructor, so they stay 0 and
        /// DateTime.MinValue until a caller assigns them.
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
        /// type, for example int for Duration or double for Distance, or the as-cast yields null.
        /// An absent quantity gives default(T).
        /// </summary>
        public T GetValue<T>(Model.Enums.QuantityID quantity)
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
        /// An int entry is widened, so a Duration of 12 returns 12.0. Both absent quantities and
        /// other value types return 0.
        /// </summary>
        public double GetValueAsDouble(Model.Enums.QuantityID quantity)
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
