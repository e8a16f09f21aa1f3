/*
 * Code-behind for the ManageFileLocation settings sheet (DataContext ManageFileLocationVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageFileLocation.xaml
    /// </summary>
    public partial class ManageFileLocation : UserControl
    {
        public ManageFileLocation()
        {
            InitializeComponent();
        }
    }
}
