/*
 * Code-behind for the strength machine list of the physical test toolbox (PTStrengthEquipViewModel); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for PTStrengthEquipView.xaml
    /// </summary>
    public partial class PTStrengthEquipView : UserControl
    {
        public PTStrengthEquipView()
        {
            InitializeComponent();
        }
    }
}
