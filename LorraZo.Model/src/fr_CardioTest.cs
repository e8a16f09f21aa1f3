/*
 * French name of a cardio test, keyed by ExerciseID.
 */
namespace LorraZo.Model
{
    public class fr_CardioTest : ILangCardioTest
    {
        public int ExerciseID { get; set; }
        public string Name { get; set; }
    }
}
