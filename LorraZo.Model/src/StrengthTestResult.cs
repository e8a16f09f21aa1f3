/*
 * Stores one strength exercise result within a test result: repetitions, duration, resistance and
 * OneRM, with Manual kept as an sbyte flag, all linked by TestResultID.
 */
namespace LorraZo.Model
{
    public partial class StrengthtestResult : ITestItemResult
    {
        public int StrengthTestResultID { get; set; }
        public int TestResultID { get; set; }
        public int ExerciseID { get; set; }
        public sbyte Manual { get; set; }
        public int Reps { get; set; }
        public int Duration { get; set; }
        public int Resistance { get; set; }
        public int OneRM { get; set; }
    
        public virtual TestResult test_results { get; set; }
    }
}
