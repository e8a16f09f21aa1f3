/*
 * Code-behind for a dialog window that holds a single text box. When the window finishes loading,
 * it moves keyboard focus into that box so the user can type at once without clicking it first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Model;

namespace LorraZo.Main.UserControls
{
    /// <summary>
    /// Interaction logic for EditManualResultDialog.xaml
    /// </summary>
    public partial class EditManualResultDialog : Window
    {
        #region CONSTRUCTOR

        public EditManualResultDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region WINDOWS EVENT HANDLERS

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus on the result textbox.
            Keyboard.Focus(this.editManualResultTextBox);
        }

        #endregion
    }
}
