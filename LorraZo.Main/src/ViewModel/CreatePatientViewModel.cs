/*
 * Drives the new patient screen. It wraps a PatientViewModel for the form and enables saving only
 * while the form holds unsaved, valid data. On save it checks that a non-empty custom ID is not
 * already in the database before writing the patient, then opens that patient's details page on
 * the indication sheet. Every failure is shown through a SHOW_DIALOG_STATUS message. Back and home
 * ask a yes/no question when changes are pending, and on No they try to save before leaving.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using LorraZo.Business.DataPersistServices;
using LorraZo.Common.HelperFunctions;
using LorraZo.Common.Extensions;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using static LorraZo.Model.Enums;
using LorraZo.Business;
using static LorraZo.Model.DialogEnums;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class CreatePatientViewModel : ViewModelBase, IMainPageViewModel, IDisposable, IContainerPatient
    {
        #region data
        /// <summary>
        /// Form view model created with this instance as its container and disposed together with
        /// it.
        /// </summary>
        PatientViewModel _patient;

        #region commands

        RelayCommand _saveNewPatientCommand;
        RelayCommand _cancelNewPatientCommand;
        RelayCommand _backCommand;
        RelayCommand _homeCommand;

        #endregion //commands


        #endregion //data

        #region constructor
        /// <summary>
        /// Construction does not throw: failures end up in IsVMOk and LastVMError, either taken
        /// from the patient view model or set to VMCreatePatientNotOk when an exception occurs.
        /// </summary>
        public CreatePatientViewModel()
        {
            try
            {
                _patient = new PatientViewModel(this);

                if (_patient.IsVMOk)
                {
                    this.IsVMOk = true;
                }
                else
                {
                    this.IsVMOk = false;
                    this.LastVMError = _patient.LastVMError;
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                this.IsVMOk = false;
                LastVMError = ErrorCodeApp.GEN_ERROR;
            }
        }


        #endregion //constructor

        #region messages <ref: 555 Performance considerations for messaging>

        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Removes every messenger registration held by this instance.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
                   
        #endregion // Messages

        #region public properties

        public IPatientWorkspaceViewModel PatientPersonalDataSheet
        {
            get { return _patient; }
        }

        public override String DisplayName 
        {
            get { return Strings.Label_NewPatient; } 
        }

        /// <summary>
        /// False when construction failed; LastVMError then holds the reason.
        /// </summary>
        public Boolean IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }

        #endregion //public properties

        #region command properties

        /// <summary>
        /// Enabled only while CanSaveNewPatient holds, so saving is unavailable for an unchanged or
        /// invalid form.
        /// </summary>
        public ICommand SaveNewPatientCommand
        {
            get
            {
                if (_saveNewPatientCommand == null)
                    _saveNewPatientCommand = new RelayCommand(param => this.SaveNewPatient(), param => this.CanSaveNewPatient);

                return _saveNewPatientCommand;
            }
        }

        public ICommand CancelNewPatientCommand
        {
            get
            {
                if (_cancelNewPatientCommand == null)
                    _cancelNewPatientCommand = new RelayCommand(param => this.CancelNewPatient());

                return _cancelNewPatientCommand;
            }
        }

        public ICommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                    _backCommand = new RelayCommand(param => this.GoBack());

                return _backCommand;
            }
        }

        public ICommand HomeCommand
        {
            get
            {
                if (_homeCommand == null)
                    _homeCommand = new RelayCommand(param => this.GoHome());

                return _homeCommand;
            }
        }

        #endregion //command properties 

        #region public and private methods

        private Boolean CanSaveNewPatient
        {
            get { return (this._patient.PatientSavePending && this._patient.IsValid); }
        }

        /// <summary>
        /// Navigation happens only after the patient was stored; the details page is built from
        /// _patient.PatientID. If that page reports an error, the user stays on this screen and is
        /// shown that error.
        /// </summary>
        private void SaveNewPatient()
        {
            var res = SavePersonalData();

            if (res)
            {
                var detailsVm = new PatientDetailsViewModel(PatientSheetType.Indication, _patient.PatientID);

                if (detailsVm.IsVMOk)
                {
                    ApplicationController.Instance.SetViewModel(detailsVm);
                }
                else
                {
                    var dialogStatusVM = new GeneralStatusViewModel(Strings.ErrENT_Error,
                        StringLibrary.GetErrorCodeAppString(detailsVm.LastVMError));

                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", dialogStatusVM);
                    detailsVm.Dispose();
                }
            }
        }

        private void CancelNewPatient()
        {
            ApplicationController.Instance.GoToPreviousViewModel();
        }

        /// <summary>
        /// Returns true only when the patient was written. Each failing check shows its own status
        /// dialog and returns false before anything is stored.
        /// </summary>
        private bool SavePersonalData()
        {
            GeneralStatusViewModel dialogStatusVM;

            if (!_patient.IsValid)
            {
                ErrorLogFile.LogRaw("SavePersonalData() in CreatePatientVM: Cannot save Patient, Patient is invalid.");

                dialogStatusVM = new GeneralStatusViewModel(Strings.TitleStatus_SavePatient,
                    Strings.Info_FillInReqdInfo);

                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", dialogStatusVM);

                return false;
            }

            Boolean appLocked = false;

            if (Application.Current.Properties.Contains(AppProperty.DB_LOCKED) &&
                (Boolean)Application.Current.Properties[AppProperty.DB_LOCKED])
            {
                appLocked = true;
            }
           
            var bCustomIDExists = false;

            // The uniqueness check runs only for a non-empty custom ID, and its unit of work is
            // disposed before the save itself, which uses a separate persistence call.
            if (!StringExtensions.IsStringEmpty(_patient.DBPatient.CustomID))
            {
                using (var unitOfWork = new UnitOfWork())
                {
                    bCustomIDExists = unitOfWork.Patients.DoesCustomIDExist(this._patient.DBPatient.CustomID);

                    if (bCustomIDExists)
                    {
                        dialogStatusVM = new GeneralStatusViewModel(Strings.TitleStatus_SavePatient,
                            Strings.Label_CustomID + " " + Strings.Info_mustBeUnique + ".");

                        Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", dialogStatusVM);

                        return false;
                    }
                }
            }

            var vmError = new ErrorCodeApp();

            // A return value of 0 means the save failed, with the reason passed back through
            // vmError.
            if (DB_Patient.SaveNewPatient(_patient.DBPatient, out vmError) == 0)
            {
                dialogStatusVM = new GeneralStatusViewModel(Strings.TitleStatus_SavePatient, StringLibrary.GetErrorCodeAppString(vmError));

                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", dialogStatusVM);

                return false;
            }
            else
            {
                // Clearing the pending flag disables the save command and lets back and home leave
                // without asking again.
                _patient.PatientSavePending = false;

                return true;
            }
        }

        /// <summary>
        /// Leaves when nothing is pending or the answer is Yes. On No it tries to save, so an
        /// invalid form or a duplicate custom ID keeps the user on this screen.
        /// </summary>
        private void GoBack()
        {
            if (GoBackConfirmation() || SavePersonalData())
            {
                ApplicationController.Instance.GoToPreviousViewModel();
            }
        }

        private void GoHome()
        {
            if (GoBackConfirmation() || SavePersonalData())
            {
                ApplicationController.Instance.GoToHomeViewModel();
            }
        }

        /// <summary>
        /// data.Result is read right after the notification, so the question dialog must have set
        /// it by the time NotifyColleagues returns.
        /// </summary>
        private Boolean GoBackConfirmation()
        {
            if (_patient.PatientSavePending)
            {
                var data = new DialogQuestion(DialogQuestionType.SAVE_EDITS, Strings.Misc_Yes, Strings.Misc_No);
                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", data);

                if (data.Result == DialogQuestionResult.BUTTON2)
                    return false;
                else
                    return true;
            }
            else
            {
                return true;
            }
        }

        #endregion //public and private methods

        #region Dispose Support

        bool disposed;

        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly",
            Justification = "see http://blogs.msdn.com/b/ptorr/archive/2012/12/20/simple-proper-dispose-pattern.aspx")]
        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();

                        if (_patient != null)
                            _patient.Dispose();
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

        #endregion //Dispose Support
    }
}
