/*
 * Code-behind for the ManageTrainDefault settings sheet (DataContext ManageTrainDefaultVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManageTrainDefault.xaml
    /// </summary>
    public partial class ManageTrainDefault : UserControl
    {
        public ManageTrainDefault()
        {
            InitializeComponent();
        }
    }
}
