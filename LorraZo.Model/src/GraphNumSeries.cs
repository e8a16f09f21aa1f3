/*
 * Whether a graph holds one series or several; SINGLE is the default.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Number of graph series.
  /// </summary>
  public enum GraphNumSeries
  {
    SINGLE = 0,
    MULTIPLE,
  }
}
