/*
 * Loads the training sessions of one indication and shows them through a shared collection view
 * sorted by SeqNr. It keeps the view's current item on the lowest-numbered session still in the
 * Initial state. Showing, deleting, discarding, adding and copying sessions go to the database
 * through a UnitOfWork or DB_Training, update the local list where needed, and then tell the
 * parent creation view model. Writing a training card runs on a BackgroundWorker: DoWork calls
 * WriteCC, which checks the card-busy flag, writes the card with one retry and marks the session
 * Written. The completion handler then shows the outcome and moves to the next Initial session.
 * Most handlers log exceptions, show a generic error dialog through the Messenger and call the
 * parent's OnUnexpectedException.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using ActivityState = LorraZo.Model.Enums.ActivityState;
using LorraZo.StringResource;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class TrainingProgramViewModel : ViewModelBase
    {
        /// <summary>
        /// Used only to fill CCDataInfo when a training card is written.
        /// </summary>
        private int _patientID;
        /// <summary>
        /// Selects which sessions are loaded, is stamped onto trainings created by AddNewTraining,
        /// and names the indication passed to ResetSeqNrForIndication after a delete.
        /// </summary>
        private int _indicationID;
        private string _listName;

        /// <summary>
        /// Holds sessions in insertion order; only the view sorts them, so CopyLastTraining and
        /// GetNextSessionForCC sort by SeqNr themselves instead of relying on list position.
        /// </summary>
        private ObservableCollection<SessionVM> _sessions;
        /// <summary>
        /// Stays null when the constructor gets an indicationID &lt;= 0; SetCurrentProgramItem and
        /// CancelCurrentItem then do nothing.
        /// </summary>
        private ICollectionView _collectionView = null;
        private TrainingProgramCreationViewModel _parent;
        private RelayCommand _copyLastTrainingCommand;
        private RelayCommand _addNewTrainingCommand;
        private RelayCommand _createTrainingCardCommand;
        /// <summary>
        /// A new worker is built for every card write, and the completion handler sets this back to
        /// null.
        /// </summary>
        private BackgroundWorker bgWorker;
        /// <summary>
        /// Makes Dispose run its body only once.
        /// </summary>
        private bool disposed;


        /// <summary>
        /// Loads the sessions from the database straight away, so building this object already
        /// needs a working connection.
        /// </summary>
        public TrainingProgramViewModel(TrainingProgramCreationViewModel parent, int patientID, int indicationID)
        {
            _patientID = patientID;
            _indicationID = indicationID;
            _listName = Strings.Label_TrainingSessions;
            _parent = parent;
            _sessions = new ObservableCollection<SessionVM>();

            InitialiseTrainingProgram(indicationID);
            RegisterForMessages();
        }


        private void InitialiseTrainingProgram(int indicationID)
        {
            // With a non-positive id nothing is loaded, no view is created and CurrentChanged is
            // never hooked.
            if (indicationID <= 0) return;
            try
            {
                List<Session> sessions;
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    // The unit of work is disposed before the SessionVMs are built; only the
                    // returned list is used afterwards.
                    sessions = unitOfWork.Trainings.GetOrderedSessionsByIndicationID(indicationID);
                }
                // Clearing instead of replacing keeps the same collection instance that Trainings
                // hands to bindings.
                _sessions.Clear();
                if (sessions != null)
                {
                    foreach (Session session in sessions)
                    {
                        SessionVM trainingSession = new SessionVM(this, session);
                        if (trainingSession != null) _sessions.Add(trainingSession);
                    }
                }
                // GetDefaultView returns one shared view per collection, so the sort and current
                // item set here apply to every binding of Trainings.
                _collectionView = CollectionViewSource.GetDefaultView(_sessions);
                if (_collectionView == null) throw new NullReferenceException("collectionView"); 

                // The sort uses the property name as a string, so a rename of SessionVM.SeqNr
                // would leave the view unsorted without a compile error.
                _collectionView.SortDescriptions.Add(new SortDescription("SeqNr", ListSortDirection.Ascending));

                // Example: SeqNrs 1, 2, 3 with 1 Written and 2 and 3 Initial make session 2
                // current. If all three are executed, position Count-1 = 2 is used, which in the
                // sorted view is SeqNr 3. An empty list gives position -1, meaning no current
                // item.
                SessionVM trainingNextForCC = GetNextSessionForCC();
                if (trainingNextForCC == null)
                {
                    _collectionView.MoveCurrentToPosition(_sessions.Count - 1);
                }
                else
                {
                    _collectionView.MoveCurrentTo(trainingNextForCC);
                }

                // The handler is attached only after the initial positioning, so that first move
                // does not reach the parent.
                _collectionView.CurrentChanged += new EventHandler(OnCollectionViewCurrentChanged);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : InitialiseTrainingProgram()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel statusVM = new GeneralStatusViewModel("ERROR ....",
                                                                            "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
            }
        }


        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Removes every Messenger registration of this instance; Dispose calls it.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }


        //Public Properties
        public ObservableCollection<SessionVM> Trainings
        {
            get { return _sessions; }
        }
        public override string DisplayName
        {
            get { return _listName; }
        }
        public string IndicationName 
        {
            get 
            { 
                // Example: when the program isn't active, the parent's name is followed by three
                // spaces and the Label_Closed text in parentheses. Without a parent the result is
                // empty.
                if (_parent != null)
                    return (_parent.IndicationName + (IsThisActiveTrainingProgram ? "" : "   (" + Strings.Label_Closed +")"));
                else
                    return "";
            }
        }
        public bool IsThisActiveTrainingProgram
        {
            get { return (_parent != null && _parent.IsThisActiveTrainingProgram); }
        }


        //Public methods
        public void OnSessionShowRequest(SessionVM session)
        {
            // Sessions that were never saved (SessionID <= 0) cannot be shown.
            if (session == null || session.SessionID <= 0) return;
            try
            {
                DisplaySessionDetail(session);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : OnSessionShowRequest()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel statusVM = new GeneralStatusViewModel("ERROR ....",
                                                                            "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                _parent.OnUnexpectedException();
            }
        }

        public void OnSessionDeleteRequest(int sessionID)
        {
            if (sessionID <= 0) return;
            try
            {
                DialogQuestion userQuestion = new DialogQuestion(DialogEnums.DialogQuestionType.DELETE_PERMANENTLY, Strings.Misc_Yes, Strings.Misc_No);
                // Result is read directly after NotifyColleagues, so whatever shows the question
                // must fill it in before that call returns.
                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", userQuestion);
                if (userQuestion.Result == DialogQuestionResult.BUTTON1)
                {
                    // The parent is told only when both the delete and the SeqNr reset were saved;
                    // _sessions itself is left unchanged here.
                    if (DB_DeleteSession(sessionID))
                    {
                        if (_parent != null) _parent.OnTrainingDeleteRequest();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : OnSessionDeleteRequest()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel statusVM = new GeneralStatusViewModel("ERROR ....",
                                                                            "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                _parent.OnUnexpectedException();
            }
        }

        //The current session "row" has changed - let the parent know.
        private void OnCollectionViewCurrentChanged(object sender, EventArgs e)
        {
            try
            {
                if (_collectionView == null) return;
                if (_collectionView.CurrentItem == null) return;
                SessionVM session = _collectionView.CurrentItem as SessionVM;
                if (session == null) return;

                // The parent hears about the change only when the new current session reports
                // IsSessionSelected.
                if (_parent != null && session.IsSessionSelected) _parent.OnSessionSelectionChanged(session);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : OnCollectionViewCurrentChanged()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel statusVM = new GeneralStatusViewModel("ERROR ....",
                                                                            "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                _parent.OnUnexpectedException();
            }
        }

        /// <summary>
        /// Unlike OnSessionDeleteRequest, this skips the confirmation question and does not catch
        /// exceptions, so they reach the caller.
        /// </summary>
        public void OnSessionDiscardRequest(int sessionID)
        {
            if (DB_DeleteSession(sessionID))
            {
                if (_parent != null)
                    _parent.OnTrainingDeleteRequest();
            }
        }

        public void CancelCurrentItem()
        {
            try
            {
                // Position -1 clears the current item; CurrentChanged still fires, but the handler
                // returns on the null CurrentItem, so the parent is not notified.
                if (_collectionView != null) _collectionView.MoveCurrentToPosition(-1);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : CancelCurrentItem()");
                ErrorLogFile.LogException(ex);
                _parent.OnUnexpectedException();
            }
        }

        public void SetCurrentProgramItem(int sessionID) 
        {
            if (_collectionView == null) return;
            if (_sessions == null) return;
            try
            {
                // Linear search by id; if nothing matches, the current item stays as it was.
                // MoveCurrentTo raises CurrentChanged, which may in turn call the parent.
                foreach (SessionVM session in _sessions)
                {
                    if (session.SessionID == sessionID)
                    {
                        _collectionView.MoveCurrentTo(session);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : SetCurrentProgramItem()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel statusVM = new GeneralStatusViewModel("ERROR ....",
                                                                            "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                _parent.OnUnexpectedException();
            }
        }

        public void UpdateTrainingSession(int sessionID) 
        {
            // Only the first session with this id is updated; an unknown id does nothing.
            var session = (from t in _sessions where t.SessionID == sessionID select t).FirstOrDefault();
            if (session != null)
            {
                session.UpdateActiveTraining(sessionID);
            }
        }


        //Implementation of methods
        private bool DB_DeleteSession(int sessionID)
        {
            using (var unitOfWork = new UnitOfWork())
            {
                // The delete is saved on its own first. If that save fails, the SeqNr reset is
                // skipped. If the second save fails, the delete is already stored but false is
                // still returned, so callers skip the parent notification.
                unitOfWork.Trainings.DeleteTraining(sessionID);
                if (!ApplicationController.Instance.SaveUowAndInformUser(unitOfWork))
                {
                    return false;
                }
                unitOfWork.Trainings.ResetSeqNrForIndication(_indicationID);
                if (!ApplicationController.Instance.SaveUowAndInformUser(unitOfWork))
                {
                    return false;
                }
            }
            return true;
        }

        private SessionVM GetNextSessionForCC()
        {
            if (_sessions == null) return null;
            // Returns the Initial session with the lowest SeqNr, or null when there is none. The
            // initial selection, both card-command methods and the completion handler all rely on
            // this one rule.
            var session = (from t in _sessions where t.TrainingStateEnum == ActivityState.Initial orderby t.SeqNr ascending select t).FirstOrDefault();
            return session;
        }

        private int GetMaxSeqNr(ObservableCollection<SessionVM> sessions)
        {
            // Example: SeqNrs 1, 4, 2 give 4. A null or empty list gives 0, so the first new
            // training gets SeqNr 1.
            if (sessions!=null && sessions.Count>0)
            {
                List<int> al = (from t in sessions select t.SeqNr).ToList();
                if (al != null && (al.Any<int>()))
                {
                    return al.Max<int>();
                }
            }
            return 0;
        }

        private void DisplaySessionDetail(SessionVM session)
        {
            // Making it current first may already call the parent's OnSessionSelectionChanged
            // through CurrentChanged, before OnSessionShowDetail runs.
            SetCurrentProgramItem(session.SessionID);
            if (_parent != null) _parent.OnSessionShowDetail(session);
        }

        public ICommand CopyLastTrainingCommand
        {
            get
            {
                // Each command is created once and cached, so bindings always see the same
                // instance.
                return _copyLastTrainingCommand ?? (_copyLastTrainingCommand = new RelayCommand(param => this.CopyLastTraining(), param => this.CanCopyLastTraining));
            }
        }
        public ICommand AddNewTrainingCommand
        {
            get
            {
                return _addNewTrainingCommand ?? (_addNewTrainingCommand = new RelayCommand(param => this.AddNewTraining(), param => this.CanAddNewTraining));
            }
        }
        public ICommand CreateTrainingCardCommand 
        {
            get
            {
                return _createTrainingCardCommand ?? (_createTrainingCardCommand = new RelayCommand(param => this.CreateTrainingCard(), param => this.CanCreateTrainingCard));
            }
        }

        private bool CanCopyLastTraining
        {
            // Copying needs at least one session to copy from.
            get { return (_sessions != null && _sessions.Count > 0); }
        }
        private void CopyLastTraining()
        {
            if (_sessions == null) return;
            try
            {
                if (_sessions == null || _sessions.Count <= 0) return;
                // Takes the id of the session with the highest SeqNr; LastOrDefault cannot return
                // null here because the list was checked to be non-empty.
                int lastSessionID = (from t in _sessions orderby t.SeqNr select t).LastOrDefault().SessionID;

                Training newTraining;
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    newTraining = unitOfWork.Trainings.CopyTrainingTargetsInGym(lastSessionID);
                }
                if (newTraining == null) return;
                // The new SeqNr comes from the copied training's own SeqNr plus one, not from
                // GetMaxSeqNr as in AddNewTraining.
                newTraining.SeqNr = newTraining.SeqNr + 1;
                newTraining.CreationDate = DateTime.Now;
                // The copy and all its items go back to Initial with TestDone cleared, so the copy
                // becomes a candidate for GetNextSessionForCC.
                newTraining.ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Initial);
                newTraining.TestDone = 0;

                if (newTraining.training_items != null)
                {
                    foreach (TrainingItem titem in newTraining.training_items)
                    {
                        titem.ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Initial);
                    }
                }
                if (newTraining.motiontraining_items!=null)
                {
                    foreach (MotionTrainingItem mitem in newTraining.motiontraining_items)
                    {
                        mitem.ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Initial);
                    }
                }

                ErrorCodeApp errorCode = ErrorCodeApp.NONE;
                // An id of 0 means the save failed, and errorCode then picks the message shown to
                // the user.
                int newID = LorraZo.Business.DataPersistServices.DB_Training.DB_SaveNewTraining(newTraining, out errorCode);
                if (newID == 0)
                {
                    GeneralStatusViewModel statusVM = new GeneralStatusViewModel(Strings.TitleStatus_AddTraining, StringLibrary.GetErrorCodeAppString(errorCode));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                    return;
                }
                // The list entry is built from the values just saved instead of being reloaded
                // from the database.
                Session session = new Session() { SessionID = newID, SeqNr = newTraining.SeqNr, ActivityStateID = newTraining.ActivityStateID, CreationDate = newTraining.CreationDate };
                SessionVM trainingSession = new SessionVM(this, session);
                if (trainingSession != null)
                {
                    _sessions.Add(trainingSession);
                    // Unlike AddNewTraining, the copy is selected and shown but the parent is not
                    // asked to open it for editing.
                    DisplaySessionDetail(trainingSession);
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : CopyLastTraining()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel statusVM = new GeneralStatusViewModel("ERROR ....",
                                                                            "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                _parent.OnUnexpectedException();
            }
        }
        private bool CanAddNewTraining
        {
            // Adding is always allowed, even when the list is empty.
            get { return true; }
        }
        private void AddNewTraining()
        {
            if (_sessions == null) return;
            try
            {
                // Example: existing SeqNrs 1 to 3 give the new training SeqNr 4.
                int maxSeqNr = GetMaxSeqNr(_sessions);
                Training newTraining = new Training()
                {
                    IndicationID = _indicationID,
                    SeqNr = maxSeqNr + 1,
                    CreationDate = DateTime.Now,
                    FixedOrder = 0,
                    ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Initial),
                    Name = "",
                    Remarks = "",
                    TestDone = 0
                };

                ErrorCodeApp errorCode = ErrorCodeApp.NONE;
                int newID = LorraZo.Business.DataPersistServices.DB_Training.DB_SaveNewTraining(newTraining, out errorCode);
                if (newID == 0)
                {
                    GeneralStatusViewModel statusVM = new GeneralStatusViewModel(Strings.TitleStatus_AddTraining, StringLibrary.GetErrorCodeAppString(errorCode));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                    return;
                }
                Session session = new Session() { SessionID = newID, SeqNr = newTraining.SeqNr, ActivityStateID = newTraining.ActivityStateID, CreationDate = newTraining.CreationDate };
                SessionVM trainingSession = new SessionVM(this, session);
                if (trainingSession != null)
                {
                    _sessions.Add(trainingSession);
                    DisplaySessionDetail(trainingSession);
                    // The editor request comes only after the new session has been added, made
                    // current and shown.
                    if (_parent != null) _parent.OnEditNewTrainingRequest(newID);
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogRaw("*** Exception occurred in : " + this + " : AddNewTraining()");
                ErrorLogFile.LogException(ex);
                GeneralStatusViewModel statusVM = new GeneralStatusViewModel("ERROR ....",
                                                                            "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                _parent.OnUnexpectedException();
            }
        }

        private bool CanCreateTrainingCard
        {
            get
            {
                // Re-evaluated whenever WPF requeries commands; the completion handler forces that
                // requery once a write ends.
                SessionVM 	 session = GetNextSessionForCC();
                return (session != null && session.IsSessionSelected);
            }
        }
        private void CreateTrainingCard()
        {
            // The thread hash codes logged here and in the worker handlers show which thread each
            // step ran on.
            ErrorLogFile.LogRaw("CreateTrainingCard ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            SessionVM session = GetNextSessionForCC();
            if (session == null) return;

            // A write that is still running is not started a second time.
            if (bgWorker != null)
                return;
            // A fresh worker with its handlers is built for every run and replaces any earlier
            // reference.
            InitBgWorker();
            // The worker receives its ids through this object instead of reading fields of the
            // view model.
            CCDataInfo info = new CCDataInfo() { PatientID = _patientID, NewDataID = session.SessionID };
            bgWorker.RunWorkerAsync(info);
        }
        private void bwCreateCC_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            ErrorLogFile.LogRaw("bwCreateCC_DoWork ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());

            UserResultStatus resultValue = new UserResultStatus();
            CCDataInfo info = (CCDataInfo)e.Argument;
            // A missing argument or an id of 0 yields a failure with the generic card-write
            // message, and no card access is attempted.
            if (info==null || info.NewDataID ==0) 
            {
                ErrorLogFile.LogRaw("bwCreateCC_DoWork info == null.");
                resultValue.StatusCode = ResultStatusCode.ERROR;
                resultValue.StatusMsg = Strings.ErrApp_CardWriteTraining;
            }
            else
            {
                BackgroundWorker worker = (BackgroundWorker)sender;
                resultValue = WriteCC(info.NewDataID, info.PatientID);
                // Cancellation is checked only after WriteCC has returned, so the card may already
                // be written by then; nothing in this class calls CancelAsync.
                if (worker.CancellationPending == true)
                {
                    e.Cancel = true;
                    return;
                }
            }
            // After a cancel, Result is never set; the completion handler checks Cancelled before
            // it reads Result.
            e.Result = resultValue;
        }
        /// <summary>
        /// Static and driven only by its parameters; when started from DoWork it runs on the worker
        /// thread.
        /// </summary>
        private static UserResultStatus WriteCC(int nextSessionID, int patientID)
        {
            UserResultStatus resultValue = new UserResultStatus();
            if (nextSessionID == 0)
            {
                ErrorLogFile.LogRaw("No trainings available to be written to CC for patient with ID: " + patientID);
                resultValue.StatusCode = ResultStatusCode.ERROR;
                resultValue.StatusMsg = Strings.ErrApp_CardWriteTraining;
                return resultValue;
            }

            // A busy card gives a failure with an empty message, and the completion handler shows
            // no dialog for an empty message.
            if (System.Windows.Application.Current.Properties.Contains(AppProperty.BUSY_CC_WRITE) && (bool)System.Windows.Application.Current.Properties[AppProperty.BUSY_CC_WRITE])
            {
                resultValue.StatusCode = ResultStatusCode.ERROR;
                resultValue.StatusMsg = "";
                return resultValue;
            }

            try
            {
                // The read/write flag stays true for the whole attempt; the finally block clears
                // it and closes the progress dialog on every exit, including early returns and
                // exceptions.
                System.Windows.Application.Current.Properties[AppProperty.BUSY_CC_WRITE] = true;
                ProgressBar progressBar = new ProgressBar(Strings.Label_LoadingCC, Strings.Label_Busy, 10);
                Messenger.NotifyColleagues("SHOW_DIALOG_PROGRESS", progressBar);

                LorraZo.Business.TrainingCreation trainingCreation = new LorraZo.Business.TrainingCreation();
                bool couldCardBeRemoved;
                // When couldCardBeRemoved comes back true, the first attempt's message is shown
                // and the write is tried exactly once more. If the retry reports the same, the
                // result is a failure with an empty message, so nothing more is shown.
                resultValue = trainingCreation.CreateTrainingCard(nextSessionID, "", patientID, out couldCardBeRemoved);
                if (couldCardBeRemoved)
                {
                    GeneralStatusViewModel statusVM = new GeneralStatusViewModel(Strings.TitleStatus_CreateTrainingCard, resultValue.StatusMsg);
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                    resultValue = trainingCreation.CreateTrainingCard(nextSessionID, "", patientID, out couldCardBeRemoved);
                    if (couldCardBeRemoved)
                    {
                        resultValue.StatusCode = ResultStatusCode.ERROR;
                        resultValue.StatusMsg = "";
                        return resultValue;
                    }
                }

                // The session is marked Written only after a successful write, and the unit of
                // work is saved only if SetActivityState returned PROCESS_OK. On failure the card
                // is already written, and the message joins the DB_SAVE_STATUS text and the
                // specific error with a line break.
                if (resultValue.StatusCode == ResultStatusCode.SUCCESS)
                {
                    //We just created a new training card. We need to make sure this session has its activitystateID set to executed.  
                    ErrorCodeApp errorCode = ErrorCodeApp.NONE;
                    using (UnitOfWork unitOfWork = new UnitOfWork())
                    {
                        errorCode = unitOfWork.Trainings.SetActivityState(nextSessionID, ActivityState.Written);
                        if (errorCode == ErrorCodeApp.NONE)
                            errorCode = ApplicationController.Instance.SaveUow(unitOfWork);
                    }
                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        resultValue.StatusCode = ResultStatusCode.ERROR;
                        resultValue.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.DB_SAVE_ENTITY_INVALID) + "\r\n" + StringLibrary.GetErrorCodeAppString(errorCode);
                        return resultValue;
                    }
                }
                return resultValue;
            }
            catch (Exception ex)
            {
                // Any exception is logged and turned into a failure with the generic card-write
                // message instead of reaching the worker.
                ErrorLogFile.LogException(ex);
                resultValue.StatusCode = ResultStatusCode.ERROR;
                resultValue.StatusMsg = Strings.ErrApp_CardWriteTraining;
                return resultValue;
            }
            finally
            {
                System.Windows.Application.Current.Properties[AppProperty.BUSY_CC_WRITE] = false;
                Messenger.NotifyColleagues("CLOSE_DIALOG_PROGRESS");
            }
         
        }
        private void InitBgWorker()
        {
            // Progress reports are off; cancellation is enabled, but only the check in DoWork uses
            // it.
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(bwCreateCC_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwCreateCC_RunWorkerCompleted);
            bgWorker.WorkerReportsProgress = false;
            bgWorker.WorkerSupportsCancellation = true;
        }
        /// <summary>
        /// BackgroundWorker raises this on the context that called RunWorkerAsync, which is the UI
        /// thread when the command starts it.
        /// </summary>
        private void bwCreateCC_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted ThreadID: " + System.Threading.Thread.CurrentThread.GetHashCode());
            try
            {
                // Error and Cancelled are checked before Result is touched, because reading Result
                // throws when either of them is set.
                if (e.Error != null)
                {
                    //An exception occurred during the operation.
                    ErrorLogFile.LogException(e.Error);
                }
                else if (e.Cancelled)
                {
                    //The operation was cancelled
                    ErrorLogFile.LogRaw(StringLibrary.GetErrorCodeAppString(ErrorCodeApp.ACTION_CANCEL));
                }
                else if (e.Result == null)
                {
                    ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted: e.Result == null");
                }
                else
                {
                    UserResultStatus resultValue = (UserResultStatus)e.Result;
                    if (resultValue.StatusCode == ResultStatusCode.SUCCESS)
                    {
                        //Display success message
                        CCStatusViewModel statusVM = new CCStatusViewModel(CCStatusEnum.SUCCESS, Strings.Info_RemoveCard);
                        Messenger.NotifyColleagues("SHOW_DIALOG_CC_STATUS", statusVM);

                        // After a successful write, the written session (still the first Initial
                        // one in memory) is refreshed through UpdateActiveTraining, so the next
                        // Initial session is made current and shown.
                        SessionVM writtenSession = GetNextSessionForCC();
                        if (writtenSession != null)
                            writtenSession.UpdateActiveTraining(writtenSession.SessionID);
                        SessionVM nextSession = GetNextSessionForCC();
                        if (nextSession != null)
                        {
                            DisplaySessionDetail(nextSession);
                        }
                    }
                    else if (resultValue.StatusMsg != String.Empty)
                    {
                        GeneralStatusViewModel statusVM = new GeneralStatusViewModel(Strings.TitleStatus_CreateTrainingCard, resultValue.StatusMsg);
                        Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                    }
                }
                // Clearing the worker and forcing a requery lets CanCreateTrainingCard be
                // evaluated again for the new state.
                bgWorker = null;
                CommandManager.InvalidateRequerySuggested();    //Force CommandManager to raise the RequerySuggested event
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }


        /// <summary>
        /// Runs its body once: it unregisters from the Messenger and disposes every SessionVM in
        /// the list. The disposed flag is set before the base call, exceptions are only logged, and
        /// base.Dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();

                        if (_sessions!=null)
                        {
                            foreach (SessionVM session in _sessions)
                            {
                                if (session!=null) session.Dispose();
                            }
                        }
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

    }
}
