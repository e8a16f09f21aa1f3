/*
 * Drives the screen where a therapist builds a physical test concept and then saves it as a
 * favourite, writes it to a training card, or links it to a patient. The constructor creates the
 * concept, the favourites list and the options sheet, and registers the last two in the inherited
 * _sheets dictionary. Dialogs are opened by sending a model through Messenger, and the code reads
 * the model's result as soon as NotifyColleagues returns, so each dialog must be finished before
 * that call comes back. Leaving the screen or starting a new test first runs the unsaved-changes
 * check and may require a save. A card write is started on the UI thread, run by WriteCC on a
 * BackgroundWorker with one retry after a lock error, and reported by the completion handler,
 * which then releases the worker.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class PhysicalTestCreationViewModel : PTCreationViewModelBase, IMainPageViewModel, IDisposable
    {
        #region Data members

        /// <summary>
        /// Options sheet, created with a flag saying whether any favourites exist; it is stored in
        /// _sheets under CreateOptions.
        /// </summary>
        private PTOptionsViewModel _options;
        /// <summary>
        /// Favourites list; it owns the saved tests used for name checks and save-as, and is stored
        /// in _sheets under Fav.
        /// </summary>
        private PhysicalTestGeneralFavsViewModel _favourites;

        private RelayCommand _backCommand;
        private RelayCommand _homeCommand;
        private RelayCommand _createTestCardAnonymousCommand;
        private RelayCommand _linkToPatientCommand;
        private RelayCommand _cancelTestAnonymousCommand;

        /// <summary>
        /// A new worker is created for every card write in InitBgWorker, and the completion handler
        /// sets this back to null.
        /// </summary>
        private BackgroundWorker bgWorker;
        /// <summary>
        /// Makes Dispose run its body only once.
        /// </summary>
        private bool disposed;

        #endregion

        #region Construction

        /// <summary>
        /// When the favourites fail to load, IsVMOk becomes false, LastVMError is copied and the
        /// constructor returns early. _options then stays null and the sheets stay empty, so
        /// callers must check IsVMOk before using this view model.
        /// </summary>
        public PhysicalTestCreationViewModel()
        {
            _physicalTestConcept = new PhysicalTestConceptViewModel(this);
            _favourites = new PhysicalTestGeneralFavsViewModel(this, Strings.Label_Favourites);
            if (!_favourites.IsVMOk)
            {
                IsVMOk = false;
                LastVMError = _favourites.LastVMError;
                return;
            }

            // True only when the favourites list holds at least one test. For example, 0 saved
            // tests gives false.
            bool testsAvailable = _favourites != null && _favourites.PhysicalTests != null ? _favourites.PhysicalTests.Count > 0 : false;
            _options = new PTOptionsViewModel(this, testsAvailable);

            // Fill the sheet dictionary for showing the appropriate sheet
            _sheets.Add(PhysicalTestSheetType.CreateOptions, _options);
            _sheets.Add(PhysicalTestSheetType.Fav, _favourites);

            RegisterForMessages();
            IsVMOk = true;
        }

        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Removes this view model, then the base, then the favourites child from Messenger.
        /// ReregisterForMessages restores them in the same order.
        /// </summary>
        public override void UnregisterMessages()
        {
            Messenger.Unregister(this);
            base.UnregisterMessages();

            _favourites.UnregisterMessages();
        }

        public override void ReregisterForMessages()
        {
            RegisterForMessages();
            base.ReregisterForMessages();

            _favourites.ReregisterForMessages();
        }

        public override string DisplayName
        {
            get { return Strings.Button_TestMeasure; }
        }

        #endregion

        #region Visibility Properties

        /// <summary>
        /// Bound visibility. It changes only when a concept name is set, and OnConceptNameChanged
        /// raises the notification.
        /// </summary>
        public bool IsConceptVisible
        {
            get { return _physicalTestConcept.IsConceptNameSet; }
        }

        #endregion

        #region Concept Controller

        /// <summary>
        /// Forwards the request because the favourites list is the owner of the saved tests.
        /// </summary>
        public void OnPhysicalTestSaveAsRequest(PhysicalTestSaveAsViewModel saveAs)
        {
            _favourites.OnPhysicalTestSaveAsRequest(saveAs);

        }

        public override void OnConceptSavePending()
        {
            // Enable Save?  Nothing to do here!
        }

        public override void OnConceptNoSavePending()
        {
            // Disable Save?  Nothing to do here!
        }

        /// <summary>
        /// Notifies bindings of IsConceptVisible and lets the options sheet adjust to the new
        /// visibility.
        /// </summary>
        public void OnConceptNameChanged()
        {
            OnPropertyChanged("IsConceptVisible");
            _options.OnConceptVisibilityChanged();
        }

        /// <summary>
        /// If the unsaved-changes check requires a save, the save-as dialog must succeed. Only then
        /// is ConceptSavePending cleared, so the new test does not inherit the flag. Cancelling
        /// either the save or the name prompt leaves the concept unchanged.
        /// </summary>
        public void OnPhysicalTestNewOption()
        {
            // Check if concept may be changed. Create a new name if yes.
            if (!GoBackConfirmation())
            {
                if (SaveRequest())
                    _physicalTestConcept.ConceptSavePending = false;
                else
                    return;
            }

            string newTestName = GetUniqueNewTestName();
            if (newTestName == null)
                return;
            
            _physicalTestConcept.OnNewTestCreated(newTestName);
            _options.OnCollapseOptions();
        }

        #endregion


        #region Commands

        public ICommand BackCommand
        {
            get
            {
                return _backCommand ?? (_backCommand = new RelayCommand(param => GoBack()));
            }
        }

        public ICommand HomeCommand
        {
            get
            {
                return _homeCommand ?? (_homeCommand = new RelayCommand(param => GoHome()));
            }
        }

        public ICommand CreateTestCardAnonymousCommand
        {
            get { return _createTestCardAnonymousCommand ?? (_createTestCardAnonymousCommand = new RelayCommand( param => CreateTestCardAnonymous(), param => CanCreateTestCardAnonymous)); }
        }

        public ICommand LinkToPatientCommand
        {
            get { return _linkToPatientCommand ?? (_linkToPatientCommand = new RelayCommand(param => LinkToPatient(), param => CanLinkToPatient)); }
        }

        public ICommand CancelTestAnonymousCommand
        {
            get { return _cancelTestAnonymousCommand ?? (_cancelTestAnonymousCommand = new RelayCommand(param => CancelTestAnonymous(), param => CanCancelTestAnonymous)); }
        }

        #endregion

        #region Back/Home
        /// <summary>
        /// Uses the same check as GoHome. Navigation happens only when no save is required or the
        /// required save succeeded.
        /// </summary>
        private void GoBack()
        {
            // Check if concept is changed and not yet saved
            if (!GoBackConfirmation())
            {
                if (!SaveRequest())
                    return;
            }

            ApplicationController.Instance.GoToPreviousViewModel();
        }

        private void GoHome()
        {
            // Check if concept is changed and not yet saved
            if (!GoBackConfirmation())
            {
                 if (!SaveRequest())
                     return;
            }

            ApplicationController.Instance.GoToHomeViewModel();
        }

        /// <summary>
        /// Asks only when changes are pending and the concept is not empty; otherwise it returns
        /// true without a dialog. An answer of No returns false, which makes the caller open the
        /// save-as dialog. Any other result returns true, and the caller continues without saving.
        /// </summary>
        private bool GoBackConfirmation()
        {
            if (_physicalTestConcept.ConceptSavePending && !_physicalTestConcept.IsEmpty)
            {
                DialogQuestion question = new DialogQuestion(DialogEnums.DialogQuestionType.SAVE_EDITS, Strings.Misc_Yes,
                                                             Strings.Misc_No);
                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", question);
                if (question.Result == DialogQuestionResult.BUTTON2)
                    return false; // No, dont go back
                else
                    return true; // Go back, yes
            }
            return true;
        }

        /// <summary>
        /// Opens the save-as dialog for the current concept and returns true only when the dialog
        /// reports IsSaved.
        /// </summary>
        private bool SaveRequest()
        {
            PhysicalTestSaveAsViewModel saveAs = new PhysicalTestSaveAsViewModel(this, _physicalTestConcept);
            Messenger.NotifyColleagues("SHOW_DIALOG_TEST_SAVEAS", saveAs);
            if (!saveAs.IsSaved)
                return false;// Dont go back
            return true;
        }
        #endregion

        #region TestCard

        // Create TestCard for later linking
        private bool CanCreateTestCardAnonymous
        {
            // Disabled while a sub-sheet is enabled, the concept is empty or a card write is running.
            // The completion handler calls InvalidateRequerySuggested so WPF re-evaluates this after a write.
            get
            {
                return bgWorker == null && !SubSheetEnabled && !_physicalTestConcept.IsEmpty;
            }
        }

        /// <summary>
        /// The ongoing test is built on the UI thread. A null result stops here, before any worker
        /// is created, and the test is passed to the worker as its argument.
        /// </summary>
        private void CreateTestCardAnonymous()
        {
            // Logs the current thread's hash code so it can be compared with the DoWork and
            // completion log lines.
            ErrorLogFile.LogRaw("CreateTestCardAnonymous ThreadID: " + Thread.CurrentThread.GetHashCode());
            OngoingTest test = ViewModelHelper.TestCreation.CreateOngoingTest(0, _physicalTestConcept.ExerciseIDs, _physicalTestConcept.ExtraTestIDs);
            if (test == null)
                return;

            #region Create Card (BackgroundWorker)
            // Initialize the BackgroundWorker class and set properties. Create card async
            InitBgWorker();

            bgWorker.RunWorkerAsync(test);
            #endregion
        }

        /// <summary>
        /// Runs on the worker thread. A null argument produces an error status with the card-write
        /// message. A cancellation seen after the write sets e.Cancel and leaves e.Result unset, so
        /// the completion handler takes its Cancelled branch.
        /// </summary>
        private void bwCreateCC_DoWork(object sender, DoWorkEventArgs e)
        {
            ErrorLogFile.LogRaw("bwCreateCC_DoWork ThreadID: " + Thread.CurrentThread.GetHashCode());

            UserResultStatus returnValue = new UserResultStatus();
            OngoingTest test = (OngoingTest) e.Argument; 
            if (test == null)
            {
                ErrorLogFile.LogRaw("bwCreateCC_DoWork test == null.");
                returnValue.StatusCode = ResultStatusCode.ERROR;
                returnValue.StatusMsg = Strings.ErrApp_CardWritePT;
            }
            else
            {
                BackgroundWorker worker = (BackgroundWorker)sender;

                returnValue = WriteCC(test);

                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
            }

            e.Result = returnValue;
        }

        /// <summary>
        /// Returns an error with an empty message, without touching the card, while
        /// BUSY_CC_WRITE is set. An empty message tells the completion handler to show
        /// nothing.
        /// </summary>
        private static UserResultStatus WriteCC(OngoingTest test)
        {
            UserResultStatus returnValue = new UserResultStatus();

            if (test == null)
            {
                returnValue.StatusCode = ResultStatusCode.ERROR;
                returnValue.StatusMsg = Strings.ErrApp_CardWritePT;
                return returnValue;
            }

            if (Application.Current.Properties.Contains(AppProperty.BUSY_CC_WRITE) &&
                (bool)Application.Current.Properties[AppProperty.BUSY_CC_WRITE])
            {
                returnValue.StatusCode = ResultStatusCode.ERROR;
                returnValue.StatusMsg = "";
                return returnValue;
            }


            try
            {
                // Marks the app as sending or receiving for the whole write. The finally block
                // clears the flag and closes the progress dialog on every path, including early
                // returns and exceptions.
                Application.Current.
                    Properties[AppProperty.BUSY_CC_WRITE] = true;

                ProgressBar progressBar = new ProgressBar(Strings.Label_LoadingCC, Strings.Label_Busy, 10);
                Messenger.NotifyColleagues("SHOW_DIALOG_PROGRESS", progressBar);

                PhysicalTestCreation businessInstance = new PhysicalTestCreation();
                bool errorLock;
                returnValue = businessInstance.CreatePhysicalTestCard(test, out errorLock);

                // After a lock error, the returned message is shown and the write is tried exactly
                // once more. A second lock error returns Error with an empty message, so the same
                // text is not shown twice.
                if (errorLock)
                {
                    GeneralStatusViewModel statusModel = new GeneralStatusViewModel(Strings.TitleStatus_CreateTestCard, returnValue.StatusMsg);
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusModel);

                    returnValue = businessInstance.CreatePhysicalTestCard(test, out errorLock);

                    if (errorLock)
                    {
                        returnValue.StatusCode = ResultStatusCode.ERROR;
                        returnValue.StatusMsg = "";  // Already displayed, so no additional message
                        return returnValue;
                    }
                }
                return returnValue;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                returnValue.StatusCode = ResultStatusCode.ERROR; // Only exception when reading/writing, so we know we had serial trouble
                returnValue.StatusMsg = Strings.ErrApp_CardWritePT;
                return returnValue;
            }
            finally
            {
                // Set BUSY_CC_WRITE false, in any case!
                Application.Current.Properties[AppProperty.BUSY_CC_WRITE] = false;
                Messenger.NotifyColleagues("CLOSE_DIALOG_PROGRESS");
            }
        }

        // Initialize the BackgroundWorker class and set properties
        private void InitBgWorker()
        {
            // Both handlers are attached to the new worker. Cancellation is supported, and no
            // progress is reported.
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork += bwCreateCC_DoWork;
            bgWorker.RunWorkerCompleted += bwCreateCC_RunWorkerCompleted;
            bgWorker.WorkerReportsProgress = false;
            bgWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// BackgroundWorker raises this through the synchronization context captured by
        /// RunWorkerAsync, so for a worker started from the UI it runs on the UI thread. Only a
        /// non-empty failure message opens a status dialog; a success opens the card status dialog.
        /// </summary>
        private void bwCreateCC_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted ThreadID: " + Thread.CurrentThread.GetHashCode());

            try
            {
                if (e.Error != null)
                {
                    ErrorLogFile.LogException(e.Error);
                }
                else if (e.Cancelled)
                {
                    // Write a small into log, no High instances. This should be a rare case anyway.
                    ErrorLogFile.LogRaw(StringLibrary.GetErrorCodeAppString(ErrorCodeApp.ACTION_CANCEL));
                }
                else if (e.Result != null)
                {
                    UserResultStatus returnValueStatus = (UserResultStatus) e.Result;
                    if (returnValueStatus.StatusCode == ResultStatusCode.SUCCESS)
                    {
                        CCStatusViewModel ccstatus = new CCStatusViewModel(CCStatusEnum.SUCCESS, Strings.Info_RemoveCard);
                        Messenger.NotifyColleagues("SHOW_DIALOG_CC_STATUS", ccstatus);
                    }
                    else
                    {
                        if (returnValueStatus.StatusMsg != string.Empty)
                        {
                            GeneralStatusViewModel statusModel = new GeneralStatusViewModel(Strings.TitleStatus_CreateTestCard, returnValueStatus.StatusMsg);
                            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusModel);
                        }
                    }
                }
                else
                {
                    ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted: e.Result == null");
                }

                // Drops the finished worker; the next write creates a new one.
                bgWorker = null;  

                // Signal UI thread to check if the property is valid (ok) -> (enable/disable) write/save button
                CommandManager.InvalidateRequerySuggested();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }
        #endregion

        #region Command Option Test Create: Cancel

        /// <summary>
        /// Unlike create and link, this is allowed even for an empty concept.
        /// </summary>
        private bool CanCancelTestAnonymous
        {
            get { return !SubSheetEnabled; }
        }

        /// <summary>
        /// Resets the concept and collapses the options without any save prompt.
        /// </summary>
        private void CancelTestAnonymous()
        {
            _physicalTestConcept.OnTestCancelled();
            _options.OnCollapseOptions();
        }

        #endregion

        #region Command Option Test Create: Link Existing --> Link to patient

        private bool CanLinkToPatient
        {
            get { return !SubSheetEnabled && !_physicalTestConcept.IsEmpty; }
        }

        /// <summary>
        /// A SelectedPatientID of 0 or less is treated as no choice, and nothing happens. If the
        /// patient view model fails, its error code is shown as text and the screen stays as it is.
        /// </summary>
        private void LinkToPatient()
        {
            LinkToPatientViewModel linkPatientModel = new LinkToPatientViewModel();
            Messenger.NotifyColleagues("SHOW_DIALOG_LINK_TO_PATIENT", linkPatientModel);
            if (linkPatientModel.SelectedPatientID > 0)
            {
                PatientDetailsViewModel newPatient = new PatientDetailsViewModel(PatientSheetType.PhysicalTest, linkPatientModel.SelectedPatientID, _physicalTestConcept);
                if (newPatient.IsVMOk)
                    ApplicationController.Instance.SetViewModel(newPatient);
                else
                {
                    GeneralStatusViewModel message = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(newPatient.LastVMError));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", message);
                }
            }
        }

        #endregion

        #region Management of Tests

        /// <summary>
        /// After a successful save, the concept is reset, the options sheet is told a favourite
        /// exists, and the new favourite is selected by name in the Fav sheet.
        /// </summary>
        public void SaveAsAnonymous()
        {
            PhysicalTestSaveAsViewModel saveAs = new PhysicalTestSaveAsViewModel(this, _physicalTestConcept);
            Messenger.NotifyColleagues("SHOW_DIALOG_TEST_SAVEAS", saveAs);
            if (saveAs.IsSaved)
            {
                _physicalTestConcept.OnTestCancelled();
                _options.OnFavCreated();
                //Set current item with favourite name
                ((_sheets[PhysicalTestSheetType.Fav]) as PTListViewModelBase).SetCurrentItem(saveAs.FavName);
            }
        }




        #region Helper Functions

        /// <summary>
        /// Keeps asking until the name does not exist in the favourites; a cancel at any prompt
        /// returns null. For example, if "Knee" exists, the retry prompt appears, and "Knee 2" is
        /// returned if it is new. An empty entry is returned unless DoesTestNameExist reports it.
        /// </summary>
        private string GetUniqueNewTestName()
        {
            // At first ask for simple name
            string title = Strings.Label_NewFavourite;
            string label = Strings.Label_Name;
            string name = this.GetTextInput(title, label, "");

            if (name == null)
                return null;


            // If not already exists, return name, else ask for new name with specific message
            while (_favourites.DoesTestNameExist(name))
            {
                title = Strings.Info_FavExistsTryAgain;
                label = Strings.Label_Name;

                name = this.GetTextInput(title, label, "");
                if (name == null)
                    return null;
            }

            return name;

        }

        /// <summary>
        /// Appends ": " to the label. It returns null only when the dialog is not confirmed, which
        /// callers treat as a cancel.
        /// </summary>
        private string GetTextInput(string title, string label, string input)
        {
            TextInputDialogVM textDialogModel = new TextInputDialogVM(title, label + ": ", input);
            Messenger.NotifyColleagues("SHOW_DIALOG_TEXT_INPUT", textDialogModel);
            if (textDialogModel.InputConfirmed)
                return textDialogModel.InputText;
            else
                return null;
        }

        #endregion
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Unregistering happens only for managed disposal. If it throws, disposed stays false, so
        /// a later call tries again; base.Dispose is called in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        Messenger.Unregister(this);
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
