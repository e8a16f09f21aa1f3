/*
 * Links one exercise to an ongoing test by an ID pair, with navigation to that test.
 */
namespace LorraZo.Model
{
  public class OngoingTestExercise
  {
    public int OngoingTestID { get; set; }
    public int ExerciseID { get; set; }

    public virtual OngoingTest ongoingtest { get; set; }
  }
}
