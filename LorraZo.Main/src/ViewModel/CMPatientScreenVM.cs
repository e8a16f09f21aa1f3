/*
 * Drives a patient screen that looks up the patient's active indication and its next initial
 * training, then writes that training to a chipcard away from the UI thread. The constructor loads
 * everything once. If any lookup fails, the selected training stays null and the write command is
 * disabled. A write goes from CreateCMTrainingCard to bwCreateCC_DoWork on a BackgroundWorker,
 * which calls the static WriteCC, and then to bwCreateCC_RunWorkerCompleted, which closes the
 * screen on success or shows a status dialog. WriteCC keeps the application-wide BUSY_CC_WRITE
 * property true only while the card write and the database update run.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.ComponentModel;

using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Business;
using SS = LorraZo.StringResource.Strings;
using System.Windows;
using System.Threading;
using ActivityStateEnum = LorraZo.Model.Enums.ActivityState;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class CMPatientScreenVM : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Owner window model; it supplies DisplayName, the keypad flag used in the button texts,
        /// and ClosePatientScreen.
        /// </summary>
        WindowClientModeViewModel _parent;

        /// <summary>
        /// Set once in the constructor and passed to the worker together with the training ID.
        /// </summary>
        int _patientID;

        // Training selected by physio in screen.
        CMTrainingViewModel _selectedTraining;
        #region Commands

        RelayCommand _createCMTrainingCardCommand;
        RelayCommand _closeCommand;

        #endregion // Commands

        /// <summary>
        /// Recreated by InitBgWorker for every write and cleared when the write completes, so each
        /// run gets a fresh worker with its own handlers.
        /// </summary>
        BackgroundWorker bgWorker;

        /// <summary>
        /// Makes the body of Dispose run only once; later calls skip it.
        /// </summary>
        bool disposed;

        #endregion // Fields

        #region Constructor

        // TRAININGS MUST BE AVAILABLE FOR PATIENT

        public CMPatientScreenVM(WindowClientModeViewModel parent, LorraZo.Model.PatientName patient)
        {
            // A null training is the state in which CanCreateCMTrainingCard blocks writing, and
            // every early return below keeps it.
            _selectedTraining = null;

            if (patient == null)
            {
                Logger.ErrorLogFile.LogDate("CMPatientScreenVM(): patient = null");
                return;
            }

            try
            {
                _parent = parent;

                _patientID = patient.PatientID;
                PatientName = patient != null ? (patient.FirstName + " " + patient.Surname) : "";

                Indication indication;
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // The indication arrives through the out parameter; each lookup uses its own
                    // UnitOfWork, which is disposed right afterwards.
                    uow.Indications.GetActiveIndicationForPatient(_patientID, out indication);
                }
                if (indication == null)
                    return;


                // An empty injury text falls back to the new-indication label; otherwise the
                // looked-up injury text is shown.
                IndicationDesc = GlobalData.Injury(indication.InjuryID) == String.Empty ? SS.Label_IndicationNew : GlobalData.Injury(indication.InjuryID);
                PhysioID = indication.PhysioID;

                Training training;
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // Looked up by indication, not by patient, so a patient without an active
                    // indication never reaches this call.
                    training = uow.Trainings.GetNextInitialTraining(indication.IndicationID);
                }

                // If indication and team are known, a training should exist.
                if (training == null)
                    return;

                _selectedTraining = new CMTrainingViewModel(training);
            }
            catch (Exception ex)
            {
                // Failures are only logged; the screen still opens with whatever properties were
                // set before the exception.
                Logger.ErrorLogFile.LogException(ex);
            }
        }
        #endregion // Constructor

        #region Public Properties
        public string PatientName
        {
            get;
            set;
        }
        public string IndicationDesc
        {
            get;
            set;
        }
        public int PhysioID
        {
            get;
            set;
        }

        public CMTrainingViewModel SelectedTraining
        {
            get { return _selectedTraining; }
        }
        public string ButtonTextWriteCC
        {
            // With keypad input the text also names the key that triggers the action, for example
            // the load label followed by the Enter key name in brackets; ButPressReturn and
            // ButPressDelete carry out those key actions.
            get { return SS.Button_LoadCC + (_parent.IsInputDeviceKeypad ? " = [ " + SS.Keyboard_Enter + " ]" : ""); }
        }
        public string ButtonTextClose
        {
            get { return SS.Button_Cancel + (_parent.IsInputDeviceKeypad ? " = [ " + SS.Keyboard_Del + " ]" : ""); }
        }
        #endregion // Public Properties

        #region Commands
        public override string DisplayName
        {
            get { return _parent.DisplayName; }
        }

        public ICommand CreateCMTrainingCardCommand
        {
            get
            {
                // Created lazily once; its can-execute check reads the selected training, and WPF
                // re-queries it after a write through InvalidateRequerySuggested.
                if (_createCMTrainingCardCommand == null)
                    _createCMTrainingCardCommand = new RelayCommand(param => CreateCMTrainingCard(), param => CanCreateCMTrainingCard);

                return _createCMTrainingCardCommand;
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                if (_closeCommand == null)
                    _closeCommand = new RelayCommand(param => Close());

                return _closeCommand;
            }
        }
        /// <summary>
        /// Keypad entry points that mirror the two commands without going through CanExecute, so
        /// ButPressReturn depends on the null check inside CreateCMTrainingCard.
        /// </summary>
        public void ButPressReturn()
        {
            CreateCMTrainingCard();
        }
        public void ButPressDelete()
        {
            Close();
        }
        #endregion // Commands

        bool CanCreateCMTrainingCard
        {
            get { return !(_selectedTraining == null) && !(bgWorker != null && bgWorker.IsBusy); }
        }

        void CreateCMTrainingCard()
        {
            // Logs the calling thread's hash code so it can be compared with the values logged in
            // the worker and completion handlers.
            Logger.ErrorLogFile.LogRaw("CreateCMTrainingCard ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());

            if (_selectedTraining == null || (bgWorker != null && bgWorker.IsBusy))
                return;

            // A new worker is built for each write rather than reused.
            InitBgWorker();

            // NewDataID carries the training ID that DoWork hands to WriteCC.
            CCDataInfo info = new CCDataInfo() { PatientID = _patientID, NewDataID = _selectedTraining.TrainingID };
            // Returns at once. DoWork runs on a thread-pool thread, and the completion handler is
            // raised through the synchronization context captured here, normally the UI thread.
            bgWorker.RunWorkerAsync(info);
        }

        #region Background Worker

        private void bwCreateCC_DoWork(object sender, DoWorkEventArgs e)
        {
            Logger.ErrorLogFile.LogRaw("bwCreateCC_DoWork ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());

            UserResultStatus result = new UserResultStatus();

            CCDataInfo info = (CCDataInfo)e.Argument;
            // A missing argument or a zero training ID is reported as a failure with a message,
            // which the completion handler then displays.
            if (info == null || info.NewDataID == 0)
            {
                Logger.ErrorLogFile.LogRaw("bwCreateCC_DoWork info == null.");
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = SS.ErrApp_CardWriteTraining;
            }
            else
            {
                BackgroundWorker worker = (BackgroundWorker)sender;

                result = WriteCC(info.NewDataID, info.PatientID);

                // Checked only after WriteCC has finished, so the card write and the database
                // update have already happened when a cancel is honoured; e.Result is not set in
                // that case.
                if (worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
            }

            e.Result = result;
        }

        /// <summary>
        /// Static and run on the worker thread. It returns OK only after the card is written and
        /// the training is saved as active; otherwise it returns ERROR with a message,
        /// and an empty message means no status dialog follows.
        /// </summary>
        static UserResultStatus WriteCC(int nextTrainingID, int patientID)
        {
            UserResultStatus result = new UserResultStatus();
            
            if (nextTrainingID == 0)
            {
                Logger.ErrorLogFile.LogRaw("No trainings available to be written to CC for patient with ID: " + patientID);
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.NO_TRAINING_CC)
                                    + Environment.NewLine + Environment.NewLine + SS.Info_InformPhysio + ".";

                return result;
            }

            // Testing if card is writeable without changing any information in UI (BtnCreateCC, meessage Notifier etc ...)
            if (Application.Current.Properties.Contains(AppProperty.CARD_TEST_IS_WRITABLE_TESTING)
             && (bool)Application.Current.Properties[AppProperty.CARD_TEST_IS_WRITABLE_TESTING])
            {
                // In the writability test mode the result is a failure with an empty message, so
                // the completion handler shows nothing, and neither the busy flag nor the progress
                // dialog is touched.
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = "";
                return result;
            }

            try
            {
                // Set inside the try so that the finally below always clears it and closes the
                // progress dialog, whether the write succeeds, returns early or throws.
                Application.Current.Properties[AppProperty.BUSY_CC_WRITE] = true;
                ProgressBar progressBar = new ProgressBar(SS.Label_LoadingCC, SS.Label_Busy, 10);
                Messenger.NotifyColleagues("SHOW_DIALOG_PROGRESS", progressBar);

                TrainingCreation trainingCreation = new TrainingCreation();

                bool showStatusMessageError;
                // showStatusMessageError asks for the returned message to be shown to the user
                // before a second attempt.
                result = trainingCreation.CreateTrainingCard(nextTrainingID, "", patientID, out showStatusMessageError);
                if (showStatusMessageError)
                {
                    GeneralStatusViewModel item = new GeneralStatusViewModel(SS.TitleStatus_CreateTrainingCard, result.StatusMsg);
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", item);

                    // Exactly one retry. If it again flags an error, failure is returned with an
                    // empty message, so no second dialog follows the first.
                    result = trainingCreation.CreateTrainingCard(nextTrainingID, "", patientID, out showStatusMessageError);
                    if (showStatusMessageError)
                    {
                        result.StatusCode = ResultStatusCode.ERROR;
                        result.StatusMsg = "";
                        return result;
                    }
                }
                // A card write that did not return OK is passed through unchanged, with its own
                // message.
                if ((ResultStatusCode)result.StatusCode != ResultStatusCode.SUCCESS)
                    return result;

                ErrorCodeApp uowErr = ErrorCodeApp.NONE;
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // The training is marked active only after a successful write. If it is not
                    // found, nothing is saved and uowErr stays SUCCESS, so the result is still OK.
                    Training item = uow.Trainings.GetByPrimaryKey(nextTrainingID);
                    if (item != null)
                    {
                        item.ActivityStateID = (int)ActivityState.Convert(ActivityStateEnum.Written);
                        uowErr = ApplicationController.Instance.SaveUow(uow);
                    }
                }

                if (uowErr != ErrorCodeApp.NONE)
                {
                    result.StatusCode = ResultStatusCode.ERROR;
                    // The message holds the generic database error text and the specific save
                    // error on separate lines.
                    result.StatusMsg = StringLibrary.GetErrorCodeAppString(ErrorCodeApp.EF_CONNECT_FAIL) + "\r\n" + StringLibrary.GetErrorCodeAppString(uowErr);
                    return result;
                }

                result.StatusCode = ResultStatusCode.SUCCESS;
                result.StatusMsg = "";
                return result;
            }
            catch (Exception ex)
            {
                // An exception anywhere in the write yields the generic card-write error message.
                Logger.ErrorLogFile.LogException(ex);
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = SS.ErrApp_CardWriteTraining;
                return result;
            }
            finally
            {
                Application.Current.Properties[AppProperty.BUSY_CC_WRITE] = false;
                Messenger.NotifyColleagues("CLOSE_DIALOG_PROGRESS");
            }
        }

        void InitBgWorker()
        {
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(bwCreateCC_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwCreateCC_RunWorkerCompleted);
            bgWorker.WorkerReportsProgress = false;
            bgWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// Handles three outcomes in order. An exception thrown in DoWork is logged, a cancel is
        /// logged, and otherwise the UserResultStatus decides between closing with a success dialog
        /// and showing its message.
        /// </summary>
        void bwCreateCC_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Logger.ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());

            try
            {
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
                        UserResultStatus result = (UserResultStatus)e.Result;
                        if (result.StatusCode == ResultStatusCode.SUCCESS)
                        {
                            // The screen is closed before the chipcard success dialog is shown.
                            Close();

                            // Show "Write Succesfull" dialog.
                            CCStatusViewModel item = new CCStatusViewModel(CCStatusEnum.SUCCESS, SS.Info_TakeChipcard);
                            Messenger.NotifyColleagues("SHOW_DIALOG_CC_STATUS", item);
                        }
                        else
                        {
                            // Empty messages come from the test mode and from the failed retry in
                            // WriteCC, whose dialog was already shown, so they are skipped here.
                            if (result.StatusMsg != string.Empty)
                            {
                                GeneralStatusViewModel item = new GeneralStatusViewModel(SS.TitleStatus_CreateTrainingCard, result.StatusMsg);
                                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", item);
                            }
                        }
                    }
                }

                // Clearing the worker and re-querying commands lets WPF re-evaluate CanExecute for
                // the write button after the run.
                bgWorker = null;
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();

            }
            catch (Exception ex)
            {
                Logger.ErrorLogFile.LogException(ex);
            }
        }
        #endregion // Background Worker

        /// <summary>
        /// Asks the parent to close this screen. A failure there is logged and reported with a
        /// generic error dialog instead of being passed up.
        /// </summary>
        void Close()
        {
            try
            {
                _parent.ClosePatientScreen();
            }
            catch (Exception ex)
            {
                Logger.ErrorLogFile.LogException(ex);
                GeneralStatusViewModel item = new GeneralStatusViewModel("ERROR ....", "Error occurred in application. Please see log file for details.");
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", item);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the selected training view model only when disposing is true. base.Dispose runs
        /// in finally, so it is reached even if that disposal throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Dispose managed resources.
                        if (_selectedTraining != null)
                            _selectedTraining.Dispose();

                        _selectedTraining = null;
                    }
                    this.disposed = true;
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
        #endregion IDisposable Members
    }

}
