/*
 * Name, description and an in-gym flag for an exercise.
 */
namespace LorraZo.Model
{
    public class ExerciseDetail
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public bool InGym { get; set; }
    }
}
