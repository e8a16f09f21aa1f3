/*
 * Backs a status dialog with a fixed title and status text; the OK command and ButPressReturn both
 * send CLOSE_DIALOG_STATUS over the Messenger, leaving the closing itself to whoever listens for
 * that message.
 */
using System.ComponentModel;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using System.Threading;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class GeneralStatusViewModel : ViewModelBase
    {
        private string _displayName;
        private string _statusText;

        private RelayCommand _dialogOkCommand;

        public GeneralStatusViewModel(string displayName, string statusText)
        {
            // Logs the hash code of the constructing thread under the ThreadID label.
            ErrorLogFile.LogRaw("GeneralStatusViewModel() constructor ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());

            this._displayName = displayName;
            this._statusText = statusText;
        }

        #region Commands

        public ICommand DialogOkCommand
        {
            get
            {
                // The command is created on first use and then reused on every later read.
                if (this._dialogOkCommand == null)
                {
                    this._dialogOkCommand = new RelayCommand(param => this.OkButton());
                }
                return _dialogOkCommand;
            }
        }

        #endregion //Commands

        #region ExternalFunctions

        public void ButPressReturn()
        {
            this.OkButton();
        }

        #endregion //ExternalFunctions

        #region Properties

        /// <summary>
        /// Title and text are set only in the constructor, so these properties need no change
        /// notification.
        /// </summary>
        public string StatusText
        {
            get { return this._statusText; }
        }

        public override string DisplayName
        {
            get
            {
                return this._displayName;
            }
        }

        #endregion //Properties

        #region PrivateMethods

        private void OkButton()
        {
            Messenger.NotifyColleagues("CLOSE_DIALOG_STATUS");
        }

        #endregion //PrivateMethods
    }// EOF GeneralStatusViewModel
}
