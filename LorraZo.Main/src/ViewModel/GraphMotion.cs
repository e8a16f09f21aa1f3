/*
 * Turns one motion-test result into a flat list of display values for graph drawing, each tagged
 * with a QuantityID. The constructor reads every value through Value_MotiontestResult. For the
 * work value, it reads the user's chosen work unit from the database. GetValue and
 * GetValueAsDouble then look values up by quantity in that list, so callers never use the result
 * directly.
 */
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.DataAccess.Repositories;

namespace LorraZo.Main.ViewModel
{
    public class GraphMotion : IGraphPoint
    {
        /// <summary>
        /// Always adds the same twenty entries in a fixed order, one per quantity; int and double
        /// values keep their own generic type, which GetValue depends on.
        /// </summary>
        public GraphMotion(MotiontestResult _motion)
        {
            ExerciseID = _motion.ExerciseID;
            TestResultID = _motion.TestResultID;

            // All the values below are read from this wrapper, not from the raw result.
            Value_MotiontestResult v = new Value_MotiontestResult(_motion);


            GraphValues = new System.Collections.Generic.List<IGraphDisplayValue>();

            // This HR_BPM entry and the HR_BPM entry below both take v.HrMeasure.
            GraphDisplayValue<int> hrmsmtNr = new GraphDisplayValue<int>();
            hrmsmtNr.Quantity = QuantityID.HR_BPM;
            hrmsmtNr.Value = v.HrMeasure;
            GraphValues.Add(hrmsmtNr);

            GraphDisplayValue<double> speed = new GraphDisplayValue<double>();
            speed.Quantity = QuantityID.V_KMH;
            speed.Value = v.Speed;
            GraphValues.Add(speed);

            GraphDisplayValue<int> hrNr = new GraphDisplayValue<int>();
            hrNr.Quantity = QuantityID.HR_BPM;
            hrNr.Value = v.HrMeasure;
            GraphValues.Add(hrNr);

            GraphDisplayValue<double> vo2 = new GraphDisplayValue<double>();
            vo2.Quantity = QuantityID.VO2_KG;
            vo2.Value = v.VO2;
            GraphValues.Add(vo2);

            GraphDisplayValue<int> distance = new GraphDisplayValue<int>();
            distance.Quantity = QuantityID.DIST_M;
            distance.Value = v.Distance;
            GraphValues.Add(distance);

            // The duration is stored under QuantityID.TIME_S.
            GraphDisplayValue<int> time = new GraphDisplayValue<int>();
            time.Quantity = QuantityID.TIME_S;
            time.Value = v.Duration;
            GraphValues.Add(time);

            GraphDisplayValue<int> fi = new GraphDisplayValue<int>();
            fi.Quantity = QuantityID.FIT_INDEX;
            fi.Value = v.FitnessIndex;
            GraphValues.Add(fi);

            GraphDisplayValue<int> norm = new GraphDisplayValue<int>();
            norm.Quantity = QuantityID.NORM_PERC;
            norm.Value = v.Norm;
            GraphValues.Add(norm);

            GraphDisplayValue<double> avgS = new GraphDisplayValue<double>();
            avgS.Quantity = QuantityID.V_AVG_KMH;
            avgS.Value = v.AvgSpeed;
            GraphValues.Add(avgS);

            GraphDisplayValue<double> pace = new GraphDisplayValue<double>();
            pace.Quantity = QuantityID.PACE_MIN_KM;
            pace.Value = v.Pace;
            GraphValues.Add(pace);

            GraphDisplayValue<int> painfreeDistance = new GraphDisplayValue<int>();
            painfreeDistance.Quantity = QuantityID.PF_DIST_M;
            painfreeDistance.Value = v.PainFreeDistance;
            GraphValues.Add(painfreeDistance);

            GraphDisplayValue<int> painfreeTime = new GraphDisplayValue<int>();
            painfreeTime.Quantity = QuantityID.PF_TIME_S;
            painfreeTime.Value = v.PainFreeTime;
            GraphValues.Add(painfreeTime);

            // The unit of work is disposed in finally even when reading the setting throws; that
            // exception then leaves the constructor.
            UnitOfWork uow = new UnitOfWork();
            QuantityID unit;
            try
            {
                unit = uow.UserSettings.GetUnitWork();
            }
            finally
            {
                if (uow != null)
                {
                    uow.Dispose();
                }
            }
            GraphDisplayValue<double> work = new GraphDisplayValue<double>();
            // The work entry's quantity is whatever unit the user setting returns, so a lookup of
            // work must use that same QuantityID.
            work.Quantity = unit;
            work.Value = v.Work;
            GraphValues.Add(work);

            GraphDisplayValue<double> met = new GraphDisplayValue<double>();
            met.Quantity = QuantityID.MET;
            met.Value = v.MET;
            GraphValues.Add(met);

            GraphDisplayValue<int> angle = new GraphDisplayValue<int>();
            angle.Quantity = QuantityID.ANGLE_PERC;
            angle.Value = v.Angle;
            GraphValues.Add(angle);

            GraphDisplayValue<int> hrmin = new GraphDisplayValue<int>();
            hrmin.Quantity = QuantityID.HR_MIN;
            hrmin.Value = v.HrMin;
            GraphValues.Add(hrmin);

            GraphDisplayValue<int> hrmax = new GraphDisplayValue<int>();
            hrmax.Quantity = QuantityID.HR_MAX;
            hrmax.Value = v.HrMax;
            GraphValues.Add(hrmax);

            GraphDisplayValue<int> hrAvg = new GraphDisplayValue<int>();
            hrAvg.Quantity = QuantityID.HR_AVG;
            hrAvg.Value = v.HrAvg;
            GraphValues.Add(hrAvg);

            GraphDisplayValue<double> power = new GraphDisplayValue<double>();
            power.Quantity = QuantityID.POWER_W;
            power.Value = v.Power;
            GraphValues.Add(power);

            GraphDisplayValue<int> prcHrMax = new GraphDisplayValue<int>();
            prcHrMax.Quantity = QuantityID.HR_MAX_PERC;
            prcHrMax.Value = v.PercHrMax;
            GraphValues.Add(prcHrMax);

            GraphDisplayValue<double> gait = new GraphDisplayValue<double>();
            gait.Quantity = QuantityID.GAIT_M_S;
            gait.Value = v.Gait;
            GraphValues.Add(gait);

            GraphDisplayValue<double> oneminAvg = new GraphDisplayValue<double>();
            oneminAvg.Quantity = QuantityID.ONE_MIN_AVG;
            oneminAvg.Value = v.OneMinAvg;
            GraphValues.Add(oneminAvg);
        }

