/*
 * Code-behind for the client mode settings view; its constructor only builds the control from its
 * XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsClientModeView.xaml
    /// </summary>
    public partial class SettingsClientModeView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsClientModeView()
        {
            InitializeComponent();
        }
    }
}
