/*
 * Coordinates one patient's workspace as a set of sheet view models, one per PatientSheetType,
 * which are built when first needed and shown one at a time through CurrentSheet. The constructor
 * first loads the patient and indication IDs from the database, then sets up the patient list, any
 * sheets built from a concept and the button row, and finally shows the preferred sheet. Button
 * visibility decides which sheet types may be shown, so InitButtonVisibility must run before
 * SetCurrentSheet whenever indication state changes. Stale sheets are disposed and replaced by
 * null, then rebuilt on the next request. Messenger callbacks and child sheets trigger these
 * refreshes and the save flow.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using LorraZo.Common.Extensions;
using LorraZo.Common.HelperFunctions;
using LorraZo.Business;
using LorraZo.Business.DataPersistServices;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.DialogEnums;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Acts as the container for both the patient list and the individual patient sheets. The
    /// sheets call back through the IContainerPatient methods and the list calls back through the
    /// IContainerPatientList methods.
    /// </summary>
    public class PatientDetailsViewModel : ViewModelBase, IMainPageViewModel, IDisposable, IContainerPatientList, IContainerPatient
    {
        #region Fields and Constructors

        // private fields
        private Int32 _selectedPatientID;
        /// <summary>
        /// Cached ID of the indication being viewed. SelectedIndicationID returns the indication
        /// sheet's live selection in preference to this value, so this field only matters while
        /// that sheet has not been built.
        /// </summary>
        private Int32 _selectedIndicationID;
        /// <summary>
        /// Cached ID of the patient's active indication. Zero means the patient has none.
        /// ActiveIndicationID returns the indication sheet's value in preference to this one once
        /// that sheet exists.
        /// </summary>
        private Int32 _activeIndicationID;
        /// <summary>
        /// The list is either passed in by the caller or built from the database names in
        /// InitPatientList. Its Parent is always set to this instance.
        /// </summary>
        private PatientListViewModel _patientList;
        private Boolean _patientListVisible = true;
        /// <summary>
        /// Mirrors whether any cached sheet reports PatientSavePending. It is recomputed after
        /// saves, after sheet changes and whenever a child calls OnSavePendingChanged.
        /// </summary>
        private Boolean _patientDetailsSavePending;
        /// <summary>
        /// Cache of sheet view models keyed by sheet type. A key can be missing or can hold null
        /// after invalidation, and both cases mean the sheet is rebuilt on the next
        /// SetCurrentSheet. The field becomes null only after Dispose.
        /// </summary>
        private Dictionary<PatientSheetType, IPatientWorkspaceViewModel> _sheets;
        private IPatientWorkspaceViewModel _currentSheet;
        /// <summary>
        /// The sheet type the user last asked for. It is reused when the patient changes, so the
        /// new patient opens on the same kind of sheet if its button is visible.
        /// </summary>
        private PatientSheetType _currentSheetPreference;
        /// <summary>
        /// Holds one button per sheet type, created once. Their StatusSheet strings ("Visible" or
        /// "Collapsed") are the single source of truth for which sheets may be shown.
        /// </summary>
        private ObservableCollection<SelectableButtonViewModel> _selectableButtons;
        private RelayCommand _togglePatientListCommand;
        private RelayCommand _backCommand;
        private RelayCommand _homeCommand;

        #endregion
        #region Constructors

        /// <summary>
        /// Convenience overloads, each forwarding to the full constructor with the unused optional
        /// arguments set to null.
        /// </summary>
        public PatientDetailsViewModel(PatientSheetType sheetPreference, Int32 selectedPatientID)
            : this(sheetPreference, selectedPatientID, null, null, null) { }

        public PatientDetailsViewModel(PatientSheetType sheetPreference, Int32 selectedPatientID, PTConceptViewModelBase concept)
            : this(sheetPreference, selectedPatientID, null, concept, null) { }

        public PatientDetailsViewModel(PatientSheetType sheetPreference, Int32 selectedPatientID, TrainingConceptViewModel concept)
            : this(sheetPreference, selectedPatientID, null, null, concept) { }

        public PatientDetailsViewModel(PatientSheetType sheetPreference, Int32 selectedPatientID, PatientListViewModel patientList)
            : this(sheetPreference, selectedPatientID, patientList, null, null) { }

        /// <summary>
        /// The full constructor. Any failing step sets IsVMOk to false, stores the error in
        /// LastVMError and returns early, so callers must check IsVMOk before using the instance. A
        /// partly built instance has not registered for messages.
        /// </summary>
        public PatientDetailsViewModel
        (
            PatientSheetType sheetPreference,
            Int32 selectedPatientID, 
            PatientListViewModel  patientList, 
            PTConceptViewModelBase testConcept, 
            TrainingConceptViewModel trainingConcept
        )
        {
            // Starts a log block for this patient. A non-positive ID is only logged and still goes
            // on to the database lookups below.
            ErrorLogFile.LogRaw("" + Environment.NewLine + "**** NEW PATIENT Patient: " + selectedPatientID);
            if (selectedPatientID <= 0)
            {
                ErrorLogFile.LogRaw("UNEXPECTED PARAMETER passed to " + this + " constructor (selectedPatientID): " + selectedPatientID);
            }

            // The indication IDs have to be known first, because the concept checks, the button
            // visibility and the sheet constructors below all read them.
            ErrorCodeApp error = ErrorCodeApp.GEN_ERROR;
            error = InitNewPatientIDs(selectedPatientID);
            if (error != ErrorCodeApp.NONE)
            {
                IsVMOk = false;
                LastVMError = error;
                return;
            }

            // PATIENT LIST AND INDICATION ------------------------------------------------------------
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            // An empty patientList argument means a fresh list is loaded and hidden. A supplied
            // list is reused and shown.
            error = InitPatientList(patientList, selectedPatientID);
            if (error != ErrorCodeApp.NONE)
            {
                IsVMOk = false;
                LastVMError = error;
                return;
            }
            watch.Stop();
            TimeSpan timeCost = watch.Elapsed;
            ErrorLogFile.LogRaw("  (***1 PatientList : " + timeCost.ToString() + ").");

            // SHEETS -------------------------------------------------------
            _currentSheetPreference = (sheetPreference != PatientSheetType.Default) ? sheetPreference : PatientSheetType.Patient;
            // The dictionary must exist before InitButtonVisibility runs, because
            // IsIndicationVisible may store a newly built Patient sheet in it.
            _sheets = new Dictionary<PatientSheetType, IPatientWorkspaceViewModel>();

            // The buttons are created before any visibility check, since IsButtonVisible and
            // SetStatusSelectableButton return early or report false when the collection is null.
            _selectableButtons = CreateSelectableButtons();
            watch = System.Diagnostics.Stopwatch.StartNew();
            PatientPhysicalTestCreationViewModel testCVM;
            TrainingProgramCreationViewModel trainingCVM;

            // --- CONCEPT TESTING -------------
            if (testConcept != null && IsSelectedIndValidAndActive())
            {
                // Builds the test sheet directly from the concept and caches it. Because the
                // PhysicalTest key is filled here, SetCurrentSheet reuses this sheet instead of
                // building an empty one.
                testCVM = new PatientPhysicalTestCreationViewModel(this, _selectedPatientID, testConcept);
                if (testCVM.IsVMOk)
                {
                    _sheets[PatientSheetType.PhysicalTest] = testCVM;
                }
                else
                {
                    IsVMOk = false;
                    LastVMError = testCVM.LastVMError;
                    return;
                }
            }

            // --- CONCEPT TRAINING -------------
            Training training;
            // Receives the error code from DB_SaveNewTraining. It is reported only when that call
            // returns 0 as the training ID.
            ErrorCodeApp saveError = default(ErrorCodeApp);
            if (trainingConcept != null && IsSelectedIndValidAndActive())
            {
                // The training is created for the active indication. The guard above has already
                // required that indication to be the selected one and valid.
                training = trainingConcept.CreateTrainingFromConcept(ActiveIndicationID);
                // A returned ID of 0 is treated as a failed save, and the constructor aborts with
                // the error code that was filled in.
                Int32 trainingID = DB_Training.DB_SaveNewTraining(training, out saveError);
                if (trainingID == 0)
                {
                    IsVMOk = false;
                    LastVMError = saveError;
                    return;
                }

                // NB must create Training program sheet AFTER save of training to DB
                trainingCVM = new TrainingProgramCreationViewModel(this, _selectedPatientID, ActiveIndicationID);
                if (trainingCVM.IsVMOk)
                {
                    // Caching the sheet under TrainingProgram means the later SetCurrentSheet call
                    // shows this sheet and does not build a second one.
                    _sheets[PatientSheetType.TrainingProgram] = trainingCVM;
                }
                else
                {
                    IsVMOk = false;
                    LastVMError = trainingCVM.LastVMError;
                    return;
                }

                (GetSheet(PatientSheetType.TrainingProgram) as TrainingProgramCreationViewModel)?.OnSessionAdded(trainingID);
            }
            watch.Stop();
            timeCost = watch.Elapsed;
            ErrorLogFile.LogRaw(Environment.NewLine + "  (***3 FavSheets : " + timeCost.ToString() + ").");

            // Must come after the sheets above are cached and before SetCurrentSheet, because
            // GetAvailableSheetType only allows types whose buttons are visible.
            InitButtonVisibility();
            
            // Builds or reuses the preferred sheet and shows it. Preference None was mapped to
            // Patient above, so a sheet is always requested.
            error = SetCurrentSheet(_currentSheetPreference);
            if (error != ErrorCodeApp.NONE)
            {
                IsVMOk = false;
                LastVMError = error;
                return;
            }

            // MESSENGER  ----------------------------------------------------
            RegisterForMessages();

            // update
            PatientDetailsSavePending = AreSavesPendingInSheets();

            // OK ------------------
            IsVMOk = true;
            // Registration and the initial save-pending state are only reached on full success.
            LastVMError = ErrorCodeApp.NONE;
        }

        /// <summary>
        /// Stores the patient ID and loads its indication IDs in one unit of work. The active
        /// indication becomes the selected one. If there is none (ID 0), the latest indication is
        /// looked up instead, for example active 0 and latest 12 gives selected 12. On a database
        /// error the selected ID is reset to 0 and the error is returned. The active ID keeps
        /// whatever the failed call left in it.
        /// </summary>
        private ErrorCodeApp InitNewPatientIDs(Int32 selectedPatientID)
        {
            _selectedPatientID = selectedPatientID;

            using (var unitOfWork = new UnitOfWork())
            {
                var error = ErrorCodeApp.NONE;
                error = unitOfWork.Indications.GetActiveIndicationIDForPatient(selectedPatientID, out _activeIndicationID);
                if (error == ErrorCodeApp.NONE)
                {
                    if (_activeIndicationID != 0)
                    {
                        _selectedIndicationID = _activeIndicationID;
                    }
                    else
                    {
                        error = unitOfWork.Indications.GetLatestIndicationIDForPatient(selectedPatientID, out _selectedIndicationID);
                    }
                }
                else
                {
                    _selectedIndicationID = 0;
                }
                return error;
            }

        }

        /// <summary>
        /// Always returns NoError when a list is supplied. When the list is built here, only a
        /// failure to load the names is returned.
        /// </summary>
        private ErrorCodeApp InitPatientList(PatientListViewModel patientList, Int32 selectedPatientID)
        {
            if (patientList == null)
            {
                // list
                List<PatientName> names;
                using (var unitOfWork = new UnitOfWork())
                {
                    var error = unitOfWork.Patients.GetPatientNames(out names);

                    if (error != ErrorCodeApp.NONE)
                    {
                        return error;
                    }
                }
                // The list gets this instance as its container and the selected patient ID. It
                // starts hidden because no list was handed over.
                _patientList = new PatientListViewModel(this, names, selectedPatientID);
                HidePatientList();
            }
            else
            {
                _patientList = patientList;
                _patientList.Parent = this;
                ShowPatientList();
            }
            return ErrorCodeApp.NONE;
        }

        /// <summary>
        /// Uses string keys on the shared messenger. The CC keys carry a CCDataInfo payload, while
        /// the user key has no payload. All three handlers marshal their work onto the UI thread
        /// before touching any sheet.
        /// </summary>
        private void RegisterForMessages()
        {
            // Messages - new physical test data available from CC
            Messenger.Register<CCDataInfo>("NEW_TEST_DATA_FROM_CC", (param) => { OnNewTestDataFromCC(param); });
            // Messages - new training data available from CC
            Messenger.Register<CCDataInfo>("NEW_TRAINING_DATA_FROM_CC", (param) => { OnNewTrainingDataFromCC(param); });
            Messenger.Register("NEW_TEST_DATA_FROM_USER", OnNewTestDataFromUser);
        }

        /// <summary>
        /// Removes every registration made by this instance. Dispose calls this method, and
        /// ReregisterForMessages restores the registrations.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion

        #region IContainerPatientList Implementation

        /// <summary>
        /// Returns true to allow the list to switch patients. If GoBackConfirmation returns false
        /// (the dialog answered No), a save is attempted. If that save fails, the list is told
        /// through OnPatientChanged and the switch is refused.
        /// </summary>
        public bool OnPatientSelectionChanging()
        {
            if (!GoBackConfirmation())
            {
                if (!OnSaveRequest())
                {
                    _patientList.OnPatientChanged();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Switching patients reloads the IDs, disposes every cached sheet and starts a new cache.
        /// It then recomputes the buttons and shows the preferred sheet for the new patient. On
        /// failure a status dialog is shown and the method returns, leaving the workspace in
        /// whatever state it had reached.
        /// </summary>
        public void OnPatientSelectionChanged(Int32 newPatientID)
        {
            ErrorCodeApp errorCode;
            GeneralStatusViewModel status;

            // no change
            if (newPatientID == 0 || newPatientID == _selectedPatientID)
            {
                ErrorLogFile.LogRaw("OnPatientSelectionChanged - PatientID not changed: " + newPatientID);
                return;
            }

            errorCode = InitNewPatientIDs(newPatientID);
            if (errorCode != ErrorCodeApp.NONE)
            {
                status = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(errorCode));
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                return;
            }

            // Cached sheets are disposed and set to null first. A new dictionary then replaces the
            // old one, so no sheet of the previous patient stays reachable.
            InvalidateAllSheets();
            _sheets = new Dictionary<PatientSheetType, IPatientWorkspaceViewModel>();
            // Recomputes the buttons for the new patient's indications, because SetCurrentSheet
            // relies on them to choose a sheet type that is available.
            InitButtonVisibility();

            ErrorLogFile.LogRaw("" + Environment.NewLine + "**** PATIENT CHANGED Patient: " + newPatientID);

            errorCode = SetCurrentSheet(_currentSheetPreference);
            if (errorCode != ErrorCodeApp.NONE)
            {
                status = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(errorCode));
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                return;
            }
            PatientDetailsSavePending = AreSavesPendingInSheets();
            // DisplayName now comes from the new patient, either from its Patient sheet or from
            // its list entry.
            OnPropertyChanged("DisplayName");

            var numberPatientIndications = 0;
            using (var unitOfWork = new UnitOfWork())
            {
                numberPatientIndications = unitOfWork.Patients.GetPatientIndicationCount(newPatientID);
            }
        }

        #endregion

        #region IContainerPatient Implementation

        /// <summary>
        /// Each indication callback copies the two IDs and invalidates the sheets that depend on
        /// them, then recomputes the buttons. An added indication or a changed selection affects
        /// the program sheet and both result sheets.
        /// </summary>
        public void OnNewIndicationAdded(Int32 selectedIndicationID, Int32 activeIndicationID)
        {
            _selectedIndicationID = selectedIndicationID;
            _activeIndicationID = activeIndicationID;
            InvalidateTrainingProgramSheet();
            InvalidateTestResultSheet();
            InvalidateTrainingResultSheet();

            // update
            InitButtonVisibility();
        }

        /// <summary>
        /// Closing or reopening an indication changes which indication is active, which affects
        /// only the training program sheet and the button states.
        /// </summary>
        public void OnIndicationClosed(Int32 selectedIndicationID, Int32 activeIndicationID)
        {
            _selectedIndicationID = selectedIndicationID;
            _activeIndicationID = activeIndicationID;
            InvalidateTrainingProgramSheet();

            // update
            InitButtonVisibility();
        }

        public void OnIndicationReopened(Int32 selectedIndicationID, Int32 activeIndicationID)
        {
            _selectedIndicationID = selectedIndicationID;
            _activeIndicationID = activeIndicationID;
            InvalidateTrainingProgramSheet();

            // update
            InitButtonVisibility();
        }

        public void OnIndicationSelectionChanged(Int32 selectedIndicationID, Int32 activeIndicationID)
        {
            _selectedIndicationID = selectedIndicationID;
            _activeIndicationID = activeIndicationID;
            InvalidateTrainingProgramSheet();
            InvalidateTestResultSheet();
            InvalidateTrainingResultSheet();

            // update
            InitButtonVisibility();
        }

        /// <summary>
        /// Refreshes the header through DisplayName and forwards the new name to the list, so both
        /// show the edited name.
        /// </summary>
        public void OnPatientNameChanged(String firstName, String surname)
        {
            OnPropertyChanged("DisplayName");
            _patientList.OnSelectedNameChanged(firstName, surname);
        }

        /// <summary>
        /// Called by child sheets whenever their own pending state changes.
        /// </summary>
        public void OnSavePendingChanged()
        {
            PatientDetailsSavePending = AreSavesPendingInSheets();
        }

        /// <summary>
        /// Saves all sheets that have pending changes, but only when every check passes. The checks
        /// are, in order, a unique custom ID on the Patient sheet and then validity of each pending
        /// sheet. Returns false and moves to the failing sheet on a validation error, and returns
        /// false on any exception, which is logged. Returns true after saving, or when nothing
        /// needed saving.
        /// </summary>
        public bool OnSaveRequest()
        {
            try
            {
                // Check Patient unique ID (available from patient workspace ONLY)
                var patientVM = GetSheet(PatientSheetType.Patient) as PatientViewModel;
                // The custom ID check only runs when the Patient sheet has been built and its
                // custom ID is not empty.
                if (patientVM != null && !patientVM.DBPatient.CustomID.IsStringEmpty())
                {
                    using (var unitOfWork = new UnitOfWork())
                    {
                        /* use the ID that already exists not the patient ID we will eventually know because the PatientID could be 0 if still a new patient */
                        if (!unitOfWork.Patients.IsCustomIDUniqueForPatient(patientVM.DBPatient.CustomID, patientVM.PatientID))
                        {
                            var status = new GeneralStatusViewModel(Strings.TitleStatus_SavePatient,
                                Strings.Label_CustomID + " " + Strings.Info_mustBeUnique + ".");
                            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                            // Shows the Patient sheet and keeps it as the preference, so the user
                            // lands on the field that needs changing.
                            MoveToErrorSheet(PatientSheetType.Patient);
                            return false;
                        }
                    }
                }

                // Check validity and save - save only if all errors addressed.
                var erroredSheets = GetSheetsWithErrors();
                // Only sheets that are both pending and invalid are counted, so an invalid sheet
                // with no pending changes does not block saving.
                if (erroredSheets != null && erroredSheets.Count > 0)
                {
                    // ERRORS -> display generic status message and move to the first sheet with errors
                    var message = Strings.Info_FillInReqdInfo;
                    var status = new GeneralStatusViewModel(Strings.TitleStatus_SavePatient, message);
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                    // The list follows dictionary enumeration order, so the first errored sheet is
                    // whichever came first there.
                    MoveToErrorSheet(erroredSheets.FirstOrDefault());
                    return false;
                }
                else
                {
                    // NO ERRORS -> so save if have any unsaved changes (there's also an internal check on PatientSheetType)
                    if (erroredSheets.Count == 0)
                    {
                        if (_sheets != null && _sheets.Values != null)
                        {
                            foreach (var key in _sheets.Keys.ToList())
                            {
                                var vm = _sheets[key];
                                // if have any errors then this is because user has not elected to go next so this should always be TRUE!
                                if (vm != null && vm.PatientSavePending)
                                {
                                    // Each pending sheet saves itself. The null check skips
                                    // entries that were set to null during invalidation.
                                    vm.SaveSheet();
                                    if (vm is PatientIndicationsViewModel)      // Injury details may affect generic tests
                                    {
                                        // Disposes and clears both result sheets so that they are
                                        // rebuilt from the saved indication data the next time
                                        // they are shown.
                                        InvalidateTestResultSheet();
                                        InvalidateTrainingResultSheet();
                                    }
                                }
                            }
                        }
                        // Recomputes the pending flag after saving, since each sheet's
                        // PatientSavePending is read again.
                        PatientDetailsSavePending = AreSavesPendingInSheets();
                    }

                    // update in case record created or status changed
                    var indSheet = GetSheet(PatientSheetType.Indication) as PatientIndicationsViewModel;
                    if (indSheet != null)
                    {
                        // A save may have created an indication or changed its status, so the
                        // cached IDs are copied from the indication sheet. An active ID of 0 is
                        // stored when none is active.
                        _selectedIndicationID = (indSheet.SelectedIndication != null) ? indSheet.SelectedIndication.IndicationID : 0;
                        _activeIndicationID = (indSheet.ActiveIndication != null) ? indSheet.ActiveIndication.IndicationID : 0;
                    }
                    // Buttons are recomputed from the updated IDs, which may for example reveal
                    // the Training button for a newly valid active indication.
                    InitButtonVisibility();
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                return false;
            }
        }

        public void OnCancelRequest()
        {
            // Cancelling leaves the workspace without any save or confirmation.
            ApplicationController.Instance.GoToPreviousViewModel();
        }
        
        /// <summary>
        /// Opens the training program sheet for the active indication and passes it the new
        /// training ID. When the selected indication is not the active one, this is only logged and
        /// NoError is returned without changing sheets.
        /// </summary>
        public ErrorCodeApp OnGoToTrainingProgramSheet(Int32 newTrainingID)
        {
            // initial validation
            if (SelectedIndicationID != ActiveIndicationID)
            {
                ErrorLogFile.LogRaw("SelectedIndicationID (" + SelectedIndicationID + ") != ActiveIndicationID (" + ActiveIndicationID + ")");
                return ErrorCodeApp.NONE;
            }

            // select current active indication as shown as this is most likely to be changed by user selection
            // force update of item
            InvalidateTrainingProgramSheet();

            // update
            InitButtonVisibility();

            // create and update items
            _currentSheetPreference = PatientSheetType.TrainingProgram;
            // If the TrainingProgram button is collapsed, GetAvailableSheetType may show Training
            // or Patient instead. In that case the null-conditional call below does nothing.
            var errorStatus = SetCurrentSheet(_currentSheetPreference);
            if (errorStatus != ErrorCodeApp.NONE)
            {
                return errorStatus;
            }

            // create and update items
            (GetSheet(PatientSheetType.TrainingProgram) as TrainingProgramCreationViewModel)?.OnSessionAdded(newTrainingID);

            return ErrorCodeApp.NONE;
        }

        /// <summary>
        /// Shows the indication sheet and stores it as the preference. Any build error from
        /// SetCurrentSheet is returned to the caller.
        /// </summary>
        public ErrorCodeApp OnGoToIndication()
        {
            // create and update items
            _currentSheetPreference = PatientSheetType.Indication;
            var errorStatus = SetCurrentSheet(_currentSheetPreference);
            if (errorStatus != ErrorCodeApp.NONE)
            {
                return errorStatus;
            }

            return ErrorCodeApp.NONE;
        }

        #endregion

        #region -------- Messages --------

        // -- physical test results recieved -----------------------------------
        private void OnNewTestDataFromCC(CCDataInfo ccDataInfo)
        {
            ErrorLogFile.LogRaw("PatientDetailsViewModel.OnNewTestDataFromCC ThreadID: " + Thread.CurrentThread.GetHashCode());
            // Messenger callbacks may arrive on another thread. The work is sent synchronously to
            // the dispatcher stored in the application properties. When no dispatcher is stored,
            // the message is not handled.
            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                var dispatcher = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { UI_OnNewTestDataFromCC(ccDataInfo); }));
            }
        }

