/*
 * Code-behind for the favourite training preview (TrainingPreviewViewModel); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TrainingPreview.xaml
    /// </summary>
    public partial class TrainingPreview : UserControl
    {
        public TrainingPreview()
        {
            InitializeComponent();
        }
    }
}
