/*
 * Code-behind that only loads the XAML layout used to draw one series in the dashboard.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Used to display a series in dashboard view.
    /// </summary>
    public partial class DiagramSeriesView : UserControl
    {
        public DiagramSeriesView()
        {
            InitializeComponent();
        }
    }
}
