/*
 * Code-behind for the motion series chart control; it only loads XAML.
 */
namespace LorraZo.Main.UserControls
{
    using System.Windows.Controls;

    public partial class DiagramMotionSeriesView : UserControl
    {
        public DiagramMotionSeriesView()
        {
            this.InitializeComponent();
        }
    }
}
