/*
 * A graph point placed by its sequence number, with a double Y value.
 */
namespace LorraZo.Model
{
  /// <summary>
  /// Encapsulates a point in a series (including the X and Y values).
  /// </summary>
  public interface ISeriesPoint
  {
    double YValue { get; set; }
    int SeqNr { get; set; }
  }
}
