/*
 * Stores the whole-number result of one extra test within a test result, linked to it by
 * TestResultID.
 */
namespace LorraZo.Model
{
    public partial class ExtratestResult
    {
        public int ExtraTestResultID { get; set; }
        public int TestResultID { get; set; }
        public int ExtraTestID { get; set; }
        public int Result { get; set; }
    
        public virtual TestResult test_results { get; set; }
    }
}
