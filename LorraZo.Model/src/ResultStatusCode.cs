namespace LorraZo.Model
{
  /// <summary>
  /// Status code of a call.
  /// E.g. error processing operation.
  /// </summary>
  public enum ResultStatusCode
  {
    /// <summary>
    /// Status ok.
    /// </summary>
    SUCCESS = 0,
    /// <summary>
    /// Not ok.
    /// </summary>
    ERROR = 100,
  }
}
