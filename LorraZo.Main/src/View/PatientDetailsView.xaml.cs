/*
 * Code-behind for the patient details screen; it only loads the XAML layout of title buttons and
 * patient list.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.View
{
    public partial class PatientDetailsView : UserControl
    {

        public PatientDetailsView ()
        {
            InitializeComponent ();
               
 
        }


    }

}
