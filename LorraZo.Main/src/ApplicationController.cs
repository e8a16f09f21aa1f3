/*
 * Acts as the application-wide singleton that owns page navigation, every modal dialog, the
 * handling of data read from an inserted training card, and database saves that tell the user when
 * they fail. The constructor registers handlers on the Msg.Messenger bus, so other components open
 * or close a dialog only by sending a SHOW_ or CLOSE_ message. Each handler passes the work to the
 * UI dispatcher stored in Application.Current.Properties, and a matching UI_ method then creates,
 * shows or closes one window held in a per-dialog field. Page view models form a stack in
 * _pageViewModels, with the home page always at index 0, and SetViewModel, GoToPreviousViewModel
 * and GoToHomeViewModel move through it. Card data is fetched by IncomingDataHandler and,
 * depending on the client-mode flag, queued on TestQueue or forwarded as new test or training data
 * messages; nothing is shown on screen when no dispatcher has been stored under
 * AppProperty.UI_DISPATCHER.
 */
using LorraZo.Common.HelperFunctions;
using LorraZo.Business;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.StringResource;
using LorraZo.Main.UserControls;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using static LorraZo.Controller.Logger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using LorraZo.Common;

namespace LorraZo.Main
{
    /// <summary>
    /// Sealed with a private constructor, so Instance is the only way to reach it. It derives from
    /// ObservableObject so the main window can bind to CurrentPageViewModel and be told when the
    /// page changes.
    /// </summary>
    public sealed class ApplicationController : ObservableObject
    {
        #region Members
        /// <summary>
        /// Created lazily by Instance. Static field initializers run in textual order, so this null
        /// initializer must stay above the delegate initializer below. If it ran after that
        /// initializer, it would wipe out the instance that the delegate initializer has just
        /// built.
        /// </summary>
        private static ApplicationController m_instance = null;
        /// <summary>
        /// Lock object for the double-checked creation in Instance. It must be declared above the
        /// delegate initializer, because that initializer calls Instance, which locks on this
        /// object. lock throws on a null reference, so the lock object has to be assigned before
        /// Instance is first reached.
        /// </summary>
        private static readonly object syncLock = new object();
        /// <summary>
        /// Evaluating this initializer reads Instance, so the singleton is built during static
        /// initialization and this delegate is bound to that one object's
        /// UI_OnShowDialogGeneralStatus. The card-reading, startup-error and failed-save paths pass
        /// it, with a GeneralStatusViewModel argument, to Invoke or BeginInvoke to show a status
        /// dialog on the UI thread.
        /// </summary>
        private static OnShowDialogUIDelegate showDialogDelegate = new OnShowDialogUIDelegate(Instance.UI_OnShowDialogGeneralStatus);
        /// <summary>
        /// Delegate shape that lets the dispatcher call showDialogDelegate with a single status
        /// view model argument.
        /// </summary>
        private delegate void OnShowDialogUIDelegate(GeneralStatusViewModel status);
        /// <summary>
        /// Page shown by the main window. It is changed only through the CurrentPageViewModel
        /// setter, so bindings are notified of each switch.
        /// </summary>
        private IMainPageViewModel _currentPageViewModel;
        /// <summary>
        /// Navigation stack. Index 0 is the home page added by the constructor and is never
        /// removed, and the last entry is the newest page. GoToPreviousViewModel pops the last
        /// entry, and GoToHomeViewModel trims the list back to index 0.
        /// </summary>
        private List<IMainPageViewModel> _pageViewModels;
        /// <summary>
        /// Static, so one selected patient id is held for the whole process. It stays 0 until
        /// SetSelectedPatient is called.
        /// </summary>
        private static int _selectedPatient;

        //Dialogs
        private ExercisesDialog _exerciseListDialog;
        /// <summary>
        /// Each dialog field holds at most one open window of its kind. The matching UI_OnShow
        /// method closes any window still referenced before creating a new one, and the UI_OnClose
        /// method clears the field, so a null field means no window of that kind is open.
        /// </summary>
        private ExerciseDeletableDialog _exerciseDeleteDialog;
        private PhysicalTestSaveAsDialog _physicalTestSaveAsDialog;
        private UserInputDialog _userInputDialog;
        private GeneralQuestionDialog _generalQuestionDialog;
        private ProgressBarDialog _progressBarDialog;
        private ProgressBarContinueDialog _progressBarContinueDialog;
        private GeneralStatusDialog _generalStatusDialog;
        private TimedGeneralStatusDialog _timedGeneralStatusDialog;
        private CCStatusDialog _CCStatusDialog;
        /// <summary>
        /// Shared by both the LINK_TO_PATIENT and the RESULTS_LINK_TO_PATIENT message pairs.
        /// Showing either one closes whichever link dialog is open, and either close message closes
        /// it.
        /// </summary>
        private LinkToPatientDialog _linkToPatientDialog;
        private TextInputDialog _textInputDialog;
        private TrainingSaveAsDialog _trainingSaveAsDialog;
        private TestPDFOptions _testPdfOptionsDialog;
        private TrainingPDFOptions _trainingPdfOptionsDialog;
        private CreateStrengthExerciseDialog _createStrengthExerciseDialog;
        private EditStrengthResultDialog _editStrengthResultDialog;
        private EditManualResultDialog _editManualResultDialog;
        private ProtocolStrengthEquipDialog _protStrengthEquipDialog;
        private ProtocolCardioEquipDialog _protCardioEquipDialog;
        private ChangePwdDialog _changePwdDialog;
        private VerifyPwdDialog _verifyPwdDialog;
        /// <summary>
        /// Client-mode window. Closing it also closes the CC status dialog and sends the
        /// application back to the home page.
        /// </summary>
        private WindowClientMode _windowClientMode;

        /// <summary>
        /// Drives the progress display of _progressBarDialog. It is built from the step count in
        /// the ProgressBar message, and it is stopped before a replacement progress dialog starts
        /// or when the dialog closes.
        /// </summary>
        private BackgroundProgress _bkgdprogress;
        #endregion

        #region Construction/Destruction

        /// <summary>
        /// Double-checked locking. The outer null test skips the lock once the instance exists. The
        /// inner test stops a second thread that waited on the lock from building another instance.
        /// The first call comes from the showDialogDelegate static initializer.
        /// </summary>
        public static ApplicationController Instance
        {
            get
            {
                if (m_instance == null)
                {
                    lock (syncLock)
                    {
                        if (m_instance == null)
                        {
                            m_instance = new ApplicationController();
                        }
                    }
                }
                return m_instance;
            }
        }

