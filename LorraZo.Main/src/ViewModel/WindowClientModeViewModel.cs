/*
 * Drives the client-mode window: the screen a patient uses alone to fetch the next training on a
 * chipcard. It shows one screen at a time in CurrentScreen. The home screen (CMHomeScreenVM) asks
 * for the date of birth; the patients born on that date are offered in the patient list
 * (CMPatientListScreenVM); the chosen patient's screen (CMPatientScreenVM) writes the next
 * training to the card. Closing the list or the patient screen returns to the home screen, which
 * lives as long as the window. While this view model exists the application property
 * CLIENT_MODE_ENABLED is true, so ApplicationController forwards card data as CM_NEW_DATA_FROM_CC
 * instead of showing its own dialogs; training data of a known patient opens that patient's
 * screen, any other data gives a chipcard read status. Leaving client mode asks for the client
 * mode password and then sends CLOSE_WINDOW_CLIENT_MODE; the controller disposes this view model,
 * which lowers the flag and unregisters from the messenger.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

using LorraZo.Business;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Controller.Logger;
using Strings = LorraZo.StringResource.Strings;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;

    /// <summary>
    /// ViewModel of the client mode window (WindowClientMode).
    /// </summary>
    public class WindowClientModeViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Read once from the settings page, so a device change made later in the settings does
        /// not alter a running client mode.
        /// </summary>
        bool _isInputDeviceKeypad;

        /// <summary>
        /// Created in the constructor and shown again each time another screen closes.
        /// </summary>
        CMHomeScreenVM _homeScreen;

        /// <summary>
        /// The screen shown in the window: the home screen, a patient list or a patient screen.
        /// </summary>
        ViewModelBase _currentScreen;

        bool disposed;

        #endregion // Fields

        #region Constructor

        public WindowClientModeViewModel(SettingsClientModeVM settingsVM)
        {
            // The settings page that starts client mode supplies the input device.
            _isInputDeviceKeypad = (settingsVM != null) && settingsVM.IsInputDeviceKeypad;

            // From here on the card handler of ApplicationController routes card data to this
            // window (CM_NEW_DATA_FROM_CC) instead of showing status dialogs.
            Application.Current.Properties[AppProperty.CLIENT_MODE_ENABLED] = true;

            _homeScreen = new CMHomeScreenVM(this);
            _currentScreen = _homeScreen;

            // The lambda only captures this instance, so Messenger.Unregister(this) removes it.
            Messenger.Register<CCDataInfo>("CM_NEW_DATA_FROM_CC", (param) => this.OnNewDataFromCC(param));
        }

        #endregion // Constructor

        #region Public Properties

        /// <summary>
        /// True when the client uses the numeric keypad; the screens then add the key to press to
        /// their button texts.
        /// </summary>
        public bool IsInputDeviceKeypad
        {
            get { return _isInputDeviceKeypad; }
        }

        /// <summary>
        /// Title of the window, also shown by every client mode screen.
        /// </summary>
        public override string DisplayName
        {
            get { return Strings.Button_ClientMode; }
        }

        /// <summary>
        /// The screen view model the window shows.
        /// </summary>
        public ViewModelBase CurrentScreen
        {
            get { return _currentScreen; }
            private set
            {
                if (value == _currentScreen)
                    return;

                _currentScreen = value;
                OnPropertyChanged("CurrentScreen");
            }
        }

        #endregion // Public Properties

        #region Screen switching

        /// <summary>
        /// Called by the home screen with the patients born on the entered date.
        /// </summary>
        public void ShowPatientListScreen(List<PatientName> patientNames)
        {
            CMPatientListScreenVM listScreen = new CMPatientListScreenVM(this, patientNames);
            SetScreen(listScreen);

            // Lets the list view put the keyboard focus on the selected row.
            Messenger.NotifyColleagues("CLIENT_MODE_PATIENT_LIST_ACTIVE");
        }

        /// <summary>
        /// OK on the patient list: the chosen patient's screen replaces the list. A missing
        /// selection keeps the list on screen.
        /// </summary>
        public void OnOKPatientListScreen(CMPatientNameViewModel selectedPatient)
        {
            if (selectedPatient == null || selectedPatient.Patient == null)
                return;

            ShowPatientScreen(selectedPatient.Patient);
        }

        /// <summary>
        /// Cancel on the patient list returns to the home screen.
        /// </summary>
        public void ClosePatientListScreen()
        {
            ShowHomeScreen();
        }

        /// <summary>
        /// Cancel on the patient screen, or a successful card write, returns to the home screen.
        /// </summary>
        public void ClosePatientScreen()
        {
            ShowHomeScreen();
        }

        void ShowPatientScreen(PatientName patient)
        {
            CMPatientScreenVM patientScreen = new CMPatientScreenVM(this, patient);
            SetScreen(patientScreen);
        }

        /// <summary>
        /// Shows the home screen with an empty date of birth and asks its view for the focus.
        /// </summary>
        void ShowHomeScreen()
        {
            _homeScreen.ClearInput();
            SetScreen(_homeScreen);

            Messenger.NotifyColleagues("CLIENT_MODE_HOME_ACTIVE");
        }

        /// <summary>
        /// Makes the screen current and disposes the screen it replaces, unless that is the home
        /// screen, which is kept for the whole session.
        /// </summary>
        void SetScreen(ViewModelBase screen)
        {
            ViewModelBase previous = _currentScreen;
            CurrentScreen = screen;

            if (previous != null && previous != screen && previous != _homeScreen)
            {
                try
                {
                    previous.Dispose();
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
            }
        }

        #endregion // Screen switching

        #region Home screen actions

        /// <summary>
        /// Asks for a card read. The read runs on a worker thread through the MSG_READ_CC message,
        /// the same path as an inserted card, so the window stays responsive; its data comes back
        /// as CM_NEW_DATA_FROM_CC. Ignored while the card is being read or written.
        /// </summary>
        public void ReadChipcard()
        {
            if (IsAppPropertySet(AppProperty.BUSY_CC_READ) || IsAppPropertySet(AppProperty.BUSY_CC_WRITE))
                return;

            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    Messenger.NotifyColleagues("MSG_READ_CC");
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
            });
        }

        /// <summary>
        /// Leaves client mode after the client mode password has been entered correctly.
        /// </summary>
        public void ExitClientMode()
        {
            try
            {
                VerifyPwdViewModel pwdVM = new VerifyPwdViewModel(Strings.Button_ClientModeExit, Strings.Label_CMEnterPwdExit, IsInputDeviceKeypad);
                // The dialog is modal, so IsPwdOk holds the answer once the message returns.
                Messenger.NotifyColleagues("SHOW_DIALOG_VERIFY_PWD", pwdVM);
                if (pwdVM.IsPwdOk)
                {
                    Messenger.NotifyColleagues("CLOSE_WINDOW_CLIENT_MODE");
                }
                else
                {
                    Messenger.NotifyColleagues("CLIENT_MODE_HOME_ACTIVE");
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : ExitClientMode()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsVM = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsVM);
            }
        }

        #endregion // Home screen actions

        #region Card data

        /// <summary>
        /// Card data read in client mode; it may come from the card module's thread, so the work
        /// is done on the UI thread.
        /// </summary>
        private void OnNewDataFromCC(CCDataInfo ccData)
        {
            ErrorLogFile.LogRaw("WindowClientModeViewModel.OnNewDataFromCC ThreadID: " + Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dispatcher = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => this.UI_OnNewDataFromCC(ccData)));
            }
        }

        /// <summary>
        /// The results are already saved when this runs. Training results of a known patient open
        /// that patient's screen, so the next training can be written to the same card. Anything
        /// else (a test, or data without a patient) is confirmed with the chipcard status dialog,
        /// which closes when the card is taken out.
        /// </summary>
        private void UI_OnNewDataFromCC(CCDataInfo ccData)
        {
            if (disposed || ccData == null)
                return;

            try
            {
                if (ccData.TypeOfData == CCDataType.TRAINING && ccData.PatientID > 0)
                {
                    PatientName patient = null;
                    ErrorCodeApp err;
                    using (UnitOfWork uow = new UnitOfWork())
                    {
                        err = uow.Patients.GetPatientName(ccData.PatientID, out patient);
                    }

                    if (err == ErrorCodeApp.NONE && patient != null)
                    {
                        ShowPatientScreen(patient);
                        return;
                    }
                }

                CCStatusViewModel statusVM = new CCStatusViewModel(CCStatusEnum.SUCCESS,
                                                    StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_SUCCESS_READ)
                                                    + Environment.NewLine + Strings.Info_TakeChipcard);
                Messenger.NotifyColleagues("SHOW_DIALOG_CC_STATUS", statusVM);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        #endregion // Card data

        #region Helpers

        static bool IsAppPropertySet(AppProperty key)
        {
            return Application.Current.Properties.Contains(key) && (bool)Application.Current.Properties[key];
        }

        #endregion // Helpers

        #region IDisposable Members

        /// <summary>
        /// Stops the message handling, disposes every screen and lowers CLIENT_MODE_ENABLED, so
        /// card data is handled by the normal screens again.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        Messenger.Unregister(this);

                        if (_currentScreen != null && _currentScreen != _homeScreen)
                            _currentScreen.Dispose();
                        _currentScreen = null;

                        if (_homeScreen != null)
                            _homeScreen.Dispose();
                        _homeScreen = null;

                        Application.Current.Properties[AppProperty.CLIENT_MODE_ENABLED] = false;
                    }
                    this.disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion // IDisposable Members
    }
}
