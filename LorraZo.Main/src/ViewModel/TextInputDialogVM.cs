/*
 * Backs a modal dialog that asks for one line of text and records whether the user confirmed it.
 * OK is enabled only while the text has a non-blank character. Both buttons set InputConfirmed and
 * send the same close message. Whoever reads the result after closing must check InputConfirmed,
 * and take InputText only if it is true.
 */
using System;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class TextInputDialogVM : ViewModelBase
    {
        // Internal fields
        private string _inputText; // No init to suppress warning

        // Commands
        private RelayCommand _dialogOkCommand;
        private RelayCommand _dialogCancelCommand;

        /// <summary>
        /// Construction of the DataInput dialog state.
        /// </summary>
        /// <param name="titleName">
        /// Main title of the fite data input dialog state.
        /// </param>
        /// <param name="inputTitle">
        /// Title of the input text field.
        /// </param>
        /// <param name="inputText">
        /// Initial contents of the input text field.
        /// </param>
        public TextInputDialogVM(string titleName, string inputTitle,
            string inputText)
        {
            // Make sure the strings are updated
            TitleName = titleName;
            InputTitle = inputTitle;
            // Writes the field directly, so no change event is raised for the initial text.
            _inputText = inputText;
            // Starts false so that any close not passing through ConfirmTextInput counts as a
            // cancel.
            InputConfirmed = false;
        }

        #region Properties

        /// <summary>
        /// The main title of the data input dialog state
        /// </summary>
        public string TitleName { get; internal set; }

        /// <summary>
        /// The title of the input element
        /// </summary>
        public string InputTitle { get; internal set; }

        /// <summary>
        /// Indicates if the input was confirmed or canceled
        /// </summary>
        public bool InputConfirmed { get; internal set; }

        /// <summary>
        /// The contents of the input element
        /// </summary>
        public string InputText 
        {
            get
            {
                return _inputText;
            }
            set
            {
                // Equal text is ignored, so no change event repeats for the same value.
                if (value == _inputText)
                {
                    return;
                }

                _inputText = value;
                OnPropertyChanged("InputText");
            }
        }

        #endregion

        #region ButtonCommands

        /// <summary>
        /// The Command that is linked to the Dialog Ok button.
        /// </summary>
        public ICommand DialogOkCommand
        {
            get
            {
                if (_dialogOkCommand == null)
                {
                    // The second delegate is the can-execute test, so OK stays disabled while
                    // CanConfirmTextInput is false.
                    _dialogOkCommand = new RelayCommand(
                        param => ConfirmTextInput(),
                        param => CanConfirmTextInput
                    );
                }
                return _dialogOkCommand;
            }
        }

        /// <summary>
        /// The Command that is linked to the Dialog Cancel button.
        /// </summary>
        public ICommand DialogCancelCommand
        {
            get
            {
                if (_dialogCancelCommand == null)
                {
                    _dialogCancelCommand = new RelayCommand(
                        param => CancelTextInput()
                    );
                }
                return _dialogCancelCommand;
            }
        }

        #endregion

        #region Tests if commands can execute


        /// <summary>
        /// Determines if a string can be confirmed.
        /// </summary>
        /// <value>
        /// Return true if the input is not null and not an empty string or white space
        /// </value>
        private bool CanConfirmTextInput
        {
            get
            {
                // Null, "" and whitespace-only text such as "   " are all rejected, since "   "
                // trims to an empty string.
                return 
                    !String.IsNullOrEmpty(_inputText) 
                    && _inputText.Trim() != String.Empty;
            }
        }

        #endregion

        #region Private command functions

        private void ConfirmTextInput()
        {
            // The flag is set before the close message is sent, so it is already true when the
            // dialog closes.
            InputConfirmed = true;
            Messenger.NotifyColleagues("CLOSE_DIALOG_TEXT_INPUT");
        }

        private void CancelTextInput()
        {
            // Sets false explicitly, so a dialog confirmed earlier and reopened still reads as
            // cancelled.
            InputConfirmed = false;
            Messenger.NotifyColleagues("CLOSE_DIALOG_TEXT_INPUT");            
        }

        #endregion
    }
}