        /// <summary>
        /// Seeds the navigation stack with the home page and makes it current, then registers every
        /// message handler. Each dialog has a SHOW_ message that carries its view model or input
        /// data and a parameterless CLOSE_ message. The typed registrations wrap the handler in a
        /// lambda that passes the payload through unchanged.
        /// </summary>
        private ApplicationController()
        {
            // Add available pages and set page
            _pageViewModels = new List<IMainPageViewModel>();
            _pageViewModels.Add(new HomePageViewModel());

            // Set the starting page
            this.CurrentPageViewModel = _pageViewModels[0];

            // The insert notice and the MSG_READ_CC message run the same card-reading handler, so
            // both lead to a full read and the same routing of the data.
            Msg.Messenger.Register("MSG_TRANSFER_MODULE_INSERTED", this.On_MSG_TRANSFER_MODULE_INSERTED);
            Msg.Messenger.Register("MSG_TRANSFER_MODULE_REMOVED", this.On_MSG_TRANSFER_MODULE_REMOVED);
            Msg.Messenger.Register("MSG_READ_CC", this.On_MSG_TRANSFER_MODULE_INSERTED);
            // A startup error carries the transfer module error code, which the handler turns into
            // a status text for the user.
            Msg.Messenger.Register<ErrorCodeTransferModule>("MSG_TRANSFER_MODULE_STARTUP_ERROR", (param) => this.On_MSG_TRANSFER_MODULE_STARTUP_ERROR(param));

            // The exercise list payload is already a view model, and the window is bound to that
            // same instance.
            Msg.Messenger.Register<ExerciseDialogViewModel>("SHOW_DIALOG_TEST_EXERCISE_LIST", (param) => this.OnShowDialogTestExerciseList(param));
            Msg.Messenger.Register("CLOSE_DIALOG_TEST_EXERCISE_LIST", this.OnCloseDialogTestExerciseList);

            Msg.Messenger.Register<ExerciseDeletableDialogViewModel>("SHOW_DIALOG_TEST_EXERCISE_DELETABLE", (param) => this.OnShowDialogTestExerciseDeletable(param));
            Msg.Messenger.Register("CLOSE_DIALOG_TEST_EXERCISE_DELETABLE", this.OnCloseDialogTestExerciseDeletable);

            Msg.Messenger.Register<PhysicalTestSaveAsViewModel>("SHOW_DIALOG_TEST_SAVEAS", (param) => this.OnShowDialogTestSaveAs(param));
            Msg.Messenger.Register("CLOSE_DIALOG_TEST_SAVEAS", this.OnCloseDialogTestSaveAs);

            // User input arrives as a UserInputGroup rather than a view model; the UI handler
            // wraps it in a new UserInputDialogViewModel each time.
            Msg.Messenger.Register<UserInputGroup>("SHOW_DIALOG_TEST_USER_INPUT", (param) => this.OnShowDialogTestUserInput(param));
            Msg.Messenger.Register("CLOSE_DIALOG_TEST_USER_INPUT", this.OnCloseDialogTestUserInput);

            // A question arrives as a DialogQuestion and is wrapped in a GeneralQuestionViewModel
            // when shown.
            Msg.Messenger.Register<DialogQuestion>("SHOW_DIALOG_QUESTION", (param) => this.OnShowDialogQuestion(param));
            Msg.Messenger.Register("CLOSE_DIALOG_QUESTION", this.OnCloseDialogQuestion);

            // Both progress messages carry a ProgressBar with a title, a message and a step count.
            // Only SHOW_DIALOG_PROGRESS also starts a BackgroundProgress; the continue variant
            // shows the text alone.
            Msg.Messenger.Register<ProgressBar>("SHOW_DIALOG_PROGRESS", (param) => this.OnShowDialogProgress(param));
            Msg.Messenger.Register("CLOSE_DIALOG_PROGRESS", this.OnCloseDialogProgress);

            Msg.Messenger.Register<ProgressBar>("SHOW_DIALOG_CONTINUE_PROGRESS", (param) => this.OnShowDialogContinueProgress(param));
            Msg.Messenger.Register("CLOSE_DIALOG_CONTINUE_PROGRESS", this.OnCloseDialogContinueProgress);

            // The general status pair is the one showDialogDelegate also targets, so status
            // dialogs opened here and from the card or save paths replace each other.
            Msg.Messenger.Register<GeneralStatusViewModel>("SHOW_DIALOG_STATUS", (param) => this.OnShowDialogGeneralStatus(param));
            Msg.Messenger.Register("CLOSE_DIALOG_STATUS", this.OnCloseDialogGeneralStatus);

            Msg.Messenger.Register<TimedGeneralStatusViewModel>("SHOW_TIMED_DIALOG_STATUS", (param) => this.OnShowTimedDialogGeneralStatus(param));
            Msg.Messenger.Register("CLOSE_TIMED_DIALOG_STATUS", this.OnCloseTimedDialogGeneralStatus);

            // The CC status handlers use BeginInvoke instead of Invoke, so the threads that raise
            // these two messages never wait for the UI thread.
            Msg.Messenger.Register<CCStatusViewModel>("SHOW_DIALOG_CC_STATUS", (param) => this.OnShowDialogCCStatus(param));
            Msg.Messenger.Register("CLOSE_DIALOG_CC_STATUS", this.OnCloseDialogCCStatus);

            Msg.Messenger.Register<LinkToPatientViewModel>("SHOW_DIALOG_LINK_TO_PATIENT", (param) => this.OnShowDialogLinkToPatient(param));
            Msg.Messenger.Register("CLOSE_DIALOG_LINK_TO_PATIENT", this.OnCloseDialogLinkToPatient);

            // Uses the same LinkToPatientDialog window and field as SHOW_DIALOG_LINK_TO_PATIENT,
            // but builds the view model from a UserInputGroup.
            Msg.Messenger.Register<UserInputGroup>("SHOW_DIALOG_RESULTS_LINK_TO_PATIENT", (param) => this.OnShowDialogResultsLinkToPatient(param));
            Msg.Messenger.Register("CLOSE_DIALOG_RESULTS_LINK_TO_PATIENT", this.OnCloseDialogResultsLinkToPatient);

            Msg.Messenger.Register<TextInputDialogVM>("SHOW_DIALOG_TEXT_INPUT", (param) => this.OnShowDialogTextInput(param));
            Msg.Messenger.Register("CLOSE_DIALOG_TEXT_INPUT", this.OnCloseDialogTextInput);

            Msg.Messenger.Register<TrainingSaveAsViewModel>("SHOW_DIALOG_TRAINING_SAVEAS", (param) => this.OnShowDialogTrainingSaveAs(param));
            Msg.Messenger.Register("CLOSE_DIALOG_TRAINING_SAVEAS", this.OnCloseDialogTrainingSaveAs);

            Msg.Messenger.Register<TestPDFOptionsViewModel>("SHOW_DIALOG_TEST_PDF_OPTIONS", (param) => this.OnShowDialogTestPDFOptions(param));
            Msg.Messenger.Register("CLOSE_DIALOG_TEST_PDF_OPTIONS", this.OnCloseDialogTestPDFOptions);

            Msg.Messenger.Register<TrainingPDFOptionsViewModel>("SHOW_DIALOG_TRAINING_PDF_OPTIONS", (param) => this.OnShowDialogTrainingPDFOptions(param));
            Msg.Messenger.Register("CLOSE_DIALOG_TRAINING_PDF_OPTIONS", this.OnCloseDialogTrainingPDFOptions);

            Msg.Messenger.Register<CreateStrengthExerciseVM>("SHOW_DIALOG_CREATE_STRENGTH_EXERCISE", (param) => this.OnShowDialogCreateStrengthExercise(param));
            Msg.Messenger.Register("CLOSE_DIALOG_CREATE_STRENGTH_EXERCISE", this.OnCloseDialogCreateStrengthExercise);

            Msg.Messenger.Register<EditStrengthResultViewModel>("SHOW_DIALOG_EDIT_STRENGTH_RESULT", (param) => this.OnShowDialogEditStrengthResult(param));
            Msg.Messenger.Register("CLOSE_DIALOG_EDIT_STRENGTH_RESULT", this.OnCloseDialogEditStrengthResult);

            Msg.Messenger.Register<EditManualResultViewModel>("SHOW_DIALOG_EDIT_MANUAL_RESULT", (param) => this.OnShowDialogEditManualResult(param));
            Msg.Messenger.Register("CLOSE_DIALOG_EDIT_MANUAL_RESULT", this.OnCloseDialogEditManualResult);

            Msg.Messenger.Register<ProtocolStrengthEquipVM>("SHOW_DIALOG_PROT_STRENGTH_EQUIP", (param) => this.OnShowDialogProtStrengthEquip(param));
            Msg.Messenger.Register("CLOSE_DIALOG_PROT_STRENGTH_EQUIP", this.OnCloseDialogProtStrengthEquip);

            Msg.Messenger.Register<ProtocolCardioEquipVM>("SHOW_DIALOG_PROT_CARDIO_EQUIP", (param) => this.OnShowDialogProtCardioEquip(param));
            Msg.Messenger.Register("CLOSE_DIALOG_PROT_CARDIO_EQUIP", this.OnCloseDialogProtCardioEquip);

            Msg.Messenger.Register<ChangePwdViewModel>("SHOW_DIALOG_CHANGE_PWD", (param) => this.OnShowDialogChangePwd(param));
            Msg.Messenger.Register("CLOSE_DIALOG_CHANGE_PWD", this.OnCloseDialogChangePwd);

            Msg.Messenger.Register<VerifyPwdViewModel>("SHOW_DIALOG_VERIFY_PWD", (param) => this.OnShowDialogVerifyPwd(param));
            Msg.Messenger.Register("CLOSE_DIALOG_VERIFY_PWD", this.OnCloseDialogVerifyPwd);

            // The client-mode window is opened like the other modal dialogs. Its close path,
            // however, also disposes a disposable view model, closes the CC status dialog and
            // returns to the home page.
            Msg.Messenger.Register<WindowClientModeViewModel>("SHOW_WINDOW_CLIENT_MODE", (param) => this.OnShowWindowClientMode(param));
            Msg.Messenger.Register("CLOSE_WINDOW_CLIENT_MODE", this.OnCloseWindowClientMode);

        }



        #endregion

