/*
 * Code-behind for the strength exercise creation dialog, which only loads its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace LorraZo.Main.UserControls
{
  /// <summary>
  /// Interaction logic for CreateStrengthExerciseDialog.xaml
  /// </summary>
  public partial class CreateStrengthExerciseDialog : Window
  {
    public CreateStrengthExerciseDialog()
    {
      InitializeComponent();
    }
  }
}
