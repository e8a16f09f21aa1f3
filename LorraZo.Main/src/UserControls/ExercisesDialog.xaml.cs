/*
 * Code-behind for the ExercisesDialog window; its constructor only loads the content and layout
 * defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for ExercisesDialog.xaml
    /// </summary>
    public partial class ExercisesDialog : Window
    {
        public ExercisesDialog()
        {
            InitializeComponent();
        }
    }
}
