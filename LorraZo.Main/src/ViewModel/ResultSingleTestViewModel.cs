/*
 * Presents one stored test result of a patient. Header values come from the TestResult and
 * Indication records, and the per-exercise result items load from the shared unit of work the
 * first time ResultTestItems is read. RepeatTest rebuilds an ongoing test from the stored exercise
 * and extra-test IDs and writes it to the training card on a BackgroundWorker. WriteCC runs off
 * the UI thread and requests progress and status dialogs through Messenger messages, and the
 * completion handler reports the outcome. Editing rights come from the IContainerTestResult
 * parent, and disposing the view model disposes the loaded result items.
 */
using LorraZo.Common.HelperFunctions;
using LorraZo.Business;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ResultSingleTestViewModel : ViewModelBase
    {
        #region DataMembers
        /// <summary>
        /// Unit of work handed in by the creator and passed on to every result item; this class
        /// does not dispose it.
        /// </summary>
        private UnitOfWork _testResultsUoW;
        private TestResult _dbTestResult;
        private Indication _dbIndication;

        /// <summary>
        /// Filled once by InitialiseResultTestItems and empty until ResultTestItems is first read.
        /// </summary>
        private List<ResultTestItemViewModel> _resultTestItems;

        private bool _savePending;
        private bool _areResultTestItemsInitialised;
        private IContainerTestResult _parent;

        private RelayCommand _repeatTestCommand;
        /// <summary>
        /// Created fresh by InitBgWorker for each repeat and set back to null when that run
        /// completes.
        /// </summary>
        private BackgroundWorker bgWorker;
        #endregion

        public ResultSingleTestViewModel(IContainerTestResult parent, UnitOfWork testResultsUoW, TestResult testResult, Indication indication, int testNr)
            : base()
        {
            // Stores references only; no database query runs until ResultTestItems is read.
            _parent = parent;
            _testResultsUoW = testResultsUoW;
            _dbTestResult = testResult;
            _dbIndication = indication;

            TestNr = testNr;

            _resultTestItems = new List<ResultTestItemViewModel>();

            _savePending = false;
            _areResultTestItemsInitialised = false;
        }

        private void InitialiseResultTestItems()
        {
            // The flag makes the load run once, so repeated reads of the property do not add the
            // items again.
            if (_areResultTestItemsInitialised)
            {
                return;
            }

            // Without both records there is nothing to query: the flag stays false, the list stays
            // empty, and a later read tries again.
            if (_dbTestResult == null || _dbIndication == null)
            {
                return;
            }

            try
            {
                // All five result kinds are fetched for the same TestResultID before any item is
                // built. Items are then appended in a fixed order: strength, cardio, mill, motion,
                // then extra. A null list is skipped.
                List<StrengthtestResult> strengthResults = _testResultsUoW.TestResults.GetOrderedStrengthTestResults(_dbTestResult.TestResultID);
                List<CardiotestResult> cardioResults = _testResultsUoW.TestResults.GetOrderedCardioTestResults(_dbTestResult.TestResultID);
                List<MilltestResult> millResults = _testResultsUoW.TestResults.GetOrderedMillTestResults(_dbTestResult.TestResultID);
                List<MotiontestResult> motionResults = _testResultsUoW.TestResults.GetOrderedMotionTestResults(_dbTestResult.TestResultID);
                List<ExtratestResult> extraResults = _testResultsUoW.TestResults.GetOrderedExtraTestResults(_dbTestResult.TestResultID);

                ResultTestItemViewModel item;
                
                // Strength tests
                if (strengthResults != null)
                {
                    foreach (StrengthtestResult res in strengthResults)
                    {
                        item = new ResultTestItemViewModel(this, _testResultsUoW, res);

                        if (item != null)
                        {
                            _resultTestItems.Add(item);
                        }
                    }
                }

                // Cardio tests
                if (cardioResults != null)
                {
                    foreach (CardiotestResult res in cardioResults)
                    {
                        item = new ResultTestItemViewModel(this, _testResultsUoW, res);

                        if (item != null)
                        {
                            _resultTestItems.Add(item);
                        }
                    }
                }

                // Mill tests
                if (millResults != null)
                {
                    foreach (MilltestResult res in millResults)
                    {
                        item = new ResultTestItemViewModel(this, _testResultsUoW, res);

                        if (item != null)
                        {
                            _resultTestItems.Add(item);
                        }
                    }
                }

                // Motion tests
                if (motionResults != null)
                {
                    foreach (MotiontestResult res in motionResults)
                    {
                        item = new ResultTestItemViewModel(this, _testResultsUoW, res);

                        if (item != null)
                        {
                            _resultTestItems.Add(item);
                        }
                    }
                }

                // Extra tests
                if (extraResults != null)
                {
                    foreach (ExtratestResult res in extraResults)
                    {
                        item = new ResultTestItemViewModel(this, _testResultsUoW, res);

                        if (item != null)
                        {
                            _resultTestItems.Add(item);
                        }
                    }
                }

                // Set only after every list has been appended. On an exception the error is logged
                // and the flag stays false, so the next read of ResultTestItems calls this method
                // again.
                _areResultTestItemsInitialised = true;
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
            }
        }

        #region Properties
        public List<ResultTestItemViewModel> ResultTestItems
        {
            get
            {
                // Lazy load on first read: the first binding to this list triggers the database
                // queries.
                if (!_areResultTestItemsInitialised)
                {
                    InitialiseResultTestItems();
                }

                return _resultTestItems; 
            }
        }

        public int TestResultID
        {
            get { return _dbTestResult.TestResultID; }
        }
        
        public string Name
        {
            get { return _dbTestResult.Name; }
        }

        public int IndicationID
        {
            get { return _dbTestResult.IndicationID; }
        }

        public string Impairment
        {
            // Display text for the indication's InjuryID, looked up through GlobalData.
            get { return GlobalData.Injury(_dbIndication.InjuryID); }
        }

        public string CreationDate
        {
            // Shows the indication's creation date, not the date the test was done, formatted for
            // display.
            get { return ConvertToDisplay.GetDateFormattedString(_dbIndication.CreationDate); }
        }

        public DateTime TestDate
        {
            get { return _dbTestResult.DoneDate; }
        }

        public int TestNr { get; private set; }

        public bool CanEditResults
        {
            get
            {
                // Delegated to the container, so every result shown in it follows one edit
                // setting.
                return (_parent.IsResultsEditable);
            }
        }

        public bool SavePending
        {
            get { return _savePending; }
            // Notifies only on a real change.
            set { if (value != _savePending) { _savePending = value; OnPropertyChanged("SavePending"); } }
        }

        public override string DisplayName
        {
            get
            {
                return "NEVER USED (ResultSingleTestVM)";
            }
        }
        #endregion


        #region Commands

        public ICommand RepeatTestCommand
        {
            get
            {
                if (_repeatTestCommand == null)
                    _repeatTestCommand = new RelayCommand(param => this.RepeatTest());
                return _repeatTestCommand;
            }
        }
        #endregion


        #region CommandImplementation

        private void RepeatTest()
        {
            // Thread hash codes are logged here and in both worker handlers, so the log shows
            // which thread each step ran on.
            ErrorLogFile.LogRaw("RepeatTest ThreadID: " + Thread.CurrentThread.GetHashCode());

            List<int> strengthExIds = null;
            // Each ID list is read in its own short-lived UnitOfWork, disposed at the end of its
            // using block, rather than through the shared _testResultsUoW.
            using(UnitOfWork testResultsUoW = new UnitOfWork())
            {
                testResultsUoW.TestResults.GetExerciseIDList(_dbTestResult.TestResultID, out strengthExIds); 
            }

            List<int> extraTestIDs = null;
            using (UnitOfWork testResultsUoW = new UnitOfWork())
            {
                testResultsUoW.TestResults.GetExtraTestIDList(_dbTestResult.TestResultID, out extraTestIDs);
            }

            // Builds the card test for the original indication from both ID lists. When creation
            // returns null, no worker starts and nothing is shown.
            OngoingTest test = LorraZo.Main.ViewModelHelper.TestCreation.CreateOngoingTest(_dbTestResult.IndicationID, strengthExIds, extraTestIDs);
            if(test == null)
            {
                return;
            }

            // A write that is still running is not started a second time.
            if (bgWorker != null)
                return;
            // A new worker is created for every run, so its handlers belong to this run only.
            InitBgWorker();
            bgWorker.RunWorkerAsync(test);
        }
        #region Background worker create CC

        private void bwCreateCC_DoWork(object sender, DoWorkEventArgs e)
        {
            ErrorLogFile.LogRaw("bwCreateCC_DoWork ThreadID: " + Thread.CurrentThread.GetHashCode());
            UserResultStatus result = new UserResultStatus();

            OngoingTest test = (OngoingTest)e.Argument;
            // A null argument yields an ERROR status with the card-write message, which the
            // completion handler then shows as a status dialog.
            if (test == null)
            {
                ErrorLogFile.LogRaw("bwCreateCC_DoWork test == null.");
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = Strings.ErrApp_CardWritePT;
            }
            else
            {
                BackgroundWorker worker = (BackgroundWorker)sender;
                // The card write runs to completion before cancellation is checked. If
                // cancellation was requested, the write's result is dropped and the completion
                // handler only logs the cancellation.
                result = WriteCC(test);
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
            }

            e.Result = result;
        }

        /// <summary>
        /// Static, so it works only from the test passed in. It returns ERROR with an empty message
        /// when no dialog should follow, because the completion handler shows a status dialog only
        /// for a non-empty message.
        /// </summary>
        private static UserResultStatus WriteCC(OngoingTest test)
        {
            UserResultStatus result = new UserResultStatus();

            if (test == null)
            {
                result.StatusCode = LorraZo.Model.ResultStatusCode.ERROR;
                result.StatusMsg = Strings.ErrApp_CardWritePT;

                return result;
            }

            // If card is no longer inserted, return
            if (Application.Current.Properties.Contains(AppProperty.CARD_INSERTED)
                && (bool)Application.Current.Properties[AppProperty.CARD_INSERTED] == false)
            {
                // When CARD_INSERTED is present and false, no write happens and the empty message
                // means no status dialog appears.
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = "";

                return result;
            }

            try
            {
                // BUSY_CC_WRITE is set before the write and cleared in the finally block, so it is
                // reset on success, failure and exception alike; the progress dialog is closed
                // there too.
                Application.Current.Properties[AppProperty.BUSY_CC_WRITE] = true;

                ProgressBar progress = new ProgressBar(Strings.Label_LoadingCC, Strings.Label_Busy, 10);
                Messenger.NotifyColleagues("SHOW_DIALOG_PROGRESS", progress);

                PhysicalTestCreation ptCreate = new PhysicalTestCreation();


                // Write new test to CC
                bool isWriteError;
                // isWriteError reports a failed write separately from the returned status, which
                // carries the message shown to the user.
                result = ptCreate.CreatePhysicalTestCard(test, out isWriteError);

                // If write failed, but cc is now unlocked
                if (isWriteError)
                {
                    // On a write error the user first sees the failure message, then exactly one
                    // retry runs. If that retry also fails, the result becomes ERROR with an empty
                    // message, so no second dialog follows.
                    GeneralStatusViewModel status = new GeneralStatusViewModel(Strings.TitleStatus_CreateTestCard, result.StatusMsg);
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                    result = ptCreate.CreatePhysicalTestCard(test, out isWriteError);
                    
                    if (isWriteError)
                    { 
                        result.StatusCode = ResultStatusCode.ERROR;
                        result.StatusMsg = "";
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into an ERROR status with the card-write
                // message, so it never reaches the worker's Error property.
                ErrorLogFile.LogException(ex);
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = Strings.ErrApp_CardWritePT;

                return result;
            }
            finally
            {
                Application.Current.Properties[AppProperty.BUSY_CC_WRITE] = false;
                Messenger.NotifyColleagues("CLOSE_DIALOG_PROGRESS");
            }
        }

        private void InitBgWorker()
        {
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(bwCreateCC_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwCreateCC_RunWorkerCompleted);
            bgWorker.WorkerReportsProgress = false;
            // Cancellation is enabled so DoWork can honour a request; progress reporting is off,
            // since WriteCC shows its progress dialog through the messenger instead.
            bgWorker.WorkerSupportsCancellation = true;
        }

        private void bwCreateCC_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted ThreadID: " + Thread.CurrentThread.GetHashCode());
            try
            {
                // Checked in order: worker exception, cancellation, missing result, then the
                // returned status. Success shows the card status dialog telling the user to remove
                // the card; any other status shows a general status dialog only when its message
                // is not empty.
                if (e.Error != null)
                {
                    ErrorLogFile.LogException(e.Error);
                }
                else if (e.Cancelled)
                {
                    ErrorLogFile.LogRaw(StringLibrary.GetErrorCodeAppString(ErrorCodeApp.GEN_ERROR));
                }
                else if (e.Result == null)
                {
                    ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted: e.Result == null");
                }
                else
                {
                    UserResultStatus result = (UserResultStatus)e.Result;
                    if (result.StatusCode == ResultStatusCode.SUCCESS)
                    {
                        CCStatusViewModel ccStatus = new CCStatusViewModel(CCStatusEnum.SUCCESS, Strings.Info_RemoveCard);
                        Messenger.NotifyColleagues("SHOW_DIALOG_CC_STATUS", ccStatus);
                    }
                    else if (result.StatusMsg != string.Empty)
                    {
                        GeneralStatusViewModel status = new GeneralStatusViewModel(Strings.TitleStatus_CreateTestCard, result.StatusMsg);
                        Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", status);
                    }
                }

                // Dropping the worker and calling InvalidateRequerySuggested makes WPF re-query
                // the CanExecute state of commands after the run.
                bgWorker = null;
                CommandManager.InvalidateRequerySuggested();
            }
            catch(Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }
        #endregion
        #endregion
        #region IDisposable

        private bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeat calls do nothing. Child items are disposed only when disposing
            // is true. base.Dispose runs in finally even if a child throws, though in that case
            // the flag stays false.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        if (_resultTestItems != null)
                        {
                            foreach (ResultTestItemViewModel test in _resultTestItems)
                            {
                                if (test != null)
                                {
                                    test.Dispose();
                                }
                            }
                        }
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
