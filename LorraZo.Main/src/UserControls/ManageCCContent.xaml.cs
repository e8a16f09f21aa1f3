/*
 * Code-behind for the ManageCCContent settings sheet (DataContext ManageCCContentVM (written in another branch)); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageCCContent.xaml
    /// </summary>
    public partial class ManageCCContent : UserControl
    {
        public ManageCCContent()
        {
            InitializeComponent();
        }
    }
}
