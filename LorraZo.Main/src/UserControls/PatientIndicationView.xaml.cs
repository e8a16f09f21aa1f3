/*
 * Code-behind for the patient indication view; its constructor only builds the control laid out in
 * the XAML and adds no behaviour of its own.
 */
using static LorraZo.Controller.Logger;
using LorraZo.Main.ViewModel;
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for PatientIndicationView.xaml
    /// </summary>
    public partial class PatientIndicationView : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PatientIndicationView()
        {
            InitializeComponent();
        }
    }
}