// (thread affinity issue with "OnPropertyChanged" components so this must run this on the UI thread)
        private void UI_OnNewTestDataFromCC(CCDataInfo ccDataInfo)
        {
            ErrorLogFile.LogRaw("PatientDetailsViewModel.UI_OnNewTestDataFromCC ThreadID: " + Thread.CurrentThread.GetHashCode());
            // Data for another patient is ignored. For the current patient, every sheet that shows
            // test or training data is rebuilt, and the view jumps to the test results. If no test
            // results exist, GetAvailableSheetType falls back to Patient.
            if (ccDataInfo.PatientID == _selectedPatientID)
            {
                // Ensure list refreshed -
                InvalidateTestResultSheet();
                InvalidateTrainingResultSheet();
                InvalidateTrainingProgramSheet();
                InitButtonVisibility();

                // The preference is not changed here, so a later patient switch still uses the
                // sheet the user last picked.
                SetCurrentSheet(PatientSheetType.TestResult);
            }
        }

        // -- training results recieved -----------------------------------
        private void OnNewTrainingDataFromCC(CCDataInfo ccDataInfo)
        {
            ErrorLogFile.LogRaw("PatientDetailsViewModel.OnNewTrainingDataFromCC ThreadID: " + Thread.CurrentThread.GetHashCode());
            // Same synchronous marshalling as the test data handler, so the callback returns only
            // after the UI thread has finished the update.
            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                var dispatcher = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { UI_OnNewTrainingDataFromCC(ccDataInfo); }));
            }
        }

