/*
 * Code-behind for the session preview of the training program (SessionPreviewVM); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SessionPreviewView.xaml
    /// </summary>
    public partial class SessionPreviewView : UserControl
    {
        public SessionPreviewView()
        {
            InitializeComponent();
        }
    }
}
