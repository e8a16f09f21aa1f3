/*
 * Holds a localized exercise name keyed by ExerciseID.
 */
namespace LorraZo.Model
{
    public class fr_Exercise : ILangExercise
    {
        public int ExerciseID { get; set; }
        public string Name { get; set; }
    }
}
