/*
 * Two plain holders that copy a test result model into display-ready values when constructed;
 * later changes to the model do not reach them.
 */
using LorraZo.Model;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{

    public class Value_MilltestResult
    {
        public Value_MilltestResult(MilltestResult _mill)
        {
            // Any nonzero stored flag counts as complete.
            TestComplete = (_mill.TestComplete != 0);
            Hr = _mill.Hr;
            // Speed and Distance are converted from stored integers by ConvertToDisplay with
            // precision arguments 1 and 2, and Work goes through kJOrKcalToDouble with 1.
            Speed = ConvertToDisplay.IntWithPrecisionToDouble(_mill.Speed, 1);
            Duration = _mill.Duration;
            Work = ConvertToDisplay.kJOrKcalToDouble(_mill.Work, 1);
            Distance = ConvertToDisplay.IntWithPrecisionToDouble(_mill.Distance, 2);
            FitnessIndex = _mill.FitnessIndex;
        }

        public bool TestComplete
        {
            get;
            set;
        }
        public int Hr
        {
            get;
            set;
        }
        public double Speed
        {
            get;
            set;
        }
        public int Duration
        {
            get;
            set;
        }
        public double Work
        {
            get;
            set;
        }
        public double Distance   
        {
            get;
            set;
        }
        public int FitnessIndex
        {
            get;
            set;
        }
    } // Value_MilltestResult



    public class Value_ExtratestResult
    {
        public Value_ExtratestResult(ExtratestResult manual)
        {
            // Only the single Result value is copied.
            Result = manual.Result;
        }

        public int Result
        {
            get;
            set;
        }
    } // Value_ExtratestResult
}
