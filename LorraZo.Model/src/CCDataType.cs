namespace LorraZo.Model
{
  /// <summary>
  /// Supported DataTypes (of values)
  /// </summary>
  public enum CCDataType
  {
    /// <summary>
    /// Training results.
    /// </summary>
    TRAINING = 0,
    /// <summary>
    /// Aka physical test results.
    /// </summary>
    TEST,
  }
}