// (thread affinity issue with "OnPropertyChanged" components so this must run this on the UI thread)
        private void UI_OnNewTrainingDataFromCC(CCDataInfo ccDataInfo)
        {
            ErrorLogFile.LogRaw("PatientDetailsViewModel.UI_OnNewTrainingDataFromCC ThreadID: " + Thread.CurrentThread.GetHashCode());
            // Only the training result and program sheets are rebuilt. Test results cannot change
            // from a training upload.
            if (ccDataInfo.PatientID == _selectedPatientID)
            {
                // Ensure list refreshed -
                InvalidateTrainingResultSheet();
                InvalidateTrainingProgramSheet();
                InitButtonVisibility();
                // Stays on the training results if the user prefers them and otherwise shows the
                // program sheet. For example, a preference of TestResult leads to TrainingProgram.
                var preferredSheetType = (SheetPreference == PatientSheetType.TrainingResult) ? PatientSheetType.TrainingResult : PatientSheetType.TrainingProgram;
                SetCurrentSheet(preferredSheetType);

                (GetSheet(PatientSheetType.TrainingProgram) as TrainingProgramCreationViewModel)?.OnSessionResultsLoaded(ccDataInfo.NewDataID);
            }
        }

        // -- test details saved from user -----------------------------------
        private void OnNewTestDataFromUser()
        {
            ErrorLogFile.LogRaw("PatientDetailsViewModel.OnNewTestDataFromUser ThreadID: " + Thread.CurrentThread.GetHashCode());
            // Also marshalled to the UI thread, but with no payload, because the data comes from
            // this workstation's user.
            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                var dispatcher = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { UI_OnNewTestDataFromUser(); }));
            }
        }

