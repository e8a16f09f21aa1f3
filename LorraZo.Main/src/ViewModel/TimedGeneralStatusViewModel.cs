/*
 * Holds a fixed title and status text for a timed status dialog. Both values are set once in the
 * constructor and exposed read-only. The Ok command does not close anything itself. Instead it
 * broadcasts CLOSE_TIMED_DIALOG_STATUS through the messenger, leaving the closing to whoever has
 * registered for that message.
 */
#region Includes
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.DataVisualization.Charting;
using LorraZo.StringResource;
using LorraZo.Model;
using static LorraZo.Controller.Logger;
using LorraZo.Common.HelperFunctions;
using LorraZo.Business;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Report;
using LorraZo.DBHelper;
using LorraZo.Common.Utilities;
#endregion  // Includes

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
 	/// <summary>
	/// Shows a status dialog with a title and a status text; the Ok command
    /// closes the timed status dialog.
	/// </summary> 
	public class TimedGeneralStatusViewModel : ViewModelBase
	{
        #region Fields

        String _displayName;
        String _statusText;
        RelayCommand _dialogOkCommand;
        #endregion  // Fields

        #region Constructor

        public TimedGeneralStatusViewModel(string displayName, string statusText)
        {
            _displayName = displayName;
            _statusText = statusText;
        }

        #endregion // Constructor
        #region Commands

        public ICommand DialogOkCommand
        {
            get
            {
                if (_dialogOkCommand == null)
                {
                    // Created on first access and cached, so every binding gets the same command
                    // instance.
                    _dialogOkCommand = new RelayCommand(param => this.OkButton());
                }
                return _dialogOkCommand;
            }
        }

        #endregion // Commands
        #region Properties

        public string StatusText
        {
            get { return _statusText; }
        }
        
        public override string DisplayName
        {
            get { return _displayName; }
        }
        
        #endregion // Properties

        #region Methods

        private void OkButton()
        {
            // Sent without a payload; the message name alone identifies which dialog should close.
            Messenger.NotifyColleagues("CLOSE_TIMED_DIALOG_STATUS");
        }
            
        #endregion  // Methods
    } //end class
} //end namespace
