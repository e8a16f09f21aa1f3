/*
 * Turns one stored motion test result into display strings and a status icon. Raw fields are
 * formatted one by one, mostly through ConvertToDisplay. The percentage of maximum heart rate uses
 * the patient's age, read through a short-lived UnitOfWork. Speed, pace, gait and one-minute
 * average are derived from distance and duration, and these derived strings stay null when their
 * inputs are zero. The status comes from per-exercise checks, then the completion byte, then the
 * manual-entry flag.
 */
using System;

using LorraZo.Model;
using LorraZo.Common.HelperFunctions;
using LorraZo.StringResource;
using LorraZo.Business;
using LorraZo.DataAccess.Repositories;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    public class String_MotiontestResult
    {
        public String_MotiontestResult(MotiontestResult motion)
        {
            // Any non-zero byte counts as complete; only zero maps to false.
            TestComplete = (motion.TestComplete == Convert.ToByte(false))? false: true;

            HrMeasure = motion.HrMeasure.ToString();
            Speed = ConvertToDisplay.IntWithPrecisionToString(motion.Speed, 1);
            Duration = ConvertToDisplay.SecondsToTimeString(motion.Duration);
            Work = ConvertToDisplay.kJOrKcalToString(motion.Work, 1);
            MET = ConvertToDisplay.IntWithPrecisionToString(motion.MET, 1);
            Distance = motion.Distance.ToString();
            VO2 = ConvertToDisplay.IntWithPrecisionToString(motion.VO2, 1);
            Angle = motion.Angle.ToString();
            HrMin = motion.HrMin.ToString();
            HrMax = motion.HrMax.ToString();
            HrAvg = motion.HrAvg.ToString();
            Power = ConvertToDisplay.IntWithPrecisionToString(motion.Power, 1);
            Norm = motion.Norm.ToString();
            FitnessIndex = motion.FitnessIndex.ToString();
            PainFreeTime = ConvertToDisplay.SecondsToTimeString(motion.PainFreeTime);
            PainFreeDistance = motion.PainFreeDistance.ToString();
            if (motion.HrAvg > 0)
            {
                int patientAge = 0;
                using (var uow = new UnitOfWork())
                {
                    patientAge = uow.Patients.GetPatientAgeFromTestResultID(motion.TestResultID);
                }
                // Integer division truncates: an HrAvg of 150 with a default maximum of 190 gives
                // 15000 / 190 = 78.
                int percHrMax = ((motion.HrAvg * 100) / TrainingFormula.GetDefaultHRMaxWithAge(patientAge));
                PercHrMax = percHrMax.ToString();
            }

            // Both values must be positive, which also keeps the divisions below from dividing by
            // zero.
            if (motion.Duration > 0 && motion.Distance > 0)
            {
                // Worked example: Distance 1200 and Duration 600 give AvgSpeed 7.20, Pace 8.33,
                // Gait 2.00 and OneMinAvg 120.00, each formatted with two decimals.
                double avgSpeed = motion.Distance * 36.0 / (10.0 * motion.Duration);
                double pace = ((1000.0 * motion.Duration) / (motion.Distance * 60.0));
                double gait = ((1.0) * motion.Distance) / (1.0 * motion.Duration);
                double oneMinAvg = (motion.Distance * 60.0) / (motion.Duration);

                AvgSpeed = String.Format("{0:F" + Math.Abs(2) + "}", avgSpeed);
                Pace = String.Format("{0:F2}", pace);
                Gait = String.Format("{0:F2}", gait);
                OneMinAvg = String.Format("{0:F2}", oneMinAvg);
            }

            // Determine TestComplete Icon
            bool isSomethingWrong = false;

            // Exercise IDs not listed here leave isSomethingWrong false, so only the completion
            // byte and the manual flag decide their status.
            switch ((LorraZo.Model.CardioTestID)(motion.ExerciseID))
            {
                case LorraZo.Model.CardioTestID.MOTION_CONCONI:
                    isSomethingWrong = motion.HrMeasure == 0;
                    break;
                case LorraZo.Model.CardioTestID.MOTION_UKK:
                case LorraZo.Model.CardioTestID.MOTION_COOPER:
                case LorraZo.Model.CardioTestID.MOTION_6MWT:
                    isSomethingWrong = motion.Distance < 100;
                    break;
                case LorraZo.Model.CardioTestID.MOTION_CLAUDICATIO:
                    isSomethingWrong = motion.PainFreeDistance < 1;
                    break;
            }

            // A failed exercise check takes precedence over the completion byte, which in turn
            // chooses between ALMOST_OK and OK.
            if (isSomethingWrong)
            {
                TestStatus = LorraZo.Model.Enums.TestCompleteStatus.NOT_OK;
            }
            else if (motion.TestComplete == Convert.ToByte(false))
            {
                TestStatus = LorraZo.Model.Enums.TestCompleteStatus.ALMOST_OK;
            }
            else
            {
                TestStatus = LorraZo.Model.Enums.TestCompleteStatus.OK;
            }
            // ADD the MANUAL Flag
            if (motion.Manual > 0)
            {
                // Applied last, so manually entered data always shows as MANUAL whatever the
                // checks above decided.
                TestStatus = LorraZo.Model.Enums.TestCompleteStatus.MANUAL;
            }
        }

        public bool TestComplete { get; set; }
        public string HrMeasure { get; set; }
        public string Speed { get; set; }
        public string Duration { get; set; }
        public string Work { get; set; }
        public string MET { get; set; }
        public string Distance { get; set; }
        public string VO2 { get; set; }
        public string Angle { get; set; }
        public string HrMin { get; set; }
        public string HrMax { get; set; }
        public string HrAvg { get; set; }
        public string Power { get; set; }
        public string Norm { get; set; }
        public string FitnessIndex { get; set; }
        public string PainFreeTime { get; set; }
        public string PainFreeDistance { get; set; }

        public string PercHrMax { get; set; }
        public string AvgSpeed { get; set; }
        public string Pace { get; set; }
        public string Gait { get; set; }
        public string OneMinAvg { get; set; }

        public TestCompleteStatus TestStatus { get; set; }

    }
}
