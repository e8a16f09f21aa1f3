/*
 * Result of one cardio test within a test result: target duration and load, heart-rate figures,
 * power, work, duration, VO2max values, fitness level and index, efficiency, and a manual-entry
 * flag.
 */
namespace LorraZo.Model
{
    public class CardiotestResult : ITestItemResult
    {
        public int CardioTestResultID { get; set; }
        public int TestResultID { get; set; }
        public int ExerciseID { get; set; }
        public sbyte Manual { get; set; }
        public int TargetDuration { get; set; }
        public int TargetLoad { get; set; }
        public int Hr { get; set; }
        public int HrAvg { get; set; }
        public int HrMax { get; set; }
        public int HrMeasure { get; set; }
        public int Power { get; set; }
        public int Work { get; set; }
        public int Duration { get; set; }
        public int VO2MaxKg { get; set; }
        public int VO2Max { get; set; }
        public int FitnessLevel { get; set; }
        public int FitnessIndex { get; set; }
        public int Efficiency { get; set; }
        /// <summary>
        /// Navigation to the owning test result, held alongside the TestResultID key.
        /// </summary>
        public virtual TestResult test_results { get; set; }
    }
}
