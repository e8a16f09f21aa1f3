using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// View of CMPatientScreenVM, the client mode patient screen.
    /// </summary>
    public partial class CMPatientScreen : UserControl
    {
        public CMPatientScreen()
        {
            InitializeComponent();
        }
    }
}