        /// <summary>
        /// The constructor does not set SeqNr or DateDone; they keep their defaults until a caller
        /// assigns them.
        /// </summary>
        public int SeqNr { get; set; }

        public System.DateTime DateDone { get; set; }

        public int TestResultID { get; set; }

        public int ExerciseID { get; set; }

        public System.Collections.Generic.List<IGraphDisplayValue> GraphValues { get; private set; }

        /// <summary>
        /// Returns the first entry with the given quantity, or default(T) when nothing matches or
        /// the list is null. T must be the stored type: asking for double on an int entry makes the
        /// as-cast null, and reading Value then throws.
        /// </summary>
        public T GetValue<T>(QuantityID quantity)
        {
            T val = default (T);
            if (GraphValues != null)
            {
                foreach (IGraphDisplayValue v in GraphValues)
                {
                    if (v.Quantity == quantity)
                    {
                        val = (v as GraphDisplayValue<T>).Value;
                        break;
                    }
                }
            }

            return val;
        }

        /// <summary>
        /// A double entry is returned as it is, and an int entry is widened; for example, a
        /// distance of 1200 gives 1200.0. A missing quantity, or an entry of any other type, gives
        /// 0.0.
        /// </summary>
        public double GetValueAsDouble(QuantityID quantity)
        {
            double val = 0.0;
            if (GraphValues != null)
            {
                foreach (IGraphDisplayValue v in GraphValues)
                {
                    if (v.Quantity == quantity)
                    {
                        if (v is GraphDisplayValue<double>)
                        {
                            val = (v as GraphDisplayValue<double>).Value;
                        }
                        else if (v is GraphDisplayValue<int>)
                        {
                            val = (v as GraphDisplayValue<int>).Value;
                        }
                        // Stops at the first matching quantity even when its type is neither, so a
                        // later entry with the same quantity is never used.
                        break;
                    }
                }
            }

            return val;
        }
    }
}
