/*
 * Code-behind for the ManageImportPatients settings sheet (DataContext ManageImportPatientsVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageImportPatients.xaml
    /// </summary>
    public partial class ManageImportPatients : UserControl
    {
        public ManageImportPatients()
        {
            InitializeComponent();
        }
    }
}
