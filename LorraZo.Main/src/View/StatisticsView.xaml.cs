/*
 * Code-behind for the statistics view, whose XAML holds a TitleButtons control; it only loads the
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

using LorraZo.Main.UserControls;

namespace LorraZo.Main.View
{
    /// <summary>
    /// Interaction logic for StatisticsView.xaml
    /// </summary>
    public partial class StatisticsView : UserControl
    {
        public StatisticsView()
        {
            InitializeComponent();
        }
    }
}
