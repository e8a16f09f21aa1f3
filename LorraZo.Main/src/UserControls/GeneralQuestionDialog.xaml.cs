/*
 * Window whose code-behind only loads its markup, the question and its two buttons bound to a
 * GeneralQuestionViewModel; no entered text or patient type is stored or returned by this class.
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
    /// This dialog box shows a simple header,notations, a field with placeholder with user input, and a buttons
	/// this dialog box returns the string entered, and paitentType selected
    /// </summary>
    public partial class GeneralQuestionDialog : Window
    {
        #region Constructor
        public GeneralQuestionDialog()
        {
            // Builds the window content from markup; it must run before any named element is used.
            InitializeComponent();
        }
        #endregion // Constructor
    }
}
