/*
 * One plottable graph series made of a title, its points, the chart type and a flag for hiding
 * zero values; it is marked Serializable so instances can go through .NET serialization.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace LorraZo.Model
{
  /// <summary>
  /// Defines the graph data the includes the title of series, the
  /// points in the series, and the type of graph (to render onto).
  /// </summary>
  [Serializable]
  public class SeriesData
  {
    /// <summary>
    /// Title of series (i.e. the Y quantity corresponding to some X quantity).
    /// E.g. 
    /// Power (Watts) vs Sequence
    /// </summary>
    public string SeriesTitle { get; set; }
    /// <summary>
    /// Nothing here creates the collection, so it is null until a caller assigns one; because it is
    /// an ObservableCollection, a bound chart can react as points are added.
    /// </summary>
    public ObservableCollection<ISeriesPoint> SeriesPoints { get; set; }

    /// <summary>
    /// Line (default), or column.
    /// </summary>
    public GraphSeriesType SeriesType { get; set; }

    /// <summary>
    /// For rendering purposes e.g. to cover up 0 values from showing up.
    /// </summary>
    public bool TreatZeroAsNull { get; set; }
  }
}
