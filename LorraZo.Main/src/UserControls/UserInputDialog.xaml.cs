/*
 * Window whose only code loads its markup; the inputs and the OK button are bound to a
 * UserInputDialogViewModel, which returns the values, so none are provided by this class.
 */
using System.Windows;
using System.Windows.Controls;

using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.View;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using LorraZo.StringResource;

namespace LorraZo.Main.UserControls
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// This dialog box shows a simple header, VerticalScrollbar with user input, and a description as review of the users choice at the bottom of the window
    /// </summary>
    public partial class UserInputDialog : Window
    {
        #region Constructor
        public UserInputDialog()
        {
            // Loads the markup content; named elements exist only after this call.
            InitializeComponent();
        }
        #endregion // Constructor
    }
}
