/*
 * Code-behind for a patient-selection icon user control; the constructor only loads its XAML
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.ImageResource
{
    /// <summary>
    /// Interaction logic for ico_Select_patient.xaml
    /// </summary>
    public partial class ico_Select_patient : UserControl
    {
        public ico_Select_patient()
        {
            InitializeComponent();
        }
    }
}
