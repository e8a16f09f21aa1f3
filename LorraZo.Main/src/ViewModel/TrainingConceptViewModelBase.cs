/*
 * Holds the editable training plan shared by the patient and program training screens: three
 * ordered lists of train items for the warm-up, main and cool-down stages, plus a name and a
 * fixed-order flag. Items come from quick-start copies, from strength or cardio protocols, from
 * merged trainings, and from the machine detail editor. Every change renumbers SeqNr across all
 * three lists, sets the save-pending flag, and reports back to the parent editor. The main-stage
 * list can also be reordered through two commands. CreateTrainingFromConcept finally turns the
 * lists into a Training model object whose items follow that same stage order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Items and machine detail screens built here get this instance as their owner, which is why
    /// the class acts as both the machine detail container and the training item container.
    /// </summary>
    public abstract class TrainingConceptViewModelBase : ViewModelBase, IContainerMachineDetail, IContainerTrainingItem
    {
        // DEFAULT VALUES 
        public String DEFAULT_TRAINING_NAME = String.Empty;

        // FIELDS 
        protected String _name;
        /// <summary>
        /// It is written into the Training as 1 or 0, and it is forced back to false whenever the
        /// concept becomes empty.
        /// </summary>
        protected Boolean _fixedOrder;

        /// <summary>
        /// SeqNr numbering runs continuously across the three lists: warm-up first, then main, then
        /// cool-down. Only the main list can be reordered by command, and only its count drives
        /// FixedOrderVisible.
        /// </summary>
        protected ObservableCollection<TrainItemViewModelBase> _warmupItems;
        protected ObservableCollection<TrainItemViewModelBase> _trainingItems;
        protected ObservableCollection<TrainItemViewModelBase> _cooldownItems;

        // A reference to the parent (a patient or program training creation ViewModel) is needed in order to call specific methods (i.e. to select training base creation). 
        protected ITrainingEditor _parent;

        /// <summary>
        /// Both commands are built lazily on first access and then cached.
        /// </summary>
        private RelayCommand _moveTrainingItemUpCommand;
        private RelayCommand _moveTrainingItemDownCommand;

        /// <summary>
        /// Only the ConceptSavePending setter writes this field after construction, so changes to
        /// it always reach the parent through that setter.
        /// </summary>
        private Boolean _conceptSavePending;

        // Used when editing a concept item, in order to keep track of the concept area which contained the previous item. 
        protected TrainItemViewModelBase _oldItem;
        /// <summary>
        /// Together with _oldItem, this records which stage list held the item being edited, so
        /// OnTrainingItemConfirmEdits knows where to remove it and where to put its replacement.
        /// This class only ever clears _oldItem, so both must be set before an edit is confirmed.
        /// </summary>
        protected TrainStage _oldItemTrainingStage;

        /// <summary>
        /// Guards Dispose so that its cleanup runs at most once.
        /// </summary>
        private Boolean disposed;


        // CONSTRUCTOR 
        public TrainingConceptViewModelBase(ITrainingEditor parent)
        {
            // The parent is called without null checks by the remove, add, edit, close and reset
            // paths, so a non-null parent is required.
            _parent = parent;

            // Fields are assigned directly rather than through the setters, so construction sends
            // no parent notifications and leaves the save flag false.
            _name = DEFAULT_TRAINING_NAME;
            _fixedOrder = false;

            _warmupItems = new ObservableCollection<TrainItemViewModelBase>();
            _trainingItems = new ObservableCollection<TrainItemViewModelBase>();
            _cooldownItems = new ObservableCollection<TrainItemViewModelBase>();

            _conceptSavePending = false;

            RegisterForMessages();
        }


        // METHODS 
        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #region "ITrainingConcept Members"

        // PROPERTIES 
        public String Name
        {
            get { return _name; }
            set
            {
                // The equality guard means that assigning the current name sends no
                // PropertyChanged event and no parent call.
                if (value == _name)
                    return;

                _name = value;
                OnPropertyChanged("Name");

                // Only a parent of type TrainingCreationViewModel hears about name changes. A
                // rename does not set ConceptSavePending.
                if (_parent is TrainingCreationViewModel)
                    (_parent as TrainingCreationViewModel).OnConceptNameChanged();
            }
        }

        public Boolean FixedOrder
        {
            get { return _fixedOrder; }
            set
            {
                if (value == _fixedOrder)
                    return;

                _fixedOrder = value;
                // Changing the order flag counts as an unsaved change. The parent is notified
                // through ConceptSavePending before this property's own change event fires.
                ConceptSavePending = true;
                OnPropertyChanged("FixedOrder");
            }
        }

        public Boolean FixedOrderVisible
        {
            // Fixed order only matters when there are at least two main-stage items to order, so
            // with 0 or 1 the option is hidden.
            get { return (_trainingItems.Count > 1); }
        }

        public ObservableCollection<TrainItemViewModelBase> WarmupItems
        {
            get { return _warmupItems; }
        }

        public ObservableCollection<TrainItemViewModelBase> TrainingItems
        {
            get { return _trainingItems; }
        }

        public ObservableCollection<TrainItemViewModelBase> CooldownItems
        {
            get { return _cooldownItems; }
        }

        public Boolean WarmupItemsVisible
        {
            get { return (_warmupItems.Count > 0); }
        }

        public Boolean TrainingItemsVisible
        {
            get { return (_trainingItems.Count > 0); }
        }

        public Boolean CooldownItemsVisible
        {
            get { return (_cooldownItems.Count > 0); }
        }

        // Indicates whether any changes were made to the training concept -> if yes, the save button should be enabled    
        public Boolean ConceptSavePending
        {
            get { return _conceptSavePending; }
            set
            {
                // Repeating the current value does nothing, so the parent is notified only on a
                // real transition between true and false.
                if (value == _conceptSavePending)
                    return;

                _conceptSavePending = value;
                // This setter raises no PropertyChanged of its own. Only a parent deriving from
                // TrainingCreationViewModelBase is told, for example so it can enable or disable
                // saving. Other parent types receive nothing.
                if (_conceptSavePending == true)
                {
                    if (_parent is TrainingCreationViewModelBase)
                        (_parent as TrainingCreationViewModelBase).OnConceptSavePending();
                }
                else
                {
                    if (_parent is TrainingCreationViewModelBase)
                        (_parent as TrainingCreationViewModelBase).OnConceptNoSavePending();
                }
            }
        }

        // Returns true, when there are no training items added to the concept. 
        public Boolean IsEmpty
        {
            get { return (_warmupItems.Count == 0 && _trainingItems.Count == 0 && _cooldownItems.Count == 0); }
        }

        // Returns true, when the name of the concept is different from the default name 
        public Boolean IsConceptNameSet
        {
            // This is a plain string comparison against the instance field, so any name that
            // differs from the default counts as set.
            get { return (Name != DEFAULT_TRAINING_NAME); }
        }

        // Column Headers 
        public String ExerciseHeader
        {
            get { return Strings.Label_Exercise; }   // "Exercise"
        }

        public String SeriesCountHeader
        {
            get { return ("# " + Strings.Label_Series); }    // "# Series" 
        }

        public String TotalQ2Header
        {
            get { return Strings.Quantity_Total; }   // "Total"
        }

        public String ProgressionHeader
        {
            get { return "% Progression"; }    // "% Progression"
        }

        #endregion

        #region "ITrainingConcept Methods"

        // METHODS 
        public void RemoveTrainingItem(TrainItemViewModelBase item)
        {
            // The item is removed from the first stage list that contains it. If no list contains
            // it, the renumbering, save flag and parent notification below still run.
            if (_warmupItems.Contains(item))
            {
                _warmupItems.Remove(item);
                OnPropertyChanged("WarmupItemsVisible");
            }
            else if (_trainingItems.Contains(item))
            {
                _trainingItems.Remove(item);
                OnPropertyChanged("TrainingItemsVisible");
                OnPropertyChanged("FixedOrderVisible");
            }
            else if (_cooldownItems.Contains(item))
            {
                _cooldownItems.Remove(item);
                OnPropertyChanged("CooldownItemsVisible");
            }

            // Closes the gap in the shared numbering. For example, removing the item with SeqNr 2
            // from 1,2,3,4 leaves 1,2,3.
            ResetSequenceNumbers();

            // If concept is empty now, reset the FixedOrder property 
            if (IsEmpty)
                FixedOrder = false;

            // Setting FixedOrder to false above can already raise the flag. Setting it here covers
            // every other removal.
            ConceptSavePending = true;

            // Notify parent that train item was deleted. Parents may choose to handle this message, or not. 
            _parent.OnTrainingConceptItemDeleted();
        }

        // Used, when loading a training and attaching it to a patient/training program 
        public abstract void MergeTraining(TrainingViewModelBase training);

        public void UnmergeTraining(TrainingViewModelBase unmergeTraining)
        {
            if (unmergeTraining == null)
                return;

            // Items are found by comparing property values through FindMatchingTrainingItem, not
            // by reference. Each item of the given training removes at most one concept item, so
            // two identical source items remove two identical concept items.
            if (unmergeTraining.WarmupItems != null)
            {
                foreach (TrainItemViewModelBase item in unmergeTraining.WarmupItems)
                {
                    TrainItemViewModelBase itemToUnmerge = FindMatchingTrainingItem(_warmupItems, item);

                    // When nothing matches, itemToUnmerge is null. Removing null finds nothing and
                    // leaves the list unchanged.
                    _warmupItems.Remove(itemToUnmerge);
                }
            }

            if (unmergeTraining.TrainingItems != null)
            {
                foreach (TrainItemViewModelBase item in unmergeTraining.TrainingItems)
                {
                    TrainItemViewModelBase itemToUnmerge = FindMatchingTrainingItem(_trainingItems, item);

                    _trainingItems.Remove(itemToUnmerge);
                }
            }

            if (unmergeTraining.CooldownItems != null)
            {
                foreach (TrainItemViewModelBase item in unmergeTraining.CooldownItems)
                {
                    TrainItemViewModelBase itemToUnmerge = FindMatchingTrainingItem(_cooldownItems, item);

                    _cooldownItems.Remove(itemToUnmerge);
                }
            }

            // Reset all training properties, if the training canceled was the only one in this concept 
            if (IsEmpty)
                FixedOrder = false;
            else
                ResetSequenceNumbers();

            // All visibility properties are raised because any of the three stages may have lost
            // items.
            OnPropertyChanged("WarmupItemsVisible");
            OnPropertyChanged("TrainingItemsVisible");
            OnPropertyChanged("CooldownItemsVisible");
            OnPropertyChanged("FixedOrderVisible");

            ConceptSavePending = true;
            // The unmerge reports OnTrainingConceptChanged, while the add and edit paths report
            // OnTrainingConceptCustomised.
            _parent.OnTrainingConceptChanged();
        }

        /// <summary>
        /// Gives SeqNr values 1..n across all three lists. Each list is ordered by its current
        /// SeqNr, not by its position in the collection. For example, warm-up holding SeqNrs {3,1}
        /// and main holding {7} becomes warm-up 1 and 2 (the old 1 first) and main 3. This is why
        /// new items only need a SeqNr larger than the others in their own stage.
        /// </summary>
        protected void ResetSequenceNumbers()
        {
            List<TrainItemViewModelBase> items;
            // The counter is shared across the three loops, so main-stage numbers continue after
            // the warm-up numbers and cool-down numbers continue after those.
            int count = 0;

            items = _warmupItems.OrderBy(t => t.SeqNr).ToList();
            if (items != null)
            {
                foreach (TrainItemViewModelBase item in items)
                {
                    count++;
                    item.SeqNr = count;
                }
            }

            items = _trainingItems.OrderBy(t => t.SeqNr).ToList();
            if (items != null)
            {
                foreach (TrainItemViewModelBase item in items)
                {
                    count++;
                    item.SeqNr = count;
                }
            }

            items = _cooldownItems.OrderBy(t => t.SeqNr).ToList();
            if (items != null)
            {
                foreach (TrainItemViewModelBase item in items)
                {
                    count++;
                    item.SeqNr = count;
                }
            }
        }

        /// <summary>
        /// Adds a copy of the given item, never the item itself. Its SeqNr is one above the current
        /// maximum of the target stage, so it lands last in that stage.
        /// </summary>
        public void AddQuickstartItemToConcept(TrainItemViewModelBase item, TrainStage trainingStage)
        {
            int seqNr = GetMaxSeqNr(trainingStage); // Sequence number in concept tables 
            var itemToCopy = CopyTrainingItem(seqNr + 1, item);
            // The copy is null when the machine's series type has no matching item class. In that
            // case the concept stays untouched and the flag is not set.
            if (itemToCopy == null)
                return;

            // The copy carries the stage it was placed in, and OnTrainingItemConfirmEdits later
            // compares against this value.
            itemToCopy.SelectedTrainingStageValue = trainingStage;
            switch (trainingStage)
            {
                case TrainStage.WARMING_UP:
                    _warmupItems.Add(itemToCopy);
                    OnPropertyChanged("WarmupItemsVisible");
                    break;

                case TrainStage.TRAIN_POWER:
                    _trainingItems.Add(itemToCopy);
                    OnPropertyChanged("TrainingItemsVisible");
                    OnPropertyChanged("FixedOrderVisible");
                    break;

                case TrainStage.COOLING_DOWN:
                    _cooldownItems.Add(itemToCopy);
                    OnPropertyChanged("CooldownItemsVisible");
                    break;
            }

            // Because the new SeqNr was only stage-relative, it may equal a number used in a later
            // stage. Renumbering resolves this, since each list is sorted on its own.
            ResetSequenceNumbers();

            ConceptSavePending = true;
            _parent.OnTrainingConceptCustomised();
        }

        /// <summary>
        /// Creates one strength item per exercise ID from the protocol, with consecutive SeqNrs
        /// after the stage maximum, and appends them all to the chosen stage. A null protocol or an
        /// empty or null ID list changes nothing.
        /// </summary>
        public void AddProtStrengthToConcept(ProtocolStrengthDetailVM protocol, List<int> exerIDs, TrainStage trainingStage)
        {
            if (protocol == null || exerIDs == null || exerIDs.Count < 1)
                return;

            TrainItemViewModelBase itemToCopy;
            List<TrainItemViewModelBase> items = new List<TrainItemViewModelBase>();

            // The patient ID is taken only from patient or program creation parents. Any other
            // parent leaves it at 0.
            int patID = 0;
            if (_parent is PatientTrainingCreationViewModel)
                patID = (_parent as PatientTrainingCreationViewModel).PatientID;
            else if (_parent is TrainingProgramCreationViewModel)
                patID = (_parent as TrainingProgramCreationViewModel).PatientID;

            int seqNr = GetMaxSeqNr(trainingStage);
            foreach (int exerID in exerIDs)
            {
                seqNr++;

                // Every exercise ID produces a strength item, whatever series type its exercise
                // has.
                itemToCopy = new StrengthTrainItemViewModel(this, seqNr, protocol, exerID, trainingStage, patID);
                if (itemToCopy != null)
                    items.Add(itemToCopy);
            }

            switch (trainingStage)
            {
                case TrainStage.WARMING_UP:
                    foreach (TrainItemViewModelBase item in items)
                    {
                        _warmupItems.Add(item);
                    }
                    OnPropertyChanged("WarmupItemsVisible");
                    break;

                case TrainStage.TRAIN_POWER:
                    foreach (TrainItemViewModelBase item in items)
                    {
                        _trainingItems.Add(item);
                    }
                    OnPropertyChanged("TrainingItemsVisible");
                    OnPropertyChanged("FixedOrderVisible");
                    break;

                case TrainStage.COOLING_DOWN:
                    foreach (TrainItemViewModelBase item in items)
                    {
                        _cooldownItems.Add(item);
                    }
                    OnPropertyChanged("CooldownItemsVisible");
                    break;
            }

            ResetSequenceNumbers();

            // The flag is set once for the whole batch, and the parent is notified once.
            ConceptSavePending = true;
            _parent.OnTrainingConceptCustomised();
        }

        /// <summary>
        /// Creates one cardio-family item per exercise ID. The item class is chosen from the series
        /// type of each exercise, and the items are appended to the chosen stage.
        /// </summary>
        public void AddProtCardioToConcept(ProtocolCardioDetailVM protocol, List<int> exerIDs, TrainStage trainingStage)
        {
            if (protocol == null || exerIDs == null || exerIDs.Count < 1)
                return;

            TrainItemViewModelBase itemToCopy = null;
            List<TrainItemViewModelBase> items = new List<TrainItemViewModelBase>();

            int patID = 0;
            if (_parent is PatientTrainingCreationViewModel)
                patID = (_parent as PatientTrainingCreationViewModel).PatientID;
            else if (_parent is TrainingProgramCreationViewModel)
                patID = (_parent as TrainingProgramCreationViewModel).PatientID;

            int seqNr = GetMaxSeqNr(trainingStage);
            SeriesType seriesType;
            foreach (int exerID in exerIDs)
            {
                seqNr++;

                // The series type comes from GlobalData, keyed by exercise ID. The quick-start and
                // edit paths instead look it up from the machine in the database.
                seriesType = GlobalData.ExerIDTestID_Series(exerID);

                switch (seriesType)
                {
                    case SeriesType.SERIES_CARDIO:
                        itemToCopy = new CardioTrainItemViewModel(this, seqNr, protocol, exerID, trainingStage, patID);
                        break;

                    case SeriesType.SERIES_MILL:
                        itemToCopy = new MillTrainItemViewModel(this, seqNr, protocol, exerID, trainingStage, patID);
                        break;

                    case SeriesType.SERIES_MOTION:
                        itemToCopy = new MotionTrainItemViewModel(this, seqNr, protocol, exerID, trainingStage, patID);
                        break;

                    // Exercises whose series type is not Cardio, Mill or Motion are skipped, but
                    // they have already used a seqNr. For example, IDs giving Cardio, Strength,
                    // Mill after a maximum of 2 yield SeqNrs 3 and 5, and ResetSequenceNumbers
                    // closes that gap.
                    default:
                        itemToCopy = null;
                        break;
                }

                if (itemToCopy != null)
                    items.Add(itemToCopy);
            }

            switch (trainingStage)
            {
                case TrainStage.WARMING_UP:
                    foreach (TrainItemViewModelBase item in items)
                    {
                        _warmupItems.Add(item);
                    }
                    OnPropertyChanged("WarmupItemsVisible");
                    break;

                case TrainStage.TRAIN_POWER:
                    foreach (TrainItemViewModelBase item in items)
                    {
                        _trainingItems.Add(item);
                    }
                    OnPropertyChanged("TrainingItemsVisible");
                    OnPropertyChanged("FixedOrderVisible");
                    break;

                case TrainStage.COOLING_DOWN:
                    foreach (TrainItemViewModelBase item in items)
                    {
                        _cooldownItems.Add(item);
                    }
                    OnPropertyChanged("CooldownItemsVisible");
                    break;
            }

            ResetSequenceNumbers();

            ConceptSavePending = true;
            _parent.OnTrainingConceptCustomised();
        }

        /// <summary>
        /// Returns the highest SeqNr in one stage, or 0 when the stage is empty or the stage value
        /// is not one of the three. Because numbering is shared, warm-up 1,2 and main 3,4 give 2
        /// for warm-up and 4 for main.
        /// </summary>
        protected int GetMaxSeqNr(TrainStage stage)
        {
            List<int> seqNrList;

            switch (stage)
            {
                case TrainStage.WARMING_UP:
                    seqNrList = _warmupItems.Select(i => i.SeqNr).ToList();
                    break;

                case TrainStage.TRAIN_POWER:
                    seqNrList = _trainingItems.Select(i => i.SeqNr).ToList();
                    break;

                case TrainStage.COOLING_DOWN:
                    seqNrList = _cooldownItems.Select(i => i.SeqNr).ToList();
                    break;

                default:
                    seqNrList = null;
                    break;
            }

            if (seqNrList != null && seqNrList.Count() > 0)
                return seqNrList.Max();
            else
                return 0;
        }

        /// <summary>
        /// Builds a new item of the class matching the machine's series type, owned by this
        /// concept, with the given SeqNr. Returns null for any other series type.
        /// </summary>
        protected TrainItemViewModelBase CopyTrainingItem(int seqNr, TrainItemViewModelBase item)
        {
            TrainItemViewModelBase itemCopy;
            SeriesType seriesType;
            // A short-lived UnitOfWork is opened only to read the series type, and it is disposed
            // before the item is constructed.
            using (UnitOfWork uofw = new UnitOfWork())
            {
                seriesType = uofw.Machines.GetSeriesTypeFromMachine(item.MachineID);
            }

            switch (seriesType)
            {
                case SeriesType.SERIES_STRENGTH:
                    itemCopy = new StrengthTrainItemViewModel(this, seqNr, item);
                    break;

                case SeriesType.SERIES_CARDIO:
                    itemCopy = new CardioTrainItemViewModel(this, seqNr, item);
                    break;

                case SeriesType.SERIES_MILL:
                    itemCopy = new MillTrainItemViewModel(this, seqNr, item);
                    break;

                case SeriesType.SERIES_MOTION:
                    itemCopy = new MotionTrainItemViewModel(this, seqNr, item);
                    break;

                default:
                    itemCopy = null;
                    break;
            }
            return itemCopy;
        }

        // Creates a new training (with all its training items) from the items of the concept 
        public Training CreateTrainingFromConcept(int indicationID)
        {
            // The training name starts empty here; nothing in this method fills it in.
            String trainingName = "";
            int lastSeqNr;

            // An indicationID of 0 skips the database and numbers the training 1. Otherwise it
            // follows the last stored number; for example, a last SeqNr of 4 gives 5.
            if (indicationID == 0)
            {
                lastSeqNr = 0;
            }
            else
            {
                using (UnitOfWork uofw = new UnitOfWork())
                {
                    lastSeqNr = uofw.Trainings.GetLastTrainingSeqNr(indicationID);
                }
            }

            ITrainingItem trainingItem;

            // The Training is built in memory and returned to the caller. FixedOrder is stored as
            // an sbyte, 1 or 0.
            Training training = new Training()
            {
                IndicationID = indicationID,
                SeqNr = lastSeqNr + 1,
                CreationDate = DateTime.Now,
                FixedOrder = _fixedOrder ? (sbyte)1 : (sbyte)0,
                ActivityStateID = LorraZo.Model.ActivityState.Convert(LorraZo.Model.Enums.ActivityState.Initial),
                Name = trainingName,
                Remarks = "",
                TestDone = 0
            };

            // Items are added warm-up, then main, then cool-down, each in collection order rather
            // than SeqNr order. The two orders agree as long as every change path keeps them
            // aligned.
            if (_warmupItems != null)
            {
                foreach (TrainItemViewModelBase item in _warmupItems)
                {
                    trainingItem = TrainingItemCreation.CreateTrainingItem(item);
                    training.AddTrainingItem(trainingItem);
                }
            }

            if (_trainingItems != null)
            {
                foreach (TrainItemViewModelBase item in _trainingItems)
                {
                    trainingItem = TrainingItemCreation.CreateTrainingItem(item);
                    training.AddTrainingItem(trainingItem);
                }
            }

            if (_cooldownItems != null)
            {
                foreach (TrainItemViewModelBase item in _cooldownItems)
                {
                    trainingItem = TrainingItemCreation.CreateTrainingItem(item);
                    training.AddTrainingItem(trainingItem);
                }
            }

            return training;
        }


        /// <summary>
        /// Scans all three stages and returns true on the first item that uses the machine.
        /// </summary>
        public Boolean ContainsMachine(int machineID)
        {
            if (_warmupItems != null)
            {
                foreach (TrainItemViewModelBase item in _warmupItems)
                {
                    if (item.MachineID == machineID)
                        return true;
                }
            }

            if (_trainingItems != null)
            {
                foreach (TrainItemViewModelBase item in _trainingItems)
                {
                    if (item.MachineID == machineID)
                        return true;
                }
            }

            if (_cooldownItems != null)
            {
                foreach (TrainItemViewModelBase item in _cooldownItems)
                {
                    if (item.MachineID == machineID)
                        return true;
                }
            }

            return false;
        }

        #endregion

        // Shared MACHINE DETAIL methods (used by CARDIO, MILLS, MOTION, STRENGTH machines) 

        public void MachineDetailCloseOption()
        {
            // The concept does not close the machine detail screen itself; it asks the parent to
            // do it.
            _parent.OnMachineDetailCloseRequest();
        }

        public abstract void AddTrainingItemToConcept(MachineDetailViewModelBase item);

        /// <summary>
        /// Replaces the item being edited (_oldItem) with a new item built from the detail screen.
        /// If the stage did not change, the new item takes the old one's position. If it did
        /// change, it is appended to the new stage.
        /// </summary>
        public void OnTrainingItemConfirmEdits(MachineDetailViewModelBase editedItem)
        {
            if (editedItem == null)
                return;

            // Create a new TrainItem as accepted one from Machine Detail screen 

            TrainItemViewModelBase item = AcceptTrainingItem(editedItem.SeqNr, editedItem);

            // An unknown series type yields no item. The old item then stays in place, and
            // _oldItem is not cleared.
            if (item == null)
                return;


            // position stays 0 if _oldItemTrainingStage is none of the three stages. Otherwise it
            // is the old item's index, captured before the removal so that the same slot can be
            // reused.
            int position = 0;

            // Delete the old item from the concept 
            switch (_oldItemTrainingStage)
            {
                case TrainStage.WARMING_UP:
                    position = _warmupItems.IndexOf(_oldItem);
                    _warmupItems.Remove(_oldItem);
                    break;

                case TrainStage.TRAIN_POWER:
                    position = _trainingItems.IndexOf(_oldItem);
                    _trainingItems.Remove(_oldItem);
                    break;

                case TrainStage.COOLING_DOWN:
                    position = _cooldownItems.IndexOf(_oldItem);
                    _cooldownItems.Remove(_oldItem);
                    break;
            }


            // Cleared so that a later confirm cannot remove this item a second time.
            _oldItem = null;

            int seqNr;

            // Add the new one to the concept 
            // The chosen training stage is the same as before -> The new item gets placed at the same position as the old one 
            if (item.SelectedTrainingStageValue == _oldItemTrainingStage)
            {
                // Re-inserting at the old index keeps the list order. The item keeps the SeqNr it
                // was given from the detail screen.
                switch (item.SelectedTrainingStageValue)
                {
                    case TrainStage.WARMING_UP:
                        _warmupItems.Insert(position, item);
                        break;

                    case TrainStage.TRAIN_POWER:
                        _trainingItems.Insert(position, item);
                        break;

                    case TrainStage.COOLING_DOWN:
                        _cooldownItems.Insert(position, item);
                        break;
                }
            }
            else
            {
                // The item goes to the end of the new stage. For example, a cool-down maximum of 9
                // gives the item SeqNr 10 before renumbering.
                seqNr = GetMaxSeqNr(item.SelectedTrainingStageValue);
                item.SeqNr = seqNr + 1;

                switch (item.SelectedTrainingStageValue)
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
                }
            }

            // Renumbering closes the hole left in the old stage and fits the item into its new
            // stage.
            ResetSequenceNumbers();

            ConceptSavePending = true;

            _parent.OnTrainingConceptCustomised();

            // Visibility is raised for every stage because removal and insertion may have touched
            // two different lists.
            OnPropertyChanged("WarmupItemsVisible");
            OnPropertyChanged("TrainingItemsVisible");
            OnPropertyChanged("FixedOrderVisible");
            OnPropertyChanged("CooldownItemsVisible");
        }

        public void OnTrainingItemCancelEdits()
        {
            // Cancelling only forgets the pending edit. The concept lists are never changed while
            // editing.
            _oldItem = null;
        }

        public abstract void OnTrainingItemRequestEdit(TrainItemViewModelBase item);

        /// <summary>
        /// Opens the machine detail screen class matching the item's series type, with this concept
        /// as the container that receives the result. Returns null for any other series type.
        /// </summary>
        protected MachineDetailViewModelBase EditTrainingItem(TrainItemViewModelBase item)
        {
            MachineDetailViewModelBase machineDetail;
            SeriesType seriesType;
            using (UnitOfWork uofw = new UnitOfWork())
            {
                seriesType = uofw.Machines.GetSeriesTypeFromMachine(item.MachineID);
            }

            switch (seriesType)
            {
                case SeriesType.SERIES_STRENGTH:
                    machineDetail = new StrengthMachineDetailViewModel(this, item);
                    break;

                case SeriesType.SERIES_CARDIO:
                    machineDetail = new CardioMachineDetailViewModel(this, item);
                    break;

                case SeriesType.SERIES_MILL:
                    machineDetail = new MillMachineDetailViewModel(this, item);
                    break;

                case SeriesType.SERIES_MOTION:
                    machineDetail = new MotionMachineDetailViewModel(this, item);
                    break;

                default:
                    machineDetail = null;
                    break;

            }
            return machineDetail;
        }

        /// <summary>
        /// Turns a confirmed detail screen back into a train item of the matching class with the
        /// given SeqNr. Returns null for any other series type, and OnTrainingItemConfirmEdits then
        /// leaves the concept unchanged.
        /// </summary>
        protected TrainItemViewModelBase AcceptTrainingItem(int seqNr, MachineDetailViewModelBase item)
        {
            TrainItemViewModelBase trainItem;
            SeriesType seriesType;
            using (UnitOfWork uofw = new UnitOfWork())
            {
                seriesType = uofw.Machines.GetSeriesTypeFromMachine(item.MachineID);
            }

            switch (seriesType)
            {
                case SeriesType.SERIES_STRENGTH:
                    trainItem = new StrengthTrainItemViewModel(this, seqNr, item);
                    break;

                case SeriesType.SERIES_CARDIO:
                    trainItem = new CardioTrainItemViewModel(this, seqNr, item);
                    break;

                case SeriesType.SERIES_MILL:
                    trainItem = new MillTrainItemViewModel(this, seqNr, item);
                    break;

                case SeriesType.SERIES_MOTION:
                    trainItem = new MotionTrainItemViewModel(this, seqNr, item);
                    break;

                default:
                    trainItem = null;
                    break;
            }

            return trainItem;
        }

        // Clears all concept items. Called, when new training gets created.
        public void OnNewTrainingCreated(String newName)
        {
            // The order matters: ClearAllTrainingItems sets FixedOrder to false, which can raise
            // the save flag, so the flag is cleared last.
            ClearAllTrainingItems();
            Name = newName;
            ConceptSavePending = false;
        }

        public void OnTrainingCancelled()
        {
            ClearAllTrainingItems();
            // This resets Name through its setter, so a TrainingCreationViewModel parent still
            // hears about the name change.
            Name = DEFAULT_TRAINING_NAME;
            ConceptSavePending = false;
        }

        // MOVE TRAINING ITEM COMMANDS 
        // ---------------------------

        // Move a training item UP 

        public ICommand MoveTrainingItemUpCommand
        {
            get
            {
                if (_moveTrainingItemUpCommand == null)
                {
                    // Execute and CanExecute both look up the selected main-stage item each time
                    // they run, so nothing is cached between calls.
                    _moveTrainingItemUpCommand = new RelayCommand(param => this.MoveTrainingItemUp(),
                                                                  param => this.CanMoveTrainingItemUp);
                }
                return _moveTrainingItemUpCommand;
            }
        }

        private Boolean CanMoveTrainingItemUp
        {
            get
            {
                // Only the main stage is searched, so warm-up and cool-down items can never be
                // moved by these commands.
                TrainItemViewModelBase item = GetSelectedTrainingItem();
                if (item == null)
                    return false;

                // Check if any of the concept items is selected 
                int itemPos = _trainingItems.IndexOf(item);

                // The first item cannot move up. A position of -1 cannot occur here, because the
                // selected item was taken from this same list.
                if (itemPos <= 0)
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Re-checks the same conditions as CanMoveTrainingItemUp, because the selection may have
        /// changed since the command was enabled.
        /// </summary>
        private void MoveTrainingItemUp()
        {
            try
            {
                TrainItemViewModelBase item = GetSelectedTrainingItem();
                if (item == null)
                    return;

                int itemPos = _trainingItems.IndexOf(item);

                if (itemPos <= 0)
                    return;

                TrainItemViewModelBase itemUp = _trainingItems.ElementAt(itemPos - 1);
                if (itemUp == null)
                    return;

                // Moving the selected item up is done by swapping SeqNrs and then moving its
                // predecessor down. For example, main [A(4), B(5)] with B selected becomes [B(4),
                // A(5)], so list order and SeqNr order stay in step without renumbering.
                SwapSeqNrs(item, itemUp);
                MoveItemDownList(_trainingItems, itemUp);

                ConceptSavePending = true;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so a failed move leaves the list as far as it
                // got and never reaches the UI.
                ErrorLogFile.LogException(ex);
            }
        }

        // Move a training item DOWN 

        public ICommand MoveTrainingItemDownCommand
        {
            get
            {
                if (_moveTrainingItemDownCommand == null)
                {
                    _moveTrainingItemDownCommand = new RelayCommand(param => this.MoveTrainingItemDown(),
                                                                    param => this.CanMoveTrainingItemDown);
                }
                return _moveTrainingItemDownCommand;
            }
        }

        private Boolean CanMoveTrainingItemDown
        {
            get
            {
                TrainItemViewModelBase item = GetSelectedTrainingItem();
                if (item == null)
                    return false;

                // Check if any of the concept items is selected 
                int itemPos = _trainingItems.IndexOf(item);

                // The last item cannot move down. For example, with 3 items, index 2 is rejected.
                if (itemPos >= _trainingItems.Count - 1)
                    return false;

                return true;
            }
        }

        private void MoveTrainingItemDown()
        {
            try
            {
                TrainItemViewModelBase item = GetSelectedTrainingItem();
                if (item == null)
                    return;

                int itemPos = _trainingItems.IndexOf(item);

                if (itemPos >= _trainingItems.Count - 1)
                    return;

                TrainItemViewModelBase itemDown = _trainingItems.ElementAt(itemPos + 1);

                if (itemDown == null)
                    return;

                // This mirrors MoveTrainingItemUp: the follower moves up one slot, and the two
                // SeqNrs are swapped.
                SwapSeqNrs(item, itemDown);
                MoveItemUpList(_trainingItems, itemDown);

                ConceptSavePending = true;
            }

            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Returns the first main-stage item whose IsTrainingItemSelected flag is true. If several
        /// are flagged, the earliest one wins.
        /// </summary>
        private TrainItemViewModelBase GetSelectedTrainingItem()
        {
            if (_trainingItems != null)
            {
                foreach (TrainItemViewModelBase item in _trainingItems)
                {
                    if (item.IsTrainingItemSelected == true)
                        return item;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing for the first element. Removal followed by insertion fires two collection
        /// change events.
        /// </summary>
        private void MoveItemUpList(ObservableCollection<TrainItemViewModelBase> itemList, TrainItemViewModelBase item)
        {
            int position = itemList.IndexOf(item);
            if (position > 0)
            {
                itemList.Remove(item);
                itemList.Insert(position - 1, item);
            }
        }

        /// <summary>
        /// Does nothing for the last element. The insert index is the one computed before removal,
        /// which after removal is exactly one slot further down.
        /// </summary>
        private void MoveItemDownList(ObservableCollection<TrainItemViewModelBase> itemList, TrainItemViewModelBase item)
        {
            int position = itemList.IndexOf(item);
            if (position < itemList.Count - 1)
            {
                itemList.Remove(item);
                itemList.Insert(position + 1, item);
            }
        }

        // Exchanges SeqNrs of two training items 
        private static void SwapSeqNrs(TrainItemViewModelBase item1, TrainItemViewModelBase item2)
        {
            // Null items are ignored, leaving both SeqNrs unchanged.
            if (item1 == null || item2 == null)
                return;

            int seqnr = item1.SeqNr;
            item1.SeqNr = item2.SeqNr;
            item2.SeqNr = seqnr;
        }

        private void ClearAllTrainingItems()
        {
            // New collection instances replace the old ones rather than clearing them. That is why
            // the collection properties are raised below, so bindings pick up the new lists, while
            // any holder of an old instance still sees its old items.
            _warmupItems = new ObservableCollection<TrainItemViewModelBase>();
            _trainingItems = new ObservableCollection<TrainItemViewModelBase>();
            _cooldownItems = new ObservableCollection<TrainItemViewModelBase>();
            FixedOrder = false;

            // Update properties of ViewModel 
            OnPropertyChanged("WarmupItems");
            OnPropertyChanged("TrainingItems");
            OnPropertyChanged("CooldownItems");
            OnPropertyChanged("IsEmpty");

            OnPropertyChanged("FixedOrderVisible");
            OnPropertyChanged("WarmupItemsVisible");
            OnPropertyChanged("TrainingItemsVisible");
            OnPropertyChanged("CooldownItemsVisible");

            // The parent is told after all property events, so it sees an already empty concept.
            _parent.OnTrainingConceptReset();
        }

        /// <summary>
        /// Accepts an observablecollection of train items, as well as the item that the method should search for in the list. 
        /// Accesses as many properties as deemed neccessary to find the item under consideration (currently 8 properties are accessed) 
        /// and returns the resulting train item (together with all its series). 
        /// </summary>
        /// <param name="_itemList"> The list in which to search for the train item. </param>
        /// <param name="searchItem"> The item which needs to be found. </param>
        /// <returns></returns>
        private TrainItemViewModelBase FindMatchingTrainingItem(ObservableCollection<TrainItemViewModelBase> _itemList,
                                                                TrainItemViewModelBase searchItem)
        {
            // Candidates are narrowed by one property at a time, but only while more than one
            // remains. A single item with the same machine name is returned even if its series,
            // pause or quantities differ. If a filter leaves none, the result is null. For
            // example, two leg items with 3 and 4 series, searched with 3, leave one.
            List<TrainItemViewModelBase> matchItemList;
            List<TrainItemViewModelBase> unMatchItemList;

            matchItemList = _itemList.Where(i => i.MachineName == searchItem.MachineName).ToList();

            if (matchItemList.Count > 1)
                matchItemList = matchItemList.Where(i => i.SeriesCount == searchItem.SeriesCount).ToList();

            if (matchItemList.Count > 1)
                matchItemList = matchItemList.Where(i => i.SelectedPause == searchItem.SelectedPause).ToList();

            if (matchItemList.Count > 1)
                matchItemList = matchItemList.Where(i => i.SelectedQuantity1_ID == searchItem.SelectedQuantity1_ID).ToList();

            if (matchItemList.Count > 1)
                matchItemList = matchItemList.Where(i => i.SelectedQuantity2_ID == searchItem.SelectedQuantity2_ID).ToList();

            if (matchItemList.Count > 1)
                matchItemList = matchItemList.Where(i => i.SelectedExtraOption == searchItem.SelectedExtraOption).ToList();

            if (matchItemList.Count > 1)
                matchItemList = matchItemList.Where(i => i.SelectedTrainingBaseValue == searchItem.SelectedTrainingBaseValue).ToList();

            if (matchItemList.Count > 1)
                matchItemList = matchItemList.Where(i => i.SelectedClientCanAdjustValue == searchItem.SelectedClientCanAdjustValue).ToList();


            // By now all eight property filters have applied, so every remaining candidate has the
            // search item's series count, and the per-series comparison lines up index by index.
            if (matchItemList.Count > 1)
            {
                // Refine search
                unMatchItemList = new List<TrainItemViewModelBase>();

                foreach (TrainItemViewModelBase item in matchItemList)
                {
                    if (DoesSeriesListMatch(item, searchItem) == false)
                        unMatchItemList.Add(item);
                }
                foreach (TrainItemViewModelBase item in unMatchItemList)
                {
                    matchItemList.Remove(item);
                }
            }


            if (matchItemList.Count < 1)
                return null;                        // The item was not found 

            // When several candidates are still identical after every check, the first in list
            // order is returned.
            if (matchItemList.Count == 1)
                return matchItemList[0];            // Found exact ITEM, remove from concept. 

            // else  At this point there are some trainingItems, but we cannot be exat which one to delete. Just delete the first.    
            return matchItemList[0];
        }

        /// <summary>
        /// Compares the two quantity values of each series, from 1 up to the matching item's
        /// SeriesCount. It relies on the search item having at least that many series, which the
        /// SeriesCount filter before it guarantees.
        /// </summary>
        private static Boolean DoesSeriesListMatch(TrainItemViewModelBase matchingItem, TrainItemViewModelBase searchItem)
        {
            for (int i = 1; i <= matchingItem.SeriesCount; i++)
            {
                SeriesViewModelBase serMatch = matchingItem.GetSeries(i);
                SeriesViewModelBase serSearch = searchItem.GetSeries(i);

                if (serMatch.Quantity1Value != serSearch.Quantity1Value || serMatch.Quantity2Value != serSearch.Quantity2Value)
                    return false;
            }
            return true;
        }

        #region IDisposable Members

        protected override void Dispose(Boolean disposing)
        {
            // If an exception occurs before the flag is set, disposed stays false, so a later call
            // tries the cleanup again.
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // call your UnRegister() functions here
                        this.UnregisterMessages();

                        //  release managed resources here
                        if (_warmupItems != null)
                            _warmupItems.Clear();
                        if (_trainingItems != null)
                            _trainingItems.Clear();
                        if (_cooldownItems != null)
                            _cooldownItems.Clear();
                    }

                    this.disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // The base cleanup runs even when unregistering or clearing throws, though
                    // only on the first effective call.
                    base.Dispose(disposing);
                }
            }
        }
        #endregion  // IDisposable Member
    }

}
