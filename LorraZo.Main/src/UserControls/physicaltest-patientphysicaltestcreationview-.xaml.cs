/*
 * Code-behind for the physical test creation view; it only loads its XAML layout.
 */
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for PatientPhysicalTestCreationView.xaml
    /// </summary>
    public partial class PatientPhysicalTestCreationView : UserControl
    {
        public PatientPhysicalTestCreationView()
        {
            InitializeComponent();
        }
    }
}
