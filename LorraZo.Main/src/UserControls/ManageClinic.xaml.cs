/*
 * Code-behind for the ManageClinic settings sheet (DataContext ManageClinicVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageClinic.xaml
    /// </summary>
    public partial class ManageClinic : UserControl
    {
        public ManageClinic()
        {
            InitializeComponent();
        }
    }
}
