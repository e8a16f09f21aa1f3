/*
 * Language-independent view of an exercise name row, keyed by ExerciseID.
 */
using System.Linq.Expressions;

namespace LorraZo.Model
{
  /// <summary>
  /// Abstracted language strength/cardio exercise.
  /// </summary>
  public interface ILangExercise
  {
    int ExerciseID { get; set; }
    string Name { get; set; }
  }
}
