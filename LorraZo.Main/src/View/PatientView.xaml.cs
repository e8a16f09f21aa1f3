/*
 * Code-behind for the PatientView user control; it only loads its XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.View
{
    /// <summary>
    /// Interaction logic for PatientView.xaml
    /// </summary>
    public partial class PatientView : UserControl
    {
        public PatientView()
        {
            InitializeComponent();
        }



    }
}
