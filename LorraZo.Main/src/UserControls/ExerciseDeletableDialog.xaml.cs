/*
 * Dialog window that only loads its XAML layout.
 */
using System.Windows;


namespace LorraZo.Main.UserControls
{
    public partial class ExerciseDeletableDialog : Window
    {
        public ExerciseDeletableDialog()
        {
            InitializeComponent();
        }
    }
}
