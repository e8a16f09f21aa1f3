/*
 * Code-behind for the quickstart training preview; it only loads its XAML, an empty grid, and adds
 * no behaviour.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for QuickstartTrainPreview.xaml
    /// </summary>
    public partial class QuickstartTrainPreview : UserControl
    {
        public QuickstartTrainPreview()
        {
            InitializeComponent();
        }
    }
}
