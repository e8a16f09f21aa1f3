/*
 * Code-behind for the session edit sheet of the training program (SessionEditVM); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SessionEditView.xaml
    /// </summary>
    public partial class SessionEditView : UserControl
    {
        public SessionEditView()
        {
            InitializeComponent();
        }
    }
}
