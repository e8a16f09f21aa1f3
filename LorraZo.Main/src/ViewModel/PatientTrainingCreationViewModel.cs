/*
 * Builds and saves a patient's exercise training from a concept view model created for that
 * patient. The constructor loads the concept and reports failure through IsVMOk and LastVMError
 * rather than by throwing. Picking a piece of equipment opens the machine detail sheet that
 * matches the machine's series type. The concept is saved in one of two ways: SaveSheet overwrites
 * the patient's stored draft concept, and AddToTrainingProgram saves it as a real training,
 * deletes the draft and moves to the programme sheet. Unsaved state is kept in PatientSavePending,
 * and its setter tells the parent PatientDetailsViewModel, which also carries out the save and
 * cancel commands forwarded from here.
 */
using System;
using System.Linq;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using LorraZo.StringResource;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using LorraZo.Business.DataPersistServices;
using LorraZo.DataAccess;
using LorraZo.Business;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Depends on the parent PatientDetailsViewModel for indication checks, save, cancel and
    /// navigation. _trainingConcept and _favourites are fields of the base class that this class
    /// fills.
    /// </summary>
    public class PatientTrainingCreationViewModel : TrainingCreationViewModelBase, IPatientWorkspaceViewModel
    {
        #region fields

        /// <summary>
        /// Identifies the patient whose concept is loaded, overwritten and deleted. It is also
        /// passed to every machine detail sheet this class creates.
        /// </summary>
        int _patientID;

        ICommand _saveAsPatientCommand;
        ICommand _cancelTrainingPatientCommand;

        /// <summary>
        /// Backing field of PatientSavePending. SaveSheet assigns it directly, so the parent is not
        /// notified on that path.
        /// </summary>
        bool _patientSavePending = false;
        PatientDetailsViewModel _parent = null;

        /// <summary>
        /// Makes Dispose run its unregistering and base disposal only once.
        /// </summary>
        private bool disposed = false;

        #endregion


        #region constructor, message registering ...

        public PatientTrainingCreationViewModel(PatientDetailsViewModel parent, int patientID)
        {
            this._parent = parent;

            this._patientID = patientID;

            // Constructors should be fail safe
            ErrorLogFile.LogRaw(Environment.NewLine + "** PatientTrainingCreationViewModel constructor");
            // The concept is created with this instance as its owner before it is initialised, so
            // it can call back OnConceptSavePending and OnConceptNoSavePending.
            this._trainingConcept = new PatientTrainingConceptViewModel(this);

            //Initialise Concept 
            ErrorCodeApp result = (_trainingConcept as PatientTrainingConceptViewModel).InitConcept(patientID);
            // On failure the constructor returns early, so messages are not registered and IsVMOk
            // stays false. Callers must check IsVMOk before using the instance.
            if (result != ErrorCodeApp.NONE)
            {
                this.IsVMOk = false;
                LastVMError = result;
                return;
            }

            this._patientSavePending = false;

            this.RegisterForMessages();

            this.IsVMOk = true;
        }

        /// <summary>
        /// Registers no messages. ReregisterForMessages still calls it, so the pair stays symmetric
        /// with UnregisterMessages.
        /// </summary>
        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Removes this instance from the messenger first, then lets the base unregister its own
        /// members.
        /// </summary>
        public override void UnregisterMessages()
        {
            Messenger.Unregister(this);

            base.UnregisterMessages();
        }

        public override void ReregisterForMessages()
        {
            this.RegisterForMessages();

            base.ReregisterForMessages();
        }

        #endregion



        #region TrainingCreationViewModelBase overrides

        public override TrainingConceptViewModelBase TrainingConcept
        {
            get
            {
                return _trainingConcept;
            }
        }

        /// <summary>
        /// Creates the favourites list on first access. If that list reports !IsVMOk, this read
        /// returns null, but the instance stays in _favourites, so a later read returns it without
        /// checking IsVMOk again.
        /// </summary>
        public override TrainingListViewModelBase TrainingFavs
        {
            get
            {
                if (_favourites == null)
                {
                    _favourites = new TrainingListViewModel(this, Strings.Label_Favourites);
                    if (!_favourites.IsVMOk)
                        return null;
                }
                return _favourites;
            }
        }

        public override string DisplayName
        {
            get
            {
                return Strings.Label_Training;
            }
        }

        public int PatientID
        {
            get { return this._patientID; }
        }


        /// <summary>
        /// Informs the parent view model that the concept has unsaved changes.
        /// </summary>
        public override void OnConceptSavePending()
        {
            this.PatientSavePending = true;
        }

        /// <summary>
        /// Informs the parent view model that the concept has no unsaved changes.
        /// </summary>
        public override void OnConceptNoSavePending()
        {
            this.PatientSavePending = false;
        }


        /// <summary>
        /// handle equipment item selection changed from concept page
        /// </summary>
        public override void OnEquipmentItemSelectionChanged(TrainingEquipmentViewModel parent, DisplayItemSelectableViewModel item)
        {
            if (item == null)
                return;

            try
            {
                SeriesType seriesType;
                // The unit of work is disposed right after the lookup, and nothing built below
                // uses it.
                using (UnitOfWork _unitOfWork = new UnitOfWork())
                {
                    seriesType = _unitOfWork.Machines.GetSeriesTypeFromMachine(item.DeviceId);
                }
                MachineDetailViewModelBase machineDetails;
                switch (seriesType)
                {
                    case SeriesType.SERIES_STRENGTH:
                        machineDetails = new StrengthMachineDetailViewModel(parent, item.DeviceId, this._patientID);
                        break;
                    case SeriesType.SERIES_CARDIO:
                        machineDetails = new CardioMachineDetailViewModel(parent, item.DeviceId, this._patientID);
                        break;
                    case SeriesType.SERIES_MILL:
                        machineDetails = new MillMachineDetailViewModel(parent, item.DeviceId, this._patientID);
                        break;
                    case SeriesType.SERIES_MOTION:
                        machineDetails = new MotionMachineDetailViewModel(parent, item.DeviceId, this._patientID);
                        break;
                    default:
                        machineDetails = null;
                        break;
                }

                DisplayMachineDetailSheet(machineDetails);
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        #endregion


        #region command handling

        /// <summary>
        /// Turns the current concept into a saved training for the parent's active indication. It
        /// then deletes the stored draft, clears the pending flag and opens the new training's
        /// programme sheet.
        /// </summary>
        public void AddToTrainingProgram()
        {
            if (this.TrainingConcept == null)
                return;

            ErrorCodeApp errCode;

            // Check is indication is selected and if it is the active one  ==============================================================================
            if (this._parent.SelectedIndicationID == 0 || this._parent.SelectedIndicationID != this._parent.ActiveIndicationID || !this._parent.SelectedIndicationValid)
            {
                GeneralStatusViewModel genstat1 = new GeneralStatusViewModel(Strings.TitleStatus_AddTraining, Strings.Info_SelectActiveIndication);
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", genstat1);

                errCode = this._parent.OnGoToIndication();
                if (errCode != ErrorCodeApp.NONE)
                {
                    GeneralStatusViewModel genstat2 = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(errCode));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", genstat2);
                }
                return;
            }

            // proceed with adding to training program  =================================================================================================
            Training training = this.TrainingConcept.CreateTrainingFromConcept(this._parent.ActiveIndicationID);
            // Starts as the enum's zero value. DB_SaveNewTraining reports its error through this
            // ref argument and signals failure by returning ID 0.
            ErrorCodeApp enErrorCode = new ErrorCodeApp();
            int createNewTrainingID = DB_Training.DB_SaveNewTraining(training, out enErrorCode);
            if (createNewTrainingID == 0)
            {
                GeneralStatusViewModel genstat = new GeneralStatusViewModel(Strings.Button_AddToTrainingProgram, StringLibrary.GetErrorCodeAppString(enErrorCode));
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", genstat);
                return;
            }
            // The draft is deleted only after the training was saved. If the deletion fails,
            // nothing is committed and the draft stays stored, yet the pending flag below is still
            // cleared.
            using (UnitOfWork _unitOfWork = new UnitOfWork())
            {
                bool isSuccessful = _unitOfWork.Patients.DeleteConceptTraining(this._patientID);
                if (isSuccessful)
                    ApplicationController.Instance.SaveUowAndInformUser(_unitOfWork);
            }
            this.PatientSavePending = false;


            // Navigation uses training.TrainingID from the Training object, not the returned
            // createNewTrainingID.
            errCode = this._parent.OnGoToTrainingProgramSheet(training.TrainingID);
            if (errCode != ErrorCodeApp.NONE)
            {
                GeneralStatusViewModel genstat = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(errCode));
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", genstat);
            }


        }

        public ICommand SaveAsPatientCommand
        {
            get
            {
                if (_saveAsPatientCommand == null)
                {
                    _saveAsPatientCommand = new RelayCommand(
                        param => this.SaveAsPatient(),
                        param => this.CanSaveAsPatient
                        );
                }
                return _saveAsPatientCommand;
            }
        }

        public ICommand CancelTrainingPatientCommand
        {
            get
            {
                if (_cancelTrainingPatientCommand == null)
                {
                    _cancelTrainingPatientCommand = new RelayCommand(
                        param => this.CancelTrainingPatient(),
                        param => this.CanCancelTrainingPatient
                        );
                }
                return _cancelTrainingPatientCommand;
            }
        }


        /// <summary>
        /// True only when SubSheetEnabled is false and the parent reports unsaved patient details.
        /// The save itself is done by the parent.
        /// </summary>
        private bool CanSaveAsPatient
        {
            get
            {
                return !this.SubSheetEnabled && this._parent.PatientDetailsSavePending;
            }
        }

        private void SaveAsPatient()
        {
            this._parent.OnSaveRequest();
        }

        /// <summary>
        /// Cancelling is blocked only while SubSheetEnabled is true. The parent decides what
        /// cancelling discards.
        /// </summary>
        private bool CanCancelTrainingPatient
        {
            get { return !this.SubSheetEnabled; }
        }

        private void CancelTrainingPatient()
        {
            this._parent.OnCancelRequest();
        }


        #endregion


        #region PatientRef

        /// <summary>
        /// Overwrites the patient's stored concept with one built from the current sheet and
        /// commits through ApplicationController. Returns true when there is no concept, or when
        /// both the overwrite and the commit succeed. Returns false otherwise.
        /// </summary>
        private bool DB_SaveTrainingConcept()
        {
            if (this.TrainingConcept == null)
            {
                return true;// No Concept to save
            }

            ConceptTraining cTrain = PatientTrainingCreationViewModel.CreateConceptTraining(this.TrainingConcept);
            using (UnitOfWork _unitOfWork = new UnitOfWork())
            {
                bool isSuccessful = _unitOfWork.Patients.OverwriteConceptTraining(this._patientID, cTrain);
                if (isSuccessful && ApplicationController.Instance.SaveUowAndInformUser(_unitOfWork))
                {
                    return true;
                }   
            }

            return false;
        }

        /// <summary>
        /// Create training concept from current sheet
        /// </summary>
        private static ConceptTraining CreateConceptTraining(TrainingConceptViewModelBase _trainingConcept)
        {
            if (_trainingConcept == null)
                return null;

            // Name is left empty, CreationDate is today's date with no time part, and FixedOrder
            // is stored as the SByte flag 1 or 0.
            ConceptTraining conceptTraining = new ConceptTraining()
            {
                Name = "",
                FixedOrder = _trainingConcept.FixedOrder ? (SByte)1 : (SByte)0,
                CreationDate = System.DateTime.Today
            };

            ITrainingItem trainItem;
            // Items are appended warm-up first, then training, then cool-down. Each item keeps the
            // SeqNr it had in its view model.
            if (_trainingConcept.WarmupItems != null)
            {
                foreach (TrainItemViewModelBase item in _trainingConcept.WarmupItems)
                {
                    trainItem = CreateConceptTrainingItem(item);
                    conceptTraining.AddTrainingItem(trainItem);
                }
            }

            if (_trainingConcept.TrainingItems != null)
            {
                foreach (TrainItemViewModelBase item in _trainingConcept.TrainingItems)
                {
                    trainItem = CreateConceptTrainingItem(item);
                    conceptTraining.AddTrainingItem(trainItem);
                }
            }

            if (_trainingConcept.CooldownItems != null)
            {
                foreach (TrainItemViewModelBase item in _trainingConcept.CooldownItems)
                {
                    trainItem = CreateConceptTrainingItem(item);
                    conceptTraining.AddTrainingItem(trainItem);
                }
            }
            return conceptTraining;
        }
        /// <summary>
        /// Maps one view-model item to a stored concept item. Motion items become
        /// ConceptMotionTrainItem, and every other item becomes ConceptTrainItem. The shared fields
        /// and the series are filled in below.
        /// </summary>
        private static ITrainingItem CreateConceptTrainingItem(TrainItemViewModelBase item)
        {
            if (item == null)
                return null;


            ITrainingItem trainItem;
            if (item is MotionTrainItemViewModel)
            {
                MotionTrainItemViewModel motionItem = item as MotionTrainItemViewModel;
                // The stored Autospeed is 0 when autospeed is disabled, and otherwise the selected
                // autospeed value cast to int.
                trainItem = new ConceptMotionTrainItem()
                {
                    SpeedMax = motionItem.MaxSpeed,
                    Autospeed = motionItem.AutospeedEnabled ? (int)motionItem.SelectedAutospeedValue : 0,
                };
            }
            else
            {
                trainItem = new ConceptTrainItem();
            }

            trainItem.SeqNr = item.SeqNr;
            trainItem.ExerciseID = item.GetSelectedExerciseID();
            trainItem.TrainingStageIDEnum = item.SelectedTrainingStageValue;
            trainItem.Pause = item.SelectedPause;
            trainItem.ClientCanAdjustEnum = item.SelectedClientCanAdjustValue;
            // Relative items store the chosen training basis. Non-relative items always store
            // Absolute, whatever SelectedTrainingBaseValue holds.
            trainItem.UseTestResultEnum = item.IsRelativeQ1 ? item.SelectedTrainingBaseValue : TrainingTargetBasis.MACHINE_MAX;

            // The series class depends on the exercise's series type, not on the item's class. For
            // example, a strength exercise yields a ConceptStrengthSerie for every entry in the
            // series list.
            SeriesType st = GlobalData.ExerIDTestID_Series(trainItem.ExerciseID);
            if (item.SeriesList != null && item.SeriesList.SeriesList != null)
            {
                IFavSerie series;
                foreach (SeriesViewModelBase serie in item.SeriesList.SeriesList)
                {
                    switch (st)
                    {
                        case SeriesType.SERIES_STRENGTH:
                            series = new ConceptStrengthSerie();
                            break;
                        case SeriesType.SERIES_CARDIO:
                            series = new ConceptCardioSerie();
                            break;
                        case SeriesType.SERIES_MILL:
                            // Mill and motion series also copy the angle. This requires each
                            // series view model to be of the type that matches the exercise;
                            // otherwise the as-cast gives null when AngleValue is read.
                            series = new ConceptMillSerie()
                            {
                                TargetAngle = (serie as MillSeriesViewModel).AngleValue
                            };
                            break;
                        case SeriesType.SERIES_MOTION:
                            series = new ConceptMotionSerie()
                            {
                                TargetAngle = (serie as MotionSeriesViewModel).AngleValue
                            };
                            break;
                        default:
                            series = null;
                            break;
                    }
                    // The sequence number and both targets are copied only when a series object
                    // was created for the series type.
                    if (series != null)
                    {
                        series.SeqNr = serie.SeriesNr;
                        series.Target1 = serie.Quantity1Value;
                        series.Target2 = serie.Quantity2Value;
                    }
                    trainItem.AddSeries(series);
                }
            }
            return trainItem;

        }




        /// <summary>
        /// The setter notifies the parent only when the value actually changes, so setting the same
        /// value twice raises OnSavePendingChanged once.
        /// </summary>
        public bool PatientSavePending
        {
            get { return this._patientSavePending; }
            set
            {
                if (value == this._patientSavePending)
                    return;
                this._patientSavePending = value;
                this._parent.OnSavePendingChanged();
            }
        }

        #endregion


        #region IWorkspaceViewModel Members

        /// <summary>
        /// Always true, so this sheet never blocks a save on validation grounds.
        /// </summary>
        public bool IsValid
        {
            get { return true; }
        }

        /// <summary>
        /// After a successful save, clears the concept's and this sheet's pending flags, resets the
        /// favourites list and closes all lower-level sheets. If the save fails, none of this state
        /// changes.
        /// </summary>
        public void SaveSheet()
        {
            bool dbSavingSucess = DB_SaveTrainingConcept();
            if (dbSavingSucess)
            {
                if (this._trainingConcept != null)
                    this._trainingConcept.ConceptSavePending = false;
                this._patientSavePending = false;
                this.FavTrainingListReset();
                this.CancelAllLowLevelSheets();
            }
        }

        #endregion

        #region IPatientWorkspaceViewModel Members

        public void OnMovingToSheet()
        {
        }


        #endregion
        
        #region IDispose
        /// <summary>
        /// Actions for deleting unmanaged objects also
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Runs only once. The messenger is unregistered only on explicit disposal, and base
            // disposal runs in finally even if unregistering throws.
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        //Detach handlers (common)
                        Messenger.Unregister(this);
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
        #endregion
    }
}
