namespace LorraZo.Model
{
  /// <summary>
  /// Which button of the question dialog was pressed.
  /// </summary>
  public enum DialogQuestionResult
  {
    /// <summary>
    /// Yes (if type is YesNo)
    /// </summary>
    BUTTON1 = 0, 
    /// <summary>
    /// No (if type is YesNo)
    /// </summary>
    BUTTON2
  }
}
