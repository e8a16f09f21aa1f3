/*
 * Code-behind for the session result sheet of the training program (SessionResultVM); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SessionResultView.xaml
    /// </summary>
    public partial class SessionResultView : UserControl
    {
        public SessionResultView()
        {
            InitializeComponent();
        }
    }
}
