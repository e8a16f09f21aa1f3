/*
 * Result of one mill test exercise within a test result: heart rate, speed, duration, work,
 * distance and fitness index, with sbyte flags for manual entry and completion.
 */
namespace LorraZo.Model
{
    public class MilltestResult : ITestItemResult
    {
        public int MillTestResultID { get; set; }
        public int TestResultID { get; set; }
        public int ExerciseID { get; set; }
        public sbyte Manual { get; set; }
        public sbyte TestComplete { get; set; }
        public int Hr { get; set; }
        public int Speed { get; set; }
        public int Duration { get; set; }
        public int Work { get; set; }
        public int Distance { get; set; }
        public int FitnessIndex { get; set; }
        public virtual TestResult test_results { get; set; }
    }
}
