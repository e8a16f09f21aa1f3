/*
 * Code-behind for the motion machine detail view (MotionMachineDetailViewModel); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for MotionMachineDetailView.xaml
    /// </summary>
    public partial class MotionMachineDetailView : UserControl
    {
        public MotionMachineDetailView()
        {
            InitializeComponent();
        }
    }
}
