/*
 * Code-behind for the ManageUnits settings sheet (DataContext ManageUnitsVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageUnits.xaml
    /// </summary>
    public partial class ManageUnits : UserControl
    {
        public ManageUnits()
        {
            InitializeComponent();
        }
    }
}
