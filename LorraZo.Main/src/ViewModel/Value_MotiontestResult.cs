/*
 * Builds a display-ready snapshot of one motion test result. The constructor copies the stored
 * fields and converts the scaled integer fields to doubles with one decimal. It also derives a
 * heart-rate percentage and speed, pace and rate figures. After that the properties are plain
 * settable values.
 */
using LorraZo.Business;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using System;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// "Deep" copy of MotiontestResult.
    /// </summary>
    public class Value_MotiontestResult
    {
        public Value_MotiontestResult(MotiontestResult motion)
        {
            // Any non-zero stored value counts as complete.
            TestComplete = motion.TestComplete == 0 ? false : true;
            HrMeasure = motion.HrMeasure;
            Speed = ConvertToDisplay.IntWithPrecisionToDouble(motion.Speed, 1);
            Duration = motion.Duration;
            Work = ConvertToDisplay.kJOrKcalToDouble(motion.Work, 1);
            MET = ConvertToDisplay.IntWithPrecisionToDouble(motion.MET, 1);
            Distance = motion.Distance;
            VO2 = ConvertToDisplay.IntWithPrecisionToDouble(motion.VO2, 1);
            Angle = motion.Angle;
            HrMin = motion.HrMin;
            HrMax = motion.HrMax;
            HrAvg = motion.HrAvg;
            Power = ConvertToDisplay.IntWithPrecisionToDouble(motion.Power, 1);
            Norm = motion.Norm;
            FitnessIndex = motion.FitnessIndex;
            PainFreeTime = motion.PainFreeTime;
            PainFreeDistance = motion.PainFreeDistance;

            // PercHrMax stays 0 unless an average heart rate exists. Only then is the patient's
            // age read, through a unit of work opened and disposed right here.
            if (motion.HrAvg > 0)
            {
                int age = 0;
                using (UnitOfWork _unitOfWork = new UnitOfWork())
                {
                    age = _unitOfWork.Patients.GetPatientAgeFromTestResultID(motion.TestResultID);
                }
                // Integer division truncates: HrAvg 150 with a default maximum of 190 gives 15000
                // / 190 = 78.
                PercHrMax = (motion.HrAvg * 100) / TrainingFormula.GetDefaultHRMaxWithAge(age);
            }

            // Both values must be positive, which also keeps every division away from zero;
            // otherwise the four derived values stay 0.
            if (motion.Duration > 0 && motion.Distance > 0)
            {
                // Example with Distance 1000 and Duration 300: AvgSpeed is 36000 / 3000 = 12.0,
                // Pace is 300000 / 60000 = 5.0, Gait is 1000 / 300 = 3.33 and OneMinAvg is 60000 /
                // 300 = 200.0. Each is rounded to two decimals, with midpoints rounded away from
                // zero.
                AvgSpeed = motion.Distance * 36.0 / (10.0 * motion.Duration);
                AvgSpeed = Math.Round(AvgSpeed, 2, MidpointRounding.AwayFromZero);
                Pace = (1000.0 * motion.Duration) / (motion.Distance * 60.0);
                Pace = Math.Round(Pace, 2, MidpointRounding.AwayFromZero);
                Gait = (double)motion.Distance / (double)motion.Duration;
                Gait = Math.Round(Gait, 2, MidpointRounding.AwayFromZero);
                OneMinAvg = motion.Distance * 60.0 / motion.Duration;
                OneMinAvg = Math.Round(OneMinAvg, 2, MidpointRounding.AwayFromZero);
            }
        }

        public bool TestComplete { get; set; }
        public int HrMeasure { get; set; }
        public double Speed { get; set; }
        public int Duration { get; set; }
        public double Work { get; set; }
        public double MET { get; set; }
        public int Distance { get; set; }
        public double VO2 { get; set; }
        public int Angle { get; set; }
        public int HrMin { get; set; }
        public int HrMax { get; set; }
        public int HrAvg { get; set; }
        public double Power { get; set; }
        public int Norm { get; set; }
        public int FitnessIndex { get; set; }
        public int PainFreeTime { get; set; }
        public int PainFreeDistance { get; set; }

        public int PercHrMax { get; set; }
        public double AvgSpeed { get; set; }
        public double Pace { get; set; }
        public double Gait { get; set; }
        public double OneMinAvg { get; set; }
    }
}
