/*
 * Save-as dialog window for a physical test. When the window loads, it moves keyboard focus to
 * physicalTestFavTextBox so the user can type straight away.
 */
using System.Windows;
using System.Windows.Input;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for PhysicalTestSaveAsDialog.xaml
    /// </summary>
    public partial class PhysicalTestSaveAsDialog : Window
    {
        public PhysicalTestSaveAsDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(physicalTestFavTextBox);            
        }
    }
}
