/*
 * Code-behind for the cardio protocol preview (ProtocolCardioPreviewVM); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ProtocolCardioPreview.xaml
    /// </summary>
    public partial class ProtocolCardioPreview : UserControl
    {
        public ProtocolCardioPreview()
        {
            InitializeComponent();
        }
    }
}
