using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// View of SummaryCardioVM: one cardio exercise's progress graphs.
    /// </summary>
    public partial class SummaryExerciseCardioView : UserControl
    {
        public SummaryExerciseCardioView()
        {
            InitializeComponent();
        }
    }
}
