/*
 * Code-behind for the SettingsTrainingView settings sheet (DataContext SettingsTrainingVM); it only loads the XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for SettingsTrainingView.xaml
    /// </summary>
    public partial class SettingsTrainingView : UserControl
    {
        public SettingsTrainingView()
        {
            InitializeComponent();
        }
    }
}
