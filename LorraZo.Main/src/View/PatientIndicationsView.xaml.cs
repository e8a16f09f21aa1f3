/*
 * Code-behind for the PatientIndicationsView user control, whose constructor only loads the
 * XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.View
{
    /// <summary>
    /// Interaction logic for PatientIndicationsView.xaml
    /// </summary>
    public partial class PatientIndicationsView : UserControl
    {
        public PatientIndicationsView()
        {
            InitializeComponent();
        }


    }
}
