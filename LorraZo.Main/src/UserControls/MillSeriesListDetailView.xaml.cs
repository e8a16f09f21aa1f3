/*
 * Code-behind for the mill series list detail view (MillSeriesListViewModel); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for MillSeriesListDetailView.xaml
    /// </summary>
    public partial class MillSeriesListDetailView : UserControl
    {
        public MillSeriesListDetailView()
        {
            InitializeComponent();
        }
    }
}
