/*
 * Code-behind for the ManageEquip settings sheet (DataContext ManageEquipVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageEquip.xaml
    /// </summary>
    public partial class ManageEquip : UserControl
    {
        public ManageEquip()
        {
            InitializeComponent();
        }
    }
}
