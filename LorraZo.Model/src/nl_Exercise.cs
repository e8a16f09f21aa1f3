/*
 * Holds an exercise's name in one language, keyed by ExerciseID.
 */
namespace LorraZo.Model
{
    public partial class nl_Exercise : ILangExercise
    {
        public int ExerciseID { get; set; }
        public string Name { get; set; }
    }
}
