/*
 * Code-behind for the ManagePhysio settings control; its constructor only loads the layout defined
 * in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManagePhysio.xaml
    /// </summary>
    public partial class ManagePhysio : UserControl
    {
        public ManagePhysio()
        {
            InitializeComponent();
        }
    }
}
