/*
 * Edits one stored training session of a patient's program. Construction loads the training by ID
 * and turns the items from GetOrderedTrainItemsInGym into typed item viewmodels, sorted into the
 * warm-up, training and cool-down lists shared with the base concept class. Items then arrive
 * either from merged trainings or from the machine detail editor; each change renumbers sequences,
 * sets ConceptSavePending and notifies the parent. Saving rewrites the stored item set of the same
 * training ID in one unit of work. The outcome, save or cancel, is reported to the parent only
 * when the parent is a TrainingProgramCreationViewModel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;


using LorraZo.Main.ViewModelHelper;
using static LorraZo.Model.Enums;
using static LorraZo.Controller.Logger;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using LorraZo.TransferInterface;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Interfaces;

using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Implements ISessionDetail, so callers can save through SaveEditSheet without knowing the
    /// concrete type.
    /// </summary>
    public class SessionEditVM : TrainingConceptViewModelBase, ISessionDetail
    {
        #region Fields

        /// <summary>
        /// Patient used when building item viewmodels from stored items. MergeTraining reads the
        /// parent's PatientID instead.
        /// </summary>
        private int _patientID;

        /// <summary>
        /// Loaded once in the constructor and read by SeqNr and TrainingState. The save path loads
        /// its own copy and does not reassign this field.
        /// </summary>
        private Training _session;

        /// <summary>
        /// The training loaded at construction, the one whose items are replaced on save, and the
        /// ID passed to the parent on cancel.
        /// </summary>
        private int _editItemTrainingID;

        RelayCommand _saveEditsCommand;
        RelayCommand _cancelSaveEditsCommand;

        RelayCommand _addEditsCommand;
        RelayCommand _cancelAddEditsCommand;

        private bool disposed = false;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SessionEditVM class
        /// </summary>
        /// <param name="trainingID"></param>
        public SessionEditVM(TrainingProgramCreationViewModel parent, int trainingID, int patientID)
            : this(parent, trainingID, patientID, false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the SessionEditVM class
        /// </summary>
        /// <param name="trainingID"></param>
        public SessionEditVM(TrainingProgramCreationViewModel parent, int trainingID, int patientID, bool isNew)
            : base(parent)
        {
            _patientID = patientID;
            
            _editItemTrainingID = trainingID;
            IsNewTraining = isNew;

            #region Get Training and correct patient

            using (UnitOfWork uow = new UnitOfWork())
            {
                // If no training has this ID, _session stays null and CreateEditableItem returns
                // without filling any list.
                _session = uow.Trainings.GetByPrimaryKey(trainingID);
            }

            CreateEditableItem(_session);

            #endregion
        }

        /// <summary>
        /// Fill the editable items from the given training session.
        /// </summary>
        /// <param name="session"></param>
        private void CreateEditableItem(Training session)
        {
            if (session == null)
            {
                return;
            }

            // Empty items
            this._warmupItems.Clear();
            this._trainingItems.Clear();
            this._cooldownItems.Clear();

            // Fields are set directly, so no property notifications fire. Any nonzero stored
            // FixedOrder counts as fixed.
            _name = session.Name;
            _fixedOrder = ((session.FixedOrder == 0) ? false : true);    // Fixed order in Order group

            #region database commands

            List<ITrainingItem> dbItems;
            using (UnitOfWork uow = new UnitOfWork())
            {
                // A null result is treated as a load error: the lists stay cleared and
                // ConceptSavePending is left unchanged.
                dbItems = uow.Trainings.GetOrderedTrainItemsInGym(session.TrainingID);
            }

            #endregion // database commands

            // Did we encounter an error?
            if (dbItems == null)
            {
                return;
            }

            TrainItemViewModelBase item;
            SeriesType machineSeriestype;
            foreach (ITrainingItem tItem in dbItems)
            {
                // Each stored item opens its own unit of work to look up the machine series of its
                // exercise.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    machineSeriestype = uow.Machines.GetSeriesTypeFromExercise(tItem.ExerciseID);
                }
                // The series picks the item viewmodel type. An unknown series gives null, and that
                // stored item is left out of the edit lists, so a later save, which rewrites only
                // the lists, does not write it back.
                switch (machineSeriestype)
                {
                    case SeriesType.SERIES_STRENGTH:
                        item = new StrengthTrainItemViewModel(this, tItem, _patientID);
                        break;
                    case SeriesType.SERIES_CARDIO:
                        item = new CardioTrainItemViewModel(this, tItem, _patientID);
                        break;
                    case SeriesType.SERIES_MILL:
                        item = new MillTrainItemViewModel(this, tItem, _patientID);
                        break;
                    case SeriesType.SERIES_MOTION:
                        item = new MotionTrainItemViewModel(this, tItem, _patientID);
                        break;
                    default:
                        item = null;
                        break;
                }

                if (item != null)
                {
                    // Add item to tab
                    switch (tItem.TrainingStageIDEnum)
                    {
                        case TrainStage.WARMING_UP:
                            _warmupItems.Add(item);
                            break;
                        case TrainStage.TRAIN_POWER:
                            _trainingItems.Add(item);
                            break;
                        case TrainStage.COOLING_DOWN:
                            _cooldownItems.Add(item);
                            break;
                        // Any stage other than the three known ones is placed in the training
                        // list.
                        default:
                            _trainingItems.Add(item);
                            break;
                    }
                }
            }
            // Renumbers after loading, then clears _oldItem and resets ConceptSavePending, so a
            // freshly loaded session counts as unchanged and CanSaveEdits stays false until
            // something is edited.
            ResetSequenceNumbers();
            _oldItem = null;
            ConceptSavePending = false;
        }
        #endregion Configuration

        #region Properties

        public int SeqNr
        {
            // Reads the session loaded at construction, not the copy used by the last save.
            get { return _session.SeqNr; }
        }

        public string TrainingState
        {
            get
            {
                LorraZo.Model.Enums.ActivityState state = LorraZo.Model.ActivityState.Convert(_session.ActivityStateID);
                return StringLibrary.GetTrainingActivityState(state);
            }
        }

        public bool IsNewTraining
        {
            get;
            set;
        }

        #endregion Properties

        #region Commands
        public ICommand SaveEditsCommand
        {
            get
            {
                // CanExecute follows CanSaveEdits, so Save is enabled only when there are pending
                // changes and at least one item.
                if (_saveEditsCommand == null)
                    _saveEditsCommand = new RelayCommand(param => this.SaveEdits(),
                        param => this.CanSaveEdits);

                return _saveEditsCommand;
            }
        }

        public ICommand CancelSaveEditsCommand
        {
            get
            {
                if (_cancelSaveEditsCommand == null)
                    _cancelSaveEditsCommand = new RelayCommand(param => this.CancelSaveEdits());

                return _cancelSaveEditsCommand;
            }
        }

        public ICommand AddEditsCommand
        {
            get
            {
                // Add is enabled for any non-empty concept, even without pending changes; AddEdits
                // then treats that case as a cancel.
                if (_addEditsCommand == null)
                    _addEditsCommand = new RelayCommand(param => this.AddEdits(),
                        param => this.CanAddEdits);

                return _addEditsCommand;
            }
        }

        public ICommand CancelAddEditsCommand
        {
            get
            {
                if (_cancelAddEditsCommand == null)
                    _cancelAddEditsCommand = new RelayCommand(param => this.CancelAddEdits());

                return _cancelAddEditsCommand;
            }
        }
        
        #endregion Commands

        #region Inherited

        public override void MergeTraining(TrainingViewModelBase training)
        {
            if (training == null)
            {
                return;
            }

            // Merged items are converted for the parent's patient. With any other parent type,
            // patientID stays 0.
            int patientID = 0;
            if (_parent is TrainingProgramCreationViewModel)
            {
                patientID = (_parent as TrainingProgramCreationViewModel).PatientID;
            }

            // By default copy order of exercises
            if (IsEmpty)
            {
                // Only an empty concept takes over the merged training's fixed-order flag, so
                // merging into existing items keeps the current setting.
                FixedOrder = training.FixedOrder;
            }

            TrainItemViewModelBase item;
            // copy items while keeping same order
            int seqNr = GetMaxSeqNr(TrainStage.WARMING_UP);
            if (training.WarmupItems != null)
            {
                foreach (TrainItemViewModelBase tItem in training.WarmupItems)
                {
                    if(tItem.InGym == true)
                    {
                        seqNr++;
                        item = CopyTrainingItem(seqNr, tItem);
                        // A null copy is skipped, and the number it consumed stays as a gap until
                        // ResetSequenceNumbers runs below.
                        if (item != null)
                        {
                            item.ConvertForPatient(patientID);
                            _warmupItems.Add(item);
                        }
                    }
                }
            }

            seqNr = GetMaxSeqNr(TrainStage.TRAIN_POWER);
            if (training.TrainingItems != null)
            {
                foreach (TrainItemViewModelBase tItem in training.TrainingItems)
                {
                    if (tItem.InGym == true)
                    {
                        seqNr++;
                        item = CopyTrainingItem(seqNr, tItem);
                        if (item != null)
                        {
                            item.ConvertForPatient(patientID);
                            _trainingItems.Add(item);
                        }
                    }
                }
            }

            seqNr = GetMaxSeqNr(TrainStage.COOLING_DOWN);
            if (training.CooldownItems != null)
            {
                foreach (TrainItemViewModelBase tItem in training.CooldownItems)
                {
                    if (tItem.InGym == true)
                    {
                        seqNr++;
                        item = CopyTrainingItem(seqNr, tItem);
                        if (item != null)
                        {
                            item.ConvertForPatient(patientID);
                            _cooldownItems.Add(item);
                        }
                    }
                }
            }

            // Renumbering after all three stages closes any gaps, and setting ConceptSavePending
            // makes Save available.
            ResetSequenceNumbers();
            ConceptSavePending = true;

            // update visibility of ui elements
            base.OnPropertyChanged("WarmupItemsVisible");
            base.OnPropertyChanged("TrainingItemsVisible");
            base.OnPropertyChanged("CooldownItemsVisible");
            base.OnPropertyChanged("FixedOrderVisible");

            // notify parent that edits have been made
            _parent.OnTrainingConceptChanged();
        }

        /// <summary>
        /// Add training item to specific training stage (tab) inside the concept.
        /// </summary>
        /// <param name="item"></param>
        public override void AddTrainingItemToConcept(MachineDetailViewModelBase item)
        {
            // The new item goes after the highest number in its chosen stage: after 4 it gets 5.
            int seqNr = GetMaxSeqNr(item.SelectedTrainingStageValue);

            // create new item, replace old if it was before taken in use
            TrainItemViewModelBase vm = AcceptTrainingItem(seqNr + 1, item);
            // A null from AcceptTrainingItem leaves the concept and ConceptSavePending untouched,
            // and the parent is not notified.
            if(vm == null)
            {
                return;
            }

            // Only the changed stage's visibility is raised, and FixedOrderVisible only for the
            // training stage. A stage outside these three adds the item to no list.
            switch (item.SelectedTrainingStageValue)
            {
                case TrainStage.WARMING_UP:
                    _warmupItems.Add(vm);
                    base.OnPropertyChanged("WarmupItemsVisible");
                    break;
                case TrainStage.COOLING_DOWN:
                    _cooldownItems.Add(vm);
                    base.OnPropertyChanged("CooldownItemsVisible");
                    break;
                case TrainStage.TRAIN_POWER:
                    _trainingItems.Add(vm);
                    base.OnPropertyChanged("TrainingItemsVisible");
                    base.OnPropertyChanged("FixedOrderVisible");
                    break;
            }
            
            // order the items within (possibly) stage in sequence
            ResetSequenceNumbers();

            // The parent gets OnTrainingConceptCustomised here, whereas MergeTraining calls
            // OnTrainingConceptChanged.
            ConceptSavePending = true;

            // notify parent that edits have been made
            _parent.OnTrainingConceptCustomised();
        }

        /// <summary>
        /// A request to edit some training item in concept was made. This ViewModel handles the edit request.
        /// </summary>
        /// <param name="item">Training item that is about to be edited</param>
        public override void OnTrainingItemRequestEdit(TrainItemViewModelBase item)
        {
            // The old item and its stage are recorded before the editor viewmodel is built.
            // CreateEditableItem clears _oldItem again after a reload.
            _oldItem = item;
            _oldItemTrainingStage = item.SelectedTrainingStageValue;
            
            MachineDetailViewModelBase newItem = EditTrainingItem(item);

            // notify parent viewmodel that item is being edited, so it can
            // show a specific viewmodel for machine editing
            _parent.OnTrainingItemToBeEdited(newItem);
        }

        #endregion Inherited

        #region Save methods

        private bool CanSaveEdits
        {
            // Needs both pending changes and at least one item, so an emptied concept cannot be
            // saved through this command.
            get { return this.ConceptSavePending && (this.IsEmpty == false); }
        }

        /// <summary>
        /// Save edits in selected session to db. Add changes to program using same Training name
        /// </summary>
        private bool SaveEdits()
        {
            // Save session to DB
            Training session = DB_SaveTrainingInProgram();

            // A failure anywhere in the database step returns false, and the parent is not told.
            if (session == null)
            {
                return false;
            }

            // Notify parent that edits have been done and should be shown to user (if any)
            if (_parent is TrainingProgramCreationViewModel)
            {
                (_parent as TrainingProgramCreationViewModel).OnEditsSavedToDB(session.TrainingID);
            }
            
            return (session != null);
        }

        private void CancelSaveEdits()
        {
             // Tell parent viewmodel that the edits done to this session will be cancelled (empty if new empty session). Otherwise open training templates in ui.
            if (_parent is TrainingProgramCreationViewModel)
            {
                (_parent as TrainingProgramCreationViewModel).OnEditsCancelled(this._editItemTrainingID);
            }
            
        }

        private bool CanAddEdits
        {
            get { return this.IsEmpty == false; }
        }

        /// <summary>
        /// Add edits done to training (to end of training program)
        /// </summary>
        private void AddEdits()
        {
            // Without pending changes nothing is written, and the parent receives
            // OnEditsCancelled, the same callback as a cancelled edit.
            if (ConceptSavePending)
            {
                Training session = DB_SaveTrainingInProgram();
                if (session == null)
                {
                    return;
                }
                // Tell parent viewmodel that everything went well with the save
                if (_parent is TrainingProgramCreationViewModel)
                {
                    (_parent as TrainingProgramCreationViewModel).OnEditsSavedToDB(session.TrainingID);
                }
            }
            else
            {
                // The user closed with no changes. 
                if (_parent is TrainingProgramCreationViewModel)
                {
                    (_parent as TrainingProgramCreationViewModel).OnEditsCancelled(this._editItemTrainingID);
                }
            }
        }

        /// <summary>
        /// Uses OnAddSessionCancelled, a different callback from the edit-cancel path.
        /// </summary>
        private void CancelAddEdits()
        {
            // Tell parent viewmodel that the training session edits were cancelled.
            if (_parent is TrainingProgramCreationViewModel)
            {
                (_parent as TrainingProgramCreationViewModel).OnAddSessionCancelled(this._editItemTrainingID);
            }
        }

        /// <summary>
        /// Replaces rather than merges. All stored items of the training are deleted first, then
        /// every item in the three lists is added back in warm-up, training, cool-down order and in
        /// list order, all through one unit of work. Any false or null step returns null;
        /// SaveUowAndInformUser is the final step, and its failure also gives null.
        /// </summary>
        private Training DB_SaveTrainingInProgram()
        {
            // save data to db
            Training session;
            using (UnitOfWork uow = new UnitOfWork())
            {
                // Remove items that are from this training
                bool suc = uow.Trainings.DeleteTrainingItems(_editItemTrainingID);
                if (!suc)
                {
                    return null;
                }
                // The session is loaded in this same unit of work rather than taken from _session.
                session = uow.Trainings.GetByPrimaryKey(_editItemTrainingID);
                if (session == null)
                {
                    return null;
                }

                // Stored as sbyte 1 or 0, matching the nonzero check used when loading.
                session.FixedOrder = (sbyte)((_fixedOrder) ? 1 : 0);

                ITrainingItem iModel;

                #region Warmup items

                if (_warmupItems != null)
                {
                    foreach (TrainItemViewModelBase item in _warmupItems)
                    {
                        // Each viewmodel becomes a model item through TrainingItemCreation and is
                        // added in list order.
                        iModel = TrainingItemCreation.CreateTrainingItem(item);
                        session.AddTrainingItem(iModel);
                    }
                }

                #endregion Warmup items

                #region Training items

                if (_trainingItems != null)
                {
                    foreach (TrainItemViewModelBase item in _trainingItems)
                    {
                        iModel = TrainingItemCreation.CreateTrainingItem(item);
                        session.AddTrainingItem(iModel);
                    }
                }

                #endregion Training items

                #region Cooldown items

                if (_cooldownItems != null)
                {
                    foreach (TrainItemViewModelBase item in _cooldownItems)
                    {
                        iModel = TrainingItemCreation.CreateTrainingItem(item);
                        session.AddTrainingItem(iModel);
                    }
                }
                #endregion Cooldown items

                if(!ApplicationController.Instance.SaveUowAndInformUser(uow))
                {
                    return null;
                }
            }

            // Returned after the unit of work is disposed; callers here read only its TrainingID.
            return session;
        }

        #endregion Save methods

        #region ISessionDetail methods
        public bool SaveEditSheet()
        {
            // Interface entry point with SaveEdits' behaviour, including its false result on
            // failure. It does not check CanSaveEdits, so it writes even without pending changes.
            return SaveEdits();
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Same guarded pattern as the dialog viewmodels: message unregistration only on explicit
        /// disposal, exceptions logged, and base Dispose always called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Unregister event listeners
                        UnregisterMessages();
                    }

                    // Mark that the object is now disposed.
                    disposed = true;
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
                }
                finally
                {
                    // Call base class implementation
                    base.Dispose(disposing);
                }
            }
        }
        #endregion IDisposable Members
    }
}
