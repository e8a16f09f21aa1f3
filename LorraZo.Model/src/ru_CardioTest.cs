/*
 * Holds a localized cardio test name keyed by ExerciseID.
 */
namespace LorraZo.Model
{
    public class ru_CardioTest : ILangCardioTest
    {
        public int ExerciseID { get; set; }
        public string Name { get; set; }
    }
}
