/*
 * A physical test as read from a card: the results of its test exercises.
 */
using System.Collections.Generic;

namespace LorraZo.Model
{
    public class PatientTest
    {
        public List<ITestItemResult> ListTestResults { get; set; }
    }
}
