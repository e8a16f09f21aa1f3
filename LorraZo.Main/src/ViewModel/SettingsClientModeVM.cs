/*
 * Backs the client-mode page of the settings window. It offers mouse and keypad as input devices,
 * stores the chosen one in the application-wide Application.Current.Properties dictionary, and
 * starts client mode after a password check. The constructor builds the option list and reads the
 * stored device name from that dictionary. It matches the name against each option's enum name and
 * falls back to the first option when nothing matches. A change to SelectedInputDevice is written
 * back at once, so the ISettingsWorkspaceVM members always report nothing pending and no error.
 * Dialogs and the client-mode window are not created here; they are requested by sending named
 * messages through Messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using LorraZo.Common;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using Strings = LorraZo.StringResource.Strings;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// ViewModel for the Settings Client Mode Worksheet
    /// </summary>
    public class SettingsClientModeVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel2VM
    {
        SettingsViewModel _parent;
        List<OptionKeyboardMouse> _inputDeviceOptions;
        OptionKeyboardMouse _selectedInputDevice;

        RelayCommand _selectChangePwdCommand;
        RelayCommand _selectStartClientModeCommand;


        #region constructor

        public SettingsClientModeVM(SettingsViewModel parent)
        {
            _parent = parent;
            _inputDeviceOptions = InitialiseInputDeviceOptions();
            // When the key has never been written, the fallback value matches no enum name, so the
            // lookup below yields null and the first option is used.
            string deviceName = Application.Current.Properties.Contains(AppProperty.CLIENT_MODE_INPUT_DEVICE)
                                ? (string)Application.Current.Properties[AppProperty.CLIENT_MODE_INPUT_DEVICE]
                                : "";
            // The stored value is the enum name written by the SelectedInputDevice setter, so a
            // stored "KEYBOARD" selects the keypad option. Any name that matches no option falls
            // back to the first entry, Mouse.
            OptionKeyboardMouse deviceOption = GetSelectedInputDevice(_inputDeviceOptions, deviceName);
            if (deviceOption != null)
                _selectedInputDevice = deviceOption;
            else
                _selectedInputDevice = _inputDeviceOptions.FirstOrDefault();
        }

        #endregion //constructor


        #region selection event properties/commands

        /// <summary>
        /// List order decides the default: Mouse is first, so the constructor's FirstOrDefault
        /// fallback picks Mouse. Each call creates new option objects.
        /// </summary>
        List<OptionKeyboardMouse> InitialiseInputDeviceOptions()
        {
            List<OptionKeyboardMouse> optionsList = new List<OptionKeyboardMouse>() {
                new OptionKeyboardMouse(Strings.Label_InputDevice_Mouse, KeyboardMouse.MOUSE),
                new OptionKeyboardMouse(Strings.Label_InputDevice_Keypad, KeyboardMouse.KEYBOARD)
            };
            return optionsList;
        }

        /// <summary>
        /// Method to return list of all options for input device in settings window
        /// </summary>
        public List<OptionKeyboardMouse> InputDeviceOptions
        {
            get
            {
                // The constructor already fills the list; this lazy fill only keeps the getter
                // from ever returning null.
                if (_inputDeviceOptions == null)
                {
                    _inputDeviceOptions = InitialiseInputDeviceOptions();
                }
                return _inputDeviceOptions;
            }
        }

        /// <summary>
        /// Method to return and set current selection for the input device setting in settings window
        /// </summary>
        public OptionKeyboardMouse SelectedInputDevice
        {
            get
            {
                return _selectedInputDevice;
            }
            set
            {
                // A null from the binding is ignored, so clearing the selection never erases the
                // stored device. The comparison is by reference, so re-selecting the same option
                // object causes no write and no notification.
                if (value == null || value == _selectedInputDevice)
                    return;

                _selectedInputDevice = value;
                // Stores the enum name (e.g. "KEYBOARD"), which is the format the constructor's
                // lookup compares against, so later instances of this page in the same application
                // run start with this choice.
                Application.Current.Properties[AppProperty.CLIENT_MODE_INPUT_DEVICE] = _selectedInputDevice.Value.ToString();
                OnPropertyChanged("SelectedInputDevice");
            }
        }

        /// <summary>
        /// Method to return if current selected input device is Keypad type
        /// </summary>
        public bool IsInputDeviceKeypad
        {
            get
            {
                // Read when client mode is started, so the password dialog is built for keypad or
                // mouse input. It dereferences _selectedInputDevice, which the constructor sets
                // from the non-empty option list.
                return _selectedInputDevice.Value == KeyboardMouse.KEYBOARD;
            }
        }

        /// <summary>
        /// Descriptive text of the screen as displayed in top panel of the window
        /// </summary>
        public override string DisplayName
        {
            get { return Strings.Button_ClientMode; }
        }

        /// <summary>
        /// Returns the command to be bound to the SelectChangePwd button to change client mode pwd.
        /// </summary>
        public ICommand SelectChangePwdCommand
        {
            get
            {
                // Created on first access and cached, so every binding receives the same command
                // object.
                return _selectChangePwdCommand ?? (_selectChangePwdCommand = new RelayCommand(param => this.SelectChangePwd()));
            }
        }

        /// <summary>
        /// Returns the command to be bound to the SelectedStartClientMode button to start client mode from settings window.
        /// </summary>
        public ICommand SelectStartClientModeCommand
        {
            get
            {
                return _selectStartClientModeCommand ?? (_selectStartClientModeCommand = new RelayCommand(param => this.SelectStartClientMode()));
            }
        }

        /// <summary>
        /// Method to invoke change password dialog 
        /// </summary>
        void SelectChangePwd()
        {
            ChangePwdViewModel cpVM = new ChangePwdViewModel();
            // Whatever listens for this message shows the dialog; this method does not look at the
            // outcome.
            Messenger.NotifyColleagues("SHOW_DIALOG_CHANGE_PWD", cpVM);
        }

        /// <summary>
        /// Method to start client mode manually from settings window
        /// </summary>
        void SelectStartClientMode()
        {
            try
            {
                // The flag is raised before the password dialog is shown, so other code reading
                // this property can see that a start is under way. The finally block lowers it
                // whether the password fails, succeeds or an exception is thrown.
                Application.Current.Properties[AppProperty.CLIENT_MODE_STARTING] = true;
                VerifyPwdViewModel cmPwdVM = new VerifyPwdViewModel(Strings.Button_ClientMode, Strings.Label_CMEnterPwdStart, IsInputDeviceKeypad);
                Messenger.NotifyColleagues("SHOW_DIALOG_VERIFY_PWD", cmPwdVM);
                // IsPwdOk is read as soon as the message call returns. It therefore reflects the
                // user's entry only if the handler has shown the dialog to completion before
                // returning.
                if (cmPwdVM.IsPwdOk)
                {
                    // This page's view model is handed to the client-mode window view model.
                    WindowClientModeViewModel cmVM = new WindowClientModeViewModel(this);
                    Messenger.NotifyColleagues("SHOW_WINDOW_CLIENT_MODE", cmVM);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with this method's name and reported in a status dialog
                // rather than passed on to the command.
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : SelectStartClientMode()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsVM = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsVM);
            }
            finally
            {
                Application.Current.Properties[AppProperty.CLIENT_MODE_STARTING] = false;
            }
        }

        #endregion //selection event properties/commands


        #region general methods

        /// <summary>
        /// Helper method to return the selected input device option on the basis of value provided.
        /// </summary>
        /// <param name="options">available input device options</param>
        /// <param name="val">value of the input device to look for</param>
        /// <returns>the matching option or null</returns>
        OptionKeyboardMouse GetSelectedInputDevice(List<OptionKeyboardMouse> options, string val)
        {
            // Options are compared by their enum name as a string, case-sensitively. A null list
            // or no match returns null, and the constructor handles that by falling back to the
            // first option.
            if (options != null)
                return options.Where(o => o.Value.ToString() == val).FirstOrDefault();

            return null;
        }

        #endregion //general methods


        #region ISettingsWorkspaceVM members

        /// <summary>
        /// No data to save all saved as setting is immediate on change
        /// </summary>
        public bool SavePending
        {
            // Always false because the SelectedInputDevice setter writes each change at once.
            get { return false; }
        }

        /// <summary>
        /// No data to save all saved as setting is immediate on change
        /// </summary>
        public void SaveSettingsSheet()
        {
        }

        /// <summary>
        /// No data to save all saved as setting is immediate on change
        /// </summary>
        public bool IsVMOk
        {
            get { return true; }
            // The setter discards its value, so this page always reports OK.
            set { }
        }

        /// <summary>
        /// No data to save all saved as setting is immediate on change
        /// </summary>
        public ErrorCodeApp LastVMError
        {
            get { return ErrorCodeApp.NONE; }
            // The setter discards its value, so the last error is always NO_ERROR.
            set { }
        }

        #endregion //ISettingsWorkspaceVM members

    }
}
