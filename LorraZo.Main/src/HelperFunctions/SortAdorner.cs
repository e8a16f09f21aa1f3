/*
 * Draws a small black triangle near the right edge of an element, such as a sorted list column
 * header. The triangle points up for ascending order and down for descending order. The direction
 * is set only in the constructor, so showing a new sort direction needs a new adorner.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace LorraZo.Main.HelperFunctions
{
    using System.ComponentModel;

    public class SortAdorner : Adorner
    {
        private static readonly Geometry _DescGeometry = Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");
        private static readonly Geometry _AscGeometry = Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");

        public ListSortDirection Direction { get; private set; }
 
        public SortAdorner(UIElement element, ListSortDirection dir)
            : base(element)
        {
            this.Direction = dir;
        }
 
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
 
            Size headerSize = this.AdornedElement.RenderSize;
            // Elements narrower than 20 units get no arrow, because the arrow sits in the
            // rightmost 15 units.
            if (headerSize.Width < 20)
                return;
 
            // For a 100 by 25 header, the 10 by 5 triangle is shifted to (85, 10), which places it
            // 5 units in from the right and centred vertically. Pop below removes this shift.
            drawingContext.PushTransform(
              new TranslateTransform(this.AdornedElement.RenderSize.Width - 15,
                (this.AdornedElement.RenderSize.Height - 5) / 2));
 
            drawingContext.DrawGeometry(Brushes.Black, null,
              this.Direction == ListSortDirection.Ascending ? _AscGeometry : _DescGeometry);
 
            drawingContext.Pop();
        }        
    }
}
