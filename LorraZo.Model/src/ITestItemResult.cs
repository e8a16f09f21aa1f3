/*
 * Minimal result contract for one exercise within a physical test, identified only by its
 * ExerciseID.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Result of a test exercise (within a physical test).
  /// To get, the user must log in before (so we know who's the client).
  /// </summary>
  public interface ITestItemResult
  {
    #region Properties................................................

    int ExerciseID { get; set; }
    #endregion ........................................... Properties
  }
}
