/*
 * Links one exercise to a user-defined template test, with navigation back to that TemplateTest.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Exercise of a user-defined template test.
  /// </summary>
  public class TemplateTestExercise
  {
    public int TemplateTestID { get; set; }
    public int ExerciseID { get; set; }

    public virtual TemplateTest templatetest { get; set; }
  }
}
