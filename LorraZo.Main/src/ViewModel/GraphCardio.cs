/*
 * Turns one cardio test result into a graph point: a list of quantity and value pairs that charts
 * look up by quantity. The constructor always adds VO2max, VO2max per kg, power, maximum heart
 * rate, work and duration, then a few values chosen by the test type taken from ExerciseID. Work
 * is filed under whichever quantity the user settings give as the work unit. Lookups scan the list
 * and return the first match, or a default when the quantity is absent.
 */
using System;
using System.Collections.Generic;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.DataAccess.Repositories;


namespace LorraZo.Main.ViewModel
{
    public class GraphCardio : IGraphPoint
    {
        public GraphCardio(CardiotestResult _cardio)
        {
            ExerciseID = _cardio.ExerciseID;
            TestResultID = _cardio.TestResultID;

            Value_CardiotestResult cardioVals = new Value_CardiotestResult(_cardio);
            GraphValues = new List<IGraphDisplayValue>();
            GraphValues.Add(new GraphDisplayValue<Double>() { Quantity = QuantityID.VO2_LMIN, Value = cardioVals.VO2Max });
            GraphValues.Add(new GraphDisplayValue<Double>() { Quantity = QuantityID.VO2_KG, Value = cardioVals.VO2MaxKg });
            GraphValues.Add(new GraphDisplayValue<Int32>() { Quantity = QuantityID.POWER_W, Value = cardioVals.Power });
            GraphValues.Add(new GraphDisplayValue<Int32>() { Quantity = QuantityID.HR_MAX, Value = cardioVals.HrMax });

            QuantityID actQtyID;        //for Work-Value
            //Accessing data-singleton directly is actually not the best way. But here only because of rare use!
            using (var UoW = new UnitOfWork())
            {
                // A separate unit of work is opened and disposed on each construction, so building
                // many points reads this setting once per point.
                actQtyID = UoW.UserSettings.GetUnitWork();
            }
            // Work is stored under the unit quantity from the settings, not a fixed ID, so a chart
            // must ask for that same quantity to find it.
            GraphValues.Add(new GraphDisplayValue<Int32>() { Quantity = actQtyID,
                                                             Value = cardioVals.Work });

            // Duration is the last common value; the switch that follows casts ExerciseID to
            // CardioTestID, and IDs it does not list get only these six.
            GraphValues.Add(new GraphDisplayValue<Int32>() { Quantity = QuantityID.TIME_S, Value = cardioVals.Duration });

            //Add values that are specific for test types here
            switch ((CardioTestID)_cardio.ExerciseID)
            {
                case CardioTestID.CARDIO_BIKE_VO2:
                    GraphValues.Add(new GraphDisplayValue<Int32>() { Quantity = QuantityID.HR_BPM, Value = cardioVals.HrMeasure }); break;
                case CardioTestID.CARDIO_BIKE_CP3:
                    GraphValues.Add(new GraphDisplayValue<Double>() { Quantity = QuantityID.FIT_INDEX, Value = cardioVals.FitnessIndex }); break;
                case CardioTestID.CARDIO_BIKE_CB12:
                    GraphValues.Add(new GraphDisplayValue<Double>() { Quantity = QuantityID.FIT_INDEX, Value = cardioVals.FitnessIndex }); break;
                case CardioTestID.CARDIO_BIKE_STEEPRAMP:
                    // This test files its heart rate and fitness index under HR_BPM and
                    // FIT_INDEX like the other tests, and adds its efficiency.
                    GraphValues.Add(new GraphDisplayValue<Int32>() { Quantity = QuantityID.HR_BPM, Value = cardioVals.HrMeasure });
                    GraphValues.Add(new GraphDisplayValue<Double>() { Quantity = QuantityID.FIT_INDEX, Value = cardioVals.FitnessIndex });
                    GraphValues.Add(new GraphDisplayValue<Double>() { Quantity = QuantityID.EFFICIENCY, Value = cardioVals.Efficiency }); break;
            }

            
            
        }

        /// <summary>
        /// SeqNr and DateDone are not set by the constructor and keep their default values until
        /// the caller assigns them.
        /// </summary>
        public Int32 SeqNr { get; set; }

        public DateTime DateDone { get; set; }

        public Int32 TestResultID { get; set; }
        public Int32 ExerciseID { get; set; }

        public List<IGraphDisplayValue> GraphValues { get; private set; }

        #region IGraphPoint Members

        public T GetValue<T>(QuantityID quantity)
        {
            if (GraphValues != null)
            {
                foreach (IGraphDisplayValue item in GraphValues)
                {
                    if (item.Quantity == quantity)
                    {
                        // T must match the stored type exactly: GetValue<Int32>(QuantityID.VO2_LMIN)
                        // throws InvalidCastException because that value is stored as
                        // GraphDisplayValue<Double>.
                        return ((GraphDisplayValue<T>)item).Value;
                    }
                }
            }

            return default(T);
        }

        public Double GetValueAsDouble(QuantityID quantity)
        {
            if (GraphValues != null)
            {
                foreach (IGraphDisplayValue item in GraphValues)
                {
                    if (item.Quantity == quantity)
                    {
                        // Int32 values are widened, so a power of 150 comes back as 150.0; a
                        // matching entry of any other type gives 0, as does a missing quantity.
                        if (item is GraphDisplayValue<Double>)
                            return ((GraphDisplayValue<Double>)item).Value;
                        else if (item is GraphDisplayValue<Int32>)
                            return ((GraphDisplayValue<Int32>)item).Value;

                        return 0;
                    }
                }
            }

            return 0;
        }

        #endregion
    }   //end public class GraphCardio : IGraphPoint
}   //end ns