// (thread affinity issue with "OnPropertyChanged" components so this must run this on the UI thread)
        private void UI_OnNewTestDataFromUser()
        {
            // Unlike the CC handler, there is no patient ID check, because this message carries no
            // data to compare.
            ErrorLogFile.LogRaw("PatientDetailsViewModel.UI_OnNewTestDataFromUser ThreadID: " + Thread.CurrentThread.GetHashCode());

            // Ensure list refreshed -
            InvalidateTestResultSheet();
            InvalidateTrainingResultSheet();
            InvalidateTrainingProgramSheet();
            InitButtonVisibility();

            SetCurrentSheet(PatientSheetType.TestResult);
        }

        /// <summary>
        /// Public entry point that marshals onto the UI thread. After a deletion, the program sheet
        /// is rebuilt and shown.
        /// </summary>
        public void OnTrainingDeleteRequest()
        {
            ErrorLogFile.LogRaw("PatientDetailsViewModel.OnTrainingDeleteRequest ThreadID: " + Thread.CurrentThread.GetHashCode());
            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                var dispatcher = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dispatcher.Invoke(DispatcherPriority.Normal, (Action)(() => { UI_OnTrainingDeleteRequest(); }));
            }
        }

// (thread affinity issue with "OnPropertyChanged" components so this must run this on the UI thread)
        private void UI_OnTrainingDeleteRequest()
        {
            ErrorLogFile.LogRaw("PatientDetailsViewModel.UI_OnTrainingDeleteRequest ThreadID: " + Thread.CurrentThread.GetHashCode());
            InvalidateTrainingProgramSheet();
            // If no valid program remains, the TrainingProgram button may be collapsed.
            // SetCurrentSheet then maps the request to Training when that button is visible, or
            // else to Patient.
            SetCurrentSheet(PatientSheetType.TrainingProgram);
        }

        /// <summary>
        /// Recovery path that discards every cached sheet and rebuilds the preferred one.
        /// Exceptions are logged and not rethrown, so the caller continues.
        /// </summary>
        public void OnUnexpectedException()
        {
            try
            {
                // Ensure list refreshed -
                InvalidateAllSheets();
                SetCurrentSheet(_currentSheetPreference);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : OnUnexpectedException()");
                ErrorLogFile.LogException(ex);
            }
        }

        #endregion

        #region --------- ViewModel Properties ---------

        // PROPERTY: IsVMOk
        public bool IsVMOk { get; set; }

        // PROPERTY: LastVMError
        public ErrorCodeApp LastVMError { get; set; }

        // PROPERTY: PatientList -----------------------------------------------
        public PatientListViewModel PatientList
        {
            get { return _patientList; }
            set
            {
                if (value == _patientList) return;
                _patientList = value;
                OnPropertyChanged("PatientList");
            }
        }

        // Property: PatientListVisible (bool) --------------------------------
        public Boolean PatientListVisible
        {
            get { return _patientListVisible; }
            set
            {
                if (value == _patientListVisible) return;
                _patientListVisible = value;
                OnPropertyChanged("PatientListVisible");
            }
        }

        /// <summary>
        /// Always true, so the list can be used regardless of state.
        /// </summary>
        public Boolean IsPatientListEnabled
        {
            get { return true; }
        }

        // PROPERTY: PatientDetailsSavePending (bool) ------------------------------
        public Boolean PatientDetailsSavePending
        {
            get { return _patientDetailsSavePending; }
            set
            {
                if (value == _patientDetailsSavePending) return;
                _patientDetailsSavePending = value;
                OnPropertyChanged("PatientDetailsSavePending");
            }
        }

        // PROPERTY: SelectableButtons -----------------------------------------
        public ObservableCollection<SelectableButtonViewModel> SelectableButtons
        {
            // Read-only, because the buttons are created once in the constructor and only their
            // state changes later.
            get { return _selectableButtons; }
        }

        // Property: CurrentSheet (IPatientWorkspaceViewModel) --------------------
        public IPatientWorkspaceViewModel CurrentSheet
        {
            // Setting the same instance again raises no change notification. SetCurrentSheet
            // relies on the binding picking up each new sheet through this setter.
            get { return _currentSheet; }
            set
            {
                if (value == _currentSheet) return;
                _currentSheet = value;
                OnPropertyChanged("CurrentSheet");
            }
        }

        // Property: SheetPreference (PatientSheetType) ------------------
        public PatientSheetType SheetPreference
        {
            get { return _currentSheetPreference; }
            set
            {
                if (value == _currentSheetPreference) return;
                _currentSheetPreference = value;
                OnPropertyChanged("SheetPreference");
            }
        }
        #endregion

        #region --------- ViewModel Display Properties ---------

        // PROPERTY: DisplayName  - convenient format patient name
        public override String DisplayName
        {
            // Returns "Surname, FirstName", taken from the live Patient sheet when it exists, so
            // unsaved edits show at once. Otherwise the name comes from the patient list, and ""
            // is returned when the patient is in neither.
            get
            {
                var patientVM = GetSheet(PatientSheetType.Patient) as PatientViewModel;
                if (patientVM != null)
                {
                    return String.Format("{0}, {1}", patientVM.Surname, patientVM.FirstName);
                }

                var nameVM = _patientList.PatientNames.Where(p => p.PatientID == _selectedPatientID).FirstOrDefault();
                if (nameVM != null)
                {
                    return String.Format("{0}, {1}", nameVM.Surname, nameVM.FirstName);
                }

                return "";
            }
        }

        #endregion

        #region --------- Control Properties ---------

        /// <summary>
        /// Uses the indication sheet's in-memory state when an indication is selected there, and
        /// otherwise asks the database about the cached selected ID.
        /// </summary>
        public Boolean SelectedIndicationValid
        {
            get
            {
                var indicationSheet = GetSheet(PatientSheetType.Indication) as PatientIndicationsViewModel;
                if (indicationSheet != null && indicationSheet.SelectedIndication != null)
                {
                    return indicationSheet.SelectedIndication.IsValid;
                }
                using (var uow = new UnitOfWork())
                {
                    return uow.Indications.IndicationValid(SelectedIndicationID);
                }
            }
        }

        /// <summary>
        /// Falls back to a database label built from the creation date and the injury name. When
        /// the injury name is empty, the new-indication label is used instead. An unknown ID yields
        /// "".
        /// </summary>
        public String SelectedIndicationName
        {
            get
            {
                var indicationSheet = GetSheet(PatientSheetType.Indication) as PatientIndicationsViewModel;
                if (indicationSheet != null && indicationSheet.SelectedIndication != null)
                {
                    return indicationSheet.SelectedIndication.DisplayName;
                }
                using (var uow = new UnitOfWork())
                {
                    var indication = uow.Indications.GetIndicationByID(SelectedIndicationID);
                    if (indication != null)
                    {
                        string Name = "";
                        // The date and the name are joined by four spaces.
                        Name = ConvertToDisplay.GetDateFormattedString(indication.CreationDate) + "    " +
                            ((GlobalData.Injury(indication.InjuryID) == String.Empty) ? Strings.Label_IndicationNew : 
                            GlobalData.Injury(indication.InjuryID));
                        return Name;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
        }

        /// <summary>
        /// The live selection on the indication sheet wins over the cached field. The field only
        /// catches up in OnSaveRequest or in the indication callbacks.
        /// </summary>
        public Int32 SelectedIndicationID
        {
            get
            {
                var indicationSheet = GetSheet(PatientSheetType.Indication) as PatientIndicationsViewModel;
                if (indicationSheet != null && indicationSheet.SelectedIndication != null)
                {
                    return indicationSheet.SelectedIndication.IndicationID;
                }
                return _selectedIndicationID;
            }
        }

        /// <summary>
        /// Once the indication sheet exists, its value is used even when it is 0.
        /// </summary>
        public Int32 ActiveIndicationID
        {
            get
            {
                var indicationSheet = GetSheet(PatientSheetType.Indication) as PatientIndicationsViewModel;
                if (indicationSheet != null)
                {
                    return indicationSheet.ActiveIndicationID;
                }
                return _activeIndicationID;
            }
        }

        /// <summary>
        /// Returns true as soon as one non-null cached sheet has pending changes. A null or empty
        /// cache yields false.
        /// </summary>
        private Boolean AreSavesPendingInSheets()
        {
            if (_sheets == null || _sheets.Values == null)
                return false;
            foreach (var sheet in _sheets.Values)
            {
                if (sheet != null && sheet.PatientSavePending)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Never returns null. The list is empty when no pending sheet is invalid or when the cache
        /// is null.
        /// </summary>
        private List<PatientSheetType> GetSheetsWithErrors()
        {
            var sheetsWithErrors = new List<PatientSheetType>();
            if (_sheets != null)
            {
                foreach (var sheet in _sheets)
                {
                    if (sheet.Value != null && sheet.Value.PatientSavePending && !sheet.Value.IsValid)
                    {
                        sheetsWithErrors.Add(sheet.Key);
                    }
                }
            }
            return sheetsWithErrors;
        }

        /// <summary>
        /// For the indication sheet, it first selects the first invalid indication so the user sees
        /// the record that needs fixing. It then stores the type as the preference and shows it,
        /// with GetAvailableSheetType still able to redirect the request.
        /// </summary>
        private void MoveToErrorSheet(PatientSheetType sheetType)
        {
            if (Enum.Equals(sheetType, PatientSheetType.Indication))
            {
                var indicationsSheet = GetSheet(PatientSheetType.Indication) as PatientIndicationsViewModel;
                if (indicationsSheet != null && indicationsSheet.Indications != null)
                {
                    var ind = indicationsSheet.Indications.Where(i => !i.IsValid).FirstOrDefault();
                    if (ind != null)
                    {
                        indicationsSheet.SelectedIndication = ind;
                    }
                }
            }
            _currentSheetPreference = sheetType;
            SetCurrentSheet(sheetType);
        }

        /// <summary>
        /// Shows a generic error dialog with the text for the given code. The Show* handlers use it
        /// to report failures from SetCurrentSheet.
        /// </summary>
        private void InformUserOfError(ErrorCodeApp errorCode)
        {
            var status = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(errorCode));
            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
        }

        #endregion

        #region -------- Dispatcher Verbs: Back and Home --------

        /// <summary>
        /// Back navigation. On a training program sheet that is in a mode other than NONE or
        /// PREVIEW, Back only steps that sheet back one mode and stays in this workspace.
        /// </summary>
        private void GoBack()
        {
            if (_currentSheet is TrainingProgramCreationViewModel)
            {
                var trainingSheetVM = (_currentSheet as TrainingProgramCreationViewModel);
                if (trainingSheetVM.SessionMode == ModeTrainSession.INITIAL || trainingSheetVM.SessionMode == ModeTrainSession.PREVIEW)
                {
                    // The workspace is left only if GoBackConfirmation agrees or, when it does
                    // not, a save succeeds.
                    if (GoBackConfirmation() || OnSaveRequest())
                    {
                        ApplicationController.Instance.GoToPreviousViewModel();
                    }
                }
                else
                {
                    trainingSheetVM.GoBackToPreviousMode();
                }
            }
            else
            {
                if (GoBackConfirmation() || OnSaveRequest())
                {
                    ApplicationController.Instance.GoToPreviousViewModel();
                }
            }
        }

        /// <summary>
        /// Same confirmation and save rule as GoBack, but it goes to the home view.
        /// </summary>
        private void GoHome()
        {
            if (GoBackConfirmation() || OnSaveRequest())
            {
                ApplicationController.Instance.GoToHomeViewModel();
            }
        }

        /// <summary>
        /// Returns true when nothing is pending. When changes are pending it asks the Save question
        /// through the messenger and reads confirm.Result afterwards, so the dialog handler must
        /// fill in the result synchronously. The answer No returns false, and callers then attempt
        /// OnSaveRequest.
        /// </summary>
        private Boolean GoBackConfirmation()
        {
            var savesPending = AreSavesPendingInSheets();
            if (savesPending)
            {
                var confirm = new DialogQuestion(DialogQuestionType.SAVE_EDITS, Strings.Misc_Yes, Strings.Misc_No);
                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", confirm);
                if (confirm.Result == DialogQuestionResult.BUTTON2)
                {
                    return false;
                }
                // ensure that the patient name in the list updates
                var patientVM = GetSheet(PatientSheetType.Patient) as PatientViewModel;
                if (patientVM != null)
                {
                    using (var uow = new UnitOfWork())
                    {
                        PatientName patName;
                        var error = uow.Patients.GetPatientName(patientVM.PatientID, out patName);

                        // A lookup error is shown to the user, but the method still returns true.
                        if (error != ErrorCodeApp.NONE)
                        {
                            var status = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(error));
                            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                        }

                        if (patName != null)
                        {
                            _patientList.OnSelectedNameChanged(patName.FirstName, patName.Surname);
                        }
                    }
                }
                return true;
            }
            else
            {
                return true;
            }
        }

        #endregion

        #region -------- Dispatcher Verb: TogglePatientList --------

        /// <summary>
        /// Called through TogglePatientListCommand. It flips the visibility flag, which raises a
        /// change notification only when the value changes.
        /// </summary>
        private void TogglePatientList()
        {
            if (PatientListVisible)
            {
                HidePatientList();
            }
            else
            {
                ShowPatientList();
            }
        }

        private void ShowPatientList()
        {
            PatientListVisible = true;
        }

        private void HidePatientList()
        {
            PatientListVisible = false;
        }

        #endregion

        #region -------- Dispatcher Verb: SetCurrentSheet --------

        /// <summary>
        /// Maps a requested type to one that can be shown. The type itself is used when its button
        /// is visible. Training and TrainingProgram share a label and stand in for each other.
        /// Anything else falls back to Patient. For example, a request for Training while only
        /// TrainingProgram is visible gives TrainingProgram, and a request for TestResult with no
        /// results gives Patient.
        /// </summary>
        private PatientSheetType GetAvailableSheetType(PatientSheetType desired)
        {
            if (IsButtonVisible(desired))
            {
                return desired;
            }
            if (Equals(desired, PatientSheetType.Training) &&
                IsButtonVisible(PatientSheetType.TrainingProgram))
            {
                return PatientSheetType.TrainingProgram;
            }
            if (Equals(desired, PatientSheetType.TrainingProgram) &&
                IsButtonVisible(PatientSheetType.Training))
            {
                return PatientSheetType.Training;
            }
            return PatientSheetType.Patient;
        }

        /// <summary>
        /// Returns the cached sheet for the resolved type or builds it, then shows it and marks its
        /// button. A failed build returns that sheet's error and leaves the current sheet
        /// unchanged. With a null cache, which happens after Dispose, the method does nothing.
        /// </summary>
        private ErrorCodeApp SetCurrentSheet(PatientSheetType type)
        {
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();

            if (_sheets == null) return ErrorCodeApp.NONE;

            // The resolved type is always a type that has a button or is Patient, and every such
            // type has a case in the switch below.
            PatientSheetType type2ActUpon = GetAvailableSheetType(type);

            IPatientWorkspaceViewModel sVM;
            // A missing key and a key invalidated to null are handled the same way, by building a
            // new sheet.
            if (!_sheets.TryGetValue(type2ActUpon, out sVM) || sVM == null)
            {
                switch (type2ActUpon)
                {
                    case PatientSheetType.Patient:
                        sVM = new PatientViewModel(this, _selectedPatientID);
                        if ((sVM as PatientViewModel).IsVMOk)
                        {
                            _sheets[PatientSheetType.Patient] = sVM;
                        }
                        else
                        {
                            return (sVM as PatientViewModel).LastVMError;
                        }
                        break;

                    case PatientSheetType.Indication:
                        sVM = new PatientIndicationsViewModel(this, _selectedPatientID);
                        if ((sVM as PatientIndicationsViewModel).IsVMOk)
                        {
                            _sheets[PatientSheetType.Indication] = sVM;
                        }
                        else
                        {
                            return (sVM as PatientIndicationsViewModel).LastVMError;
                        }
                        break;

                    case PatientSheetType.PhysicalTest:
                        // Without a concept, an empty test creation sheet is built. A sheet built
                        // from a concept is only present when the constructor cached it.
                        sVM = new PatientPhysicalTestCreationViewModel(this, _selectedPatientID, null);
                        if ((sVM as PatientPhysicalTestCreationViewModel).IsVMOk)
                        {
                            _sheets[PatientSheetType.PhysicalTest] = sVM;
                        }
                        else
                        {
                            return (sVM as PatientPhysicalTestCreationViewModel).LastVMError;
                        }
                        break;

                    case PatientSheetType.Training:
                        sVM = new PatientTrainingCreationViewModel(this, _selectedPatientID);
                        if ((sVM as PatientTrainingCreationViewModel).IsVMOk)
                        {
                            _sheets[PatientSheetType.Training] = sVM;
                        }
                        else
                        {
                            return (sVM as PatientTrainingCreationViewModel).LastVMError;
                        }
                        break;

                    case PatientSheetType.TrainingProgram:
                        // Program and result sheets are tied to the selected indication at build
                        // time. This is why they are invalidated whenever that indication changes.
                        sVM = new TrainingProgramCreationViewModel(this, _selectedPatientID, SelectedIndicationID);
                        if ((sVM as TrainingProgramCreationViewModel).IsVMOk)
                        {
                            _sheets[PatientSheetType.TrainingProgram] = sVM;
                        }
                        else
                        {
                            return (sVM as TrainingProgramCreationViewModel).LastVMError;
                        }
                        break;

                    case PatientSheetType.TestResult:
                        sVM = new ResultTestsViewModel(this, _selectedPatientID, SelectedIndicationID);
                        if ((sVM as ResultTestsViewModel).IsVMOk)
                        {
                            _sheets[PatientSheetType.TestResult] = sVM;
                        }
                        else
                        {
                            return (sVM as ResultTestsViewModel).LastVMError;
                        }
                        break;

                    case PatientSheetType.TrainingResult:
                        sVM = new ResultTrainingsViewModel(this, _selectedPatientID, SelectedIndicationID);
                        if ((sVM as ResultTrainingsViewModel).IsVMOk)
                        {
                            _sheets[PatientSheetType.TrainingResult] = sVM;
                        }
                        else
                        {
                            return (sVM as ResultTrainingsViewModel).LastVMError;
                        }
                        break;

                    default:
                        break;
                }
            }
            // made available after creation, so do not call inside constructor
            sVM.OnMovingToSheet();
            CurrentSheet = sVM;
            // Marks the resolved type and not the requested one, so the highlighted button matches
            // the sheet actually shown.
            SetCurrentButton(type2ActUpon);

            watch.Stop();
            TimeSpan timeCost = watch.Elapsed;
            ErrorLogFile.LogRaw("  (+++SET CURRENT SHEET : " + type2ActUpon + ": Patient: " + _selectedPatientID + " : Time: " + timeCost.ToString() + ").");
            return ErrorCodeApp.NONE;
        }

        /// <summary>
        /// Returns null when the cache is gone, when the key is absent, or when the entry was
        /// invalidated.
        /// </summary>
        private IPatientWorkspaceViewModel GetSheet(PatientSheetType type)
        {
            if (_sheets == null)
                return null;

            IPatientWorkspaceViewModel sheet;
            if (_sheets.TryGetValue(type, out sheet))
            {
                return sheet;
            }
            return null;
        }

        /// <summary>
        /// Disposes every cached sheet and sets its value to null, keeping the keys. The keys are
        /// copied to a list first, because writing through the indexer while enumerating Keys
        /// directly would fail.
        /// </summary>
        private void InvalidateAllSheets()
        {
            if (_sheets != null)
            {
                var keyList = _sheets.Keys.ToList();
                if (keyList != null)
                {
                    foreach (var key in keyList)
                    {
                        if (_sheets[key] is IDisposable)
                        {
                            (_sheets[key] as IDisposable).Dispose();
                        }
                        _sheets[key] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Each single-sheet invalidation disposes the cached sheet and sets its entry to null. It
        /// does nothing when the sheet is missing, or when the sheet does not implement
        /// IDisposable, in which case the sheet stays cached.
        /// </summary>
        private void InvalidateFavTestSheet()
        {
            if (GetSheet(PatientSheetType.PhysicalTest) is IDisposable)
            {
                (GetSheet(PatientSheetType.PhysicalTest) as IDisposable).Dispose();
                _sheets[PatientSheetType.PhysicalTest] = null;
            }
        }

        private void InvalidateFavTrainingSheet()
        {
            if (GetSheet(PatientSheetType.Training) is IDisposable)
            {
                (GetSheet(PatientSheetType.Training) as IDisposable).Dispose();
                _sheets[PatientSheetType.Training] = null;
            }
        }

        private void InvalidateTrainingProgramSheet()
        {
            if (GetSheet(PatientSheetType.TrainingProgram) is IDisposable)
            {
                (GetSheet(PatientSheetType.TrainingProgram) as IDisposable).Dispose();
                _sheets[PatientSheetType.TrainingProgram] = null;
            }
        }

        private void InvalidateTestResultSheet()
        {
            if (GetSheet(PatientSheetType.TestResult) is IDisposable)
            {
                (GetSheet(PatientSheetType.TestResult) as IDisposable).Dispose();
                _sheets[PatientSheetType.TestResult] = null;
            }
        }

        private void InvalidateTrainingResultSheet()
        {
            if (GetSheet(PatientSheetType.TrainingResult) is IDisposable)
            {
                (GetSheet(PatientSheetType.TrainingResult) as IDisposable).Dispose();
                _sheets[PatientSheetType.TrainingResult] = null;
            }
        }

        #endregion

        #region -------- Dispatcher Verb: Buttons --------

        /// <summary>
        /// Creates one button per sheet type, all visible at first, each bound to its Show*
        /// handler. The Training and TrainingProgram buttons share a label, and at most one of them
        /// is made visible later.
        /// </summary>
        private ObservableCollection<SelectableButtonViewModel> CreateSelectableButtons()
        {
            var btns = new List<SelectableButtonViewModel>();

            var btn = new SelectableButtonViewModel(
                PatientSheetType.Patient,
                Strings.Button_PersonalData,
                new RelayCommand((param) => this.ShowPersonalDataSheet()),
                "Visible");
            btns.Add(btn);

            btn = new SelectableButtonViewModel(
                PatientSheetType.Indication,
                Strings.Label_Indication,
                new RelayCommand((param) => this.ShowIndicationSheet()),
                "Visible");
            btns.Add(btn);

            btn = new SelectableButtonViewModel(
                PatientSheetType.PhysicalTest,
                Strings.Label_Test,
                new RelayCommand((param) => this.ShowPhysicalTestSheet()),
                "Visible");
            btns.Add(btn);

            btn = new SelectableButtonViewModel(
                PatientSheetType.Training,
                Strings.Label_Training,
                new RelayCommand((param) => this.ShowTrainingSheet()),
                "Visible");
            btns.Add(btn);

            btn = new SelectableButtonViewModel(
                PatientSheetType.TrainingProgram,
                Strings.Label_Training,     // identical to standard "training" button
                new RelayCommand((param) => this.ShowTrainingProgramSheet()),
                "Visible");
            btns.Add(btn);

            btn = new SelectableButtonViewModel(
                PatientSheetType.TestResult,
                Strings.Label_PTResults,
                new RelayCommand((param) => this.ShowPhysicalTestResultsSheet()),
                "Visible");
            btns.Add(btn);

            btn = new SelectableButtonViewModel(
                PatientSheetType.TrainingResult,
                Strings.Label_TrainingResults,
                new RelayCommand((param) => this.ShowTrainingResultsSheet()),
                "Visible");
            btns.Add(btn);

            return new ObservableCollection<SelectableButtonViewModel>(btns);
        }

        /// <summary>
        /// Recomputes every button's state from the indication IDs and the database. The Patient
        /// button is always visible. Test is visible only for a valid active selected indication.
        /// Training or TrainingProgram is visible depending on whether a training exists for that
        /// indication. Each results button needs stored results. Any exception is logged, which can
        /// leave the buttons partly updated.
        /// </summary>
        private void InitButtonVisibility()
        {
            try
            {
                // PATIENT
                SetStatusSelectableButton(PatientSheetType.Patient, "Visible");
                // INDICATION
                var status = IsIndicationVisible() ? "Visible" : "Collapsed";
                SetStatusSelectableButton(PatientSheetType.Indication, status);
                // TEST CONCEPT - only show if selected indication is latest and valid
                status = (IsSelectedIndValidAndActive()) ? "Visible" : "Collapsed";
                SetStatusSelectableButton(PatientSheetType.PhysicalTest, status);
                // TRAINING CONCEPT OR TRAINING PROGRAM
                if (IsSelectedIndValidAndActive())
                {
                    if (DoesValidTPExistForSelectedInd())
                    {
                        SetStatusSelectableButton(PatientSheetType.Training, "Collapsed");
                        SetStatusSelectableButton(PatientSheetType.TrainingProgram, "Visible");
                    }
                    else
                    {
                        SetStatusSelectableButton(PatientSheetType.Training, "Visible");
                        SetStatusSelectableButton(PatientSheetType.TrainingProgram, "Collapsed");
                    }
                }
                else
                {
                    SetStatusSelectableButton(PatientSheetType.Training, "Collapsed");
                    SetStatusSelectableButton(PatientSheetType.TrainingProgram, "Collapsed");
                };
                // TEST RESULTS
                status = (DoesValidTestResultExistForSelectedInd()) ? "Visible" : "Collapsed";
                SetStatusSelectableButton(PatientSheetType.TestResult, status);
                // TRAINING RESULTS
                status = (DoesValidTrainingResultExistForSelectedInd()) ? "Visible" : "Collapsed";
                SetStatusSelectableButton(PatientSheetType.TrainingResult, status);
                // Notifies the binding of the collection as a whole, in addition to any
                // notifications raised by the individual buttons.
                OnPropertyChanged("SelectableButtons");
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// The indication button is visible once any indication is selected. Without one, it
        /// depends on the Patient sheet being valid, and that sheet is built and cached here when
        /// missing so that its validity can be read.
        /// </summary>
        private Boolean IsIndicationVisible()
        {
            if (SelectedIndicationID != 0)
            {
                return true;
            }
            Boolean sheetIsValid = false;
            var patSheet = GetSheet(PatientSheetType.Patient) as PatientViewModel;
            if (patSheet == null)
            {
                patSheet = new PatientViewModel(this, _selectedPatientID);
                _sheets[PatientSheetType.Patient] = patSheet;
            }
            if (patSheet != null)
            {
                sheetIsValid = patSheet.IsValid;
            }
            return sheetIsValid;
        }

        /// <summary>
        /// True only when the selected indication is non-zero, is the active one and is valid. For
        /// example, selected 7, active 7 and valid gives true, while selected 5 and active 7 gives
        /// false.
        /// </summary>
        private Boolean IsSelectedIndValidAndActive()
        {
            return ((SelectedIndicationID != 0) && (SelectedIndicationID == ActiveIndicationID) && (SelectedIndicationValid));
        }

        /// <summary>
        /// Each of these checks opens its own unit of work and returns false without a database
        /// call when no indication is selected.
        /// </summary>
        private Boolean DoesValidTPExistForSelectedInd()
        {
            if (SelectedIndicationID == 0)
            {
                return false;
            }
            else
            {
                using (var unitOfWork = new UnitOfWork())
                {
                    var validExists = unitOfWork.Trainings.DoesTrainingExistForIndication(SelectedIndicationID);
                    return validExists;
                }
            }
        }

        private Boolean DoesValidTestResultExistForSelectedInd()
        {
            if (SelectedIndicationID == 0)
            {
                return false;
            }
            else
            {
                using (var unitOfWork = new UnitOfWork())
                {
                    var validExists = unitOfWork.TestResults.DoResultsExistForIndication(SelectedIndicationID);
                    return validExists;
                }
            }
        }

        private Boolean DoesValidTrainingResultExistForSelectedInd()
        {
            if (SelectedIndicationID == 0)
            {
                return false;
            }
            else
            {
                using (var unitOfWork = new UnitOfWork())
                {
                    var validExists = unitOfWork.Trainings.DoResultsExistForIndication(SelectedIndicationID);
                    return validExists;
                }
            }
        }

        /// <summary>
        /// Marks exactly one button as current: the one whose type matches. All others are cleared.
        /// </summary>
        private void SetCurrentButton(PatientSheetType type)
        {
            if (SelectableButtons == null)
                return;

            foreach (var sbvm in SelectableButtons)
            {
                sbvm.IsCurrentSheet = (sbvm.SheetType == type) ? true : false;
            }
        }

        /// <summary>
        /// Updates only the first button with a matching type. An unknown type is ignored.
        /// </summary>
        private void SetStatusSelectableButton(PatientSheetType sheetType, String status)
        {
            if (SelectableButtons == null)
                return;

            foreach (var sbvm in SelectableButtons)
            {
                if (sbvm.SheetType == sheetType)
                {
                    sbvm.StatusSheet = status;
                    return;
                }
            }
        }

        /// <summary>
        /// Compares against the exact string "Visible". Any other status, or an unknown type,
        /// counts as not visible.
        /// </summary>
        private Boolean IsButtonVisible(PatientSheetType sheetType)
        {
            if (SelectableButtons == null)
                return false;

            foreach (var sbvm in SelectableButtons)
            {
                if (sbvm.SheetType == sheetType)
                {
                    return (sbvm.StatusSheet == "Visible");
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the label of the first button with a matching type, or "" when there is none.
        /// </summary>
        private String GetButtonDisplayName(PatientSheetType sheetType)
        {
            if (SelectableButtons == null)
                return "";

            foreach (var sbvm in SelectableButtons)
            {
                if (sbvm.SheetType == sheetType)
                {
                    return sbvm.DisplayName;
                }
            }
            return "";
        }

        #endregion

        #region -------- Dispatcher Verb: Buttons Setting Current Sheet --------

        /// <summary>
        /// Each button handler stores its type as the preference before showing it, even if
        /// GetAvailableSheetType later redirects the request. Build errors are reported in a
        /// dialog.
        /// </summary>
        private void ShowPersonalDataSheet()
        {
            _currentSheetPreference = PatientSheetType.Patient;
            var status = SetCurrentSheet(_currentSheetPreference);
            if (status != ErrorCodeApp.NONE)
            {
                InformUserOfError(status);
            }
        }

        private void ShowIndicationSheet()
        {
            _currentSheetPreference = PatientSheetType.Indication;
            var status = SetCurrentSheet(_currentSheetPreference);
            if (status != ErrorCodeApp.NONE)
            {
                InformUserOfError(status);
            }
        }

        private void ShowPhysicalTestSheet()
        {
            _currentSheetPreference = PatientSheetType.PhysicalTest;
            var status = SetCurrentSheet(_currentSheetPreference);
            if (status != ErrorCodeApp.NONE)
            {
                InformUserOfError(status);
            }
        }

        private void ShowTrainingSheet()
        {
            _currentSheetPreference = PatientSheetType.Training;
            var status = SetCurrentSheet(_currentSheetPreference);
            if (status != ErrorCodeApp.NONE)
            {
                InformUserOfError(status);
            }
        }

        private void ShowTrainingProgramSheet()
        {
            _currentSheetPreference = PatientSheetType.TrainingProgram;
            var status = SetCurrentSheet(_currentSheetPreference);
            if (status != ErrorCodeApp.NONE)
            {
                InformUserOfError(status);
            }
        }

        private void ShowPhysicalTestResultsSheet()
        {
            _currentSheetPreference = PatientSheetType.TestResult;
            var status = SetCurrentSheet(_currentSheetPreference);
            if (status != ErrorCodeApp.NONE)
            {
                InformUserOfError(status);
            }
        }

        private void ShowTrainingResultsSheet()
        {
            _currentSheetPreference = PatientSheetType.TrainingResult;
            var status = SetCurrentSheet(_currentSheetPreference);
            if (status != ErrorCodeApp.NONE)
            {
                InformUserOfError(status);
            }
        }

        #endregion

        #region -------- Command Bindings  --------

        /// <summary>
        /// Each command is created once, when first read, and then cached in its field.
        /// </summary>
        public ICommand TogglePatientListCommand
        {
            get
            {
                if (_togglePatientListCommand == null)
                {
                    _togglePatientListCommand = new RelayCommand((param) => this.TogglePatientList());
                }
                return _togglePatientListCommand;
            }
        }

        public ICommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                {
                    _backCommand = new RelayCommand((param) => this.GoBack());
                }
                return _backCommand;
            }
        }

        public ICommand HomeCommand
        {
            get
            {
                if (_homeCommand == null)
                {
                    _homeCommand = new RelayCommand((param) => this.GoHome());
                }
                return _homeCommand;
            }
        }
        #endregion

        #region  -------- UI Event Handlers  --------

        public void OnPatientDoubleClick()
        {
        }

        #endregion

        #region -------- Dispose --------

        /// <summary>
        /// Guards against running the cleanup twice. It is set only when the cleanup finished
        /// without an exception.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Unregisters from the messenger and disposes the patient list and every disposable cached
        /// sheet. It then drops the cache and the current sheet, so SetCurrentSheet and GetSheet do
        /// nothing afterwards. base.Dispose runs in the finally block even when cleanup throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Unregister messages
                        UnregisterMessages();

                        // Dispose all children
                        if (_patientList != null)
                        {
                            _patientList.Dispose();
                        }
                        if (_sheets != null && _sheets.Values != null)
                        {
                            foreach (var vm in _sheets.Values)
                            {
                                if (vm is IDisposable)
                                {
                                    (vm as IDisposable).Dispose();
                                }
                            }
                        }

                        // _SetToNull remaining variables
                        _sheets = null;
                        _currentSheet = null;
                    }
                    disposed = true;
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

        #endregion
    }
}
