/*
 * Backs the patient selection page. On construction it opens a unit of work, loads every patient
 * name and wraps the names in a patient list view model tied back to this object. Choosing a
 * patient, by command or by double click, builds a details view model for that patient and asks
 * the application controller to show it; if that fails, its error appears in a status dialog. Back
 * and Cancel return to the previous page, and Home goes to the home page. The unit of work and the
 * list stay alive until Dispose, which releases both and unregisters this object from the
 * messenger.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class SelectPatientViewModel : ViewModelBase, IMainPageViewModel, IDisposable, IContainerPatientList
    {
        #region FIELDS
        
        // Repositories
        private UnitOfWork _patientUoW;

        // List.
        private PatientListViewModel _selectPatientList;

        // Commands.
        private RelayCommand      _selectPatientCommand;
        private RelayCommand      _cancelPatientCommand;
        private RelayCommand      _backCommand;
        private RelayCommand      _homeCommand;

        /// <summary>
        /// Set once disposal completes, so that repeated Dispose calls do nothing.
        /// </summary>
        private bool disposed;

        #endregion // FIELDS

        #region CONSTRUCTOR

        public SelectPatientViewModel()
        {
            // Create repositories.
            _patientUoW = new UnitOfWork();
            
            // Get a list of patient names.
            List<PatientName> patientNameList;
            // A failed load is reported through the SHOW_DIALOG_STATUS message, but construction
            // continues and the list is built from whatever the call returned.
            ErrorCodeApp ret = _patientUoW.Patients.GetPatientNames(out patientNameList);
            if (ret != ErrorCodeApp.NONE)
            {
                GeneralStatusViewModel vm = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(ret));
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
            }
                        
            // Passing this gives the list its IContainerPatientList container.
            _selectPatientList = new PatientListViewModel(this, patientNameList, 0);
        }
        #endregion // CONSTRUCTOR

        #region METHODS

        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            // Removes this object's messenger registrations; Dispose calls this first.
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
        #endregion

        #region PROPERTIES

        // GENERAL

        public PatientListViewModel SelectPatientList
        {
            get { return _selectPatientList; }
        }

        // IMainPageViewModel members:

        public override string DisplayName
        {
            get { return Strings.Button_SelectPatient; }
        }

        #endregion // PROPERTIES

        #region COMMAND METHODS

        /// <summary>
        /// Double-clicking a row runs the same selection as the select command.
        /// </summary>
        public void OnPatientDoubleClick()
        {
            SelectPatient();
        }
        
        private bool CanSelectPatient
        {
            // The select command stays disabled until the list has a selected patient.
            get { return _selectPatientList.SelectedPatient != null; }
        }
        
        private void SelectPatient()
        {
            // Full patient details - create and set view model.
            PatientDetailsViewModel patientDetails = new PatientDetailsViewModel(PatientSheetType.Default, _selectPatientList.SelectedPatient.PatientID, _selectPatientList);
            // The details view model reports its own load result. Only a successful one becomes
            // the current page; otherwise its last error is shown and this page stays.
            if (patientDetails.IsVMOk)
            {
                ApplicationController.Instance.SetViewModel(patientDetails);
            }
            else
            {
                GeneralStatusViewModel vm = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(patientDetails.LastVMError));
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
                patientDetails.Dispose();
            }
        }

        private void CancelPatient()
        {
            // Cancel and Back both return to the previous page.
            ApplicationController.Instance.GoToPreviousViewModel();
        }

        #region Commands

        public ICommand SelectPatientCommand
        {
            get
            {
                if (_selectPatientCommand == null)
                    _selectPatientCommand = new RelayCommand((param) => this.SelectPatient(), param => this.CanSelectPatient);
                return _selectPatientCommand;
            }
        }

        public ICommand CancelPatientCommand
        {
            get
            {
                if (_cancelPatientCommand == null)
                    _cancelPatientCommand = new RelayCommand((param) => this.CancelPatient());
                return _cancelPatientCommand;
            }
        }

        #region Nav buttons

        private void GoBack()
        {
            ApplicationController.Instance.GoToPreviousViewModel();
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

        private void GoHome()
        {
            ApplicationController.Instance.GoToHomeViewModel();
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

        #endregion // Nav buttons

        #endregion // Commands

        #endregion // COMMAND METHODS

        #region IDisposable members

        protected override void Dispose(bool disposing)
        {
            // Once a call has completed, the disposed flag turns any later call into a no-op.
            if (!disposed)
            {
                try
                {
                    // Managed resources are released only on explicit disposal, not when this is
                    // called with false.
                    if (disposing)
                    {
                        UnregisterMessages();

                        if (_selectPatientList != null)
                        {
                            _selectPatientList.Dispose();
                        }

                        if (_patientUoW != null)
                        {
                            _patientUoW.Dispose();
                            _patientUoW = null;
                        }
                    }

                    // sets a flag to avoid notifying application/system resources again
                    disposed = true;
                }
                // Log the error
                catch (Exception ex)
                {
                    // The exception is logged and swallowed. The disposed flag then stays false,
                    // so a later call runs these steps again.
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // The base class always gets its turn to dispose, even after an exception has
                    // been logged.
                    base.Dispose(disposing);
                }
            }
        }

        #endregion

    }
}
