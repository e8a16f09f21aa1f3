/*
 * Code-behind that does nothing beyond loading the XAML layout of the physical test options view.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Displays the options for testing of gym physical tests.
    /// </summary>
    public partial class PhysicalTestOptions : UserControl
    {
        public PhysicalTestOptions()
        {
            InitializeComponent();
        }
    }
}
