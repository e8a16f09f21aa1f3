/*
 * Code-behind for the ManageDateTime settings sheet (DataContext ManageDateTimeVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageDateTime.xaml
    /// </summary>
    public partial class ManageDateTime : UserControl
    {
        public ManageDateTime()
        {
            InitializeComponent();
        }
    }
}
