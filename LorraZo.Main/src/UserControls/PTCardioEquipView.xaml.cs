/*
 * Code-behind for the cardio test list of the physical test toolbox (PTCardioEquipViewModel); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for PTCardioEquipView.xaml
    /// </summary>
    public partial class PTCardioEquipView : UserControl
    {
        public PTCardioEquipView()
        {
            InitializeComponent();
        }
    }
}
