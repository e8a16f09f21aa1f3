using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// View of TechnicalAnalysisVM, the technical analysis settings sheet.
    /// </summary>
    public partial class TechnicalAnalysisView : UserControl
    {
        public TechnicalAnalysisView()
        {
            InitializeComponent();
        }
    }
}
