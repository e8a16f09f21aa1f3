/*
 * Code-behind for the patient's training sheet (PatientTrainingCreationViewModel); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for PatientTrainingCreationView.xaml
    /// </summary>
    public partial class PatientTrainingCreationView : UserControl
    {
        public PatientTrainingCreationView()
        {
            InitializeComponent();
        }
    }
}
