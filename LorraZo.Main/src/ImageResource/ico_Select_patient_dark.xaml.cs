/*
 * Code-behind for a XAML-defined icon control; construction does nothing beyond
 * InitializeComponent loading the markup.
 */
using System.Windows.Controls;

namespace LorraZo.Main.ImageResource
{
    /// <summary>
    /// Interaction logic for ico_Select_patient_dark.xaml
    /// </summary>
    public partial class ico_Select_patient_dark : UserControl
    {
        public ico_Select_patient_dark()
        {
            this.InitializeComponent();
        }
    }
}
