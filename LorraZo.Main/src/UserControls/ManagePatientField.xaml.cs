/*
 * Code-behind for the patient-field settings panel; it only loads its XAML, an empty grid, and
 * handles no events.
 */
using System.Windows.Controls;
using System.Windows;

using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ManagePatientField.xaml
    /// </summary>
    public partial class ManagePatientField : UserControl
    {
        public ManagePatientField()
        {
            InitializeComponent();
        }
    }
}
