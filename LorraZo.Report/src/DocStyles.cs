/*
 * Sets up every paragraph style the report uses by name, so it must run on the document before the
 * cover and charts are built. It adjusts MigraDoc's built-in Normal, heading, header and footer
 * styles and then adds custom styles. Each new style is based on Normal, except TableHeader, which
 * is based on TableContent, so any font setting a style leaves out comes from Normal. A failure is
 * logged and swallowed, and any style after the failing step is never added.
 */
using System;

using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.DocumentObjectModel.Shapes.Charts;
using MigraDoc.DocumentObjectModel.Tables;

using static LorraZo.Controller.Logger;

namespace LorraZo.Report
{
    /// <summary>
    /// Class to contain document styles for the report
    /// </summary>
    public class DocStyles
    {
        /// <summary>
        /// Define the document styles the report
        /// </summary>
        public static void DefineStyles(Document document)
        {
            try
            {
                // Get the predefined style Normal.
                Style style = document.Styles["Normal"];

                // Because all styles are derived from Normal, the next line changes the 
                // font of the whole document. Or, more exactly, it changes the font of
                // all styles and paragraphs that do not redefine the font.
                style.Font.Name = "Times New Roman";

                // Heading1 to Heading9 are predefined styles with an outline level. An outline level
                // other than OutlineLevel.BodyText automatically creates the outline (or bookmarks) 
                // in PDF.

                style = document.Styles["Heading1"];
                style.Font.Name = "Tahoma";
                style.Font.Size = Unit.FromPoint(14);
                style.Font.Bold = true;
                style.Font.Color = Colors.DarkBlue;
                // Every Heading1 paragraph starts on a new page.
                style.ParagraphFormat.PageBreakBefore = true;
                style.ParagraphFormat.SpaceAfter = Unit.FromPoint(6);
                style = document.Styles["Heading2"];
                style.Font.Size = Unit.FromPoint(12);
                style.Font.Bold = true;
                // Heading2 sets PageBreakBefore to false explicitly, and KeepWithNext keeps each
                // subheading on the same page as the paragraph after it.
                style.ParagraphFormat.PageBreakBefore = false;
                style.ParagraphFormat.SpaceBefore = Unit.FromPoint(6);
                style.ParagraphFormat.SpaceAfter = Unit.FromPoint(6);
                style.ParagraphFormat.KeepWithNext = true;

                style = document.Styles["Heading3"];
                style.Font.Size = Unit.FromPoint(10);
                style.Font.Bold = true;
                style.Font.Italic = true;
                style.ParagraphFormat.SpaceBefore = Unit.FromPoint(6);
                style.ParagraphFormat.SpaceAfter = Unit.FromPoint(3);

                style = document.Styles[StyleNames.Header];
                // A right tab at 16 cm in the header and a centred tab at 8 cm in the footer let
                // text be aligned with tab characters.
                style.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right);

                style = document.Styles[StyleNames.Footer];
                style.ParagraphFormat.AddTabStop("8cm", TabAlignment.Center);

                // Create a new style called TextBox based on style Normal
                style = document.Styles.AddStyle("TextBox", "Normal");
                // TextBox paragraphs are justified, framed by a 2.5 pt border set 3 pt from the
                // text, and shaded sky blue.
                style.ParagraphFormat.Alignment = ParagraphAlignment.Justify;
                style.ParagraphFormat.Borders.Width = 2.5;
                style.ParagraphFormat.Borders.Distance = "3pt";
                style.ParagraphFormat.Shading.Color = Colors.SkyBlue;

                // Create a new style called TOC based on style Normal
                style = document.Styles.AddStyle("TOC", "Normal");
                // The TOC style moves tabbed text to a right tab at 16 cm with a dotted leader.
                style.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right, TabLeader.Dots);
                style.ParagraphFormat.Font.Color = Colors.Blue;

                style = document.Styles.AddStyle("TableContent", "Normal");
                style.Font.Name = "Arial";
                style.Font.Size = Unit.FromPoint(8);
                style.ParagraphFormat.Alignment = ParagraphAlignment.Center;

                // TableHeader repeats TableContent's Arial 8 pt centred settings and adds bold.
                style = document.Styles.AddStyle("TableHeader", "TableContent");
                style.Font.Name = "Arial";
                style.Font.Size = Unit.FromPoint(8);
                style.Font.Bold = true;
                style.ParagraphFormat.Alignment = ParagraphAlignment.Center;

                // CoverTableLeft styles the cover rows and is also the font used to measure label
                // widths, so changing its font or size changes the width of the cover's first
                // column.
                style = document.Styles.AddStyle("CoverTableLeft", "Normal");
                style.Font.Name = "Arial";
                style.Font.Size = Unit.FromPoint(10);
                style.ParagraphFormat.Alignment = ParagraphAlignment.Left;

                // CoverTableRight right-aligns the company block on the cover.
                style = document.Styles.AddStyle("CoverTableRight", "Normal");
                style.Font.Name = "Arial";
                style.Font.Size = Unit.FromPoint(10);
                style.ParagraphFormat.Alignment = ParagraphAlignment.Right;

                // ChartLabel formats chart tick labels and the legend, and ChartAxisTitle is its
                // bold counterpart for axis titles.
                style = document.Styles.AddStyle("ChartLabel", "Normal");
                style.Font.Name = "Times New Roman";
                style.Font.Size = Unit.FromPoint(8);

                style = document.Styles.AddStyle("ChartAxisTitle", "Normal");
                style.Font.Name = "Times New Roman";
                style.Font.Size = Unit.FromPoint(8);
                style.Font.Bold = true;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }
    }
}
