/*
 * Draws a filled, outlined rectangle on the first page of a PdfDocument created inside the method.
 */
using MigraDoc.DocumentObjectModel;
using MigraDoc.Rendering;

using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace LorraZo.Report
{
    public class Graphics
    {
        public static void DrawLegend(Document document, string title)
        {
            PdfDocument pdfDocument = new PdfDocument();

            PdfPage page = pdfDocument.AddPage();

            XGraphics gfx = XGraphics.FromPdfPage(page);

            XPen pen = new XPen(XColors.RoyalBlue, 10);
            XSolidBrush myBrush = new XSolidBrush(XColors.SeaGreen);
            // Coordinates are points from the top-left of the page: x 50, y 500, 450 wide, 150
            // high, with a 10-point outline.
            gfx.DrawRectangle(pen, myBrush, 50, 500, 450, 150);
            gfx.Dispose();
        }
    }
}
