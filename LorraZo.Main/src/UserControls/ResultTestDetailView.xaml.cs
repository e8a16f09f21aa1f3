using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// View of ResultTestDetailViewModel: list of a patient's test results and the selected one.
    /// </summary>
    public partial class ResultTestDetailView : UserControl
    {
        public ResultTestDetailView()
        {
            InitializeComponent();
        }
    }
}
