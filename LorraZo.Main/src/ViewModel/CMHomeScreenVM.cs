/*
 * Backs the home screen of client mode, where patients identify themselves by their date of
 * birth. The view's keypad handler calls the ButPress methods and the buttons use the commands;
 * both reach the same private actions. Return looks up the patients born on the entered date and
 * hands them to the parent window model, which shows them in the patient list; an invalid date or
 * a date nobody has is reported in a status dialog and the entry is cleared. Delete clears the
 * entry, ReadCC asks the parent for a card read and Ctrl+F10 (ExitCM) asks the parent to leave
 * client mode, which needs the client mode password. The date is read in the program's date
 * format; separators may be left out, so 31/12/1970 and 31121970 both give 31 December 1970 when
 * the format is day-month-year.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;

using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Controller.Logger;
using Strings = LorraZo.StringResource.Strings;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;

    /// <summary>
    /// ViewModel of the client mode home screen (CMHomeScreen).
    /// </summary>
    public class CMHomeScreenVM : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Window model that switches the screens and owns the input device setting.
        /// </summary>
        WindowClientModeViewModel _parent;

        /// <summary>
        /// Text of the date of birth box (maskDob), as typed.
        /// </summary>
        string _dateOfBirth;

        RelayCommand _okCommand;
        RelayCommand _clearCommand;
        RelayCommand _readCCCommand;
        RelayCommand _exitCMCommand;

        #endregion // Fields

        #region Constructor

        public CMHomeScreenVM(WindowClientModeViewModel parent)
        {
            _parent = parent;
            _dateOfBirth = string.Empty;
        }

        #endregion // Constructor

        #region Public Properties

        public override string DisplayName
        {
            get { return _parent.DisplayName; }
        }

        /// <summary>
        /// Date of birth as entered; bound to the date box of the screen.
        /// </summary>
        public string DateOfBirth
        {
            get { return _dateOfBirth; }
            set
            {
                if (value == _dateOfBirth)
                    return;

                _dateOfBirth = value;
                OnPropertyChanged("DateOfBirth");
            }
        }

        /// <summary>
        /// Instruction above the date box, followed by the expected date format, e.g. dd/mm/yyyy.
        /// </summary>
        public string InstructionText
        {
            get { return Strings.Label_CMEnterDob + " (" + ConvertToDisplay.GetDateFormat_DMY().ToLower() + ")"; }
        }

        /// <summary>
        /// With a keypad each caption also names its key, e.g. "OK = [ Enter ]".
        /// </summary>
        public string ButtonTextOk
        {
            get { return Strings.Button_Ok + (_parent.IsInputDeviceKeypad ? " = [ " + Strings.Keyboard_Enter + " ]" : ""); }
        }

        public string ButtonTextClear
        {
            get { return Strings.Label_Clear + (_parent.IsInputDeviceKeypad ? " = [ " + Strings.Keyboard_Del + " ]" : ""); }
        }

        public string ButtonTextReadCC
        {
            get { return Strings.Button_ReadCard + (_parent.IsInputDeviceKeypad ? " = [ " + Strings.Keyboard_Mult + " ]" : ""); }
        }

        public string ButtonTextExitCM
        {
            get { return Strings.Button_ClientModeExit + (_parent.IsInputDeviceKeypad ? " = [ " + Strings.Keyboard_CtrlF10 + " ]" : ""); }
        }

        #endregion // Public Properties

        #region Commands

        /// <summary>
        /// Commands for mouse input, created on first use; the keypad goes through the ButPress
        /// methods.
        /// </summary>
        public ICommand OkCommand
        {
            get { return _okCommand ?? (_okCommand = new RelayCommand(param => this.SearchPatients())); }
        }

        public ICommand ClearCommand
        {
            get { return _clearCommand ?? (_clearCommand = new RelayCommand(param => this.ClearInput())); }
        }

        public ICommand ReadCCCommand
        {
            get { return _readCCCommand ?? (_readCCCommand = new RelayCommand(param => this.ReadCC())); }
        }

        public ICommand ExitCMCommand
        {
            get { return _exitCMCommand ?? (_exitCMCommand = new RelayCommand(param => this.ExitCM())); }
        }

        #endregion // Commands

        #region Events

        /// <summary>
        /// Key handlers of the view: Ctrl+F10, Return, Delete (or keypad decimal point) and
        /// Multiply (or F5).
        /// </summary>
        public void ButPressExitCM()
        {
            this.ExitCM();
        }

        public void ButPressReturn()
        {
            this.SearchPatients();
        }

        public void ButPressDelete()
        {
            this.ClearInput();
        }

        public void ButPressReadCC()
        {
            this.ReadCC();
        }

        #endregion // Events

        #region Methods

        /// <summary>
        /// Empties the date box; the parent also calls it when the home screen comes back.
        /// </summary>
        public void ClearInput()
        {
            DateOfBirth = string.Empty;
        }

        /// <summary>
        /// Looks up the patients born on the entered date and passes them to the parent. The date
        /// box is cleared when the date is invalid or nobody has it.
        /// </summary>
        void SearchPatients()
        {
            try
            {
                DateTime dob;
                if (!TryParseDateOfBirth(_dateOfBirth, out dob))
                {
                    ShowStatus(StringLibrary.GetErrorCodeAppString(ErrorCodeApp.INVALID_DATE));
                    ClearInput();
                    return;
                }

                List<PatientName> patientNames;
                ErrorCodeApp err;
                using (UnitOfWork uow = new UnitOfWork())
                {
                    err = uow.Patients.GetPatientNamesWithDOB(dob, out patientNames);
                }

                if (err != ErrorCodeApp.NONE)
                {
                    ShowStatus(StringLibrary.GetErrorCodeAppString(err));
                    return;
                }

                if (patientNames == null || patientNames.Count == 0)
                {
                    ShowStatus(StringLibrary.GetErrorCodeAppString(ErrorCodeApp.NO_PATIENT_DOB));
                    ClearInput();
                    return;
                }

                _parent.ShowPatientListScreen(patientNames);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : SearchPatients()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel gsVM = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsVM);
            }
        }

        void ReadCC()
        {
            _parent.ReadChipcard();
        }

        void ExitCM()
        {
            _parent.ExitClientMode();
        }

        /// <summary>
        /// Shows a status dialog titled with the client mode name.
        /// </summary>
        void ShowStatus(string message)
        {
            GeneralStatusViewModel gsVM = new GeneralStatusViewModel(_parent.DisplayName, message);
            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsVM);
        }

        /// <summary>
        /// Reads the date in the program's date format (ConvertToDisplay.GetDateFormat_DMY). Only
        /// the digits count, so any separator, or none, is accepted: with dd/MM/yyyy the entries
        /// 05/03/1970, 05-03-1970 and 05031970 all give 5 March 1970. Dates in the future are
        /// refused.
        /// </summary>
        static bool TryParseDateOfBirth(string text, out DateTime dob)
        {
            dob = DateTime.MinValue;
            if (string.IsNullOrEmpty(text))
                return false;

            string digits = new string(text.Where(char.IsDigit).ToArray());
            string format = new string(ConvertToDisplay.GetDateFormat_DMY().Where(char.IsLetter).ToArray());
            if (digits.Length != format.Length)
                return false;

            if (!DateTime.TryParseExact(digits, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out dob))
                return false;

            return dob.Date <= DateTime.Today;
        }

        #endregion // Methods
    }
}
