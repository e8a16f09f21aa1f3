/*
 * Builds the physical test setup workspace for one patient. The constructor fills the concept from
 * a passed-in concept or from the patient's stored exercise and extra-test IDs, loads the general
 * favourites, and registers the options and favourites sheets. SaveSheet overwrites the stored
 * concept and commits it. CreateTestCardPatient checks the parent's indication, builds an
 * OngoingTest and hands it to a BackgroundWorker. The worker's DoWork writes the card, and its
 * completion handler shows the outcome. Save-pending state flows up to the parent through
 * PatientSavePending, and both commands depend on the base class's SubSheetEnabled.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Controller;
using LorraZo.StringResource;
using static LorraZo.Model.CardioTest;
using System.Windows;
using LorraZo.Business;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using System.ComponentModel;
using System.Threading;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class PatientPhysicalTestCreationViewModel : PTCreationViewModelBase, IPatientWorkspaceViewModel
    {
        #region Fields

        /// <summary>
        /// Set only after the concept has loaded; DB_SaveTestConcept writes the concept under this
        /// ID.
        /// </summary>
        private int _patientID;
        /// <summary>
        /// Mirrors the concept's pending state; the setter tells the parent whenever it changes.
        /// </summary>
        private bool _patientSavePending;
        private PTOptionsViewModel _options;
        private PhysicalTestListViewModel _generalFavs;
        /// <summary>
        /// Owner of this sheet; indication selection, save and cancel requests and save-pending
        /// notifications all go through it.
        /// </summary>
        private PatientDetailsViewModel _parent;

        private RelayCommand _saveAsPatientCommand;
        private RelayCommand _cancelTestPatientCommand;

        /// <summary>
        /// InitBgWorker creates a new worker for each card write, and the completion handler sets
        /// it back to null.
        /// </summary>
        private BackgroundWorker bgWorker;
        private bool disposed = false;
        
        #endregion //Fields

        #region Constructors

        public PatientPhysicalTestCreationViewModel(PatientDetailsViewModel parent, int patientID, PTConceptViewModelBase concept)
            : base()
        {
            Logger.ErrorLogFile.LogRaw(Environment.NewLine + "** PatientPhysicalTestCreationViewModel constructor");

            _parent = parent;

            // The concept view model gets this instance so it can report save-pending changes back
            // through OnConceptSavePending and OnConceptNoSavePending.
            _physicalTestConcept = new PatientPhysicalTestConceptViewModel(this);

            // A concept passed in takes precedence; the stored concept is read from the database
            // only when none is given.
            if (concept != null)
            {
                (_physicalTestConcept as PatientPhysicalTestConceptViewModel).FillConcept(concept);
            }
            else
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    List<int> exerciseIDs;
                    List<int> extraTestIDs;

                    // Reads the patient's saved exercise IDs and extra test IDs in one call.
                    ErrorCodeApp err = uow.Patients.GetConceptTest(patientID, out exerciseIDs, out extraTestIDs);
                    if (err == ErrorCodeApp.NONE)
                    {
                        (_physicalTestConcept as PatientPhysicalTestConceptViewModel).InitConcept(exerciseIDs, extraTestIDs);
                    }
                    else
                    {
                        // On failure the constructor stops here, so _patientID stays unset, no
                        // sheets are added and no messages are registered; callers must check
                        // IsVMOk and LastVMError.
                        IsVMOk = false; ;
                        LastVMError = err;
                        return;
                    }
                }
            }

            _patientID = patientID;
           
            //General Favourites - if existing
            List<IPhysicalTest> tests;
            using (UnitOfWork uow = new UnitOfWork())
            {
                // A failure reading the favourites also ends construction with IsVMOk false.
                ErrorCodeApp err = uow.FavTests.GetTests(out tests);
                if (err != ErrorCodeApp.NONE)
                {
                    IsVMOk = false;
                    LastVMError = err;
                    return;
                }
            }

            _generalFavs = new PhysicalTestListViewModel(this, Strings.Label_Favourites, tests);
            // True only when the favourites list exists and holds at least one test; the options
            // sheet receives this flag.
            bool hasGeneralFavs = _generalFavs != null && _generalFavs.PhysicalTests != null ? _generalFavs.PhysicalTests.Count > 0 : false;

            //Options
            _options = new PTOptionsViewModel(this, hasGeneralFavs);

            // Both sheets go into the base class's _sheets map, keyed by sheet type.
            _sheets.Add(PhysicalTestSheetType.CreateOptions, _options);
            _sheets.Add(PhysicalTestSheetType.Fav, _generalFavs);

            RegisterForMessages();
            // Reached only when both database reads succeeded.
            IsVMOk = true;
        }
        #endregion// Constructors

        #region Methods
     
        private void RegisterForMessages()
        {
            
        }

        public override void UnregisterMessages()
        {
            // Unregisters this instance first, then the base, then the favourites list it owns.
            Messenger.Unregister(this);
            base.UnregisterMessages();
            _generalFavs.UnregisterMessages();
            
        }

        /// <summary>
        /// Mirrors UnregisterMessages in the same order, so the favourites list is re-registered
        /// along with this instance.
        /// </summary>
        public override void ReregisterForMessages()
        {
            RegisterForMessages();
            base.ReregisterForMessages();
            _generalFavs.ReregisterForMessages();
        }

        #region Override

        public override string DisplayName { get { return Strings.Label_Test; } }
        
        /// <summary>
        /// Called by the concept view model; going through the property notifies the parent.
        /// </summary>
        public override void OnConceptSavePending()
        {
            PatientSavePending = true;
        }

        public override void OnConceptNoSavePending()
        {
            PatientSavePending = false;
        }

        #endregion

        #region Commands

        public ICommand SaveAsPatientCommand
        {
            get
            {
                if (_saveAsPatientCommand == null)
                    _saveAsPatientCommand = new RelayCommand(
                        param => this.SaveAsPatient(),
                        param => this.CanSaveAsPatient
                        );
                return _saveAsPatientCommand;
            }
        }

        public ICommand CancelTestPatientCommand
        {
            get
            {
                if (_cancelTestPatientCommand == null)
                    _cancelTestPatientCommand = new RelayCommand(
                        param => this.CancelTestPatient(),
                        param => this.CanCancelTestPatient
                        );
                return _cancelTestPatientCommand;
            }
        }

        #endregion

        #region SubMethods

        private bool CanSaveAsPatient
        {
            // Disabled while a sub sheet is open, and also when the parent has nothing pending to
            // save.
            get { return !SubSheetEnabled && _parent.PatientDetailsSavePending; }
        }

        /// <summary>
        /// The save is not done here; it is passed to the parent's OnSaveRequest.
        /// </summary>
        private void SaveAsPatient()
        {
            //parent: save data 
            _parent.OnSaveRequest();
        }

        private bool CanCancelTestPatient
        {
            get { return !SubSheetEnabled; }
        }

        private void CancelTestPatient()
        {
            _parent.OnCancelRequest();
        }

        public void CreateTestCardPatient()
        {
            Logger.ErrorLogFile.LogRaw("CreateTestCardPatient ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());

            // The card is written only for the active indication. No selection (ID 0), a selection
            // other than the active one, or an invalid selection leads to the dialog and
            // navigation below instead; for example, selected 5 with active 3 sends the user to
            // the indications.
            if (_parent.SelectedIndicationID == 0 || _parent.SelectedIndicationID != _parent.ActiveIndicationID || (! _parent.SelectedIndicationValid ) )
            {
                GeneralStatusViewModel genStatusGoTo =
                    new GeneralStatusViewModel(Strings.TitleStatus_CreateTestCard,
                    Strings.Info_SelectActiveIndication);
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", genStatusGoTo);
                // Navigation is tried after the info dialog, and an error from it is shown in a
                // second status dialog; the method returns either way without writing.
                ErrorCodeApp errCode = _parent.OnGoToIndication();
                if (errCode != ErrorCodeApp.NONE)
                {
                    GeneralStatusViewModel genStatus =
                    new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(errCode));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", genStatus);
                }
                return;
            }

            OngoingTest test = TestCreation.CreateOngoingTest(_parent.ActiveIndicationID, 
                _physicalTestConcept.ExerciseIDs, _physicalTestConcept.ExtraTestIDs);
            // No card write starts when the test could not be built.
            if (test == null)
            {
                return;
            }

            // A write that is still running is not started a second time.
            if (bgWorker != null)
                return;
            // Each write gets a new worker with its own handlers, so handlers are never attached
            // twice to one worker.
            InitBgWorker();

            // The test reaches DoWork as the worker argument; this method returns at once while
            // the card is written on a pool thread.
            bgWorker.RunWorkerAsync(test);
        }

        private void bwCreateCC_DoWork(object sender, DoWorkEventArgs e)
        {
            // The logged thread hash shows that this runs on a different thread from
            // CreateTestCardPatient.
            Logger.ErrorLogFile.LogRaw("bwCreateCC_DoWork ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());

            UserResultStatus uStatus = new UserResultStatus();
            OngoingTest test = (OngoingTest)e.Argument;

            if (test == null)
            {
                Logger.ErrorLogFile.LogRaw("bwCreateCC_DoWork test == null.");
                uStatus.StatusCode = ResultStatusCode.ERROR;
                uStatus.StatusMsg = Strings.ErrApp_CardWritePT;
            }
            else
            {
                BackgroundWorker worker = (BackgroundWorker)sender;
                uStatus = WriteCC(test);
                // Cancellation is checked only after WriteCC has returned, so the write itself
                // always runs to its end; when cancelled, the status is dropped and e.Result is
                // not set.
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    return;
                }
            }
             // The status object reaches bwCreateCC_RunWorkerCompleted through e.Result.
             e.Result = uStatus;
        }

        /// <summary>
        /// Static and run on the worker thread; it reaches the UI only through Messenger
        /// notifications and App.Current.Properties.
        /// </summary>
        private static UserResultStatus WriteCC(OngoingTest test)
        {
            UserResultStatus uStatus = new UserResultStatus();

            if( test == null)
            {
                uStatus.StatusCode = ResultStatusCode.ERROR;
                uStatus.StatusMsg = Strings.ErrApp_CardWritePT;
                return uStatus;
            }


            // When a stop of the card handler has been requested, nothing is written; the empty
            // message means the completion handler shows no dialog.
            if (App.Current.Properties.Contains(AppProperty.REQUEST_STOP_CC_HANDLER) && (bool)App.Current.Properties[AppProperty.REQUEST_STOP_CC_HANDLER])
            {
                uStatus.StatusCode = ResultStatusCode.ERROR;
                uStatus.StatusMsg = "";
                return uStatus;
            }

            try
            {
                //Start
                App.Current.Properties[AppProperty.BUSY_CC_WRITE] = true;
                
                ProgressBar prog = new ProgressBar(Strings.Label_LoadingCC, Strings.Label_Busy, 10);
                Messenger.NotifyColleagues("SHOW_DIALOG_PROGRESS", prog);
                
                //Write to CC
                PhysicalTestCreation ptCreation = new PhysicalTestCreation();
                bool cardIsPlaced;
                // cardIsPlaced is an out value of the card creation; when it is true, the first
                // result message is shown and the creation runs once more.
                uStatus = ptCreation.CreatePhysicalTestCard(test, out cardIsPlaced);
   
                if (cardIsPlaced)
                {
                    GeneralStatusViewModel genStatus2 =
                    new GeneralStatusViewModel(Strings.TitleStatus_CreateTestCard, uStatus.StatusMsg);
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", genStatus2);
                    uStatus = ptCreation.CreatePhysicalTestCard(test, out cardIsPlaced);
                    // If the second run also reports the card as placed, the result becomes an
                    // application error with an empty message, so the completion handler shows
                    // nothing more.
                    if (cardIsPlaced)
                    {
                        uStatus.StatusCode = ResultStatusCode.ERROR;
                        uStatus.StatusMsg = "";
                        return uStatus;
                    }
                }

                return uStatus;

            }
            catch (Exception ex)
            {
                // Any exception becomes an application error with the card-write message, which
                // the completion handler then shows.
                Logger.ErrorLogFile.LogException(ex);
                uStatus.StatusCode = ResultStatusCode.ERROR;
                uStatus.StatusMsg = Strings.ErrApp_CardWritePT;
                return uStatus;
            }
            finally
            {
                // Runs on every return inside the try, so the flag is cleared and the progress
                // dialog closed; the early returns above the try never set either.
                App.Current.Properties[AppProperty.BUSY_CC_WRITE] = false;
                Messenger.NotifyColleagues("CLOSE_DIALOG_PROGRESS");
            
            }
        }



        private void InitBgWorker()
        {
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(bwCreateCC_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwCreateCC_RunWorkerCompleted);
            // Cancellation support is on, while progress reporting is off.
            bgWorker.WorkerReportsProgress = false;
            bgWorker.WorkerSupportsCancellation = true;
        }

        private void bwCreateCC_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Logger.ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());
         
            try
            {
                // The checks run in this order because reading e.Result throws when the work
                // failed or was cancelled.
                if (e.Error != null)
                {
                    Logger.ErrorLogFile.LogException(e.Error);
                }
                else if (e.Cancelled)
                {
                    Logger.ErrorLogFile.LogRaw(StringLibrary.GetErrorCodeAppString(ErrorCodeApp.ACTION_CANCEL));
                }
                else
                {
                    if (e.Result == null)
                    {
                        Logger.ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted: e.Result == null");
                    }
                    else
                    {  
                        UserResultStatus uStatus = (UserResultStatus)e.Result;
                        // Success shows the card status dialog asking for the card's removal. Any
                        // other status shows a general dialog only when it has a message, so the
                        // empty messages set in WriteCC show nothing.
                        if (uStatus.StatusCode == ResultStatusCode.SUCCESS)
                        {
                            CCStatusViewModel ccStat = new CCStatusViewModel(CCStatusEnum.SUCCESS, Strings.Info_RemoveCard);
                            Messenger.NotifyColleagues("SHOW_DIALOG_CC_STATUS", ccStat);
                        }
                        else if (uStatus.StatusMsg != string.Empty)
                        {
                            GeneralStatusViewModel genStat = 
                                new GeneralStatusViewModel(Strings.TitleStatus_CreateTestCard , uStatus.StatusMsg);
                            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", genStat);
                        }
                    }
                }

                // Dropping the worker and requerying lets WPF re-evaluate which commands are
                // available once the write has ended.
                bgWorker = null;
                CommandManager.InvalidateRequerySuggested(); 
            }
            catch (Exception ex)
            {
                // Exceptions here are logged and not rethrown, so they do not leave the completion
                // handler.
                Logger.ErrorLogFile.LogException(ex);
            }
        }

        private bool DB_SaveTestConcept()
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                // Replaces the patient's stored concept with the current exercise and extra test
                // IDs; the change is committed only by SaveUowAndInformUser.
                bool success = uow.Patients.OverwriteConceptTest(_patientID, _physicalTestConcept.ExerciseIDs, _physicalTestConcept.ExtraTestIDs);
                // The commit is tried only when the overwrite succeeded; a failure of either gives
                // false.
                if(success && ! ApplicationController.Instance.SaveUowAndInformUser(uow))
                {
                       success = false;
                }
                      
                return success;
            }
        }
        #endregion

        #endregion

        #region Props

        public bool PatientSavePending
        {
            get { return _patientSavePending; }
            set
            {
                // A same-value assignment returns early, so the parent is notified only on a real
                // change.
                if (value == _patientSavePending) { return; }
                _patientSavePending = value;
                _parent.OnSavePendingChanged();
            }
        }

        #endregion //Props


        #region IPatientWorkSpaceViewModel Members

        public bool IsValid
        {
            // Always valid, so this sheet never blocks a save.
            get { return true; }
        }

        public void SaveSheet()
        {
            // State is cleared only after a successful save; on failure the pending flags stay
            // set.
            bool saved = DB_SaveTestConcept();
            if (saved)
            {
                _physicalTestConcept.ConceptSavePending = false;
                // Assigns the field directly, so this reset does not call the parent's
                // OnSavePendingChanged.
                _patientSavePending = false;
                TestListsReset();
                CancelPreviewMode();
            }
        }

        public void OnMovingToSheet()
        {
           
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Unregisters from the messenger only when disposing is true, and marks the instance
        /// disposed so a second call does nothing. It always passes on to the base Dispose, even if
        /// unregistering throws.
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
                    }

                    // Indicate that the instance has been disposed.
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
