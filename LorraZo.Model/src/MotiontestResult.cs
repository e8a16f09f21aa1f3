/*
 * One stored result row of a motion test, tied to its parent TestResult through TestResultID and
 * the test_results reference, and listed in that parent's motiontest_results set.
 */
namespace LorraZo.Model
{
    public class MotiontestResult : ITestItemResult
    {
        public int MotionTestResultID { get; set; }
        public int TestResultID { get; set; }
        public int ExerciseID { get; set; }
        /// <summary>
        /// Manual and TestComplete are kept as sbyte flags rather than bool, so code reading them
        /// must compare against numeric values.
        /// </summary>
        public sbyte Manual { get; set; }
        public sbyte TestComplete { get; set; }
        public int HrMeasure { get; set; }
        public int Speed { get; set; }
        public int Duration { get; set; }
        public int Work { get; set; }
        public int MET { get; set; }
        public int Distance { get; set; }
        public int VO2 { get; set; }
        public int Angle { get; set; }
        public int HrMin { get; set; }
        public int HrMax { get; set; }
        public int HrAvg { get; set; }
        public int Power { get; set; }
        public int Norm { get; set; }
        public int FitnessIndex { get; set; }
        public int PainFreeTime { get; set; }
        public int PainFreeDistance { get; set; }
        public virtual TestResult test_results { get; set; }
    }
}
