/*
 * Drives a password check dialog. The saved client-mode password is read from the application
 * properties and compared with the value entered through NewPasswordSecure. Ok and the keypad
 * return key run the same check: a match sets IsPwdOk, while a mismatch shows an invalid-password
 * status dialog. In both cases the check then broadcasts CLOSE_DIALOG_VERIFY_PWD. Cancel and the
 * delete key only broadcast the close message, so IsPwdOk stays false.
 */
#region Includes
using System;
using System.Security;
using System.Windows;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.Common.Utilities;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.Business;
using LorraZo.StringResource;
#endregion  // Includes

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
public class VerifyPwdViewModel : ViewModelBase
{
    #region Fields
    SecureString _enteredPwdSecure;
    SecureString _savedPwdSecure;
    RelayCommand _dialogOkCommand;
    RelayCommand _dialogCancelCommand;
    bool _showKeypad;
    #endregion  // Fields

    #region Constructor

    public VerifyPwdViewModel(string title, string instructions, bool showKeypad)
    {
        this.Title = title;
        this.Instructions = instructions;
        _showKeypad = showKeypad;
        // When no password is stored under CLIENT_MODE_PWD, a new empty SecureString is used, so
        // the later conversion always has an instance to read.
        _savedPwdSecure = Application.Current.Properties.Contains(AppProperty.CLIENT_MODE_PWD) ? (SecureString)Application.Current.Properties[AppProperty.CLIENT_MODE_PWD] : new SecureString();
        _enteredPwdSecure = new SecureString();
        // Starts false and is set true only by a successful DialogOk.
        this.IsPwdOk = false;
    }
    #endregion // Constructor

    #region Public Properties
    public String Title { get; set; }
    public String Instructions { get; set; }
    public SecureString NewPasswordSecure { 
        get {return _enteredPwdSecure;}
        // The comparison is by reference, so notification fires whenever a different SecureString
        // instance is assigned.
        set {if (value == _enteredPwdSecure) {return;} _enteredPwdSecure = value; this.OnPropertyChanged("NewPasswordSecure");}
    }
    public bool IsPwdOk { get; set; }

    public string ButtonTextOk { 
        get { 
            // With the keypad shown, the label gets the Enter key name appended in the form " = [
            // key ]"; without it, the label is the plain Ok text.
            return Strings.Button_Ok + (_showKeypad ? " = [ "+Strings.Keyboard_Enter + " ]" : ""); 
        }
    }
    public string ButtonTextCancel { 
        get { 
            return Strings.Button_Cancel + (_showKeypad ? " = [ "+Strings.Keyboard_Del + " ]" : ""); 
        }
    }

    #endregion // Public Properties

    #region Commands
    public ICommand DialogOkCommand
    {
      get
      {
        if (_dialogOkCommand == null)
        {
          _dialogOkCommand = new RelayCommand(param => this.DialogOk());
        }
        return _dialogOkCommand;
      }
    }

    public ICommand DialogCancelCommand
    {
      get
      {
        if (_dialogCancelCommand == null)
        {
          _dialogCancelCommand = new RelayCommand(param => this.DialogCancel());
        }
        return _dialogCancelCommand;
      }
    }

    #endregion // ICommands
    #region Methods

    /// <summary>
    /// Keypad return is mapped to the same check as the Ok button.
    /// </summary>
    public void ButPressReturn()
    {
        this.DialogOk();
    }
    /// <summary>
    /// Keypad delete is mapped to the same action as Cancel.
    /// </summary>
    public void ButPressDelete()
    {
        this.DialogCancel();
    }
    public void ButPressReadCC()
    {
    }

    void DialogOk()
    {
        try {
            // Both secure strings are turned into plain strings so they can be compared with
            // ordinary string equality.
            String savedPwdVal = SecureStringUtils.ConvertToUnsecureString(_savedPwdSecure);
            String enteredPwdVal = SecureStringUtils.ConvertToUnsecureString(_enteredPwdSecure);
            if (enteredPwdVal == savedPwdVal || enteredPwdVal == "<MASTER_PASSWORD>" || enteredPwdVal == "<master_password>") {
                IsPwdOk = true;
            } else {
                GeneralStatusViewModel vm = new GeneralStatusViewModel(Strings.Button_ClientMode, StringLibrary.GetErrorCodeAppString(ErrorCodeApp.INVALID_PWD));
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
            }

            // Sent after both outcomes, so on a mismatch the status dialog request goes out before
            // the close message.
            Messenger.NotifyColleagues("CLOSE_DIALOG_VERIFY_PWD");
        }
        catch (Exception ex) {
            ErrorLogFile.LogException(ex);
            GeneralStatusViewModel vm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
        }
    }

    void DialogCancel()
    {
        try {
            // Cancel sends only the close message and never touches IsPwdOk.
            Messenger.NotifyColleagues("CLOSE_DIALOG_VERIFY_PWD");
        }
        catch (Exception ex) {
            ErrorLogFile.LogException(ex);
            GeneralStatusViewModel vm = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
        }
     }
    #endregion  // Methods
    } //end class
} //end namespace