        /// <summary>
        /// Makes the given page current, and appends it to the stack only if it is not already
        /// there. A page already in the stack keeps its old position, and back navigation always
        /// pops the last entry. The outgoing page is unregistered before the switch, so it stops
        /// receiving messages while hidden. FirstOrDefault with == compares references, so it finds
        /// the very instance passed in.
        /// </summary>
        public void SetViewModel(IMainPageViewModel viewModel)
        {
            // See if the View Model passed in exists.  If not, then add it.
            if (!_pageViewModels.Contains(viewModel))
            {
                _pageViewModels.Add(viewModel);
            }

            // unRegister the current view model so that no messages can be received
            CurrentPageViewModel.UnregisterMessages();


            // Set the CurrentPageViewModel
            this.CurrentPageViewModel = _pageViewModels.FirstOrDefault(vm => vm == viewModel);
        }

        /// <summary>
        /// Returns to the page just below the last stack entry. Example: with [Home, A, B], iCount
        /// is 2, so A at index 1 becomes current and B at index 2 is disposed and removed, leaving
        /// [Home, A]. With only the home page left, iCount is 0 and nothing changes.
        /// </summary>
        public void GoToPreviousViewModel()
        {    
            int iCount = _pageViewModels.Count - 1;
            if (iCount == 0)
            {                
                return;
            }


            // Patient create and patient select pages are not reused. The old instance is disposed
            // and a new one takes its index, so returning to these pages starts from fresh state.
            // Any other page is kept and only registered for messages again, because SetViewModel
            // unregistered it when it was covered.
            if (_pageViewModels[iCount - 1] is CreatePatientViewModel)
            {
                _pageViewModels[iCount - 1].Dispose();
                _pageViewModels[iCount - 1] = new CreatePatientViewModel();
            }
            else if (_pageViewModels[iCount - 1] is SelectPatientViewModel)
            {
                _pageViewModels[iCount - 1].Dispose();
                _pageViewModels[iCount - 1] = new SelectPatientViewModel();
            }
            else
            {
                // Register previous view model for messages
                _pageViewModels[iCount - 1].ReregisterForMessages();
            }

            // Set as current            
            this.CurrentPageViewModel = _pageViewModels[iCount - 1];

            // Dispose of the current
            _pageViewModels[iCount].Dispose();
            
            // Removing the entry after disposing it keeps the rule that the current page is the
            // last entry in the stack.
            _pageViewModels.RemoveAt(iCount); 

          
        }
        #region Helper Functions
        /// <summary>
        /// Makes index 0 current first, so the page being shown is never a disposed one. It then
        /// disposes and removes every other page, walking from the end so RemoveAt never shifts an
        /// index not yet visited. Example: [Home, A, B] disposes B, then A, and leaves [Home].
        /// </summary>
        public void GoToHomeViewModel()
        {
            // Register the home view model for messages again if it was covered
            if (this.CurrentPageViewModel != _pageViewModels[0])
            {
                _pageViewModels[0].ReregisterForMessages();
            }

            // Set the CurrentPageViewModel            
            this.CurrentPageViewModel = _pageViewModels[0];

            // Clean up other ViewModels
            for (int ii = _pageViewModels.Count - 1; ii > 0; ii--)
            {
                _pageViewModels[ii].Dispose();
                _pageViewModels.RemoveAt(ii);
            }

        }
        #endregion
        #region Property(ies)
        /// <summary>
        /// The main window binds to this to display the active page. The setter raises
        /// PropertyChanged only when a different instance is assigned, so assigning the page
        /// already shown does not refresh the view.
        /// </summary>
        public IMainPageViewModel CurrentPageViewModel
        {
            get
            {
                return _currentPageViewModel;
            }
            set
            {
                if (_currentPageViewModel != value)
                {
                    _currentPageViewModel = value;
                    this.OnPropertyChanged("CurrentPageViewModel");
                }
            }
        }
        #endregion

        #region Receive CC Data from Communication component

