/*
 * Builds MigraDoc tables from graph data, with the X values in the first column and one Y-value
 * column per graph. The column widths come from the caller, usually worked out by UnitHelper. Both
 * builders use the "TableHeader" and "TableContent" styles and so need a document that defines
 * them. Both return null instead of throwing when input is missing or an exception occurs; the
 * exception is logged first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;

using LorraZo.Controller;
using LorraZo.Model;
using LorraZo.Business;
using static LorraZo.Controller.Logger;

namespace LorraZo.Report
{
    public class Tables
    {
        /// <summary>
        /// Lists the first series of one graph: a shaded header row with the axis titles, then one
        /// row per point. Returns null if the graph or its first series is missing.
        /// </summary>
        public static Table Define2ColumnTable(GraphDataViewModel graph, Unit col1Width, Unit col2Width)
        {
            if (graph == null) return null;

            try
            {
                Table table = new Table();
                table.Borders.Visible = true;
                table.Borders.Width = 0.75;
                table.TopPadding = 3;
                table.BottomPadding = 3;
                table.LeftPadding = 2;
                table.RightPadding = 2;
                // Padding is in points; the borders set here are the inner grid, and the outer box
                // is drawn thicker at the end.
                table.Rows.VerticalAlignment = VerticalAlignment.Top;

                // Create 2 columns for our larger 2-column tables
                table.AddColumn(col1Width);
                table.AddColumn(col2Width);

                // Create the header of the table
                Row row = table.AddRow();
                row.Style = "TableHeader";
                // Heading rows repeat at the top of each page when MigraDoc breaks the table
                // across pages.
                row.HeadingFormat = true;
                row.Shading.Color = Colors.PaleGoldenrod;
                row.Cells[0].AddParagraph(graph.XAxisTitle);
                row.Cells[1].AddParagraph(graph.YAxisTitle);

                // Create the contents of the table
                SeriesData series = graph.SeriesDataCollection.FirstOrDefault();
                if (series == null) return null;

                ObservableCollection<ISeriesPoint> seriesPoints = series.SeriesPoints;

                // The type of the first point decides how every point is cast; a point of another
                // type throws InvalidCastException, which the catch turns into a null result. An
                // empty series matches neither branch and yields a header-only table.
                if (seriesPoints.FirstOrDefault() is SeriesPointDate)
                {
                    foreach (ISeriesPoint seriesPoint in seriesPoints)
                    {
                        SeriesPointDate sp = (SeriesPointDate)seriesPoint;
                        row = table.AddRow();
                        row.Style = "TableContent";
                        // Date X values go through the same ConvertToDisplay formatter that the
                        // width calculations use, so the measured and printed text agree.
                        row.Cells[0].AddParagraph(ConvertToDisplay.GetDateFormattedString(sp.XValue));
                        row.Cells[1].AddParagraph(sp.YValue.ToString());
                    }
                }
                else if (seriesPoints.FirstOrDefault() is SeriesPointInt)
                {
                    foreach (ISeriesPoint seriesPoint in seriesPoints)
                    {
                        SeriesPointInt sp = (SeriesPointInt)seriesPoint;
                        row = table.AddRow();
                        row.Style = "TableContent";
                        row.Cells[0].AddParagraph(sp.XValue.ToString());
                        row.Cells[1].AddParagraph(sp.YValue.ToString());
                    }
                }


                // Create the borders of the table
                table.SetEdge(0, 0, table.Columns.Count, table.Rows.Count, Edge.Box, BorderStyle.Single, 1.5, Colors.Black);

                return table;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }

        /// <summary>
        /// Lists graphs startGraph through endGraph side by side; the bounds are 1-based and
        /// inclusive, so graphs[startGraph - 1] fills column 1. For example, startGraph 4 and
        /// endGraph 6 give four columns: X values, then the Y values of graphs[3], graphs[4] and
        /// graphs[5].
        /// </summary>
        public static Table DefineMultiColumnTable(List<GraphDataViewModel> graphs, Unit colWidth, int startGraph, int endGraph)
        {
            // Only graphs[0] is checked, because its first series supplies the row count and every
            // X value.
            if (graphs == null || graphs.Count <= 0) return null;
            if (graphs[0].SeriesDataCollection == null || graphs[0].SeriesDataCollection.Count <= 0) return null;
            if (graphs[0].SeriesDataCollection[0].SeriesPoints == null || graphs[0].SeriesDataCollection[0].SeriesPoints.Count <= 0) return null;

            try
            {
                // Create seriesPoints count
                int rowCount = graphs[0].SeriesDataCollection[0].SeriesPoints.Count;

                // Create a table and it's column definitions, first specify the style in which the table mostly should look
                Table table = new Table();
                table.Borders.Visible = true;
                table.Borders.Width = 0.75;
                table.TopPadding = 3;
                table.BottomPadding = 3;
                table.LeftPadding = 2;
                table.RightPadding = 2;
                table.Rows.VerticalAlignment = VerticalAlignment.Top;

                // Create the first column for the value
                table.AddColumn(colWidth);

                // Create enough columns for each graph, limits the number of columns
                for (int graphsIndex = startGraph; graphsIndex <= endGraph; graphsIndex++)
                {
                    // Adds one column per graph in the range, giving endGraph - startGraph + 1
                    // value columns after the X column.
                    table.AddColumn(colWidth);
                }

                Row row = table.AddRow();
                row.Style = "TableHeader";
                row.HeadingFormat = true;
                row.Shading.Color = Colors.PaleGoldenrod;

                // First column using the XAxisTitle
                int colIndex = 0;
                row.Cells[colIndex].AddParagraph(graphs[0].XAxisTitle);

                // The next columns use the YAxisTitle
                for (int graphsIndex = startGraph; graphsIndex <= endGraph; graphsIndex++)
                {
                    colIndex++;
                    row.Cells[colIndex].AddParagraph(graphs[graphsIndex - 1].YAxisTitle);
                }

                //add rows for x values
                colIndex = 0;
                // Row 0 is the header, so data rows start at 1 and point rowIndex - 1 fills row
                // rowIndex.
                for (int rowIndex = 1; rowIndex <= rowCount; ++rowIndex)
                {
                    
                    row = table.AddRow();
                    row.Style = "TableContent";
                    ISeriesPoint sp = graphs[0].SeriesDataCollection[0].SeriesPoints[rowIndex - 1];
                    // A point that is neither a date nor an int point leaves its X cell empty.
                    string s = "";
                    //parse the x value
                    if (sp is SeriesPointDate)
                    {
                        s = ConvertToDisplay.GetDateFormattedString((sp as SeriesPointDate).XValue);
                    }
                    else if (sp is SeriesPointInt)
                    {
                        s = (sp as SeriesPointInt).XValue.ToString();
                    }
                    
                    // colIndex stays 0 here, so this loop fills only the X column; the Y columns
                    // are filled column by column afterwards.
                    row.Cells[colIndex].AddParagraph(s);
                }
                
                //add columns for y values
                for (int graphsIndex = startGraph; graphsIndex <= endGraph; graphsIndex++)
                {
                    colIndex++;
                    // Only the first series of each graph is used; a missing series leaves that
                    // column blank under its header.
                    SeriesData graphData = graphs[graphsIndex - 1].SeriesDataCollection[0];
                    if (graphData != null)
                    {
                        //populate the column
                        ObservableCollection<ISeriesPoint> sps = graphData.SeriesPoints;
                        for (int rowIndex = 1; rowIndex <= rowCount; ++rowIndex)
                        {
                            // Each graph's series must have at least rowCount points; a shorter
                            // one throws ArgumentOutOfRangeException and the whole table becomes
                            // null. Extra points are ignored.
                            table[rowIndex, colIndex].AddParagraph(sps[rowIndex - 1].YValue.ToString());
                        }
        
                    }
                }
                // Create the borders of the table
                table.SetEdge(0, 0, table.Columns.Count, table.Rows.Count, Edge.Box, BorderStyle.Single, 1.5, Colors.Black);

                return table;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return null;
            }
        }
    }
}
