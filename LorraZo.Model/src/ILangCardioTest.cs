using LorraZo.StringResource;

namespace LorraZo.Model
{
  /// <summary>
  /// Abstraction to cardio tests.
  /// </summary>
  public interface ILangCardioTest
  {
    /// <summary>
    /// Index ID.
    /// PK
    /// </summary>
    int ExerciseID { get; set; }
    /// <summary>
    /// E.g. conconi.
    /// Full name of item.
    /// </summary>
    string Name { get; set; }
  }
}
