/*
 * Loads a patient's indications through one UnitOfWork kept for the view model's lifetime, wraps
 * each one in a PatientIndicationViewModel and keeps one selected. Selection changes, new
 * indications, closing and reopening are reported to the parent details view model together with
 * the active indication's ID, which belongs to the latest-created indication that is still open.
 * SaveSheet inserts indications that have no ID yet and saves the shared unit of work, and Dispose
 * releases it along with the child view models. Constructor failures are logged and reported
 * through IsVMOk and LastVMError instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Diagnostics;

using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using System.Collections.ObjectModel;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class PatientIndicationsViewModel : ViewModelBase, IPatientWorkspaceViewModel
    {
		//*** PRIVATE PROPERTIES **********************************
        private static int __IndicationsVMCount;

        private int _patientID;

        // Stored for the combobox on IndicationUC
        private List<Indication> _dbIndications;
        private ObservableCollection<PatientIndicationViewModel> _indications;

        private PatientIndicationViewModel _selectedIndication;

        private bool _patientSavePending;
        private PatientDetailsViewModel _parent;

        /// <summary>
        /// Opened in the constructor and used both for loading and by SaveSheet, so inserts and the
        /// final save go through the same unit of work; only Dispose releases it.
        /// </summary>
        private UnitOfWork _patientUoW;

        //*** CONSTRUCTORS **********************************
        public PatientIndicationsViewModel(PatientDetailsViewModel parent, int patientID)
		{
            try
            {
                Logger.ErrorLogFile.LogRaw(Environment.NewLine + "** PatientIndicationsViewModel constructor: ");
                _patientID = patientID;
                _parent = parent;
                _patientUoW = new UnitOfWork();
                __IndicationsVMCount++;
                _indications = new ObservableCollection<PatientIndicationViewModel>();
                //** This is where we get the data
                Stopwatch sw = Stopwatch.StartNew();
                _dbIndications = _patientUoW.Indications.GetByPatientIDOrdered(patientID);
                sw.Stop();
                TimeSpan ts = sw.Elapsed;
                Logger.ErrorLogFile.LogRaw("  1a GetIndications : " + ts.ToString() + ".");
                //*************************************
                if (_dbIndications != null && _dbIndications.Count > 0)
                {
                    sw = Stopwatch.StartNew();
                    foreach (Indication indication in _dbIndications)
                    {
                        _indications.Add(new PatientIndicationViewModel(this, indication));
                    }
                    sw.Stop();
                    ts = sw.Elapsed;
                    Logger.ErrorLogFile.LogRaw("  1b IndVM : " + ts.ToString() + ".");
                    // The last indication in the order returned by GetByPatientIDOrdered starts as
                    // the selected one.
                    _selectedIndication = _indications[_indications.Count - 1];
                }
                else
                {
                    // No indication exists yet, so prepare a new one
                    PatientIndicationViewModel indic = new PatientIndicationViewModel(this);
                    _indications.Add(indic);
                    _selectedIndication = indic;
                }

                RegisterForMessages();
                _patientSavePending = false;
                // Set only after everything above succeeded; an exception leaves IsVMOk false with
                // LastVMError naming the indications query, and the indication list may then be
                // partly filled.
                IsVMOk = true;

            }
            catch (Exception ex)
            {
                Logger.ErrorLogFile.LogException(ex);
                IsVMOk = false;
                LastVMError = ErrorCodeApp.EF_CONNECT_FAIL;
            }
		}

        //*** MANAGING MESSENGER METHODS ****************************************
        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        // ********************** EVENT HANDLING FOR INDICATION MANAGEMENT ***************************
        public void OnIndicationEdited(int indicationID)
        {
            // An edit to any indication marks the patient as having unsaved changes; going through
            // the property means the parent is notified once per transition.
            PatientSavePending = true;
        }

        public void OnIndicationClosed()
        {
            // Passes the selected indication's ID and ActiveIndicationID, which is -1 when no
            // indication is open.
            _parent.OnIndicationClosed(_selectedIndication.IndicationID, ActiveIndicationID);
        }

        public void OnIndicationReopened()
        {
            _parent.OnIndicationReopened(_selectedIndication.IndicationID, ActiveIndicationID);
        }

        /// <summary>
        /// Adds a new empty indication and selects it by setting the field rather than the
        /// property, so the parent receives OnNewIndicationAdded instead of
        /// OnIndicationSelectionChanged.
        /// </summary>
        public void OnAddIndicationRequest()
        {
            PatientIndicationViewModel newIndication = new PatientIndicationViewModel(this);
            _indications.Add(newIndication);
            _selectedIndication = newIndication;
            OnPropertyChanged("SelectedIndication");
            _parent.OnNewIndicationAdded(_selectedIndication.IndicationID, ActiveIndicationID);
            OnPropertyChanged("Indications");
            OnPropertyChanged("MultipleIndications");
        }


        //***************** PUBLIC PROPERTIES *********************************

        public List<Indication> DBIndications
        {
            get
            {
                return _dbIndications;
            }
        }

        public ObservableCollection<PatientIndicationViewModel> Indications
        {
            get { return _indications; }
        }

        // Used to trigger some of the visibilities of the indications user control
        public bool MultipleIndications
        {
            // A successful constructor leaves at least one indication, so this is false for a
            // patient with none stored.
            get { return (Indications.Count > 1); }
        }

        public PatientIndicationViewModel SelectedIndication
        {
            get 
            { 
                return _selectedIndication; 
            }
            set 
            {
                // Reassigning the same indication returns early, so the parent hears only real
                // selection changes.
                if (value == _selectedIndication)
                    return;

                _selectedIndication = value;
                OnPropertyChanged("SelectedIndication");
                _parent.OnIndicationSelectionChanged(_selectedIndication.IndicationID, ActiveIndicationID);
            }
        }

        public int LastIndicationID
        {
            get 
            {
                // Takes the latest indication by CreationDate, open or closed, and returns 0 for
                // an empty list; ActiveIndicationID uses -1 for none, so the two sentinels differ.
                PatientIndicationViewModel ind = Indications.OrderBy(i => i.CreationDate).LastOrDefault();
                if (ind != null)
                    return ind.IndicationID;
                else
                    return 0;
            }
        }

        public bool ActiveIndicationExists
        {
            get
            {
                return ((from i in Indications
                         where i.IsClosed == false
                         select i).Count() > 0);
            }
        }

        /// <summary>
        /// The latest-created open indication, or null when all are closed. Example: if open
        /// indications were created earlier and later, the later one is returned; if only the
        /// earlier one is open, that one is returned.
        /// </summary>
        public PatientIndicationViewModel ActiveIndication
        {
            get
            {
                var ind = (from i in Indications
                        where i.IsClosed == false
                        select i).OrderBy(i1 => i1.CreationDate).LastOrDefault();

                return ind;
            }
        }

        /// <summary>
        /// Returns -1 when no indication is open; when one is open, the query behind
        /// ActiveIndication runs twice.
        /// </summary>
        public int ActiveIndicationID
        {
            get
            {
                if (ActiveIndication != null)
                    return ActiveIndication.IndicationID;
                else
                    return -1;
            }
        }

        /// <summary>
        /// A new indication may be added only when every existing one is closed.
        /// </summary>
        public bool CanAddIndication
        {
            get 
            {
                return (!ActiveIndicationExists); 
            }
        }

		public override string DisplayName
		{
			get { return "NEVER USED (PatientIndicationsVM)"; }
		}

        public bool IsVMOk
        {
            get;
            set;
        }

        public ErrorCodeApp LastVMError
        {
            get;
            set;
        }

        // ********************** COMMAND HANDLING *************************
        private RelayCommand _saveIndicationCommand;
        private RelayCommand _cancelIndicationCommand;

        public ICommand SaveIndicationCommand
        {
            get
            {
                if (_saveIndicationCommand == null)
                    _saveIndicationCommand = new RelayCommand(param => SaveIndication(), param => CanSaveIndication);

                return _saveIndicationCommand;
            }
        }

        public ICommand CancelIndicationCommand
        {
            get
            {
                if (_cancelIndicationCommand == null)
                    _cancelIndicationCommand = new RelayCommand(param => CancelIndication());

                return _cancelIndicationCommand;
            }
        }

        /// <summary>
        /// Enabled from the parent's PatientDetailsSavePending rather than from this view model's
        /// own flag, and the save itself is delegated to the parent's OnSaveRequest.
        /// </summary>
        private bool CanSaveIndication
        {
            get { return _parent.PatientDetailsSavePending; }
        }

        private void SaveIndication()
        {
            _parent.OnSaveRequest();
        }

        private void CancelIndication()
        {
            _parent.OnCancelRequest();
        }

        //********************PUBLIC METHODS **************************
        public bool PatientSavePending
        {
            get
            {
                return _patientSavePending;
            }
            set
            {
                if (value == _patientSavePending)
                    return;

                _patientSavePending = value;
                _parent.OnSavePendingChanged();
            }
        }

        /// <summary>
        /// True when every indication is valid, including for an empty or null list.
        /// </summary>
        public bool IsValid
        {
            get 
            {
                if (_indications != null)
                {
                    foreach (PatientIndicationViewModel indication in _indications)
                    {
                        if (!indication.IsValid)
                            return false;
                    }
                }
                return true;
            }
        }


        /// <summary>
        /// Inserts only indications whose IndicationID is 0, stamping the patient ID on each first,
        /// then saves the shared unit of work. If the save fails, the method returns with all
        /// pending flags still set. On success the field is cleared directly, so
        /// OnSavePendingChanged is not raised here, and each child's SavePending is reset.
        /// </summary>
        public void SaveSheet()
        {
            if (Indications != null)
            {
                foreach (PatientIndicationViewModel indic in Indications)
                {
                    if (indic == null || indic.IndicationID != 0)
                        continue;

                    indic.Indication.PatientID = _patientID;    // The PatientID was given when the indication was prepared
                    _patientUoW.Indications.Insert(indic.Indication);
                }
            }

            if (!ApplicationController.Instance.SaveUowAndInformUser(_patientUoW))
                return;

            _patientSavePending = false;

            if (_indications != null)
            {
                foreach (PatientIndicationViewModel indic in _indications)
                {
                    indic.SavePending = false;
                }
            }
        }

        public void OnMovingToSheet()
        {
        }

        #region ### Managing IDisposable ######################################
        bool disposed = false;
        /// <summary>
        /// On explicit disposal, detaches from the messenger, disposes the unit of work and every
        /// child indication, and drops the selection. Errors are logged rather than rethrown, and
        /// base.Dispose always runs from finally.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();
                        if (_patientUoW != null)
                        {
                            _patientUoW.Dispose();
                            _patientUoW = null;
                        }

                        if (_indications != null)
                        {
                            foreach (PatientIndicationViewModel indication in _indications)
                            {
                                indication.Dispose();
                            }

                        }
                        _selectedIndication = null;
                    }

                    // Clean up unmanaged resources here.
                    disposed = true;
                }
                catch (Exception ex)
                {
                    Logger.ErrorLogFile.LogException(ex);
                }

                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
	}
}