        /// <summary>
        /// Reads the new card data through IncomingDataHandler and routes it. The handler may run
        /// off the UI thread, which is why the thread hash is logged and all UI work goes through
        /// the dispatcher. Any exception from reading or routing is logged by the outer catch and
        /// goes no further than this method.
        /// </summary>
        private void On_MSG_TRANSFER_MODULE_INSERTED()
        {
            LorraZo.Controller.Logger.ErrorLogFile.LogRaw("ApplicationController.On_MSG_TRANSFER_MODULE_INSERTED CC ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            string statusInfo = string.Empty;
            bool showDialog = true;
            try
            {
                // Closes any CC status dialog before the read starts. The close is queued with
                // BeginInvoke, so reading does not wait for the UI thread.
                Msg.Messenger.NotifyColleagues("CLOSE_DIALOG_CC_STATUS");

                IncomingDataHandler cc = new IncomingDataHandler();

                ErrorCodeTransferModule error;
                CCDataInfo ccData;
                // HandleNewBackgroundData returns the user-facing status, and fills the error code
                // and the parsed card data. ccData can be null, so every branch below checks it
                // before use.
                UserResultStatus resultStatus = cc.HandleNewBackgroundData(out error, out ccData);

                // Don't display a status dialog if these are populated
                // 18 - ErrorCodeTransferModule.E_NO_NEW_DATA
                // 19 - ErrorCodeTransferModule.E_DATA_ALREADY_READ
                // 16 - ErrorCodeTransferModule.E_HEADER_INVALID
                // 25 - ErrorCodeTransferModule.E_BUSY_WRITING_TO_CC
                if (error == ErrorCodeTransferModule.E_NO_NEW_DATA ||
                    error == ErrorCodeTransferModule.E_DATA_ALREADY_READ ||
                    error == ErrorCodeTransferModule.E_HEADER_INVALID ||
                    error == ErrorCodeTransferModule.E_BUSY_WRITING_TO_CC)
                    return;

                //
                //  If in client mode, then notify the windowclientmode instead of own UI
                //
                if (Application.Current.Properties.Contains(AppProperty.CLIENT_MODE_ENABLED) &&
                         (bool)Application.Current.Properties[AppProperty.CLIENT_MODE_ENABLED])
                {
                    // Client mode counts only when the CLIENT_MODE_ENABLED property exists and is true. In
                    // that mode no status dialog is shown; results go to TestQueue or to the
                    // CM_NEW_DATA_FROM_CC message instead. A null ccData leads to no action at
                    // all.
                    if (ccData != null)
                    {
                        try
                        {
                            // Do not process if the data is excluded because of max test attempts                            
                            bool bSkipDownload = false;
                            // Only test data is checked against the patient record and the attempt
                            // limit. Training data goes straight to the forwarding step below.
                            if (ccData.TypeOfData == CCDataType.TEST)
                            {
                                string currPin = ccData.PatientIdentification.PID;
                                // A test on the card without a patient id is queued as card-only
                                // data and is not forwarded.
                                if (string.IsNullOrEmpty(currPin))
                                {
                                    TestQueue.AddInCCOnly(ccData.XMLFilePath);

                                    bSkipDownload = true;
                                }
                                else
                                {
                                    PatientData patientInfo;
                                    // Looks the patient up by the id read from the card. A
                                    // showstopper SQL error ends the handler with nothing queued
                                    // and nothing forwarded.
                                    var psError = PatientService.GetPatientData(currPin, out patientInfo);
                                    if (psError == ErrorCodePatientService.SQLERROR_SHOWSTOPPER)
                                    {
                                        return;
                                    }

                                    // When no patient record came back, 0 is passed as the patient
                                    // id to the attempt lookup.
                                    int currPid = (patientInfo == null ? 0 : patientInfo.PatientId);
                                    var maxAttempt = PatientService.GetMaxTestAttempt(ccData.TestDateTime, currPid);
                                    // Three outcomes decide the route. A not-found result queues
                                    // the test normally and stops here. A successful lookup whose
                                    // count has reached PrintCode.MAX_TEST_ATTEMPT puts the test
                                    // on the excluded list and builds a prompt naming the test
                                    // date. Any other result, including other error codes, falls
                                    // through to forwarding. Example: a count equal to the limit
                                    // is excluded, and a count one below it is forwarded.
                                    if (maxAttempt.ErrorCode == ErrorCodeApp.DB_NO_DATA_FOUND)
                                    {
                                        TestQueue.Add(ccData.XMLFilePath, ccData.PatientIdentification.FirstName, ccData.PatientIdentification.LastName, ccData.PatientIdentification.PID);

                                        bSkipDownload = true;                                        
                                    }
                                    else if ((maxAttempt.ErrorCode == ErrorCodeApp.NONE) && (maxAttempt.MaxTestAttempt >= PrintCode.MAX_TEST_ATTEMPT))
                                    {
                                        TestQueue.AddExcluded(ccData.XMLFilePath, ccData.PatientIdentification.FirstName, ccData.PatientIdentification.LastName, ccData.PatientIdentification.PID);

                                        string msg = StringLibrary.GetSingleLineString(Strings.Prompt_DataExcludedBasedOnMaxTestAttempts, ccData.TestDateTime.ToString());
                                        statusInfo = msg;

                                        bSkipDownload = true;
                                    }
                                }
                            }

                            // Forwarding runs for training data and for any test data not diverted
                            // above. Failures are logged here, so they do not reach the outer
                            // handler.
                            if (!bSkipDownload)
                            {
                                try
                                {
                                    // This will be handled instead of the ViewModel Class
                                    Msg.Messenger.NotifyColleagues("CM_NEW_DATA_FROM_CC", ccData);
                                    if (ccData.TypeOfData == CCDataType.TEST)
                                    {
                                        // A test counts as having results when either the physical
                                        // test result list or the FlexWeb result list is non-null
                                        // and non-empty. Such a test is queued and announced on
                                        // MSG_NEW_ITEM_ON_TEST_QUEUE. Otherwise it goes to the
                                        // FlexWeb queue without an announcement.
                                        bool hasPhysical = (ccData.PatientTest != null) && (ccData.PatientTest.ListTestResults != null) && (ccData.PatientTest.ListTestResults.Count > 0);
                                        bool hasFlexWeb = (ccData.TestResults != null) && (ccData.TestResults.Count > 0);
                                        if (hasPhysical || hasFlexWeb)
                                        {
                                            TestQueue.Add(ccData.XMLFilePath, ccData.PatientIdentification.FirstName, ccData.PatientIdentification.LastName, ccData.PatientIdentification.PID);
                                            Msg.Messenger.NotifyColleagues(MsgTypes.MSG_NEW_ITEM_ON_TEST_QUEUE, ccData);
                                        }
                                        else
                                        {
                                            TestQueue.AddFlexWeb(ccData.XMLFilePath, ccData.PatientIdentification.FirstName, ccData.PatientIdentification.LastName, ccData.PatientIdentification.PID);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {

                                    ErrorLogFile.LogRaw("Failed notification...ApplicationController.On_MSG_TRANSFER_MODULE_INSERTED CC ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());
                                    ErrorLogFile.LogException(ex);
                                    ErrorLogFile.LogRaw("Done OnTransferModuleInserted...");
                                }

                            }


                        }
                        catch (Exception ex)
                        {
                            ErrorLogFile.LogException(ex);
                        }
                    }
                }
                else
                {
                    // Outside client mode the read status is always shown, even when ccData is
                    // null. BeginInvoke queues the modal dialog and returns at once, so forwarding
                    // the data below does not wait for the user to close the dialog. Without a
                    // stored dispatcher the dialog is skipped, but the data is still forwarded.
                    GeneralStatusViewModel vm = new GeneralStatusViewModel(LorraZo.StringResource.Strings.TitleStatus_ReadCC, resultStatus.StatusMsg);
                    if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
                    {
                        Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                        dp.BeginInvoke(DispatcherPriority.Normal, showDialogDelegate, vm);
                    }

                    //if status is successful send CC Data to be handled by other Dialogs
                    if (ccData != null)
                    {
                        // Only TEST and TRAIN data are forwarded, each on its own message. Other
                        // data types, and a null ccData, are only reported in the status dialog.
                        if (ccData.TypeOfData == CCDataType.TEST)
                        {
                            Msg.Messenger.NotifyColleagues("NEW_TEST_DATA_FROM_CC", ccData);
                        }
                        else if (ccData.TypeOfData == CCDataType.TRAINING)
                        {
                            Msg.Messenger.NotifyColleagues("NEW_TRAINING_DATA_FROM_CC", ccData);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Removing the card only closes the CC status dialog; the queues and forwarded data are
        /// not touched here.
        /// </summary>
        private void On_MSG_TRANSFER_MODULE_REMOVED()
        {
            ErrorLogFile.LogRaw("ApplicationController.On_MSG_TRANSFER_MODULE_REMOVED CC ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            Msg.Messenger.NotifyColleagues("CLOSE_DIALOG_CC_STATUS");
        }

        /// <summary>
        /// Shows a status dialog for a transfer module startup error. Invoke waits for the modal
        /// status dialog, so the thread running this handler is held until the user closes it. With
        /// no stored dispatcher nothing is shown.
        /// </summary>
        private void On_MSG_TRANSFER_MODULE_STARTUP_ERROR(ErrorCodeTransferModule error)
        {
            ErrorLogFile.LogRaw("ApplicationController.On_MSG_TRANSFER_MODULE_STARTUP_ERROR ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            string statusMsg;

            statusMsg = StringLibrary.GetErrorCodeTransferModuleString(error);
            GeneralStatusViewModel vm = new GeneralStatusViewModel(LorraZo.StringResource.Strings.TitleStatus_CCReader, statusMsg);            
            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, showDialogDelegate, vm);
            }

        }
        #endregion

        #region Dialogs

        /// <summary>
        /// Each OnShow handler can run on any thread. It fetches the UI dispatcher stored under
        /// AppProperty.UI_DISPATCHER and runs the matching UI_ method with Invoke. Because that method
        /// ends in ShowDialog, Invoke returns only after the dialog closes, so the calling thread
        /// waits for the user. If no dispatcher was stored, the request is dropped.
        /// </summary>
        private void OnShowDialogTestExerciseList(ExerciseDialogViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogTestExerciseList ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogTestExerciseList(vm)));
            }
        }
        /// <summary>
        /// Closes any exercise list window still referenced, binds the supplied view model and
        /// blocks in ShowDialog. A CLOSE_ request that arrives in that time runs inside the
        /// dialog's message loop. Exceptions from building or showing the window are logged and are
        /// not passed back to the caller.
        /// </summary>
        private void UI_OnShowDialogTestExerciseList(ExerciseDialogViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogTestExerciseList ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_exerciseListDialog != null)
                {
                    _exerciseListDialog.Close();
                    _exerciseListDialog = null;
                }

                _exerciseListDialog = new ExercisesDialog();
                _exerciseListDialog.DataContext = vm;
                _exerciseListDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Close requests also use Invoke, so the calling thread continues only after the window
        /// has been closed on the UI thread.
        /// </summary>
        private void OnCloseDialogTestExerciseList()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogTestExerciseList ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogTestExerciseList()));
            }
        }

        /// <summary>
        /// Clears DataContext before closing, so the view model is detached from the window's
        /// bindings. The finally block closes the window and clears the field even if detaching
        /// throws. When the field is already null, a repeated close does nothing.
        /// </summary>
        private void UI_OnCloseDialogTestExerciseList()
        {
            if (_exerciseListDialog != null)
            {
                try
                {

                    _exerciseListDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _exerciseListDialog.Close();
                    _exerciseListDialog = null;
                }
            }
        }

        /// <summary>
        /// Same dispatch as the exercise list handler, for the ExerciseDeletableDialog window.
        /// </summary>
        private void OnShowDialogTestExerciseDeletable(ExerciseDeletableDialogViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogTestExerciseDeletable ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogTestExerciseDeletable(vm)));
            }
        }
        /// <summary>
        /// Binds the caller's view model unchanged. Any ExerciseDeletableDialog still open is
        /// closed first, which ends its ShowDialog call before the new window opens.
        /// </summary>
        private void UI_OnShowDialogTestExerciseDeletable(ExerciseDeletableDialogViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogTestExerciseDeletable ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_exerciseDeleteDialog != null)
                {
                    _exerciseDeleteDialog.Close();
                    _exerciseDeleteDialog = null;
                }

