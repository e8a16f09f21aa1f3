/*
 * Contract for a training item that exposes its test result and its activity state ID.
 */
namespace LorraZo.Model
{
  public interface IActiveTrainingItem
  {
    int TestResult { get; set; }
    int ActivityStateID { get; set; }
  }
}
