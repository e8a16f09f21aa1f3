namespace LorraZo.Model
{
  /// <summary>
  /// Types of graph to render onto.
  /// </summary>
  public enum GraphSeriesType
  {
    /// <summary>
    /// Line graph
    /// </summary>
    LINE = 0,
    /// <summary>
    /// Bar graph
    /// </summary>
    COLUMN
  }
}
