/*
 * Code-behind for the physical test concept (PatientPhysicalTestConceptViewModel); it only loads its XAML.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for PatientPhysicalTestConcept.xaml
    /// </summary>
    public partial class PatientPhysicalTestConcept : UserControl
    {
        public PatientPhysicalTestConcept()
        {
            InitializeComponent();
        }
    }
}
