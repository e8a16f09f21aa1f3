/*
 * Works out page widths and table column widths in MigraDoc Units for laying out the result
 * tables. Column widths come from measuring the longest single word of each title or sample value,
 * on the assumption that cells wrap only at spaces. Fonts are read from the document's
 * "TableHeader" and "TableContent" styles and turned into PDFsharp XFonts for measuring.
 * GetNumTables then uses a column width to decide how many tables a set of graph columns must be
 * split into to fit across the page.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Tables;

using PdfSharp.Drawing;
using PdfSharp.Pdf;

using LorraZo.Model;
using LorraZo.Business;
using static LorraZo.Controller.Logger;

namespace LorraZo.Report
{
    public class UnitHelper
    {
        /// <summary>
        /// Extra width added to a measured word to cover the left and right cell padding and the
        /// borders.
        /// </summary>
        public static Unit TABLE_PADDING_WIDTH = Unit.FromPoint(15);

        /// <summary>
        /// Uses the last section's page setup, so later sections with other margins or orientation
        /// are not considered.
        /// </summary>
        public static Unit GetAvailableWidth(Document document)
        {
            if (document == null) return default(Unit);
            Unit availableWidth;
            PageSetup pageSetup = document.LastSection.PageSetup;

            // In landscape the printable width across the page comes from PageHeight, before
            // margins are subtracted.
            if (pageSetup.Orientation == Orientation.Portrait)
            {
                availableWidth = pageSetup.PageWidth;
            }
            else
            {
                availableWidth = pageSetup.PageHeight;
            }
            // Example: a page 595 points across with 56-point margins on each side leaves 483
            // points.
            availableWidth -= pageSetup.LeftMargin + pageSetup.RightMargin;
            return availableWidth;
        }

        public static Unit GetAvailableWidth(Section section)
        {
            if (section == null) return default(Unit);
            Unit availableWidth;
            PageSetup pageSetup = section.PageSetup;

            if (pageSetup.Orientation == Orientation.Portrait)
            {
                availableWidth = pageSetup.PageWidth;
            }
            else
            {
                availableWidth = pageSetup.PageHeight;
            }
            availableWidth -= pageSetup.LeftMargin + pageSetup.RightMargin;
            return availableWidth;
        }

        /// <summary>
        /// Splits the usable width evenly and never goes below minColWidth. Example: 483 points
        /// across 5 columns gives 96.6; with a 60-point minimum the result stays 96.6.
        /// </summary>
        public static Unit CalcDefaultColumnWidth(Document document, Unit minColWidth, int defNumCols)
        {
            if (document == null) return default(Unit);
            Unit colWidth;
            Unit totalWidth = GetAvailableWidth(document);

            colWidth = totalWidth / defNumCols;
            colWidth = Math.Max(colWidth, minColWidth);

            return colWidth;
        }



        /// <summary>
        /// Gives one shared width for every column of a multi-column table. It is the widest single
        /// word among the X-axis title (header font), the first X value (content font) and all Y
        /// titles (header font), plus padding, and never less than the default. Null or empty input
        /// gives a zero width.
        /// </summary>
        public static void CalcMultiColumnWidth(Document document, List<GraphDataViewModel> graphs, Unit defaultColumnWidth, out Unit colWidth)
        {
            if (document == null || graphs == null || graphs.Count <= 0) 
            {
                colWidth = 0;
                return;
            }

            Style s = document.Styles["TableContent"];
            XFont fontContent = ToXFont(s.Font);
            Style h = document.Styles["TableHeader"];
            XFont fontHeader = ToXFont(h.Font);

            string headerStr = graphs[0].XAxisTitle;

            string xaxisStr;
            // Only the first X value is measured, on the assumption that the other values format
            // to a similar width.
            ISeriesPoint sp = graphs[0].SeriesDataCollection[0].SeriesPoints[0];
            if (sp is SeriesPointDate)
            {
                xaxisStr = ConvertToDisplay.GetDateFormattedString((sp as SeriesPointDate).XValue);
            }
            else if (sp is SeriesPointInt)
            {
                xaxisStr = (sp as SeriesPointInt).XValue.ToString();
            }
            else {
                xaxisStr = "";
            }

            Unit width1a = Math.Max(GetMaxWordLen(headerStr, fontHeader), GetMaxWordLen(xaxisStr, fontContent));

            List<string> headerStrs = graphs.Select(g => g.YAxisTitle).ToList();
            Unit width1b = GetMaxWordLen(headerStrs, fontHeader);

            Unit width1 = Math.Max(width1a, width1b);

            // Example: longest word 48 points plus 15 padding is 63; with a 70-point default the
            // width is 70.
            colWidth = Math.Max(defaultColumnWidth, width1 + TABLE_PADDING_WIDTH);
        }

        /// <summary>
        /// Sizes the X column from the X title and first X value, and the Y column from the widest
        /// word of every graph's Y title. If the two do not fit together, the X column loses its
        /// padding and the Y column takes what remains of totalWidth.
        /// </summary>
        public static void Calc2ColumnWidths(Document document, List<GraphDataViewModel> graphs, Unit totalWidth, Unit defaultColumnWidth, 
            out Unit col1Width, out Unit col2Width)
        {
            if (document == null || graphs == null || graphs.Count <= 0)
            {
                col1Width = 0;
                col2Width = 0;
                return;
            }

            Style s = document.Styles["TableContent"];
            XFont fontContent = ToXFont(s.Font);
            Style h = document.Styles["TableHeader"];
            XFont fontHeader = ToXFont(h.Font);

            string headerStr = graphs[0].XAxisTitle;
            
            string xaxisStr;
            ISeriesPoint sp = graphs[0].SeriesDataCollection[0].SeriesPoints[0];
            if (sp is SeriesPointDate)
            {
                xaxisStr = ConvertToDisplay.GetDateFormattedString((sp as SeriesPointDate).XValue);
            }
            else if (sp is SeriesPointInt)
            {
                xaxisStr = (sp as SeriesPointInt).XValue.ToString();
            }
            else
            {
                xaxisStr = "";
            }

            Unit width1 = Math.Max(GetMaxWordLen(headerStr, fontHeader), GetMaxWordLen(xaxisStr, fontContent));

            col1Width = Math.Max(defaultColumnWidth, width1 + TABLE_PADDING_WIDTH);

            List<string> headerStrs = graphs.Select(g => g.YAxisTitle).ToList();
            Unit width2 = GetMaxWordLen(headerStrs, fontHeader);

            col2Width = Math.Max(defaultColumnWidth, width2 + TABLE_PADDING_WIDTH);

            // Example: totalWidth 450, width1 80 makes col1 95; width2 400 makes col2 415, more
            // than the remaining 355, so col1 drops to 80 and col2 becomes 370.
            double rem = totalWidth - col1Width;
            if (col2Width > rem)
            {
                // Only a padded or default-widened X column is reduced, and never below the
                // measured word itself.
                if (col1Width > width1) col1Width = width1;
                col2Width = totalWidth - col1Width;
            }
        }

        /// <summary>
        /// A null list measures as zero, as does an empty one.
        /// </summary>
        private static Unit GetMaxWordLen(List<string> inStrings, XFont font)
        {
            Unit retVal = 0;
            if (inStrings != null)
            {
                Unit len;
                foreach (string s in inStrings)
                {
                    len = GetMaxWordLen(s, font);
                    retVal = Math.Max(retVal, len);
                }
            }
            return retVal;
        }

        private static Unit GetMaxWordLen(string inString, XFont font)
        {
            Unit retVal = 0;
            // Splits on single spaces, so runs of spaces yield empty words that measure zero.
            string[] words = inString.Split(' ');
            if (words != null)
            {
                Unit len;
                foreach (string s in words)
                {
                    len = MeasureStringWidth(s, font);
                    retVal = Math.Max(retVal, len);
                }
            }
            return retVal;
        }

        public static Unit MeasureStringWidth(string text, XFont font)
        {
            if (text == null || font == null) return 0;
            // Measures in a PDFsharp measure context; the width is in points and converts to a Unit
            // as points.
            using (XGraphics gfx = XGraphics.CreateMeasureContext(new XSize(2000, 2000), XGraphicsUnit.Point, XPageDirection.Downwards))
            {
                return gfx.MeasureString(text, font).Width;
            }
        }
        
        /// <summary>
        /// Returns how many tables are needed to show colCount graph columns, and how many graph
        /// columns each can hold. Any non-positive input gives zero for both.
        /// </summary>
        public static int GetNumTables(Unit pageWidthAvailable, Unit colWidth, int colCount, out int maxColsPerTable)
        {
            if (pageWidthAvailable <= 0 || colWidth <= 0 || colCount <= 0)
            {
                maxColsPerTable = 0;
                return 0;
            }
            
            // Example: 483 / 96.6 = 5 columns fit across the page; one is kept for the X values,
            // leaving 4 graph columns per table.
            maxColsPerTable = Math.Max(1, (int)(pageWidthAvailable / colWidth) - 1); //subtract 1 for table that contains the values
            // Ceiling division: 10 graph columns at 4 per table give 2 full tables plus 1 for the
            // remaining 2, so 3.
            int numTables = colCount / maxColsPerTable + ((colCount % maxColsPerTable > 0) ? 1 : 0);
            return numTables;
        }

        /// <summary>
        /// Converts a MigraDoc Font for text measurement. A null font gives Arial 10 regular;
        /// otherwise an empty name falls back to Arial and a zero size to 10.
        /// </summary>
        public static XFont ToXFont(Font font)
        {
            // Hard-coded XFont defaults.
            XFont xfont = new XFont("Arial", 10, XFontStyleEx.Regular);
            
            if (font != null)
            {
                // Use the passed in Font.Name, or use the default.
                string fontName = font.Name;
                if (fontName == "") fontName = xfont.FontFamily.Name;

                // Apply Font style
                XFontStyleEx fontStyle = xfont.Style;
                // Regular is the empty style, so OR-ing in Bold and Italic can build BoldItalic.
                if (font.Bold) fontStyle |= XFontStyleEx.Bold;
                if (font.Italic) fontStyle |= XFontStyleEx.Italic;

                // Use the passed in Font.Size, or use the default.
                double fontSize = font.Size.Point;
                if (fontSize == 0) fontSize = xfont.Size;

                // Return XFont, using the Font properties (or the defaults).
                xfont = new XFont(fontName, fontSize, fontStyle);
            }

            return xfont;
        }

        /// <summary>
        /// A null style gets the same Arial 10 default as a null font.
        /// </summary>
        public static XFont StyleToXFont(Style style)
        {
            if (style == null) return ToXFont(null);
            return ToXFont(style.Font);
        }
    }
}
