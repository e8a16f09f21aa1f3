/*
 * Flattens a stored cardio fitness test result into display-ready properties, built once per
 * result. Heart-rate, power, duration and target values are copied as they are. Work, the VO2
 * values and the fitness level go through ConvertToDisplay. Fitness index and efficiency are
 * scaled only for the submaximal bike test.
 */
#region << Using >>

using System;
using System.Windows;

using LorraZo.Model;
using LorraZo.Business;

#endregion

namespace LorraZo.Main.ViewModel
{
    public class Value_CardiotestResult
    {
        #region << constructor >>

        public Value_CardiotestResult(CardiotestResult cardio)
        {
            TargetDuration = cardio.TargetDuration;
            TargetLoad = cardio.TargetLoad;
            Hr = cardio.Hr;
            HrAvg = cardio.HrAvg;
            HrMax = cardio.HrMax;
            HrMeasure = cardio.HrMeasure;
            Power = cardio.Power;
            // Work is converted with kJOrKcalToDouble at precision 1 and then rounded to a whole
            // number. Math.Round uses banker's rounding, so an exact .5 goes to the even
            // neighbour.
            Work = (int)Math.Round(ConvertToDisplay.kJOrKcalToDouble(cardio.Work, 1));
            Duration = cardio.Duration;
            VO2Max = ConvertToDisplay.IntWithPrecisionToDouble(cardio.VO2Max, 2);
            VO2MaxKg = ConvertToDisplay.IntWithPrecisionToDouble(cardio.VO2MaxKg, 1);
            FitnessLevel = ConvertToDisplay.GetStrFitnessNivo(cardio.FitnessLevel);
            // These raw copies stay as the displayed values for every test except CARDIO_BIKE_STEEPRAMP,
            // whose case below overwrites them.
            FitnessIndex = cardio.FitnessIndex;
            Efficiency = cardio.Efficiency;

            // ExerciseID is cast straight to CardioTestID; an ID outside the listed tests matches
            // no case and keeps the raw copies.
            switch ((CardioTestID)cardio.ExerciseID)
            {
                case CardioTestID.CARDIO_BIKE_STEEPRAMP:
                    FitnessIndex = ConvertToDisplay.IntWithPrecisionToDouble(cardio.FitnessIndex, 1);
                    Efficiency = ConvertToDisplay.IntWithPrecisionToDouble(cardio.Efficiency, 0);
                    break;
                case CardioTestID.CARDIO_BIKE_CP3:
                    break;
                case CardioTestID.CARDIO_BIKE_VO2:
                    break;
                case CardioTestID.CARDIO_BIKE_CB12:
                    break;
            }
        }

        #endregion

        #region << properties >>

        public int TargetDuration { get; set; }
        public int TargetLoad { get; set; }
        public int Hr { get; set; }
        public int HrAvg { get; set; }
        public int HrMax { get; set; }
        public int HrMeasure { get; set; }
        public int Power { get; set; }
        public int Work { get; set; }
        public int Duration { get; set; }
        public double VO2MaxKg { get; set; }
        public double VO2Max { get; set; }
        public string FitnessLevel { get; set; }
        public double FitnessIndex { get; set; }
        public double Efficiency { get; set; }

        #endregion
    }
}
