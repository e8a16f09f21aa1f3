using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// View of SessionResultVM: one training session's results.
    /// </summary>
    public partial class SessionResultView : UserControl
    {
        public SessionResultView()
        {
            InitializeComponent();
        }
    }
}
