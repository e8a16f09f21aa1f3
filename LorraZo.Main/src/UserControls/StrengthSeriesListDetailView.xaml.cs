/*
 * Code-behind for the StrengthSeriesListDetailView user control; its constructor only loads the
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for StrengthSeriesListDetailView.xaml
    /// </summary>
    public partial class StrengthSeriesListDetailView : UserControl
    {
        public StrengthSeriesListDetailView()
        {
            InitializeComponent();
        }
    }
}
