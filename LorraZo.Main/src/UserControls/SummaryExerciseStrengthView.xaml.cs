/*
 * Code-behind for the strength summary view; it only loads the XAML and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SummaryExerciseStrengthView.xaml
    /// </summary>
    public partial class SummaryExerciseStrengthView : UserControl
    {
        public SummaryExerciseStrengthView()
        {
            InitializeComponent();
        }

    }
}
