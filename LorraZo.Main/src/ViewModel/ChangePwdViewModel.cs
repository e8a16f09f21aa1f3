/*
 * Holds a new password typed into a dialog as a SecureString. On OK it stores that same object in
 * the application's Properties under the password key, then sends the message that closes the
 * dialog. Cancel sends only the close message, so any stored password stays as it was. Any failure
 * is logged and shown in a general status dialog instead of reaching the caller.
 */
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;
using System;
using System.Security;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ChangePwdViewModel : ViewModelBase
    {
        private SecureString _newPasswordSecure;

        public ChangePwdViewModel()
        {
            Title = Strings.Button_ClientMode;

            _newPasswordSecure = new SecureString();
        }

        public String Title { get; set; }
        public String ButtonTextOk
        {
            get { return Strings.Button_Ok; }
        }
        public String ButtonTextCancel
        {
            get { return Strings.Button_Cancel; }
        }
        public SecureString NewPasswordSecure
        {
            get { return _newPasswordSecure; }
            set
            {
                // Compares references, so a different SecureString with the same characters still
                // replaces the old one and raises the change.
                if (value == _newPasswordSecure)
                    return;

                _newPasswordSecure = value;

                base.OnPropertyChanged("NewPasswordSecure");
            }
        }


        public ICommand DialogOkCommand { get { return _dialogOkCommand ?? (_dialogOkCommand = new RelayCommand(param => DialogOk())); } }
        private RelayCommand _dialogOkCommand;

        public ICommand DialogCancelCommand { get { return _dialogCancelCommand ?? (_dialogCancelCommand = new RelayCommand(param => DialogCancel())); } }
        private RelayCommand _dialogCancelCommand;
 

        /// Called from enter key on touchscreen
        public void ButPressReturn()
        {
            // The touchscreen enter key takes the same path as the OK button.
            DialogOk();
        }
        /// Called from delete key on touchscreen
        public void ButPressDelete()
        {
            // The touchscreen delete key closes the dialog exactly as Cancel does.
            DialogCancel();
        }

        void DialogOk()
        {
            try
            {
                // The SecureString object itself is stored, so later changes made through
                // NewPasswordSecure's object also appear in the stored value.
                System.Windows.Application.Current.Properties[Model.AppProperty.CLIENT_MODE_PWD] = _newPasswordSecure;

                Messenger.NotifyColleagues("CLOSE_DIALOG_CHANGE_PWD");
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);

                GeneralStatusViewModel viewModel = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", viewModel);
            }
        }

        void DialogCancel()
        {
            try
            {
                Messenger.NotifyColleagues("CLOSE_DIALOG_CHANGE_PWD");
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);

                GeneralStatusViewModel viewModel = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", viewModel);
            }
        }
    }
}
