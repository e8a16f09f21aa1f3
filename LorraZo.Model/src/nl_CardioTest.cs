/*
 * Holds a localized cardio test name keyed by ExerciseID.
 */
namespace LorraZo.Model
{
    public class nl_CardioTest : ILangCardioTest
    {
        public int ExerciseID { get; set; }
        public string Name { get; set; }
    }
}
