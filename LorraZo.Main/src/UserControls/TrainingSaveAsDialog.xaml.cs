/*
 * Code-behind for a dialog window that only loads its XAML content and, once the window has
 * loaded, puts keyboard focus into the trainingFavTxt text box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TrainingSaveAsDialog.xaml
    /// </summary>
    public partial class TrainingSaveAsDialog : Window
    {
        public TrainingSaveAsDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //Focus the textBox
            Keyboard.Focus(trainingFavTxt);

        }
    }

}
