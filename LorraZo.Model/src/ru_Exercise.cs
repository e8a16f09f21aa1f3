/*
 * Holds a localized exercise name keyed by ExerciseID.
 */
namespace LorraZo.Model
{
    public class ru_Exercise : ILangExercise
    {
        public int ExerciseID { get; set; }
        public string Name { get; set; }
    }
}
