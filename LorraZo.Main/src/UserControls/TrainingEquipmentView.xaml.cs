/*
 * Code-behind for the machine list of the training toolbox (TrainingEquipmentViewModel); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TrainingEquipmentView.xaml
    /// </summary>
    public partial class TrainingEquipmentView : UserControl
    {
        public TrainingEquipmentView()
        {
            InitializeComponent();
        }
    }
}
