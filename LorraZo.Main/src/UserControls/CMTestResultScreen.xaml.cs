using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Test result screen of the client mode.
    /// </summary>
    public partial class CMTestResultScreen : UserControl
    {
        public CMTestResultScreen()
        {
            InitializeComponent();
        }
    }
}
