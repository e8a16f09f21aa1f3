/*
 * Runs a patient picker that the user drives with either a mouse or a keypad. The constructor
 * wraps each database patient name in a numbered row view model and preselects the first row. The
 * previous and next actions move the selection one row, and OK or Cancel hand control back to the
 * parent window view model. Bound commands and the view's key and double-click handlers call the
 * same private methods, so both input paths behave the same. Each action catches its own
 * exception, logs it and broadcasts an error status dialog instead of rethrowing.
 */
using LorraZo.Common.HelperFunctions;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    using System.Collections.Generic;
    using System.Windows.Input;
    using LorraZo.Controller;
    using static LorraZo.Controller.Logger;
    using LorraZo.Model;
    using LorraZo.StringResource;
    using System.Linq;

    public class CMPatientListScreenVM : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Owner view model that supplies the input-device mode and display name and receives the
        /// OK and cancel results.
        /// </summary>
        WindowClientModeViewModel _parent;
        List<CMPatientNameViewModel> _patientNames;
        CMPatientNameViewModel _selectedPatient;
        RelayCommand _previousPatientCommand;
        RelayCommand _nextPatientCommand;
        RelayCommand _okCommand;
        RelayCommand _cancelCommand;
        /// <summary>
        /// Guards Dispose so the row view models are released at most once per successful pass.
        /// </summary>
        private bool disposed = false;
        #endregion //Fields

        /// <summary>
        /// When the list is null the error is logged and the object is left with no parent, no rows
        /// and no selection.
        /// </summary>
        public CMPatientListScreenVM(WindowClientModeViewModel parent, List<PatientName> dbPatientNames)
        {
            if (dbPatientNames == null)
            {
                ErrorLogFile.LogDate(@"CMPatientListScreenVM(): patientNames = null");
                return;
            }

            _parent = parent;
            _patientNames = new List<CMPatientNameViewModel>();

            // The counter is incremented before use, so rows are numbered from 1: three names give
            // the rows 1, 2 and 3.
            int index = 0;
            CMPatientNameViewModel patient;
            foreach (PatientName dbPatientName in dbPatientNames)
            {
                index += 1;
                patient = new CMPatientNameViewModel(dbPatientName, index);
                if (patient != null)
                {
                    _patientNames.Add(patient);
                }
            }
            
            //if list of CMPatientNameViewModel >0, then by default, select the first patient.
            if (_patientNames.Count > 0)
            {
                // Preselecting the first row lets OK work at once; an empty list leaves the
                // selection null, so CanOkPatient is false.
                _selectedPatient = _patientNames.FirstOrDefault();
            }
        }

        #region Public Properties
        public List<CMPatientNameViewModel> PatientNames
        {
            get { return _patientNames; }
        }

        public CMPatientNameViewModel SelectedPatient
        {
            get { return _selectedPatient; }
            set
            {
                // Selecting the row that is already selected raises no change notification.
                if (value == _selectedPatient)
                    return;

                _selectedPatient = value;
                base.OnPropertyChanged("SelectedPatient");
            }
        }

        public string ButtonTextOk
        {
            get
            {
                // With a keypad the caption is the OK text followed by " = [ ", the Enter key text
                // and " ]"; with a mouse it is the OK text alone.
                return Strings.Button_Ok + (_parent.IsInputDeviceKeypad ? " = [ " + Strings.Keyboard_Enter + " ]" : "");
            }
        }
        public string ButtonTextCancel
        {
            get
            {
                return Strings.Button_Cancel + (_parent.IsInputDeviceKeypad ? " = [ " + Strings.Keyboard_Del + " ]" : "");
            }
        }
        /// <summary>
        /// The up and down captions consist only of the key hint, so they are empty when the input
        /// device is not a keypad.
        /// </summary>
        public string ButtonTextUp
        {
            get
            {
                if (_parent.IsInputDeviceKeypad)
                {
                    return " = [ " + Strings.Keyboard_Min + " ]";
                }
                else
                {
                    return "";
                }
            }
        }
        public string ButtonTextDown
        {
            get
            {
                if (_parent.IsInputDeviceKeypad)
                {
                    return " = [ " + Strings.Keyboard_Add + " ]";
                }
                else
                {
                    return "";
                }
            }
        }

        public override string DisplayName
        {
            get
            {
                return _parent.DisplayName;
            }
        }

        /// <summary>
        /// Each command is created on the first read and then cached, so every binding gets the
        /// same instance.
        /// </summary>
        public ICommand PreviousPatientCommand
        {
            get
            {
                if (_previousPatientCommand == null)
                {
                    _previousPatientCommand = new RelayCommand(param => this.PreviousPatient());
                }
                return _previousPatientCommand;
            }
        }

        public ICommand NextPatientCommand
        {
            get
            {
                if (_nextPatientCommand == null)
                {
                    _nextPatientCommand = new RelayCommand(param => this.NextPatient());
                }
                return _nextPatientCommand;
            }
        }

        public ICommand OkCommand
        {
            get
            {
                if (_okCommand == null)
                {
                    // OK is the only command with a can-execute check, and it stays disabled while
                    // no patient is selected.
                    _okCommand = new RelayCommand(param => this.OkPatient(), param => this.CanOkPatient);
                }
                return _okCommand;
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new RelayCommand(param => this.CancelPatientList());
                }
                return _cancelCommand;
            }
        }
        #endregion //Public Properties

        #region Events
        /// <summary>
        /// The view's keypad and double-click handlers call these methods. They call the private
        /// actions directly, so Return and double-click skip CanOkPatient.
        /// </summary>
        public void ButPressPrevious()
        {
            this.PreviousPatient();
        }
        public void ButPressNext()
        {
            this.NextPatient();
        }
        public void ButPressReturn()
        {
            this.OkPatient();
        }
        public void ButPressDelete()
        {
            this.CancelPatientList();
        }

        public void OnPatientDoubleClick()
        {
            this.OkPatient();
        }
        #endregion //Events

        #region Private Methods
        void PreviousPatient()
        {
            try
            {
                // At the first row the index becomes -1 and the selection stays. A selection not
                // found in the list gives -2, which also changes nothing.
                int index = _patientNames.IndexOf(_selectedPatient) - 1;
                if (index >= 0)
                {
                    SelectedPatient = _patientNames[index];
                }
            }
            catch (System.Exception ex)
            {
                // Logs the exception, then publishes a generic status dialog under the
                // SHOW_DIALOG_STATUS key to whichever colleague displays dialogs.
                ErrorLogFile.LogException(ex);

                GeneralStatusViewModel dialogStatusVM = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", dialogStatusVM);
            }
        }

        void NextPatient()
        {
            try
            {
                // In a list of 5 rows, moving on from the last row gives index 5, which equals
                // Count, so nothing changes. With no selection, IndexOf returns -1, so this
                // selects the first row.
                int index = _patientNames.IndexOf(_selectedPatient) + 1;
                if (index < _patientNames.Count)
                {
                    SelectedPatient = _patientNames[index];
                }
            }
            catch (System.Exception ex)
            {
                ErrorLogFile.LogException(ex);

                GeneralStatusViewModel dialogStatusVM = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", dialogStatusVM);
            }
        }

        bool CanOkPatient
        {
            get { return (_selectedPatient != null); }
        }

        void OkPatient()
        {
            try
            {
                // The parent receives the current selection, which may be null when reached
                // through Return or a double-click.
                _parent.OnOKPatientListScreen(_selectedPatient);
            }
            catch (System.Exception ex)
            {
                ErrorLogFile.LogException(ex);

                GeneralStatusViewModel dialogStatusVM = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", dialogStatusVM);
            }
        }

        void CancelPatientList()
        {
            try
            {
                // Closing the screen is left entirely to the parent.
                _parent.ClosePatientListScreen();
            }
            catch (System.Exception ex)
            {
                ErrorLogFile.LogException(ex);

                GeneralStatusViewModel dialogStatusVM = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", dialogStatusVM);
            }
        }
        #endregion //Private Methods

        #region IDisposable methods
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    // If disposing equals true, dispose all managed
                    // and unmanaged resources.
                    if (disposing)
                    {
                        // Each row view model is disposed before the list reference is dropped.
                        if (_patientNames != null && _patientNames.Count > 0)
                        {
                            foreach (CMPatientNameViewModel patient in _patientNames)
                            {
                                if (patient != null)
                                {
                                    patient.Dispose();
                                }
                            }
                        }
                        _patientNames = null;
                    }

                    // Note disposing has been done.
                    disposed = true;
                }
                catch (System.Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // Runs even if a row's Dispose throws. In that case disposed stays false, so a
                    // later Dispose call tries again.
                    base.Dispose(disposing);
                }
            }
        }
        #endregion //IDisposable methods
    }
}
