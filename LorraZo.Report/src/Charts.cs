/*
 * Turns a graph view model into a MigraDoc chart of the requested size, or returns null when any
 * step fails. DefineChart first builds the x labels and one series per data set, then the axes,
 * and only then styles the plot area and adds a legend. Each helper logs its failures and returns
 * false rather than throwing. The y axis starts at zero and ends at a rounded maximum chosen by
 * CalcStepSize and RoundUpToStep, which also sets the gridline spacing.
 */
using System;
using System.Linq;

using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes.Charts;
using MigraDoc.DocumentObjectModel.Tables;
using MigraDoc.Rendering;

using LorraZo.Model;
using LorraZo.Business;
using static LorraZo.Controller.Logger;

namespace LorraZo.Report
{
    public class Charts
    {
        /// <summary>
        /// Define The MigraDoc document chart from the given graph data
        /// </summary>
        public static Chart DefineChart(GraphDataViewModel graphData, Unit maxWidth, Unit maxHeight)
        {
            // A null view model gives null rather than an exception, so callers have to check the
            // result before placing it.
            if (graphData == null)
            {
                return null;
            }

            try
            {
                Chart chart = new Chart();
                chart.Left = 0;
                chart.Width = maxWidth;
                chart.Height = maxHeight;

                //
                // initialise series
                if (!InitChartSeries(graphData, chart))
                {
                    ErrorLogFile.LogRaw(Environment.NewLine + "Error initialising chart series: " + graphData.GraphTitle);
                    return null;
                }

                //
                // initialise axes
                if (!InitChartAxes(graphData, chart))
                {
                    // This point is reached only after InitChartSeries succeeded, which means
                    // SeriesDataCollection and every series' point list are non-null. The y-range
                    // query in InitChartAxes depends on that.
                    ErrorLogFile.LogRaw(Environment.NewLine + "Error initialising chart axes: " + graphData.GraphTitle);
                    return null;
                }

                chart.PlotArea.LineFormat.Color = Colors.DarkGray;
                chart.PlotArea.LineFormat.Width = 1;

                //
                // add legend
                if (chart.SeriesCollection.Count > 1)
                {
                    // The legend sits below the plot in ChartLabel style and is added only when
                    // there are two or more series.
                    Legend legend = chart.BottomArea.AddLegend();
                    legend.Style = "ChartLabel";
                }

                return chart;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return null;
            }
        }

