/*
 * Code-behind for the extra test list of the physical test toolbox (PhysicalTestExtratestViewModel); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for PhysicalTestExtratestView.xaml
    /// </summary>
    public partial class PhysicalTestExtratestView : UserControl
    {
        public PhysicalTestExtratestView()
        {
            InitializeComponent();
        }
    }
}