                _exerciseDeleteDialog = new ExerciseDeletableDialog();
                _exerciseDeleteDialog.DataContext = vm;
                _exerciseDeleteDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Sends the close to the UI thread and waits for it to finish.
        /// </summary>
        private void OnCloseDialogTestExerciseDeletable()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogTestExerciseDeletable ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogTestExerciseDeletable()));
            }
        }

        /// <summary>
        /// Detaches the view model and then closes the window, as the other close handlers do. The
        /// field is cleared in finally, so a later show starts from an empty field.
        /// </summary>
        private void UI_OnCloseDialogTestExerciseDeletable()
        {
            if (_exerciseDeleteDialog != null)
            {
                try
                {

                    _exerciseDeleteDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _exerciseDeleteDialog.Close();
                    _exerciseDeleteDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches a save-as request for physical tests; the thread running this handler waits
        /// until the save-as window closes.
        /// </summary>
        private void OnShowDialogTestSaveAs(PhysicalTestSaveAsViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogTestSaveAs ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogTestSaveAs(vm)));
            }
        }
        /// <summary>
        /// Binds the PhysicalTestSaveAsViewModel instance sent with the message. Edits made in the
        /// dialog are held on that instance, which the sender still refers to.
        /// </summary>
        private void UI_OnShowDialogTestSaveAs(PhysicalTestSaveAsViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogTestSaveAs ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_physicalTestSaveAsDialog != null)
                {
                    _physicalTestSaveAsDialog.Close();
                    _physicalTestSaveAsDialog = null;
                }

                _physicalTestSaveAsDialog = new PhysicalTestSaveAsDialog();
                _physicalTestSaveAsDialog.DataContext = vm;
                _physicalTestSaveAsDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogTestSaveAs()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogTestSaveAs ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogTestSaveAs()));
            }
        }

        /// <summary>
        /// A close with no save-as window open finds a null field and does nothing.
        /// </summary>
        private void UI_OnCloseDialogTestSaveAs()
        {
            if (_physicalTestSaveAsDialog != null)
            {
                try
                {

                    _physicalTestSaveAsDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _physicalTestSaveAsDialog.Close();
                    _physicalTestSaveAsDialog = null;
                }
            }
        }

        /// <summary>
        /// Passes the raw UserInputGroup through to the UI thread; the view model is built only
        /// there.
        /// </summary>
        private void OnShowDialogTestUserInput(UserInputGroup inputGroup)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogTestUserInput ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogTestUserInput(inputGroup)));
            }
        }
        /// <summary>
        /// Builds a new UserInputDialogViewModel around the input group for each showing, so no
        /// view model is carried over from an earlier showing of this dialog.
        /// </summary>
        private void UI_OnShowDialogTestUserInput(UserInputGroup inputGroup)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogTestUserInput ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_userInputDialog != null)
                {
                    _userInputDialog.Close();
                    _userInputDialog = null;
                }
                // Create the physical test save user input viewmodel and show the dialog
                UserInputDialogViewModel vm = new UserInputDialogViewModel(inputGroup);

                _userInputDialog = new UserInputDialog();
                _userInputDialog.DataContext = vm;
                _userInputDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread and waits for it to finish.
        /// </summary>
        private void OnCloseDialogTestUserInput()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogTestUserInput ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogTestUserInput()));
            }
        }

        /// <summary>
        /// Only the window's DataContext reference is dropped here. The UserInputDialogViewModel is
        /// not disposed and is no longer referenced by this class.
        /// </summary>
        private void UI_OnCloseDialogTestUserInput()
        {
            if (_userInputDialog != null)
            {
                try
                {

                    _userInputDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _userInputDialog.Close();
                    _userInputDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches a question request; the caller's thread is held until the question window is
        /// answered or closed.
        /// </summary>
        private void OnShowDialogQuestion(DialogQuestion question)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogQuestion ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogQuestion(question)));
            }
        }
        /// <summary>
        /// Wraps the DialogQuestion in a new GeneralQuestionViewModel. A question still open is
        /// closed first, so only the newest question is on screen.
        /// </summary>
        private void UI_OnShowDialogQuestion(DialogQuestion question)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogQuestion ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_generalQuestionDialog != null)
                {
                    _generalQuestionDialog.Close();
                    _generalQuestionDialog = null;
                }
                
                GeneralQuestionViewModel vm = new GeneralQuestionViewModel(question);

                _generalQuestionDialog = new GeneralQuestionDialog();
                _generalQuestionDialog.DataContext = vm;
                _generalQuestionDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogQuestion()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogQuestion ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogQuestion()));
            }
        }

        /// <summary>
        /// Detaches and closes the question window, then clears the field, so a second close finds
        /// nothing to close.
        /// </summary>
        private void UI_OnCloseDialogQuestion()
        {
            if (_generalQuestionDialog != null)
            {
                try
                {

                    _generalQuestionDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _generalQuestionDialog.Close();
                    _generalQuestionDialog = null;
                }
            }
        }

        /// <summary>
        /// The ProgressBar payload supplies the title, the message and NumSteps; it is passed
        /// through to the UI thread unchanged.
        /// </summary>
        private void OnShowDialogProgress(ProgressBar progress)
        {
            ErrorLogFile.LogRaw("\r\nApplicationController.OnShowDialogProgress ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogProgress(progress)));
            }
        }
        /// <summary>
        /// Unlike most dialogs this one uses Show, so it is modeless and Invoke returns as soon as
        /// the window is up. This lets the caller carry on with its work while the bar moves. Any
        /// BackgroundProgress still running is stopped first. A new one is then built from the view
        /// model and NumSteps, and started after the window is shown.
        /// </summary>
        private void UI_OnShowDialogProgress(ProgressBar progress)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogProgress ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_bkgdprogress != null)
                {
                    _bkgdprogress.Stop();
                }

                if (_progressBarDialog != null)
                {
                    _progressBarDialog.Close();
                    _progressBarDialog = null;
                }

                ProgressBarVM vm = new ProgressBarVM(progress.Title, progress.Message);
               
                _progressBarDialog = new ProgressBarDialog();
                _progressBarDialog.DataContext = vm;
                _progressBarDialog.Show();

                _bkgdprogress = new BackgroundProgress(vm, progress.NumSteps);

                _bkgdprogress.Start();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread and waits for it to finish.
        /// </summary>
        private void OnCloseDialogProgress()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogProgress ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogProgress()));
            }
        }

        /// <summary>
        /// Stops the background progress before detaching and closing. If no progress dialog is
        /// referenced, the background progress is left as it is.
        /// </summary>
        private void UI_OnCloseDialogProgress()
        {
            if (_progressBarDialog != null)
            {
                try
                {
                    ErrorLogFile.LogRaw("ApplicationController.UI_OnCloseDialogProgress ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                    // Stop the background progress
                    if (_bkgdprogress != null)
                    {
                        _bkgdprogress.Stop();
                    }


                    _progressBarDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _progressBarDialog.Close();
                    _progressBarDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the continue-progress window. Because the UI method uses Show, the calling
        /// thread is released as soon as the window appears.
        /// </summary>
        private void OnShowDialogContinueProgress(ProgressBar progress)
        {
            ErrorLogFile.LogRaw("\r\nApplicationController.OnShowDialogContinueProgress ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogContinueProgress(progress)));
            }
        }
        /// <summary>
        /// Also modeless, but no BackgroundProgress is attached. The window shows the ProgressBar's
        /// title and message, and its NumSteps is not used.
        /// </summary>
        private void UI_OnShowDialogContinueProgress(ProgressBar progress)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogContinueProgress ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_progressBarContinueDialog != null)
                {
                    _progressBarContinueDialog.Close();
                    _progressBarContinueDialog = null;
                }

                ProgressBarVM vm = new ProgressBarVM(progress.Title, progress.Message);
              
                _progressBarContinueDialog = new ProgressBarContinueDialog();
                _progressBarContinueDialog.DataContext = vm;
                _progressBarContinueDialog.Show();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogContinueProgress()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogContinueProgress ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogContinueProgress()));
            }
        }

        /// <summary>
        /// Detaches and closes the continue-progress window. It has no background work to stop,
        /// unlike the plain progress dialog.
        /// </summary>
        private void UI_OnCloseDialogContinueProgress()
        {
            if (_progressBarContinueDialog != null)
            {
                try
                {
                    ErrorLogFile.LogRaw("ApplicationController.UI_OnCloseDialogContinueProgress ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                    _progressBarContinueDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _progressBarContinueDialog.Close();
                    _progressBarContinueDialog = null;
                }
            }

        }

        /// <summary>
        /// Dispatches a general status request and waits for the status window to close.
        /// </summary>
        private void OnShowDialogGeneralStatus(GeneralStatusViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogGeneralStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogGeneralStatus(vm)));
            }
        }
        /// <summary>
        /// Also the method that showDialogDelegate calls, so status messages from card reads,
        /// startup errors and failed saves all pass through here. A new status replaces any status
        /// dialog still open, so only the latest message is on screen.
        /// </summary>
        private void UI_OnShowDialogGeneralStatus(GeneralStatusViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogGeneralStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_generalStatusDialog != null)
                {
                    _generalStatusDialog.Close();
                    _generalStatusDialog = null;
                }

                _generalStatusDialog = new GeneralStatusDialog();
                _generalStatusDialog.DataContext = vm;
                _generalStatusDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogGeneralStatus()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogGeneralStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogGeneralStatus()));
            }
        }

        /// <summary>
        /// Logs on entry even when no status window is open, then detaches and closes it if one is
        /// referenced.
        /// </summary>
        private void UI_OnCloseDialogGeneralStatus()
        {
            ErrorLogFile.LogRaw("ApplicationController.UI_OnCloseDialogGeneralStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());


            if (_generalStatusDialog != null)
            {
                try
                {

                    _generalStatusDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _generalStatusDialog.Close();
                    _generalStatusDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the timed status window in the same way as the general status window, using
        /// its own field.
        /// </summary>
        private void OnShowTimedDialogGeneralStatus(TimedGeneralStatusViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowTimedDialogGeneralStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowTimedDialogGeneralStatus(vm)));
            }
        }
        /// <summary>
        /// Binds the TimedGeneralStatusViewModel sent with the message. A timed status still open
        /// is closed first.
        /// </summary>
        private void UI_OnShowTimedDialogGeneralStatus(TimedGeneralStatusViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowTimedDialogGeneralStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_timedGeneralStatusDialog != null)
                {
                    _timedGeneralStatusDialog.Close();
                    _timedGeneralStatusDialog = null;
                }

                _timedGeneralStatusDialog = new TimedGeneralStatusDialog();
                _timedGeneralStatusDialog.DataContext = vm;
                _timedGeneralStatusDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseTimedDialogGeneralStatus()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseTimedDialogGeneralStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseTimedDialogGeneralStatus()));
            }
        }

        /// <summary>
        /// Detaches and closes the timed status window, and clears the field in finally.
        /// </summary>
        private void UI_OnCloseTimedDialogGeneralStatus()
        {
            ErrorLogFile.LogRaw("ApplicationController.UI_OnCloseTimedDialogGeneralStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());


            if (_timedGeneralStatusDialog != null)
            {
                try
                {

                    _timedGeneralStatusDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _timedGeneralStatusDialog.Close();
                    _timedGeneralStatusDialog = null;
                }
            }
        }

        /// <summary>
        /// BeginInvoke queues the show and returns at once, so the thread that raises this message
        /// is not held by the modal dialog. The show and close requests are queued at the same
        /// priority, so the dispatcher runs them in the order they were sent.
        /// </summary>
        private void OnShowDialogCCStatus(CCStatusViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogCCStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.BeginInvoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogCCStatus(vm)));
            }
        }
        /// <summary>
        /// Binds the CCStatusViewModel and blocks in ShowDialog on the UI thread. A queued
        /// CLOSE_DIALOG_CC_STATUS runs within this dialog's message loop and ends the wait.
        /// </summary>
        private void UI_OnShowDialogCCStatus(CCStatusViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogCCStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_CCStatusDialog != null)
                {
                    _CCStatusDialog.Close();
                    _CCStatusDialog = null;
                }

                _CCStatusDialog = new CCStatusDialog();
                _CCStatusDialog.DataContext = vm;
                _CCStatusDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Queued with BeginInvoke, which lets the card-reading handler close this dialog without
        /// waiting for the UI thread.
        /// </summary>
        private void OnCloseDialogCCStatus()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogCCStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.BeginInvoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogCCStatus()));
            }
        }

        /// <summary>
        /// Logs on entry, then detaches and closes the CC status window if one is open. A close
        /// with no window open is harmless; the card insert, card removal and client-mode paths all
        /// send one.
        /// </summary>
        private void UI_OnCloseDialogCCStatus()
        {
            ErrorLogFile.LogRaw("ApplicationController.UI_OnCloseDialogCCStatus ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());


            if (_CCStatusDialog != null)
            {
                try
                {

                    _CCStatusDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _CCStatusDialog.Close();
                    _CCStatusDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the link-to-patient window with a view model the sender built.
        /// </summary>
        private void OnShowDialogLinkToPatient(LinkToPatientViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogLinkToPatient ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogLinkToPatient(vm)));
            }
        }
        /// <summary>
        /// Uses _linkToPatientDialog, which the results variant shares, so opening this closes a
        /// link dialog opened by either message.
        /// </summary>
        private void UI_OnShowDialogLinkToPatient(LinkToPatientViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogLinkToPatient ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_linkToPatientDialog != null)
                {
                    _linkToPatientDialog.Close();
                    _linkToPatientDialog = null;
                }

                _linkToPatientDialog = new LinkToPatientDialog();
                _linkToPatientDialog.DataContext = vm;
                _linkToPatientDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogLinkToPatient()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogLinkToPatient ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogLinkToPatient()));
            }
        }

        /// <summary>
        /// Closes whichever link window the shared field holds, including one opened by the results
        /// message.
        /// </summary>
        private void UI_OnCloseDialogLinkToPatient()
        {
            if (_linkToPatientDialog != null)
            {
                try
                {

                    _linkToPatientDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _linkToPatientDialog.Close();
                    _linkToPatientDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the results variant. Here the payload is a UserInputGroup, not a view model.
        /// </summary>
        private void OnShowDialogResultsLinkToPatient(UserInputGroup userInput)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogResultsLinkToPatient ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogResultsLinkToPatient(userInput)));
            }
        }
        /// <summary>
        /// Builds a LinkToPatientViewModel from the input group and shows it in the shared
        /// _linkToPatientDialog field. A link dialog opened by either message is closed first.
        /// </summary>
        private void UI_OnShowDialogResultsLinkToPatient(UserInputGroup userInput)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogResultsLinkToPatient ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_linkToPatientDialog != null)
                {
                    _linkToPatientDialog.Close();
                    _linkToPatientDialog = null;
                }

                LinkToPatientViewModel vm = new LinkToPatientViewModel(userInput);

                _linkToPatientDialog = new LinkToPatientDialog();
                _linkToPatientDialog.DataContext = vm;
                _linkToPatientDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogResultsLinkToPatient()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogResultsLinkToPatient ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogResultsLinkToPatient()));
            }
        }

        /// <summary>
        /// Behaves exactly like the plain link-to-patient close, because both work on the same
        /// field.
        /// </summary>
        private void UI_OnCloseDialogResultsLinkToPatient()
        {
            if (_linkToPatientDialog != null)
            {
                try
                {

                    _linkToPatientDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _linkToPatientDialog.Close();
                    _linkToPatientDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the text input window and waits for it to close.
        /// </summary>
        private void OnShowDialogTextInput(TextInputDialogVM vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogTextInput ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogTextInput(vm)));
            }
        }
        /// <summary>
        /// Binds the TextInputDialogVM sent with the message. Any text input window still open is
        /// closed first.
        /// </summary>
        private void UI_OnShowDialogTextInput(TextInputDialogVM vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogTextInput ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_textInputDialog != null)
                {
                    _textInputDialog.Close();
                    _textInputDialog = null;
                }

                _textInputDialog = new TextInputDialog();
                _textInputDialog.DataContext = vm;
                _textInputDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogTextInput()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogTextInput ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogTextInput()));
            }
        }

        /// <summary>
        /// Detaches the TextInputDialogVM, then closes the window and clears the field in finally.
        /// </summary>
        private void UI_OnCloseDialogTextInput()
        {
            if (_textInputDialog != null)
            {
                try
                {

                    _textInputDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _textInputDialog.Close();
                    _textInputDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the training save-as window, the training counterpart of the physical test
        /// save-as dialog, which uses its own field.
        /// </summary>
        private void OnShowDialogTrainingSaveAs(TrainingSaveAsViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogTrainingSaveAs ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogTrainingSaveAs(vm)));
            }
        }
        /// <summary>
        /// Binds the TrainingSaveAsViewModel instance and blocks until the window closes.
        /// </summary>
        private void UI_OnShowDialogTrainingSaveAs(TrainingSaveAsViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogTrainingSaveAs ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_trainingSaveAsDialog != null)
                {
                    _trainingSaveAsDialog.Close();
                    _trainingSaveAsDialog = null;
                }

                _trainingSaveAsDialog = new TrainingSaveAsDialog();
                _trainingSaveAsDialog.DataContext = vm;
                _trainingSaveAsDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogTrainingSaveAs()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogTrainingSaveAs ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogTrainingSaveAs()));
            }
        }

        /// <summary>
        /// Detaches and closes the training save-as window. A close with no window open does
        /// nothing.
        /// </summary>
        private void UI_OnCloseDialogTrainingSaveAs()
        {
            if (_trainingSaveAsDialog != null)
            {
                try
                {

                    _trainingSaveAsDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _trainingSaveAsDialog.Close();
                    _trainingSaveAsDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the PDF options window for tests.
        /// </summary>
        private void OnShowDialogTestPDFOptions(TestPDFOptionsViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogTestPDFOptions ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogTestPDFOptions(vm)));
            }
        }
        /// <summary>
        /// The TestPDFOptions window gets the sender's view model. Choices made in it stay on that
        /// instance after the window closes, because closing only clears the window's DataContext.
        /// </summary>
        private void UI_OnShowDialogTestPDFOptions(TestPDFOptionsViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogTestPDFOptions ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_testPdfOptionsDialog != null)
                {
                    _testPdfOptionsDialog.Close();
                    _testPdfOptionsDialog = null;
                }

                _testPdfOptionsDialog = new TestPDFOptions();
                _testPdfOptionsDialog.DataContext = vm;
                _testPdfOptionsDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogTestPDFOptions()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogTestPDFOptions ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogTestPDFOptions()));
            }
        }

        /// <summary>
        /// Detaches and closes the test PDF options window.
        /// </summary>
        private void UI_OnCloseDialogTestPDFOptions()
        {
            if (_testPdfOptionsDialog != null)
            {
                try
                {

                    _testPdfOptionsDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _testPdfOptionsDialog.Close();
                    _testPdfOptionsDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the PDF options window for training, which is held separately from the test
        /// PDF options window, so both can be open at once.
        /// </summary>
        private void OnShowDialogTrainingPDFOptions(TrainingPDFOptionsViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogTrainingPDFOptions ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogTrainingPDFOptions(vm)));
            }
        }
        /// <summary>
        /// Binds the TrainingPDFOptionsViewModel and blocks in ShowDialog until the window closes.
        /// </summary>
        private void UI_OnShowDialogTrainingPDFOptions(TrainingPDFOptionsViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogTrainingPDFOptions ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_trainingPdfOptionsDialog != null)
                {
                    _trainingPdfOptionsDialog.Close();
                    _trainingPdfOptionsDialog = null;
                }

                _trainingPdfOptionsDialog = new TrainingPDFOptions();
                _trainingPdfOptionsDialog.DataContext = vm;
                _trainingPdfOptionsDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogTrainingPDFOptions()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogTrainingPDFOptions ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogTrainingPDFOptions()));
            }
        }

        /// <summary>
        /// Detaches and closes the training PDF options window, and clears its field in finally.
        /// </summary>
        private void UI_OnCloseDialogTrainingPDFOptions()
        {
            if (_trainingPdfOptionsDialog != null)
            {
                try
                {

                    _trainingPdfOptionsDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _trainingPdfOptionsDialog.Close();
                    _trainingPdfOptionsDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the create-strength-exercise window and waits for it to close.
        /// </summary>
        private void OnShowDialogCreateStrengthExercise(CreateStrengthExerciseVM vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogCreateStrengthExercise ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogCreateStrengthExercise(vm)));
            }
        }
        /// <summary>
        /// Binds the CreateStrengthExerciseVM. Any window of this kind still open is closed first.
        /// </summary>
        private void UI_OnShowDialogCreateStrengthExercise(CreateStrengthExerciseVM vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogCreateStrengthExercise ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_createStrengthExerciseDialog != null)
                {
                    _createStrengthExerciseDialog.Close();
                    _createStrengthExerciseDialog = null;
                }

                _createStrengthExerciseDialog = new CreateStrengthExerciseDialog();
                _createStrengthExerciseDialog.DataContext = vm;
                _createStrengthExerciseDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogCreateStrengthExercise()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogCreateStrengthExercise ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogCreateStrengthExercise()));
            }
        }

        /// <summary>
        /// Detaches and closes the create-strength-exercise window.
        /// </summary>
        private void UI_OnCloseDialogCreateStrengthExercise()
        {
            if (_createStrengthExerciseDialog != null)
            {
                try
                {

                    _createStrengthExerciseDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _createStrengthExerciseDialog.Close();
                    _createStrengthExerciseDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the strength result edit window.
        /// </summary>
        private void OnShowDialogEditStrengthResult(EditStrengthResultViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogEditStrengthResult ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogEditStrengthResult(vm)));
            }
        }
        /// <summary>
        /// Binds the EditStrengthResultViewModel sent with the message and blocks until the window
        /// closes.
        /// </summary>
        private void UI_OnShowDialogEditStrengthResult(EditStrengthResultViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogEditStrengthResult ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_editStrengthResultDialog != null)
                {
                    _editStrengthResultDialog.Close();
                    _editStrengthResultDialog = null;
                }

                _editStrengthResultDialog = new EditStrengthResultDialog();
                _editStrengthResultDialog.DataContext = vm;
                _editStrengthResultDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogEditStrengthResult()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogEditStrengthResult ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogEditStrengthResult()));
            }
        }

        /// <summary>
        /// Detaches and closes the strength result edit window.
        /// </summary>
        private void UI_OnCloseDialogEditStrengthResult()
        {
            if (_editStrengthResultDialog != null)
            {
                try
                {

                    _editStrengthResultDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _editStrengthResultDialog.Close();
                    _editStrengthResultDialog = null;
                }
            }
        }


        /// <summary>
        /// Dispatches the manual result edit window, which is kept apart from the strength result
        /// editor.
        /// </summary>
        private void OnShowDialogEditManualResult(EditManualResultViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogEditManualResult ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogEditManualResult(vm)));
            }
        }
        /// <summary>
        /// Binds the EditManualResultViewModel and blocks in ShowDialog until the window closes.
        /// </summary>
        private void UI_OnShowDialogEditManualResult(EditManualResultViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogEditManualResult ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_editManualResultDialog != null)
                {
                    _editManualResultDialog.Close();
                    _editManualResultDialog = null;
                }

                _editManualResultDialog = new EditManualResultDialog();
                _editManualResultDialog.DataContext = vm;
                _editManualResultDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogEditManualResult()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogEditManualResult ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogEditManualResult()));
            }
        }

        /// <summary>
        /// Detaches and closes the manual result edit window.
        /// </summary>
        private void UI_OnCloseDialogEditManualResult()
        {
            if (_editManualResultDialog != null)
            {
                try
                {

                    _editManualResultDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _editManualResultDialog.Close();
                    _editManualResultDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the strength equipment protocol window.
        /// </summary>
        private void OnShowDialogProtStrengthEquip(ProtocolStrengthEquipVM vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogProtStrengthEquip ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogProtStrengthEquip(vm)));
            }
        }
        /// <summary>
        /// Binds the ProtocolStrengthEquipVM. Any strength equipment window still open is closed
        /// first.
        /// </summary>
        private void UI_OnShowDialogProtStrengthEquip(ProtocolStrengthEquipVM vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogProtStrengthEquip ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_protStrengthEquipDialog != null)
                {
                    _protStrengthEquipDialog.Close();
                    _protStrengthEquipDialog = null;
                }

                _protStrengthEquipDialog = new ProtocolStrengthEquipDialog();
                _protStrengthEquipDialog.DataContext = vm;
                _protStrengthEquipDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogProtStrengthEquip()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogProtStrengthEquip ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogProtStrengthEquip()));
            }
        }

        /// <summary>
        /// Detaches and closes the strength equipment protocol window.
        /// </summary>
        private void UI_OnCloseDialogProtStrengthEquip()
        {
            if (_protStrengthEquipDialog != null)
            {
                try
                {

                    _protStrengthEquipDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _protStrengthEquipDialog.Close();
                    _protStrengthEquipDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the cardio equipment protocol window, which is held apart from the strength
        /// one.
        /// </summary>
        private void OnShowDialogProtCardioEquip(ProtocolCardioEquipVM vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogProtCardioEquip ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogProtCardioEquip(vm)));
            }
        }
        /// <summary>
        /// Binds the ProtocolCardioEquipVM and blocks until the window closes.
        /// </summary>
        private void UI_OnShowDialogProtCardioEquip(ProtocolCardioEquipVM vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogProtCardioEquip ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_protCardioEquipDialog != null)
                {
                    _protCardioEquipDialog.Close();
                    _protCardioEquipDialog = null;
                }

                _protCardioEquipDialog = new ProtocolCardioEquipDialog();
                _protCardioEquipDialog.DataContext = vm;
                _protCardioEquipDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogProtCardioEquip()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogProtCardioEquip ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogProtCardioEquip()));
            }
        }

        /// <summary>
        /// Detaches and closes the cardio equipment protocol window.
        /// </summary>
        private void UI_OnCloseDialogProtCardioEquip()
        {
            if (_protCardioEquipDialog != null)
            {
                try
                {

                    _protCardioEquipDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _protCardioEquipDialog.Close();
                    _protCardioEquipDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the password change window and waits for it to close.
        /// </summary>
        private void OnShowDialogChangePwd(ChangePwdViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogChangePwd ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogChangePwd(vm)));
            }
        }
        /// <summary>
        /// Binds the ChangePwdViewModel sent with the message. Any password change window still
        /// open is closed first.
        /// </summary>
        private void UI_OnShowDialogChangePwd(ChangePwdViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogChangePwd ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_changePwdDialog != null)
                {
                    _changePwdDialog.Close();
                    _changePwdDialog = null;
                }

                _changePwdDialog = new ChangePwdDialog();
                _changePwdDialog.DataContext = vm;
                _changePwdDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogChangePwd()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogChangePwd ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogChangePwd()));
            }
        }

        /// <summary>
        /// Detaches the ChangePwdViewModel from the window, then closes the window and clears the
        /// field in finally.
        /// </summary>
        private void UI_OnCloseDialogChangePwd()
        {
            if (_changePwdDialog != null)
            {
                try
                {

                    _changePwdDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _changePwdDialog.Close();
                    _changePwdDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the password verification window. The calling thread is held until the window
        /// closes, so code after the request runs only once verification has ended.
        /// </summary>
        private void OnShowDialogVerifyPwd(VerifyPwdViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowDialogVerifyPwd ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowDialogVerifyPwd(vm)));
            }
        }
        /// <summary>
        /// Binds the VerifyPwdViewModel and blocks in ShowDialog.
        /// </summary>
        private void UI_OnShowDialogVerifyPwd(VerifyPwdViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowDialogVerifyPwd ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_verifyPwdDialog != null)
                {
                    _verifyPwdDialog.Close();
                    _verifyPwdDialog = null;
                }

                _verifyPwdDialog = new VerifyPwdDialog();
                _verifyPwdDialog.DataContext = vm;
                _verifyPwdDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseDialogVerifyPwd()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseDialogVerifyPwd ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseDialogVerifyPwd()));
            }
        }

        /// <summary>
        /// Detaches and closes the password verification window.
        /// </summary>
        private void UI_OnCloseDialogVerifyPwd()
        {
            if (_verifyPwdDialog != null)
            {
                try
                {

                    _verifyPwdDialog.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    _verifyPwdDialog.Close();
                    _verifyPwdDialog = null;
                }
            }
        }

        /// <summary>
        /// Dispatches the client-mode window; the calling thread is held until that window closes.
        /// </summary>
        private void OnShowWindowClientMode(WindowClientModeViewModel vm)
        {
            ErrorLogFile.LogRaw("ApplicationController.OnShowWindowClientMode ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnShowWindowClientMode(vm)));
            }
        }
        /// <summary>
        /// Shows the client-mode window modally. The cleanup call after ShowDialog runs whether the
        /// window was closed by the user or by CLOSE_WINDOW_CLIENT_MODE. In the second case the
        /// field is already null, so only the CC status close and the move to the home page run
        /// again.
        /// </summary>
        private void UI_OnShowWindowClientMode(WindowClientModeViewModel vm)
        {
            try
            {
                ErrorLogFile.LogRaw("ApplicationController.UI_OnShowWindowClientMode ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

                // Make sure any other dialogs are closed
                if (_windowClientMode != null)
                {
                    _windowClientMode.Close();
                    _windowClientMode = null;
                }

                _windowClientMode = new WindowClientMode();
                _windowClientMode.DataContext = vm;
                _windowClientMode.ShowDialog();

                //  Need to call because UI_  command is not overwritten
                UI_OnCloseWindowClientMode();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Routes the close to the UI thread with Invoke.
        /// </summary>
        private void OnCloseWindowClientMode()
        {
            ErrorLogFile.LogRaw("ApplicationController.OnCloseWindowClientMode ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, new System.Action(() => this.UI_OnCloseWindowClientMode()));
            }
        }

        /// <summary>
        /// Disposes the view model when it implements IDisposable, then detaches and closes the
        /// window. After that, even when no window was open, it closes the CC status dialog and
        /// returns to the home page, which disposes every other page in the stack.
        /// </summary>
        private void UI_OnCloseWindowClientMode()
        {
            if (_windowClientMode != null)
            {
                try
                {
                    //Dispose  ViewModel
                    if (_windowClientMode.DataContext is IDisposable)
                    {
                        (_windowClientMode.DataContext as IDisposable).Dispose();
                    }
                    _windowClientMode.DataContext = null;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                     //Close and dispose window
                    _windowClientMode.Close();
                    _windowClientMode = null;
                }
            }

            //  Close the CCStatusDialog
            Msg.Messenger.NotifyColleagues("CLOSE_DIALOG_CC_STATUS");

            // Go to home page
            Instance.GoToHomeViewModel();
        }

        #endregion

        #region Misc Functions

        /// <summary>
        /// Gets the user selected patient
        /// </summary>
        public int SelectedPatient
        {
            // Returns the id stored by SetSelectedPatient, or 0 if none has been set.
            get { return _selectedPatient; }
        }
        /// <summary>
        /// Overwrites the shared selected patient id; the id is not checked against the patient
        /// data.
        /// </summary>
        public void SetSelectedPatient(int patientId)
        {
            _selectedPatient = patientId;
        }

        /// <summary>
        /// Saves the unit of work and returns its error code. The affected record count is
        /// discarded and nothing is shown to the user.
        /// </summary>
        public ErrorCodeApp SaveUow(UnitOfWork uow)
        {
            int recordsAffected;
            return uow.SaveUow(out recordsAffected);
        }

        /// <summary>
        /// Returns true when the save reports UOW_NOERROR. Otherwise the error code is mapped to a
        /// message and shown in a modal status dialog through Invoke, so the caller is held until
        /// the user closes it, and false is returned. Without a stored dispatcher, false is
        /// returned and no dialog appears.
        /// </summary>
        public bool SaveUowAndInformUser(UnitOfWork uow)
        {
            int recordsAffected;
            ErrorCodeApp error = uow.SaveUow(out recordsAffected);
            if (error == ErrorCodeApp.NONE)
            {
                return true;
            }

            GeneralStatusViewModel vm = new GeneralStatusViewModel(Strings.TitleStatus_SaveToDB, StringLibrary.GetErrorCodeAppString(error));

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, showDialogDelegate, vm);
            }
            return false;
        }

        /// <summary>
        /// Same flow as SaveUowAndInformUser for the UnitOfWorkLocal type. Both report failures
        /// under the save-to-database title and return false after the dialog closes.
        /// </summary>
        public bool SaveLocalUowAndInformUser(UnitOfWorkLocal uow)
        {
            int recordsAffected;
            ErrorCodeApp error = uow.SaveUow(out recordsAffected);
            if (error == ErrorCodeApp.NONE)
            {
                return true;
            }

            GeneralStatusViewModel vm = new GeneralStatusViewModel(Strings.TitleStatus_SaveToDB, StringLibrary.GetErrorCodeAppString(error));

            if (Application.Current.Properties.Contains(AppProperty.UI_DISPATCHER))
            {
                Dispatcher dp = (Dispatcher)Application.Current.Properties[AppProperty.UI_DISPATCHER];
                dp.Invoke(DispatcherPriority.Normal, showDialogDelegate, vm);
            }
            return false;
        }

        #endregion
    }
}
