/*
 * Code-behind for the strength-result edit window; it only loads the XAML and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

using LorraZo.Main.ViewModel;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for EditStrengthResultDialog.xaml
    /// </summary>
    public partial class EditStrengthResultDialog : Window
    {
        public EditStrengthResultDialog()
        {
            InitializeComponent();
        }
    }
}
