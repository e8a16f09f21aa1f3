/*
 * Holds the chart data for one graph: its titles, two sort keys and a collection of series. The
 * derived properties read that collection to count the series, pick the first one and size the
 * X-axis step. The validity checks let report code skip graphs that have no usable data. A graph
 * counts as valid when at least one of its series has points whose Y values are not all zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LorraZo.Model
{

    [Serializable]
    public class GraphDataViewModel
    {
        /// <summary>
        /// Both sort keys start at 0. SeriesDataCollection stays null until it is assigned, and
        /// every member below checks for that.
        /// </summary>
        public GraphDataViewModel(int graphID)
        {
            GraphID = graphID;
            SortID1 = 0;
            SortID2 = 0;
        }

        public int GraphID { get; set; }
        public string GraphTitle { get; set; }
        public string XAxisTitle { get; set; }
        public string YAxisTitle { get; set; }
        public int SortID1 { get; set; }
        public int SortID2 { get; set; }
        public ObservableCollection<SeriesData> SeriesDataCollection { get; set; }


        /// <summary>
        /// Returns null both when there is no collection and when the collection is empty.
        /// </summary>
        public SeriesData SingleSeriesData
        {
            get
            {
                if (SeriesDataCollection == null)
                {
                    return null;
                }
                return SeriesDataCollection.FirstOrDefault();
            }
        }

        /// <summary>
        /// True only for two or more series, so a graph with one series or none gives false.
        /// </summary>
        public bool HasMultipleSeries
        {
            get { return SeriesDataCollection != null && SeriesDataCollection.Count > 1; }
        }

        public int NumSeries
        {
            get
            {
                if (SeriesDataCollection != null)
                {
                    return SeriesDataCollection.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Aims for about ten ticks by dividing the largest X value across all series by 10 and
        /// rounding up. For example, a largest X of 25 gives 3, and a largest X of 7 falls in the 2
        /// to 10 band and gives 1.
        /// </summary>
        public int XAxisInterval
        {
            get
            {
                if (IsXAxisInt())
                {
                    // Collects the X values from every series, not only the first one, so the
                    // interval covers the longest series.
                    List<int> xvalues =
                        SeriesDataCollection.Where(s => s.SeriesPoints != null).SelectMany(s => s.SeriesPoints).OfType<SeriesPointInt>().Select(p => p.XValue).
                            ToList();
                    if (xvalues != null && xvalues.Count > 0)
                    {
                        var totalTime = xvalues.Max();
                        var xaxisInterval = totalTime <= 10 && totalTime > 1 ? 1 : (int) Math.Ceiling(totalTime/10.0);
                        return xaxisInterval;
                    }
                }
                // Falls back to 1 when the first point is not a SeriesPointInt or when there are
                // no points.
                return 1;
            }
        }

        public bool IsGraphValid()
        {
            if (SeriesDataCollection == null)
            {
                return false;
            }

            // One valid series is enough to make the whole graph valid.
            if (!DoesGraphContainValidSeries(SeriesDataCollection))
            {
                return false;
            }

            return true;
        }

        public bool DoesGraphContainValidSeries(ObservableCollection<SeriesData> seriesCollection)
        {
            if (seriesCollection == null)
            {
                return false;
            }

            foreach (var seriesData in seriesCollection)
            {
                if (IsSeriesValid(seriesData))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A series fails when it has no points, or when its highest and lowest Y values are both
        /// 0, which means every point is zero. For Y values of 0, 0 and 3 the highest is 3, so the
        /// series is valid, and one negative value alone also makes it valid.
        /// </summary>
        public bool IsSeriesValid(SeriesData seriesData)
        {
            if (seriesData == null || seriesData.SeriesPoints == null || seriesData.SeriesPoints.Count <= 0)
            {
                return false;
            }

            var yvalues = seriesData.SeriesPoints.Select(s => s.YValue).ToList();
            if (yvalues == null || yvalues.Count == 0)
            {
                return false;
            }


            var totalValue = yvalues.Max();
            var minvalue = yvalues.Min();
            if (totalValue == 0 && minvalue == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Judges the X type from the first point of the first series only.
        /// </summary>
        private bool IsXAxisInt()
        {
            if (SingleSeriesData == null || SingleSeriesData.SeriesPoints == null)
            {
                return false;
            }
            var series_start = SingleSeriesData.SeriesPoints.FirstOrDefault();
            if (series_start == null)
            {
                return false;
            }
            if (series_start is SeriesPointInt)
            {
                return true;
            }
            return false;
        }
    }
}
