/*
 * Turns one stored cardio test result into display strings, all computed once in the constructor,
 * and derives a completion status from the exercise type.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using LorraZo.Business;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    public class String_CardiotestResult
    {
        #region constructor and initialization
        //translate from int to string
        public String_CardiotestResult(CardiotestResult cardio)
        {
            this.TargetDuration = cardio.TargetDuration.ToString();
            this.TargetLoad = cardio.TargetLoad.ToString();              
            this.Hr = cardio.Hr.ToString();
            this.HrAvg = cardio.HrAvg.ToString();
            this.HrMax = cardio.HrMax.ToString();
            this.HrMeasure = cardio.HrMeasure.ToString();
            this.Power = cardio.Power.ToString();
            // Work, duration and the VO2 values go through the shared display converters with the
            // precision argument shown; the other fields use plain ToString.
            this.Work = ConvertToDisplay.kJOrKcalToString(cardio.Work, 1);
            this.Duration = ConvertToDisplay.SecondsToTimeString(cardio.Duration);
            this.VO2MaxKg = ConvertToDisplay.IntWithPrecisionToString(cardio.VO2MaxKg, 1);
            this.VO2Max = ConvertToDisplay.IntWithPrecisionToString(cardio.VO2Max, 2);
            this.FitnessLevel = ConvertToDisplay.GetStrFitnessNivo(cardio.FitnessLevel);
            this.FitnessIndex = cardio.FitnessIndex.ToString();
            this.Efficiency = cardio.Efficiency.ToString();

            // Bike and MST results count as invalid when VO2Max is zero, and Rockport and
            // six-minute walk results when FitnessIndex is zero. Any other exercise ID leaves
            // TestStatus at the enum's default value.
            switch ((CardioTestID)cardio.ExerciseID)
            {
                case CardioTestID.CARDIO_BIKE_VO2:
                    TestStatus = cardio.VO2Max == 0 ? Enums.TestCompleteStatus.NOT_OK : Enums.TestCompleteStatus.OK;
                    break;
                case CardioTestID.CARDIO_BIKE_CP3:
                    TestStatus = cardio.FitnessIndex == 0 ? Enums.TestCompleteStatus.NOT_OK : Enums.TestCompleteStatus.OK;
                    break;
                case CardioTestID.CARDIO_BIKE_CB12:
                    TestStatus = cardio.FitnessIndex == 0 ? Enums.TestCompleteStatus.NOT_OK : Enums.TestCompleteStatus.OK;
                    break;
                case CardioTestID.CARDIO_BIKE_STEEPRAMP:
                    // For MST, the plain FitnessIndex and Efficiency strings set above are
                    // replaced with precision-formatted ones.
                    this.FitnessIndex = ConvertToDisplay.IntWithPrecisionToString(cardio.FitnessIndex, 1);
                    this.Efficiency = ConvertToDisplay.IntWithPrecisionToString(cardio.Efficiency, 0);
                    TestStatus = cardio.VO2Max == 0 ? Enums.TestCompleteStatus.NOT_OK : Enums.TestCompleteStatus.OK;
                    break;
                default:
                    break;
            }

            // Checked last, so manual input overrides any status set above: a Rockport result with
            // FitnessIndex 0 and Manual 1 ends as MANUAL, not NOT_OK.
            if (cardio.Manual > 0)
            {
                TestStatus = Enums.TestCompleteStatus.MANUAL;
            }
        }

        #endregion

        #region public properties 

        public String TargetDuration { get; set; }
        public String TargetLoad { get; set; }
        public String Hr { get; set; }
        public String HrAvg { get; set; }
        public String HrMax { get; set; }
        public String HrMeasure { get; set; }
        public String Power { get; set; }
        public String Work { get; set; }
        public String Duration { get; set; }
        public String VO2MaxKg { get; set; }
        public String VO2Max { get; set; }
        public String FitnessLevel { get; set; }    // string
        public String FitnessIndex { get; set; }
        public String Efficiency { get; set; }
        public Enums.TestCompleteStatus TestStatus { get; set; }

        #endregion //public properties

    }
}
