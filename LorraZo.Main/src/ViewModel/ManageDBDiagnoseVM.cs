/*
 * Runs a three-step database check on a BackgroundWorker and mirrors its progress into bindable
 * properties for a settings sheet. StartDiagnosis resets the three step rows built in the
 * constructor and starts the worker with the step count. DoWork reads the database settings from
 * the config file, tests a server connection built from them, then tests the data-layer
 * connection, checking for cancellation between steps. Each passed step is reported to
 * ProgressChanged, which marks the matching row and updates percent and status. RunWorkerCompleted
 * records the final result or failure and releases the busy flag; both handlers run on the UI
 * thread that started the worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Timers;
using System.ComponentModel;
using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;
using LorraZo.DataAccess.Repositories;
using LorraZo.Business;
using LorraZo.DBHelper;
using LorraZo.Controller.AppConfiguration;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageDBDiagnoseVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region Fields

        /// <summary>
        /// Parent settings view model; saving or cancelling closes this sheet through its
        /// OnLevel3SheetCancelled.
        /// </summary>
        SettingsViewModel _parent;

        /// <summary>
        /// Unit of work owned by this sheet; SaveDBDiagnose commits it and Dispose releases it.
        /// </summary>
        protected UnitOfWork _UoW;
        /// <summary>
        /// Enables the save command while true; it is cleared after a successful save.
        /// </summary>
        private bool _savePending;

        private bool disposed = false;

        BackgroundWorker bgWorker;
        /// <summary>
        /// True from StartDiagnosis until RunWorkerCompleted; it stops the worker from being
        /// started twice and drives whether the start and cancel commands are enabled.
        /// </summary>
        bool _bgWorkerInProgress;
        int _progressPercent;
        string _statusBar;
        string _errorMessage;
        /// <summary>
        /// One row per diagnosis step, keyed by Step; NumSteps is its count and is the total that
        /// progress is computed against.
        /// </summary>
        List<TaskViewModel> _taskList;

        #endregion // Fields

        #region Constructor

        public ManageDBDiagnoseVM(SettingsViewModel parent)
        {
            // Logs the hash code of the current thread, as the worker handlers do, so the log
            // shows which thread each one ran on.
            Logger.ErrorLogFile.LogRaw("ManageDBDiagnoseVM Constructor GetHashCode(): " + System.Threading.Thread.CurrentThread.GetHashCode().ToString());

            _parent = parent;

            _UoW = new UnitOfWork();
            _savePending = false;

            _bgWorkerInProgress = false;
            _progressPercent = 0;
            _statusBar = "";
            _errorMessage = "";

            // Three rows, steps 1 to 3, each starting not done and unsuccessful; StartDiagnosis
            // resets them before every run.
            _taskList = new List<TaskViewModel> ();
            TaskViewModel item = new TaskViewModel()
            {
                Step = 1,
                Desc = StringLibrary.GetDBDiagnoseTaskDescription(1),
                Done = false,
                Success = YesNoMaybe.NO
            };
            _taskList.Add(item);

            item = new TaskViewModel()
            {
                Step = 2,
                Desc = StringLibrary.GetDBDiagnoseTaskDescription(2),
                Done = false,
                Success = YesNoMaybe.NO
            };
            _taskList.Add(item);

            item = new TaskViewModel()
            {
                Step = 3,
                Desc = StringLibrary.GetDBDiagnoseTaskDescription(3),
                Done = false,
                Success = YesNoMaybe.NO
            };
            _taskList.Add(item);

            // Handlers are wired once here; progress reporting must be enabled or ReportProgress
            // throws, and cancellation support must be on or CancelAsync throws.
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork +=new DoWorkEventHandler(bgWorker_DoWork);
            bgWorker.ProgressChanged += new ProgressChangedEventHandler(bgWorker_ProgressChanged);
            bgWorker.RunWorkerCompleted +=new RunWorkerCompletedEventHandler(bgWorker_RunWorkerCompleted);
            bgWorker.WorkerReportsProgress = true;
            bgWorker.WorkerSupportsCancellation = true;

            // We achieved to initialise everything satisfactorily.
            IsVMOk = true;
        }  
              
        #endregion

        #region Register for messaging
        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Called from Dispose before the unit of work is released.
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

        #region Property
        
        public bool BgWorkerInProgress
        {
            get { return _bgWorkerInProgress; }
            set
            {
                if (value == _bgWorkerInProgress)
                    return;
                _bgWorkerInProgress = value;
                OnPropertyChanged("BgWorkerInProgress");
            }
        }

        public int ProgressPercent
        {
            get { return _progressPercent; }
            set
            {
                if (value == _progressPercent)
                    return;
                _progressPercent = value;
                OnPropertyChanged("ProgressPercent");
            }
        }

        public string StatusBar
        {
            get { return _statusBar; }
            set
            {
                if (value == _statusBar)
                    return;
                _statusBar = value;
                OnPropertyChanged("StatusBar");
            }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (value == _errorMessage)
                    return;
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
                // IsErrorMsg is derived from ErrorMessage, so its change is raised here too or
                // bindings on it would not refresh.
                OnPropertyChanged("IsErrorMsg");
            }
        }
        public bool IsErrorMsg
        {
            // False for both null and empty, so setting ErrorMessage to an empty string turns the
            // error flag off.
            get { return ErrorMessage != null && ErrorMessage != String.Empty; }
        }

        public List<TaskViewModel> TaskList
        {
            get { return _taskList; }
        }
        public int NumSteps
        {
            get { return _taskList.Count; }
        }

        #endregion // Property

        #region Property overrides
        
        public override string DisplayName
        {
            get
            {
                return Strings.Button_Diagnose;
            }
        }

        #endregion // Property overrides

        #region Commands
        
        public ICommand StartDiagnosisCommand
        {
            get
            {
                if (_startDiagnosisCommand == null)
                    _startDiagnosisCommand = new RelayCommand((param) => this.StartDiagnosis(), (param) => this.CanStartDiagnosis);
                return _startDiagnosisCommand;
            }
        }
        RelayCommand _startDiagnosisCommand;

        public ICommand CancelDiagnosisCommand
        {
            get
            {
                if (_cancelDiagnosisCommand == null)
                    _cancelDiagnosisCommand = new RelayCommand((param) => this.CancelDiagnose(), (param) => this.CanCancelDiagnose);
                return _cancelDiagnosisCommand;
            }
        }
        RelayCommand _cancelDiagnosisCommand;

        public ICommand SaveDBDiagnoseCommand
        {
            get
            {
                if (_saveDBDiagnoseCommand == null)
                    _saveDBDiagnoseCommand = new RelayCommand((param) => this.SaveDBDiagnose(), (param) => this.CanSaveDBDiagnose);
                return _saveDBDiagnoseCommand;
            }
        }
        private RelayCommand _saveDBDiagnoseCommand;

        public ICommand CancelDBDiagnoseCommand
        {
            get
            {
                if (_cancelDBDiagnoseCommand == null)
                    _cancelDBDiagnoseCommand = new RelayCommand((param) => this.CancelDBDiagnose());
                return _cancelDBDiagnoseCommand;
            }
        }
        private RelayCommand _cancelDBDiagnoseCommand;

        #endregion // Commands

        #region Event handlers

        #region StartDiagnosis Command Event Handlers

        bool CanStartDiagnosis
        {
            // Start is allowed only while no run is in progress, since RunWorkerAsync throws on a
            // busy worker.
            get { return !this.BgWorkerInProgress; }
        }

        void StartDiagnosis()
        {
            // Repeats the CanStartDiagnosis check in case the command is invoked without
            // consulting CanExecute.
            if (this.BgWorkerInProgress)
                return;

            //Reset status
            if (_taskList != null)
            {
                // Clears the per-step results of any earlier run before the new one begins.
                foreach (TaskViewModel t in _taskList)
                {
                    t.Reset();
                }  
            }
            
            this.ProgressPercent = 0;
            this.ErrorMessage = "";
            this.StatusBar = "Busy with step 1";

            //passing int as param to worker thread
            bgWorker.RunWorkerAsync(NumSteps);
            // Set after the worker starts; RunWorkerCompleted is raised later on this same thread,
            // so it cannot clear the flag before this line runs.
            this.BgWorkerInProgress = true;
        }

        #endregion

        #region CancelDiagnose Command Event Handlers

        bool CanCancelDiagnose
        {
            // Cancel is offered only while a run is going.
            get { return this.BgWorkerInProgress; }
        }

        void CancelDiagnose()
        {
            // Only sets CancellationPending; DoWork checks it between steps, so a step or pause
            // already under way finishes first, and RunWorkerCompleted then sees Cancelled.
            bgWorker.CancelAsync();
        }


        #endregion

        #region SaveDBDiagnoseCommand Event Handlers

        bool CanSaveDBDiagnose
        {
            get { return _savePending; }
        }
        /// <summary>
        /// Commits the unit of work through the application controller. If that reports failure,
        /// the sheet stays open with the save still pending; an exception is logged and swallowed,
        /// also leaving the sheet open. On success the pending flag is cleared and the parent
        /// closes the sheet.
        /// </summary>
        void SaveDBDiagnose()
        {
            try
            {
                //Save UoW to DB      
                if (ApplicationController.Instance.SaveUowAndInformUser(_UoW) == false)
                {
                    return;
                }
                _savePending = false;

                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception ex)
            {
                LorraZo.Controller.Logger.ErrorLogFile.LogException(ex);
            }
        }

        #endregion

        #region CancelDBDiagnoseCommand Event Handlers

        void CancelDBDiagnose()
        {
            // Closes the sheet without committing the unit of work.
            _parent.OnLevel3SheetCancelled();
        }

        #endregion

        #region BackgroundWorker Event Handlers

        /// <summary>
        /// Runs on a worker thread and reaches the UI only through ReportProgress and e.Result. A
        /// failed step returns a result naming that step with IsSuccess false. A cancelled run sets
        /// e.Cancel and leaves e.Result unset. Only a run through all three steps returns success.
        /// </summary>
        private void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Logger.ErrorLogFile.LogRaw("bgWorker_DoWork GetHashCode(): " + System.Threading.Thread.CurrentThread.GetHashCode().ToString());
            string errorStr = "";

            BackgroundWorkerResult res;
            // Unboxes the int passed to RunWorkerAsync; an argument of any other type would throw
            // here.
            int totalSteps = (int) e.Argument;

            BackgroundWorker worker = sender as BackgroundWorker;

            // Cancel ?
            if (worker.CancellationPending == true)
            {
                e.Cancel = true;
                return;
            }

            //---------------------------------
            int currentStep = 1;

            //For testing only, it provides enough
            //time for a UI to demonstrate the
            //reporting effect
            System.Threading.Thread.Sleep(5000);

            ErrorCodeApp errorCode;
            // Path of the database config file, which is also appended to the step 1 error text.
            string configFileName = GlobalSettings.DbConfigFilePath;

            // STEP 1: Validate db config file
            DBSettings dbSettings = Step1_GetDBSettings(configFileName, out errorCode);
            // Built before the null check so a failure result carries both the error description
            // and the config path.
            errorStr = StringLibrary.GetErrorCodeAppString(errorCode) + ": " + configFileName;
            // A null settings object is the only failure signal from step 1; the error code serves
            // only for the message text.
            if (dbSettings == null)
            {
                res = new BackgroundWorkerResult { Step = currentStep, IsSuccess = false, ErrorMsg = errorStr };
                e.Result = res;
                return;
            }

            // Cancel ?
            if (worker.CancellationPending == true)
            {
                e.Cancel = true;
                return;
            }

            // The constructor enables progress reporting, so this holds, and ReportProgress would
            // throw without it.
            if (worker.WorkerReportsProgress == true)
            {
                ReportStepSuccessful(totalSteps, currentStep);
            }
            // Now 2, so a failure in the next step reports step 2.
            currentStep++;
            //End of Step1
            //---------------------------------

            //For testing only, it provides enough
            //time for a UI to demonstrate the
            //reporting effect
            System.Threading.Thread.Sleep(5000);

            // STEP2: Verify connection to database server (using MySql ODBC driver)       
            // Step 2 appends its detail, settings and hint to errorStr, so the code's description
            // is put in front of them rather than replacing them.
            errorStr = "";
            errorCode = Step2_VerifyMySqlConnection(dbSettings, ref errorStr);
            errorStr = StringLibrary.GetErrorCodeAppString(errorCode) + errorStr;
            // Any code other than NoError stops the run at step 2.
            if (errorCode != ErrorCodeApp.NONE)
            {
                res = new BackgroundWorkerResult { Step = currentStep, IsSuccess = false, ErrorMsg = errorStr };
                e.Result = res;
                return;
            }

            // Cancel ?
            if (worker.CancellationPending == true)
            {
                e.Cancel = true;
                return;
            }

            if (worker.WorkerReportsProgress == true)
            {
                ReportStepSuccessful(totalSteps, currentStep);
            }
            // Now 3, the step number used by both the step 3 failure result and the final success
            // result.
            currentStep++;
            //End of Step2
            //---------------------------------

            //For testing only, it provides enough
            //time for a UI to demonstrate the
            //reporting effect
            System.Threading.Thread.Sleep(5000);
           

            // STEP3: Verify connection to database (through Entity Framework)
            errorCode = Step3_VerifyEFConnection(dbSettings, ref errorStr);
            // On failure, errorStr holds the text that Step3_VerifyEFConnection built, including
            // the connection string with its password masked.
            if (errorCode != ErrorCodeApp.NONE)
            {
                res = new BackgroundWorkerResult { Step = currentStep, IsSuccess = false, ErrorMsg = errorStr };
                e.Result = res;
                return;
            }

            // Cancel ?
            if (worker.CancellationPending == true)
            {
                e.Cancel = true;
                return;
            }

            if (worker.WorkerReportsProgress == true)
            {
                ReportStepSuccessful(totalSteps, currentStep);
            }

            //---------------------------------

            //For testing only, it provides enough
            //time for a UI to demonstrate the
            //reporting effect
            System.Threading.Thread.Sleep(5000);

            // Reached only with NoError, so the result has Step 3 and IsSuccess true, which
            // RunWorkerCompleted reads as complete because 3 equals NumSteps.
            if (errorCode == ErrorCodeApp.NONE)
            {
                res = new BackgroundWorkerResult { Step = currentStep, IsSuccess = true, ErrorMsg = "" };
                e.Result = res;
            }
        }

        /// <summary>
        /// Turns a finished step into a whole percentage and sends it with a success result to
        /// ProgressChanged. With 3 steps, step 1 gives 1/3*100 = 33.33, truncated to 33; step 2
        /// gives 66; step 3 gives 100.
        /// </summary>
        void ReportStepSuccessful(int totalSteps, int currentStep)
        {
            // The float casts matter: integer division 1/3 would give 0, and every step but the
            // last would report 0 percent.
            int progressPerc = (int)(((float)currentStep / (float)totalSteps) * 100.0f);
            BackgroundWorkerResult res = new BackgroundWorkerResult() { Step = currentStep, IsSuccess = true, ErrorMsg = "" };
            bgWorker.ReportProgress(progressPerc, res);
        }

        /// <summary>
        /// Step 1 T : Verify DB config (from config.db file)
        /// </summary>
        /// <param name="configFileName"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        DBSettings Step1_GetDBSettings(string configFileName, out ErrorCodeApp errorCode)
        {
            string errorStr = "";

            // Returns null when the settings cannot be read; the detail text is written to the log
            // whether or not reading failed.
            LorraZo.Model.DBSettings dbSettings = ConfigMgr.GetDatabaseSettings(configFileName, out errorCode, ref errorStr);
            Logger.ErrorLogFile.LogDate(errorStr);

            return dbSettings;
        }

        /// <summary>
        /// Step 2 T: Verify connection to database server (using MySql ODBC driver)  to non data database (ID)
        /// </summary>
        /// <param name="dbSettings"></param>
        /// <param name="errorStr"></param>
        /// <returns></returns>
        ErrorCodeApp Step2_VerifyMySqlConnection(DBSettings dbSettings, ref string errorStr)
        {
            string detailStr = "";
            // Built from server, port, username and password only, with no database name passed.
            string connStr = MySqlHelpers.GenerateConnectionString(dbSettings.Server, dbSettings.Port, dbSettings.Username, dbSettings.Password);
            LorraZo.Model.DBLibrary.ConnStringStatus connStringStatus = MySqlHelpers.VerifyConnection(connStr, ref detailStr);
            if (connStringStatus == LorraZo.Model.DBLibrary.ConnStringStatus.SUCCESS)
                return ErrorCodeApp.NONE;

            // On failure, the driver's detail and the settings used are appended, with the
            // password replaced by a fixed mask, followed by a hint chosen from the returned
            // status.
            errorStr += "\r\n" + detailStr;
            errorStr += "\r\n" + "   Server: " + dbSettings.Server;
            errorStr += "\r\n" + "   Port: " + dbSettings.Port; ;
            errorStr += "\r\n" + "   Username: " + dbSettings.Username;
            errorStr += "\r\n" + "   Password: xxxx";
            errorStr += "\r\n" + StringLibrary.GetConnStringHint(connStringStatus);
            return ErrorCodeApp.DB_CONN_FAIL_CHECK_SERVER;          
        }

        /// <summary>
        /// Step 3 T: Verify connection to database (through Entity Framework)  to non data database (ID)
        /// </summary>
        /// <param name="dbSettings"></param>
        /// <param name="errorStr"></param>
        /// <returns></returns>
        ErrorCodeApp Step3_VerifyEFConnection(DBSettings dbSettings, ref string errorStr)
        {
            // Checks the generated connection string first and reports InvalidConnectionString
            // with the string if it is rejected. The string is shown with its password masked,
            // as step 2 shows the settings.
            string connStr = UnitOfWork.GenerateEFConnString(dbSettings);
            string shownConnStr = connStr.Replace("password=" + dbSettings.Password + ";", "password=xxxx;");
            bool connStatus = UnitOfWork.VerifyEFConnString(connStr);
            if (connStatus == false)
            {
                errorStr = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.DB_CONN_STRING_MYSQL_FAIL) + ": " + shownConnStr;
                return ErrorCodeApp.DB_CONN_STRING_MYSQL_FAIL;
            }

            // A separate UnitOfWork is opened just for this check; the using block disposes it on
            // every path, including the early return from the catch.
            using (UnitOfWork UoW = new UnitOfWork())
            {
                try
                {
                    UoW.CheckDB.CheckConnection(ref errorStr);
                }
                catch
                {
                    // Any exception from CheckConnection becomes DBConnectionInvalid with the
                    // masked connection string; the exception itself is not logged.
                    errorStr = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.DB_CONN_FAIL_CHECK_SERVER) + ": " + shownConnStr;
                    return ErrorCodeApp.DB_CONN_FAIL_CHECK_SERVER;
                }                
            }

            return ErrorCodeApp.NONE;
        }

        /// <summary>
        /// Raised on the UI thread for each ReportProgress call; it updates the percentage, marks
        /// the row whose Step matches the reported one, and moves the status text on.
        /// </summary>
        void bgWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            //Whenever we report progress from worker thread, Ui gets updated via this event
            
            Logger.ErrorLogFile.LogRaw("bgWorker_ProgressChanged GetHashCode(): " + System.Threading.Thread.CurrentThread.GetHashCode().ToString());
            this.ProgressPercent = e.ProgressPercentage;

            BackgroundWorkerResult res = (BackgroundWorkerResult) e.UserState;
            // FirstOrDefault gives null when no row has that step, and the check below skips that
            // case.
            TaskViewModel task = TaskList.Where(t => t.Step == res.Step).FirstOrDefault();
            if (task != null)
            {
                task.Done = true;
                task.Success = res.IsSuccess ? YesNoMaybe.YES : YesNoMaybe.NO;
            }

            // After step 1 of 3 the status reads "Busy with step 2"; after the last step it shows
            // a waiting text until the worker finishes.
            if (res.Step != NumSteps)
            {
                this.StatusBar = "Busy with step " + (res.Step + 1);
            }
            else
            {
                this.StatusBar = "RM RM RM seem to be done with all steps, just sleep til worker finishes....";
            }
            
            if (res.IsSuccess == false)
            {
                this.ErrorMessage = res.ErrorMsg;
            }
        }

        /// <summary>
        /// Runs once per run on the UI thread. The checks go Error, then Cancelled, then Result,
        /// because reading e.Result after an exception or a cancellation throws.
        /// </summary>
        void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Logger.ErrorLogFile.LogRaw("bgWorker_RunWorkerCompleted GetHashCode(): " + System.Threading.Thread.CurrentThread.GetHashCode().ToString());

            // An exception escaping DoWork arrives here; it is logged and shown with its stack
            // trace.
            if (e.Error != null)
            {
                Logger.ErrorLogFile.LogException(e.Error);
                this.StatusBar = "Error encountered";
                this.ErrorMessage = e.Error.Message + ": " + e.Error.StackTrace;
            }
            else if (e.Cancelled)
            {
                //The user cancelled the Task
                this.StatusBar = "Task cancelled by user";
            }
            else
            {
                // Null when DoWork returned without setting e.Result.
                if (e.Result == null)
                {
                    this.StatusBar = "Task Complete with no result!";
                }
                else
                {
                    //We have a result from a task that completed
                    BackgroundWorkerResult res = (BackgroundWorkerResult)e.Result;
                    // Marks the row of the step the run ended on: Yes on success, No on failure.
                    TaskViewModel task = TaskList.Where(t => t.Step == res.Step).FirstOrDefault();
                    if (task != null)
                    {
                        task.Done = true;
                        task.Success = res.IsSuccess ? YesNoMaybe.YES : YesNoMaybe.NO;
                    }

                    // Success counts as complete only at the last step. Any other result shows
                    // which step failed along with its message; for example, a config read failure
                    // gives "Step 1 failed".
                    if (res.IsSuccess == true && res.Step >= NumSteps)
                    {
                        this.StatusBar = "Diagnosis complete !";
                        this.ProgressPercent = 100;
                    }
                    else
                    {
                        this.StatusBar = "Step " + res.Step + " failed";
                        this.ErrorMessage = res.ErrorMsg;
                    }
                }

            }

            //Tell the UI the background worker is no longer busy.
            this.BgWorkerInProgress = false;
            // Makes WPF requery CanExecute at once, so Start is enabled and Cancel disabled
            // without waiting for further user input.
            CommandManager.InvalidateRequerySuggested();
        }

        #endregion

        #endregion // Event handlers

        #region ISettingsLevel3VM Members

        public bool SavePending
        {
            get { return _savePending; }
        }

        /// <summary>
        /// Lets the settings container save this sheet; it behaves exactly like the save command.
        /// </summary>
        public void SaveSettingsSheet()
        {
            SaveDBDiagnose();
        }

        #endregion

        #region OpenedDocSettingsVM Members

        /// <summary>
        /// Set true at the end of the constructor.
        /// </summary>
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

        #endregion

        #region IDispose 

        /// <summary>
        /// Cleanup runs once, guarded by disposed, and managed cleanup happens only when disposing
        /// is true. If that cleanup throws, the exception is logged and disposed stays false, so a
        /// later call tries again. base.Dispose still runs from the finally block.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        this.UnregisterMessages();

                        //dispose managed resources
                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }
                    }

                    disposed = true;
                }
                catch (Exception ex)
                {
                    Logger.ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // Call base class implementation.
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
    }
}
