/*
 * Turns one treadmill series record into display strings and done-status values for the workout
 * summary. The constructor scales the first target against the maximum heart rate when one is
 * given, and reads the machine's speed, distance and angle precisions through a UnitOfWork it
 * opens and closes itself. It then fills target, value and status: the first pair follows q1
 * (speed or heart rate), the second is time, then angle, work and distance. A null series leaves
 * every property at its default.
 */
using LorraZo.Business;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;


namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// This class's purpose is to present an view model for the Train&Test Workout Summary View 
    /// Each Mill will hold the relevant string values from mill of the DB.
    /// </summary>
    public class String_MillSeries
    {
        public String_MillSeries(MillSerie mill, int baseMaxHr, int machineID, QuantityID q1, QuantityID q2)
        {
            if (mill == null) { return; }

            this.SeqNr = mill.SeqNr;

            #region Strings to display
            // When baseMaxHr is positive, Target1 is read as a percentage: Target1 50 with
            // baseMaxHr 180 gives (int)(0.5 * 180) = 90. Otherwise Target1 is used unchanged.
            int targetValue = (baseMaxHr > 0) ? (int)(mill.Target1 / 100.0F * baseMaxHr) : mill.Target1;

            int speedPrec;
            int workPrec;
            int distPrec;
            int anglePrec;

            // The UnitOfWork is opened only to read precisions and is disposed before any
            // formatting starts.
            using (UnitOfWork UoW = new UnitOfWork())
            {
                speedPrec = UoW.Machines.GetQuantityPrecision(machineID, QuantityID.V_KMH);
                // Work always uses precision 1 rather than a value read for the machine.
                workPrec = 1;
                distPrec = UoW.Machines.GetDistPrecision(machineID);
                anglePrec = UoW.Machines.GetQuantityPrecision(machineID, QuantityID.ANGLE_PERC);
            }

            Speed       = ConvertToDisplay.IntWithPrecisionToString(mill.Speed, speedPrec);
            HrMeasure   = mill.HRMeasure.ToString();        // a HR Measure cuurently doesnt have precision. 1 decimal is assumed.

            // For a q1 other than SPEED or HR, Target1 and Value1 stay null and Value1Status keeps
            // its default.
            switch (q1)
            {
                case QuantityID.V_KMH:
                    Target1 = ConvertToDisplay.IntWithPrecisionToString(targetValue, speedPrec);
                    Value1 = ConvertToDisplay.IntWithPrecisionToString(mill.Speed, speedPrec);
                    int nSpeedTolerance = 0;
                    // Speed is compared with a tolerance of 0, while heart rate below passes a
                    // tolerance of 10.
                    Value1Status = TrainingFormula.GetStatusDone(targetValue, mill.Speed, nSpeedTolerance);

                    break;
                case QuantityID.HR_BPM:
                    Target1 = targetValue.ToString();
                    Value1 = mill.HRMeasure.ToString();        // a HR Measure currently doesnt have precision. 1 decimal is assumed.
                    int nHRTolerance = 10;
                    Value1Status = TrainingFormula.GetStatusDone(targetValue, mill.HRMeasure, nHRTolerance);

                    break;
            }

            // Target2 and Duration are seconds formatted as time strings; their status uses the
            // GetStatusDone overload without a tolerance argument.
            Target2 = ConvertToDisplay.SecondsToTimeString(mill.Target2);
            Value2 = ConvertToDisplay.SecondsToTimeString(mill.Duration);
            Value2Status = TrainingFormula.GetStatusDone(mill.Target2, mill.Duration);

            TargetAngle     = ConvertToDisplay.IntWithPrecisionToString(mill.TargetAngle, anglePrec);
            Angle           = ConvertToDisplay.IntWithPrecisionToString(mill.Angle, anglePrec);
            AngleStatus     = TrainingFormula.GetStatusDone(mill.TargetAngle, mill.Angle);

            Work            = ConvertToDisplay.kJOrKcalToString(mill.Work, workPrec);
            Distance        = ConvertToDisplay.IntWithPrecisionToString(mill.Distance, distPrec);
            #endregion
        }

        public int SeqNr { get; set; }
        public string Target1 { get; set; }
        public string Target2 { get; set; }
        public string TargetAngle { get; set; }
        public string Value1 { get; set; }
        public string Value2 { get; set; }
        public string Angle { get; set; }

        
        public string Speed { get; set; }

        public string Work { get; set; }
        public string Distance { get; set; }
        public string HrMeasure { get; set; }
        public StatusDone Value1Status { get; set; }
        public StatusDone Value2Status { get; set; }
        public StatusDone AngleStatus { get; set; }
    }
}
