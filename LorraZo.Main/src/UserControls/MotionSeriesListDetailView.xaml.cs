/*
 * Code-behind for the motion series list detail view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for MotionSeriesListDetailView.xaml
    /// </summary>
    public partial class MotionSeriesListDetailView : UserControl
    {
        public MotionSeriesListDetailView()
        {
            InitializeComponent();
        }
    }
}
