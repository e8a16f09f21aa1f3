/*
 * Code-behind for the ManageDBBackup settings sheet (DataContext ManageDBBackupVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageDBBackup.xaml
    /// </summary>
    public partial class ManageDBBackup : UserControl
    {
        public ManageDBBackup()
        {
            InitializeComponent();
        }
    }
}
