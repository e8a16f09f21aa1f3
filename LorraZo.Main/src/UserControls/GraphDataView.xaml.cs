using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// View of one GraphDataViewModel (a graph of test or training results).
    /// </summary>
    public partial class GraphDataView : UserControl
    {
        public GraphDataView()
        {
            InitializeComponent();
        }
    }
}
