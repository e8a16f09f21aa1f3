/*
 * Holds the title, message and step count for a progress display; the constructor sets all three,
 * and they stay settable afterwards.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// User-defined. Assign a title, message, and the progress bar will take care of the rest.
  /// </summary>
  public class ProgressBar
  {
    #region Constructors..............................................
    public ProgressBar(string title, string msg, int numSteps)
    {
      Title = title;
      Message = msg;
      // numSteps is stored as given with no check, so zero or negative counts pass straight
      // through to whatever reads NumSteps.
      NumSteps = numSteps;
    }
    #endregion .............................................. Constructors

    #region Public properties.........................................
    public string Title
    {
      get;
      set;
    }

    public string Message
    {
      get;
      set;
    }

    public int NumSteps
    {
      get;
      set;
    }
    #endregion ....................................... Public properties
  }
}
