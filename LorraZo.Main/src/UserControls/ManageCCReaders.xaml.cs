/*
 * Code-behind for the ManageCCReaders control; its constructor only loads the layout defined in
 * XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageCCReaders.xaml
    /// </summary>
    public partial class ManageCCReaders : UserControl
    {
        public ManageCCReaders()
        {
            InitializeComponent();
        }
    }
}
