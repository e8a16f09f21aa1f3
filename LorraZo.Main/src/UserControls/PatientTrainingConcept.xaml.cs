/*
 * Code-behind for the patient training concept view, which only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
  /// <summary>
  /// Interaction logic for PatientTrainingConcept.xaml
  /// </summary>
  public partial class PatientTrainingConcept : UserControl
  {
    public PatientTrainingConcept()
    {
      InitializeComponent();
    }
  }
}