        /// <summary>
        /// Initialise series on chart from given graph data object
        /// </summary>
        private static bool InitChartSeries(GraphDataViewModel graphData, Chart chart)
        {
            try
            {
                // Every missing input returns false instead of throwing. Any exception while
                // adding series is logged and also turned into false.
                if ((graphData == null) || (graphData.SeriesDataCollection == null) || (chart == null))
                {
                    return false;
                }

                //
                // set xaxis values
                SeriesData firstSeriesData = graphData.SeriesDataCollection.FirstOrDefault();
                // X labels come only from the first series, and the other series are matched to
                // them by position.
                if (firstSeriesData == null)
                {
                    return false;
                }

                var xpoints = firstSeriesData.SeriesPoints;
                if ((xpoints == null) || (xpoints.Count <= 0))
                {
                    return false;
                }

                String[] xvalues;
                // The type of the first point decides how every label is formatted: dates through
                // ConvertToDisplay, integers with ToString. Any other point type leaves the label
                // list empty.
                if (xpoints.FirstOrDefault() is SeriesPointDate)
                {
                    xvalues = (from s in xpoints
                               select ConvertToDisplay.GetDateFormattedString((s as SeriesPointDate).XValue)).ToArray();
                }
                else if (xpoints.FirstOrDefault() is SeriesPointInt)
                {
                    xvalues = (from s in xpoints
                               select (s as SeriesPointInt).XValue.ToString()).ToArray();
                }
                else
                {
                    xvalues = new string[0];
                }

                // With an interval above 1, only every interval-th label is kept, counting from
                // the first. For example, interval 3 over 7 points keeps labels 0, 3 and 6 and
                // blanks the rest, while all points are still plotted.
                if (graphData.XAxisInterval > 1)
                {
                    //
                    // get every 'Interval' value
                    for (int i = 0; i < xvalues.Length; ++i)
                    {
                        if (((i % graphData.XAxisInterval) != 0))
                        {
                            xvalues[i] = "";
                        }
                    }
                }

                // One XSeries holds every label, blanks included, so label positions stay aligned
                // with point indices.
                XSeries xseries = chart.XValues.AddXSeries();
                xseries.Add(xvalues);

                //
                // add series values
                foreach (SeriesData seriesData in graphData.SeriesDataCollection)
                {
                    double[] values = (from s in seriesData.SeriesPoints
                                       select s.YValue).ToArray();
                    MigraDoc.DocumentObjectModel.Shapes.Charts.Series series = chart.SeriesCollection.AddSeries();
                    series.ChartType = GetChartType(seriesData);
                    series.Name = seriesData.SeriesTitle;
                    // Line series get a 2 pt line and size-5 markers, and column series keep a 1
                    // pt outline.
                    if (series.ChartType == ChartType.Line)
                    {
                        series.LineFormat.Width = 2;
                        series.MarkerSize = 5;
                    }
                    else
                    {
                        series.LineFormat.Width = 1;
                    }
                    // Without TreatZeroAsNull the values are added as one array. With it, each
                    // zero is added as a blank point and every other value as a number, so either
                    // way the series keeps one entry per point.
                    if (!seriesData.TreatZeroAsNull)
                    {
                        chart.DisplayBlanksAs = BlankType.Zero;
                        series.Add(values);
                    }
                    else
                    {
                        chart.DisplayBlanksAs = BlankType.NotPlotted;
                        if (values != null)
                        {
                            foreach (double val in values)
                            {
                                if (val == 0)
                                {
                                    series.AddBlank();
                                }
                                else
                                {
                                    series.Add(val);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Initialise axes on the given chart from the given graph data object
        /// </summary>
        private static bool InitChartAxes(GraphDataViewModel graphData, Chart chart)
        {
            try
            {
                //
                // set xaxis properties
                chart.XAxis.MajorTickMark = TickMarkType.Outside;
                chart.XAxis.Title.Caption = graphData.XAxisTitle;
                chart.XAxis.Title.VerticalAlignment = VerticalAlignment.Center;
                chart.XAxis.Title.Style = "ChartAxisTitle";
                chart.XAxis.MajorTick = 5;
                chart.XAxis.TickLabels.Style = "ChartLabel";
                // MigraDoc 6 has no tick label orientation, so the labels stay horizontal.

                //
                // set yaxis properties
                chart.YAxis.Title.Caption = graphData.YAxisTitle;
                chart.YAxis.Title.Alignment = HorizontalAlignment.Left;
                chart.YAxis.Title.VerticalAlignment = VerticalAlignment.Center;
                chart.YAxis.Title.Orientation = 90;
                chart.YAxis.Title.Style = "ChartAxisTitle";
                chart.YAxis.MajorTickMark = TickMarkType.Outside;
                chart.YAxis.TickLabels.Style = "ChartLabel";
                chart.YAxis.HasMajorGridlines = true;
                // The minimum is pinned to zero, and only the maximum and tick spacing follow the
                // data.
                chart.YAxis.MinimumScale = 0;
                // The y values of all series are pooled so the scale fits the highest point
                // anywhere on the chart.
                var yList = (from s in graphData.SeriesDataCollection
                             from p in s.SeriesPoints
                             select p.YValue).ToList();
                // With no values, or only zeros, the axis runs from 0 to 1 in steps of 0.2 instead
                // of a range with no height.
                if ((yList == null) || (yList.Count == 0) || ((yList.Max() == 0) && (yList.Min() == 0)))
                {
                    chart.YAxis.MaximumScale = 1;
                    chart.YAxis.MajorTick = 0.2;
                }
                else
                {
                    var maxVal = yList.Max();
                    // Example: a maximum of 37 gives a step of 10 and rounds up to 40, with ticks
                    // every 10.
                    var step = CalcStepSize(maxVal);
                    var maximum = RoundUpToStep(maxVal, step);
                    // When the maximum already lies on a step, such as 40, one more step is added
                    // to give 50, leaving room above the highest point.
                    if (maximum == maxVal)
                    {
                        maximum = maximum + step;
                    }
                    chart.YAxis.MaximumScale = maximum;
                    chart.YAxis.MajorTick = step;
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the migraDoc chart type from the given SeriesData type
        /// </summary>
        private static ChartType GetChartType(SeriesData seriesData)
        {
            // Bar maps to 2D columns and Line to lines, and any other series type falls back to 2D
            // columns.
            switch (seriesData.SeriesType)
            {
                case GraphSeriesType.COLUMN:
                    return ChartType.Column2D;
                case GraphSeriesType.LINE:
                    return ChartType.Line;
                default:
                    return ChartType.Column2D;
            }
        }

        /// <summary>
        /// Calculate the graph step size from the given maximum value
        /// </summary>
        private static double CalcStepSize(double maxVal)
        {
            //
            // if between 1 and 10 return 1
            if ((maxVal <= 10) && (maxVal > 1))
            {
                return 1.0;
            }

            // Above 10 the step is the smallest power of ten, from 10 up to 10^9, that leaves at
            // most ten steps. For example, 37 gives 10, 250 gives 100, and 1000 gives 100 because
            // 1000/100 is exactly 10.
            if (maxVal > 10)
            {
                //
                // calc step size based on powers of 10
                for (int i = 1; i < 10; ++i)
                {
                    if ((maxVal / Math.Pow(10.0, i)) <= 10.0)
                    {
                        return Math.Pow(10.0, i);
                    }
                }
            }
            else
            {
                // At or below 1 the step is the first power of ten from 0.1 downward that puts
                // maxVal/step in (1, 10]: 1 and 0.35 give 0.1, and 0.05 gives 0.01. When no power
                // fits, including zero, negatives and values above 10^10, the method returns
                // maxVal divided by 10.
                for (int i = -1; i > -10; --i)
                {
                    double val = maxVal / Math.Pow(10.0, i);
                    if ((val <= 10) && (val > 1))
                    {
                        return Math.Pow(10.0, i);
                    }
                }
            }

            //
            // default
            return maxVal / 10.0;
        }
        /// <summary>
        /// Rounds val up to the next whole multiple of step, so 37 with step 10 gives ceil(3.7) =
        /// 4, which is 40, and an exact multiple is unchanged. The quotient is cast to int, so it
        /// has to stay within int range.
        /// </summary>
        private static double RoundUpToStep(double val, double step)
        {
            int div = (int)Math.Ceiling(val / step);
            return div * step;
        }
    }
}
