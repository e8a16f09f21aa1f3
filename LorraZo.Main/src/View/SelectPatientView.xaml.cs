/*
 * Code-behind for the patient selection view; the constructor only loads the XAML content.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.View
{
    /// <summary>
    /// Interaction logic for SelectPatientView.xaml
    /// </summary>
    public partial class SelectPatientView : UserControl
    {
        public SelectPatientView()
        {
            InitializeComponent();
        }
    }
}
