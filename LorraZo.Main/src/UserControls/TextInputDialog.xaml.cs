/*
 * Window holding a single text box named InputDialogText.
 */
using System.Windows;
using System.Windows.Input;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for TextInputDialog.xaml
    /// </summary>
    public partial class TextInputDialog : Window
    {
        #region Constructor

        public TextInputDialog()
        {
            InitializeComponent();
        }

        #endregion // Constructor
        
        /// <summary>
        /// Wired to the window's Loaded event in XAML, so the text box has keyboard focus as soon
        /// as the dialog shows.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Keyboard.Focus(InputDialogText);
        }
    }
}
