/*
 * Drives the screen where a training program is built. It holds the current training concept,
 * builds the favourites list when first needed, and turns button and menu actions into dialogs
 * sent through Messenger; each dialog's result is read straight after its NotifyColleagues call.
 * Going back, going home and starting a new program all pass through GoBackConfirmation and then
 * SaveRequest, so an unsaved, non-empty concept can be saved first. Writing a program to a chip
 * card runs on a BackgroundWorker: WriteCC saves the training to the database and then writes the
 * card, and the completion handler reports the outcome and re-checks which commands can run.
 * Linking to a patient hands the concept to a patient details screen.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using System.Threading;

using LorraZo.Common.HelperFunctions;

using LorraZo.Model;
using static LorraZo.Model.DialogEnums;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using LorraZo.Business;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Business.DataPersistServices;
using LorraZo.DataAccess.Repositories;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class TrainingCreationViewModel : TrainingCreationViewModelBase, IMainPageViewModel, IDisposable
    {
        #region InitMembers

        private RelayCommand _backCommand;
        private RelayCommand _homeCommand;
        private RelayCommand _createTrainingCardAnonymousCommand;
        private RelayCommand _linkToPatientCommand;
        private RelayCommand _cancelTrainingAnonymousCommand;
        /// <summary>
        /// InitBgWorker creates a new worker for each card write, and the completion handler sets
        /// this back to null when it finishes.
        /// </summary>
        private BackgroundWorker bgWorker;
        private bool disposed;

        /// <summary>
        /// The concept view model is created here, so IsConceptVisible depends only on whether the
        /// concept's name has been set.
        /// </summary>
        public TrainingCreationViewModel()
        {
            _trainingConcept = new TrainingConceptViewModel(this);
            RegisterForMessages();
            IsVMOk = true;
        }

        #endregion // InitMembers

        #region Public Interface

        private void RegisterForMessages()
        {
        }
        
        /// <summary>
        /// Removes this view model's Messenger registrations before the base class removes its own;
        /// ReregisterForMessages restores both.
        /// </summary>
        public override void UnregisterMessages()
        {
            Messenger.Unregister(this);
            base.UnregisterMessages();
        }
        
        public override void ReregisterForMessages()
        {
            RegisterForMessages();
            base.ReregisterForMessages();
        }

        /// <summary>
        /// Keeps the concept hidden until it has a name: while IsConceptVisible is false, bindings
        /// receive null.
        /// </summary>
        public override TrainingConceptViewModelBase TrainingConcept
        {
            get
            {
                if (IsConceptVisible)
                {
                    if (_trainingConcept == null)
                        _trainingConcept = new TrainingConceptViewModel(this);
                    return _trainingConcept;
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// Created on first access and then cached; if the new favourites view model reports that
        /// it is not usable, that access returns null.
        /// </summary>
        public override TrainingListViewModelBase TrainingFavs
        {
            get
            {
                if (_favourites == null)
                {
                    _favourites = new TrainingGeneralFavsViewModel(this, Strings.Label_Favourites);
                    if(!_favourites.IsVMOk)
                        return null;
                }
                return _favourites;
            }
        }

        /// <summary>
        ///     Returns the user-friendly name for the training creation ViewModel.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return Strings.Label_Training;
            }
        }

        public bool IsConceptVisible
        {
            get
            {
                if (_trainingConcept == null)
                    return false;
                else
                    return _trainingConcept.IsConceptNameSet;
            }
        }

        #region ITrainingConceptParent Members

        public override void OnConceptSavePending()
        {
        }

        public override void OnConceptNoSavePending()
        {
        }

        /// <summary>
        /// Opens the detail sheet for a machine picked in the equipment list. The machine's series
        /// type is read from the database and decides which detail view model is built for that
        /// device; a series not listed in the switch passes null to DisplayMachineDetailSheet.
        /// Exceptions are logged and not rethrown, so a failed lookup does not escape the selection
        /// handler.
        /// </summary>
        public override void OnEquipmentItemSelectionChanged(TrainingEquipmentViewModel parent, DisplayItemSelectableViewModel item)
        {
            if (item == null)
                return;
            try
            {
                MachineDetailViewModelBase machineDetails;
                SeriesType series;
                // The unit of work is disposed as soon as the series is read, before any detail
                // view model is built.
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    series = unitOfWork.Machines.GetSeriesTypeFromMachine(item.DeviceId);
                }
                switch (series)
                {
                    case SeriesType.SERIES_STRENGTH: machineDetails = new StrengthMachineDetailViewModel(parent, item.DeviceId); break;
                    case SeriesType.SERIES_CARDIO: machineDetails = new CardioMachineDetailViewModel(parent, item.DeviceId); break;
                    case SeriesType.SERIES_MILL: machineDetails = new MillMachineDetailViewModel(parent, item.DeviceId); break;
                    case SeriesType.SERIES_MOTION: machineDetails = new MotionMachineDetailViewModel(parent, item.DeviceId); break;
                    default: machineDetails = null; break;
                }
                DisplayMachineDetailSheet(machineDetails);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        #endregion ITrainingConceptParent Members
        #region Get training favs

        /// <summary>
        /// Forwards the request only when the favourites list exists and is the general-favourites
        /// type; otherwise the request is ignored.
        /// </summary>
        public void OnTrainingSaveAsRequest(TrainingSaveAsViewModel saveAs)
        {
            //save current training concept as a training fav...
            if (TrainingFavs != null && TrainingFavs is TrainingGeneralFavsViewModel)
                (TrainingFavs as TrainingGeneralFavsViewModel).OnTrainingSaveAsRequest(saveAs);
        }

        #endregion //Get training favs

        #region Main page command menu handling

        /// <summary>
        /// Both properties are raised because the TrainingConcept getter returns null until
        /// IsConceptVisible becomes true. The options panel is also told, so it can react to the
        /// change in visibility.
        /// </summary>
        public void OnConceptNameChanged()
        {
            OnPropertyChanged("IsConceptVisible");
            OnPropertyChanged("TrainingConcept");

            if (_options != null)
                _options.OnConceptVisibilityChanged();
        }

        /// <summary>
        /// User pressed 'create new training program' from 
        /// the options panel (under main menu).
        /// </summary>
        public ErrorCodeApp OnTrainingNewOption()
        {
            try
            {
                // GoBackConfirmation returns false only when the user answers Cancel to the save
                // question. In that case the save-as dialog opens, and a new program is started
                // only if the concept was saved; the pending flag is then cleared. If the user
                // does not save, the method returns NoError and changes nothing.
                if (!GoBackConfirmation())
                {
                    if (SaveRequest())
                    {
                        if (_trainingConcept != null)//should never happen ...
                            _trainingConcept.ConceptSavePending = false;
                    }
                    else
                        return ErrorCodeApp.NONE;
                }
                // The name is unique among favourite trainings. If the user dismisses the name
                // dialog, the result is null and no program is created.
                string name = GetUniqueNewTrainingName();
                if (name == null)
                    return ErrorCodeApp.NONE;
                if (_trainingConcept == null)//should never happen ...
                    _trainingConcept = new TrainingConceptViewModel(this);
                _trainingConcept.OnNewTrainingCreated(name);
                if (_options != null)
                    _options.OnCollapseOptions();
                return ErrorCodeApp.NONE;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                // Any exception is logged and reported as UnknownError instead of being thrown to
                // the caller.
                return ErrorCodeApp.GEN_ERROR;
            }
        }
        
        /// <summary>
        /// Saves the concept as a favourite through the save-as dialog. After a save, the concept
        /// is cleared, the options panel is told that a favourite was created, and the favourites
        /// list, if it exists, selects the new entry by its name. If the dialog closes without
        /// saving, nothing changes.
        /// </summary>
        public void SaveAsAnonymous()
        {
            if (_trainingConcept == null)
                return;
            TrainingSaveAsViewModel saveAs = new TrainingSaveAsViewModel(this, _trainingConcept);
            Messenger.NotifyColleagues("SHOW_DIALOG_TRAINING_SAVEAS", saveAs);
            if (saveAs.IsSaved)/*if a training concept is saved, the training concept will always be cleared...*/
            {
                _trainingConcept.OnTrainingCancelled();
                if (_options != null)
                    _options.OnFavCreated();
                if (_favourites != null)
                    _favourites.SetCurrentItem(saveAs.FavName);
                
            }
        }

        #endregion // Main page command menu handling

        #endregion // Public Interface

        #region Commands

        public ICommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                    _backCommand = new RelayCommand(param => GoBack());
                return _backCommand;
            }
        }

        public ICommand HomeCommand
        {
            get
            {
                if (_homeCommand == null)
                    _homeCommand = new RelayCommand(param => GoHome());
                return _homeCommand;
            }
        }

        /// <summary>
        /// WPF re-checks the CanExecute predicate itself; the card-write completion handler forces
        /// a re-check with InvalidateRequerySuggested once the write has finished.
        /// </summary>
        public ICommand CreateTrainingCardAnonymousCommand
        {
            get
            {
                if (_createTrainingCardAnonymousCommand == null)
                    _createTrainingCardAnonymousCommand =
                        new RelayCommand(
                            param => CreateTrainingCardAnonymous(),
                            param => this.CanCreateTrainingCardAnonymous);
                return _createTrainingCardAnonymousCommand;
            }
        }

        public ICommand LinkToPatientCommand
        {
            get
            {
                if (_linkToPatientCommand == null)
                    _linkToPatientCommand =
                        new RelayCommand(
                            param => LinkToPatient(),
                            param => this.CanLinkToPatient);
                return _linkToPatientCommand;
            }
        }

        public ICommand CancelTrainingAnonymousCommand
        {
            get
            {
                if (_cancelTrainingAnonymousCommand == null)
                    _cancelTrainingAnonymousCommand =
                        new RelayCommand(
                            param => CancelTrainingAnonymous(),
                            param => this.CanCancelTrainingAnonymous);
                return _cancelTrainingAnonymousCommand;
            }
        }
        #endregion //Commands

        #region Back Command

        /// <summary>
        /// Returns to the previous screen. When GoBackConfirmation returns false, the user must
        /// save through the save-as dialog, and not saving keeps the user on this screen.
        /// </summary>
        private void GoBack()
        {
            if (!GoBackConfirmation())
            {
                if (!SaveRequest())
                    return;
            }
            ApplicationController.Instance.GoToPreviousViewModel();
        }

        /// <summary>
        /// Follows the same save rule as GoBack but goes to the home screen.
        /// </summary>
        private void GoHome()
        {
            if (!GoBackConfirmation())
            {
                if (!SaveRequest())
                    return;
            }
            ApplicationController.Instance.GoToHomeViewModel();
        }

        /// <summary>
        /// Returns true when there is nothing to protect: no concept, no pending save, or an empty
        /// concept. Otherwise it asks the save question and returns false only for a Cancel result;
        /// callers take false as the signal to open the save-as dialog.
        /// </summary>
        private bool GoBackConfirmation()
        {
            if (_trainingConcept == null)
                return true;
            if (_trainingConcept.ConceptSavePending && !_trainingConcept.IsEmpty)
            {
                DialogQuestion question = new DialogQuestion(
                    DialogQuestionType.SAVE_EDITS, Strings.Misc_Yes, Strings.Misc_No);
                Messenger.NotifyColleagues("SHOW_DIALOG_QUESTION", question);
                if (question.Result == DialogQuestionResult.BUTTON2)
                    return false;
                else
                    return true;
            }
            else
                return true;
        }

        /// <summary>
        /// Returns true when there is no concept; otherwise returns true only if the save-as dialog
        /// reports that the concept was saved.
        /// </summary>
        private bool SaveRequest()
        {
            if (_trainingConcept == null)
                return true;
            TrainingSaveAsViewModel saveAs = new TrainingSaveAsViewModel(this, _trainingConcept);
            Messenger.NotifyColleagues("SHOW_DIALOG_TRAINING_SAVEAS", saveAs);
            if (saveAs.IsSaved)
                return true;
            return false;
        }

        #endregion //Back Command

        #region CreateTrainingCardAnonymous Command

        /// <summary>
        /// Writing a card requires no open sub-sheet and a non-empty concept; CanLinkToPatient uses
        /// the same rule.
        /// </summary>
        private bool CanCreateTrainingCardAnonymous
        {
            get
            {
                return !SubSheetEnabled && _trainingConcept != null && !_trainingConcept.IsEmpty;
            }
        }

        /// <summary>
        /// The concept is passed as the worker argument and reaches bwCreateCC_DoWork as
        /// e.Argument; the outcome comes back in bwCreateCC_RunWorkerCompleted.
        /// </summary>
        private void CreateTrainingCardAnonymous()
        {
            ErrorLogFile.LogRaw("CreateTrainingCardAnonymous ThreadID: " + Thread.CurrentThread.GetHashCode().ToString()); 
            if (bgWorker != null)
                return;
            InitBgWorker();
            bgWorker.RunWorkerAsync(_trainingConcept);
        }

        #endregion //CreateTrainingCardAnonymous Command

        #region CancelTrainingAnonymous Command

        /// <summary>
        /// Only an open sub-sheet blocks cancelling; cancelling is allowed even with an empty
        /// concept or no concept.
        /// </summary>
        private bool CanCancelTrainingAnonymous
        {
            get
            {
                return !SubSheetEnabled;
            }
        }

        /// <summary>
        /// Clears the concept without any save prompt and collapses the options panel.
        /// </summary>
        private void CancelTrainingAnonymous()
        {
            if (_trainingConcept != null)
                _trainingConcept.OnTrainingCancelled();
            if (_options != null)
                _options.OnCollapseOptions();
        }

        #endregion //CancelTrainingAnonymous Command

        #region LinkToPatient Command

        private bool CanLinkToPatient
        {
            get
            {
                return !SubSheetEnabled && _trainingConcept != null && !_trainingConcept.IsEmpty;
            }
        }

        /// <summary>
        /// Asks the user to choose a patient through the link dialog; a selected ID of zero or less
        /// means no choice, and nothing happens. The patient screen opens in training-program mode
        /// with this concept only if its view model loads. Otherwise the screen's LastVMError is
        /// shown as an error status.
        /// </summary>
        private void LinkToPatient()
        {
            if (_trainingConcept == null)
                return;
            LinkToPatientViewModel ltpVm = new LinkToPatientViewModel();
            Messenger.NotifyColleagues("SHOW_DIALOG_LINK_TO_PATIENT", ltpVm);
            // The type check limits linking to the concrete concept type that
            // PatientDetailsViewModel accepts.
            if (ltpVm.SelectedPatientID > 0 && _trainingConcept != null && _trainingConcept is TrainingConceptViewModel)
            {
                PatientDetailsViewModel patientVM = new PatientDetailsViewModel(
                        PatientSheetType.TrainingProgram, ltpVm.SelectedPatientID, (_trainingConcept as TrainingConceptViewModel));
                if (patientVM.IsVMOk)
                {
                    ApplicationController.Instance.SetViewModel(patientVM);
                }
                else
                {
                    GeneralStatusViewModel statusVM = new GeneralStatusViewModel(
                                    Strings.ErrENT_Error,
                                    StringLibrary.GetErrorCodeAppString(patientVM.LastVMError));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                }
            }
        }

        #endregion //LinkToPatient Command

        #region Background worker stuff

        /// <summary>
        /// Runs on the worker thread. A null argument produces an error result with the card-write
        /// message, and WriteCC is not called. If cancellation is pending after the write, e.Cancel
        /// is set and no result is stored, so the completion handler takes its Cancelled branch.
        /// </summary>
        private void bwCreateCC_DoWork(object sender, DoWorkEventArgs e)
        {
            ErrorLogFile.LogRaw("bwCreateCC_DoWork ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());
            
            UserResultStatus result = new UserResultStatus();
            TrainingConceptViewModelBase trainingConcept = (TrainingConceptViewModelBase)e.Argument;
            if (trainingConcept == null)
            {
                //should not happen... frontend should have validated value earlier...
                ErrorLogFile.LogRaw("bwCreateCC_DoWork concept == null.");

                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = Strings.ErrApp_CardWriteTraining;
            }
            else
            {
                BackgroundWorker b = (BackgroundWorker)sender;
                result = WriteCC(trainingConcept);
                if (b.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
            }

            e.Result = result;
        }

        /// <summary>
        /// Saves the concept as a new training and writes it to a card, returning the outcome
        /// instead of throwing. In simulation mode it returns an error with an empty message before
        /// anything is written, and the completion handler shows no dialog for an empty message.
        /// The BUSY_CC_WRITE flag and the progress dialog are set inside the try block, so the
        /// finally block resets the flag and closes the dialog on every path after that point,
        /// including the early returns.
        /// </summary>
        private static UserResultStatus WriteCC(TrainingConceptViewModelBase trainingConcept)
        {
            UserResultStatus result = new UserResultStatus();

            if (trainingConcept == null)
            {
                //should not happen... frontend should have validated value earlier...
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = Strings.ErrApp_CardWriteTraining;
                return result;
            }

            if (Application.Current.Properties.Contains(AppProperty.SIMULATION_MODE) &&
                (bool)Application.Current.Properties[AppProperty.SIMULATION_MODE] == true)
            {
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = "";
                return result;
            }

            ProgressBar progressBar = null;
            Training training;
            ErrorCodeApp errorApp = ErrorCodeApp.NONE;

            try
            {
                Application.Current.Properties[AppProperty.BUSY_CC_WRITE] = true;

                progressBar = new ProgressBar(Strings.Label_LoadingCC, Strings.Label_Busy, 10);
                Messenger.NotifyColleagues("SHOW_DIALOG_PROGRESS", progressBar);

                training = trainingConcept.CreateTrainingFromConcept(0);
                // DB_SaveNewTraining fills errorApp by reference. An ID of 0 means the save
                // failed; the message then joins the general save error and the specific error
                // code, separated by a line break.
                int trainingID = DB_Training.DB_SaveNewTraining(training, out errorApp);
                if (trainingID == 0)
                {
                    result.StatusCode = ResultStatusCode.ERROR;
                    result.StatusMsg =
                        StringLibrary.GetErrorCodeAppString(ErrorCodeApp.DB_SAVE_ENTITY_INVALID) +
                        "\r\n" + StringLibrary.GetErrorCodeAppString(errorApp);
                    return result;
                }
                else
                {
                    TrainingCreation trainingCreation = new TrainingCreation();
                    bool retry;
                    // The card writer sets retry when it needs another attempt. Its message is
                    // then shown in a status dialog and the write is tried once more. If the
                    // second attempt also asks for a retry, the result is an error with an empty
                    // message, so no further dialog appears.
                    result = trainingCreation.CreateTrainingCard(trainingID, training.Name, 0, out retry);
                    if (retry)
                    {   //ask user to put in a card...
                        GeneralStatusViewModel statusVM = new GeneralStatusViewModel(
                            Strings.TitleStatus_CreateTrainingCard,
                            result.StatusMsg);
                        Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                        result = trainingCreation.CreateTrainingCard(trainingID, training.Name, 0, out retry);
                        if (retry)
                        {  //should never enter here...
                            result.StatusCode = ResultStatusCode.ERROR;
                            result.StatusMsg = "";
                            return result;
                        }
                    }
                }//training created OK

                return result;
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                result.StatusCode = ResultStatusCode.ERROR;
                result.StatusMsg = Strings.ErrApp_CardWriteTraining;
                return result;
            }
            finally
            {
                Application.Current.Properties[AppProperty.BUSY_CC_WRITE] = false;
                Messenger.NotifyColleagues("CLOSE_DIALOG_PROGRESS");
            }
        }
        
        /// <summary>
        /// A new worker is built for each write, with cancellation supported and no progress
        /// reports; the handlers are attached before RunWorkerAsync is called.
        /// </summary>
        private void InitBgWorker()
        {
            bgWorker = new BackgroundWorker();
            bgWorker.DoWork += new DoWorkEventHandler(bwCreateCC_DoWork);
            bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwCreateCC_RunWorkerCompleted);
            bgWorker.WorkerReportsProgress = false;
            bgWorker.WorkerSupportsCancellation = true;
        }

        /// <summary>
        /// BackgroundWorker raises this after DoWork ends. An exception is logged, and a cancelled
        /// run is logged as a cancelled save. A result shows either the success dialog asking the
        /// user to remove the card or, for a failure with a non-empty message, a status dialog; a
        /// failure with an empty message shows nothing. Afterwards the worker reference is dropped
        /// and WPF is asked to re-check command states.
        /// </summary>
        void bwCreateCC_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted ThreadID: " + Thread.CurrentThread.GetHashCode().ToString());

            try
            {
                if (e.Error != null)
                {
                    ErrorLogFile.LogException(e.Error);
                }
                else if (e.Cancelled)
                {
                    ErrorLogFile.LogRaw(StringLibrary.GetErrorCodeAppString(ErrorCodeApp.ACTION_CANCEL));
                }
                else
                {
                    if (e.Result == null)
                        ErrorLogFile.LogRaw("bwCreateCC_RunWorkerCompleted: e.Result == null");
                    else
                    {//e.Result != null
                        UserResultStatus result = (UserResultStatus)e.Result;
                        if (result.StatusCode == ResultStatusCode.SUCCESS)
                        {
                            CCStatusViewModel ccStatus = new CCStatusViewModel(CCStatusEnum.SUCCESS, Strings.Info_RemoveCard);
                            Messenger.NotifyColleagues("SHOW_DIALOG_CC_STATUS", ccStatus);
                        }
                        else
                        {
                            if (result.StatusMsg != string.Empty)
                            {
                                GeneralStatusViewModel statusVM = new GeneralStatusViewModel(
                                    Strings.TitleStatus_CreateTrainingCard, result.StatusMsg);
                                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", statusVM);
                            }
                        }
                    }
                }
                this.bgWorker = null;
                CommandManager.InvalidateRequerySuggested();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        #endregion //Background worker stuff

        #region Dialog calls

        /// <summary>
        /// Asks for a name until it does not match an existing favourite training; after each clash
        /// the dialog reopens with a try-again title. It returns null as soon as the user dismisses
        /// the dialog. Example: a taken name reopens the dialog, and an unused name entered next is
        /// returned.
        /// </summary>
        private string GetUniqueNewTrainingName()
        {
            string title = Strings.Label_NewFavourite;
            string label = Strings.Label_Name;
            string input = GetTextInput(title, label, "");
            if (input == null)
                return null;

            while (DoesTrainingNameExist(input))
            {
                title = Strings.Info_FavExistsTryAgain;
                label = Strings.Label_Name;
                input = GetTextInput(title, label, "");
                if (input == null)
                    return null;
            }

            return input;
        }

        /// <summary>
        /// Shows the text-input dialog with ": " appended to the label and the given text
        /// prefilled; returns the entered text only if confirmed, otherwise null.
        /// </summary>
        private string GetTextInput(string title, string label, string input)
        {
            TextInputDialogVM textDialog = new TextInputDialogVM(title, label + ": ", input);
            Messenger.NotifyColleagues("SHOW_DIALOG_TEXT_INPUT", textDialog);
            if (textDialog.InputConfirmed)
                return textDialog.InputText;
            else
                return null;
        }

        /// <summary>
        /// Each check opens and disposes its own unit of work.
        /// </summary>
        private bool DoesTrainingNameExist(string name)
        {
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                return unitOfWork.FavTrainings.FavTrainingNameExists(name);
            }
        }


        #endregion //Dialog calls

        /// <summary>
        /// Runs once, guarded by disposed. Messenger registrations are removed only on an explicit
        /// dispose, and base.Dispose always runs through the finally block, even if unregistering
        /// throws.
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
    }
}
