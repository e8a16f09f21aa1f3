/*
 * Code-behind for the ManageDBRestore settings sheet (DataContext ManageDBRestoreVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageDBRestore.xaml
    /// </summary>
    public partial class ManageDBRestore : UserControl
    {
        public ManageDBRestore()
        {
            InitializeComponent();
        }
    }
}
