/*
 * Code-behind for the test results chart view; it does nothing beyond loading its XAML layout.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls.DataVisualization;
using System.Windows.Controls.DataVisualization.Charting;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    using static LorraZo.Controller.Msg;
    public partial class GraphTestResultsView
    {
        public GraphTestResultsView()
        {
            InitializeComponent();
        }
    }
}
