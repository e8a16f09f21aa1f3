/*
 * Code-behind for the ProtocolStrengthPreview control; its constructor only loads the layout
 * defined in XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    public partial class ProtocolStrengthPreview : UserControl
    {
        #region --- Constructor ---
        public ProtocolStrengthPreview()
        {
            InitializeComponent();
        }
        #endregion
    }
}
