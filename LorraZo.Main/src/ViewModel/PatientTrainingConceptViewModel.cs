/*
 * Loads a patient's stored training concept into three stage lists of item view models (warm-up,
 * main, cool-down), and lets staff add an item, merge another training in, or start editing an
 * item. InitConcept reads the concept header and its ordered items through short-lived units of
 * work. It keeps only exercises present in the gym, picks the item view model kind from each
 * exercise's series type and files the item by stage. Adding and merging append after the highest
 * sequence number of the target stage, then renumber, mark the concept as needing a save and
 * notify the parent. Edit requests record the item and its stage before handing an edit view model
 * to the parent.
 */
using System.Collections.Generic;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Model.Enums;
using LorraZo.Model;
using LorraZo.Business;   

namespace LorraZo.Main.ViewModel
{
    public class PatientTrainingConceptViewModel : TrainingConceptViewModelBase
    {
        #region private members
        /// <summary>
        /// Created on first read of AddToTrainingProgramCommand, so every later read returns the
        /// same command instance.
        /// </summary>
        private RelayCommand _addToTrainingProgramCommand;
        #endregion

        public PatientTrainingConceptViewModel(TrainingCreationViewModelBase parent)
            :base(parent)
        {
        }

        /// <summary>
        /// Replaces the name, fixed-order flag and stage lists with the patient's stored concept. A
        /// repository error is returned unchanged. When the patient has no concept or no item list,
        /// it returns Success early and the current lists are not touched. Only after both reads
        /// succeed are the lists cleared and refilled.
        /// </summary>
        public Model.ErrorCodeApp InitConcept(int patientID)
        {
            #region setup training stages
            Model.ErrorCodeApp err;
            ConceptTraining infoConceptTraining;
            List<Model.ITrainingItem> infoConceptTrainingItems;
            // This unit of work is disposed before any item view model is built; each gym check
            // below opens its own.
            using (DataAccess.Repositories.UnitOfWork _unitOfWork = new DataAccess.Repositories.UnitOfWork())
            {
                err = _unitOfWork.Patients.GetConceptTraining(patientID, out infoConceptTraining);
                if (err != Model.ErrorCodeApp.NONE)
                    return err;
                else if (infoConceptTraining == null)
                    return Model.ErrorCodeApp.NONE;

                err = _unitOfWork.Patients.GetOrderedConceptTrainingItems(infoConceptTraining.ConceptTrainingID, out infoConceptTrainingItems); // get concept training items
                if (err != Model.ErrorCodeApp.NONE)
                    return err;
                else if (infoConceptTrainingItems == null)
                    return Model.ErrorCodeApp.NONE;
            }  // end using (DataAccess.Repositories.UnitOfWork _unitOfWork = new DataAccess.Repositories.UnitOfWork())

            // set basic properties
            this._name = infoConceptTraining.Name;
            // Any nonzero stored value counts as fixed order, so both 1 and 2 give true.
            this._fixedOrder = infoConceptTraining.FixedOrder == 0 ? false : true;
            // Clearing waits until both reads have succeeded, so a failed or empty load leaves the
            // previous concept in place.
            this._warmupItems.Clear();
            this._trainingItems.Clear();
            this._cooldownItems.Clear();

            // set up training items
            foreach (Model.ITrainingItem trainingItem in infoConceptTrainingItems)
            {                    
                bool inGym;
                // One unit of work per item. Exercises not in the gym are skipped without notice,
                // so the loaded concept can hold fewer items than are stored.
                using (DataAccess.Repositories.UnitOfWork _unitOfWork2 = new DataAccess.Repositories.UnitOfWork())
                {
                    inGym = _unitOfWork2.Exercises.IsExerciseInGym(trainingItem.ExerciseID);
                }
                if (inGym)
                {
                    TrainItemViewModelBase item;
                    // The series type decides the item view model class; a type outside the four
                    // cases gives null and the item is dropped.
                    SeriesType seriesType = DataAccess.GlobalData.ExerIDTestID_Series(trainingItem.ExerciseID);
                    switch (seriesType)
                    {
                        case SeriesType.SERIES_STRENGTH: item = new StrengthTrainItemViewModel(this, trainingItem, patientID); break;
                        case SeriesType.SERIES_CARDIO: item = new CardioTrainItemViewModel(this, trainingItem, patientID); break;
                        case SeriesType.SERIES_MILL: item = new MillTrainItemViewModel(this, trainingItem, patientID); break;
                        case SeriesType.SERIES_MOTION: item = new MotionTrainItemViewModel(this, trainingItem, patientID); break;
                        default: item = null; break;
                    }
                    if (item != null)
                    {
                        switch (trainingItem.TrainingStageIDEnum)
                        {
                            case Model.Enums.TrainStage.WARMING_UP: this._warmupItems.Add(item); break;
                            case Model.Enums.TrainStage.TRAIN_POWER: this._trainingItems.Add(item); break;
                            case Model.Enums.TrainStage.COOLING_DOWN: this._cooldownItems.Add(item); break;
                            // An item whose stage is not one of the three known stages goes to the
                            // main training instead of being lost.
                            default: this._trainingItems.Add(item); break;
                        }
                    }
                }
            }
            #endregion

            // Renumbering makes SeqNr consecutive within each stage after loading. Clearing
            // _oldItem ends any pending edit, and the freshly loaded concept starts with no save
            // pending.
            ResetSequenceNumbers();
            this._oldItem = null;
            this.ConceptSavePending = false;

            return Model.ErrorCodeApp.NONE; // all good
        }

        #region TraingCreationBase overrides
        /// <summary>
        /// Appends copies of the other training's in-gym items to the matching stages of this
        /// concept; a null training changes nothing. Each stage numbers its copies after its own
        /// current highest SeqNr. For example, if warm-up holds items up to 3 and two are merged,
        /// they get 4 and 5, and ResetSequenceNumbers then renumbers everything.
        /// </summary>
        public override void MergeTraining(TrainingViewModelBase training)
        {
            if (training == null)
                return;

            // for merging patients need consider enabled state of quantitues
            int patientID = 0;
            if (_parent is PatientTrainingCreationViewModel)
                patientID = (this._parent as PatientTrainingCreationViewModel).PatientID;

            // This must run before any item is added, because IsEmpty would be false afterwards;
            // the fixed-order flag is only inherited by an empty concept.
            if(IsEmpty)
                FixedOrder = training.FixedOrder;

            TrainItemViewModelBase item;
            int lastItemIndex = GetMaxSeqNr(Model.Enums.TrainStage.WARMING_UP);
        
            if (training.WarmupItems != null)
            {
                foreach (TrainItemViewModelBase trainingItem in training.WarmupItems)
                {
                    if (trainingItem.InGym)
                    {
                        // The counter advances only for in-gym items. A copy that comes back null
                        // still uses up a number, and the renumbering at the end closes that gap.
                        lastItemIndex++;
                        item = CopyTrainingItem(lastItemIndex, trainingItem);
                        if (item != null)
                        {
                            item.ConvertForPatient(patientID);
                            this._warmupItems.Add(item);
                        }
                    }
                }
            }
            // Counting restarts from each stage's own highest number because sequence numbers are
            // kept per stage.
            lastItemIndex = GetMaxSeqNr(Model.Enums.TrainStage.TRAIN_POWER);
            if (training.TrainingItems != null)
            {
                foreach (TrainItemViewModelBase trainingItem in training.TrainingItems)
                {
                    if (trainingItem.InGym)
                    {
                        lastItemIndex++;
                        item = CopyTrainingItem(lastItemIndex, trainingItem);
                        if (item != null)
                        {
                            item.ConvertForPatient(patientID);
                            this._trainingItems.Add(item);
                        }
                    }
                }
            }
            lastItemIndex = GetMaxSeqNr(Model.Enums.TrainStage.COOLING_DOWN);
            if (training.CooldownItems != null)
            {
                foreach (TrainItemViewModelBase trainingItem in training.CooldownItems)
                {
                    if (trainingItem.InGym)
                    {
                        lastItemIndex++;
                        item = CopyTrainingItem(lastItemIndex, trainingItem);
                        if (item != null)
                        {
                            item.ConvertForPatient(patientID);
                            this._cooldownItems.Add(item);
                        }
                    }
                }
            }

            ResetSequenceNumbers(); // if in training item group remodel, allow new training items to taken their right place
            this.ConceptSavePending = true;

            // The view is told to re-read all three stage visibilities and the fixed-order
            // visibility, since any stage may have grown during the merge.
            OnPropertyChanged("WarmupItemsVisible");
            OnPropertyChanged("TrainingItemsVisible");
            OnPropertyChanged("CooldownItemsVisible");
            OnPropertyChanged("FixedOrderVisible");

            // A merge reports through OnTrainingConceptChanged, whereas adding a single item below
            // calls OnTrainingConceptCustomised.
            _parent.OnTrainingConceptChanged();
        }
        /// <summary>
        /// Builds an item from the machine detail with the next sequence number of the chosen stage
        /// and adds it to that stage. When AcceptTrainingItem returns null, nothing changes and the
        /// parent is not notified. Only the three known stages receive the item and raise their
        /// visibility property.
        /// </summary>
        public override void AddTrainingItemToConcept(MachineDetailViewModelBase item)
        {
            int lastItemIndex = GetMaxSeqNr(item.SelectedTrainingStageValue);
            TrainItemViewModelBase newItem = AcceptTrainingItem(lastItemIndex + 1, item);

            if (newItem == null)
                return;

            switch (item.SelectedTrainingStageValue)
            {
                case Model.Enums.TrainStage.WARMING_UP: this._warmupItems.Add(newItem); OnPropertyChanged("WarmupItemsVisible"); break;
                case Model.Enums.TrainStage.TRAIN_POWER: this._trainingItems.Add(newItem); OnPropertyChanged("TrainingItemsVisible"); OnPropertyChanged("FixedOrderVisible"); break;
                case Model.Enums.TrainStage.COOLING_DOWN: this._cooldownItems.Add(newItem); OnPropertyChanged("CooldownItemsVisible"); break;
            }
            ResetSequenceNumbers(); // if in training item group remodel, allow new training items to taken their right place
            this.ConceptSavePending = true;
            _parent.OnTrainingConceptCustomised();
        }
        /// <summary>
        /// Records the item and the stage it had when editing began in _oldItem and
        /// _oldItemTrainingStage before the edit view model is built; InitConcept clears _oldItem
        /// again.
        /// </summary>
        public override void OnTrainingItemRequestEdit(TrainItemViewModelBase item)
        {
            this._oldItem = item;
            this._oldItemTrainingStage = item.SelectedTrainingStageValue;
            MachineDetailViewModelBase editVM = EditTrainingItem(item);

            _parent.OnTrainingItemToBeEdited(editVM);
        }
        #endregion

        #region addToTrainingProgramCommand
        /// <summary>
        /// Accepts training item into the default training module
        /// Training item will close on success
        /// </summary>
        public System.Windows.Input.ICommand AddToTrainingProgramCommand
        {
            get
            {
                if (_addToTrainingProgramCommand == null)
                _addToTrainingProgramCommand = new RelayCommand(param => this.AddToTrainingProgram(), param => this.CanAddToTrainingProgram);
                return _addToTrainingProgramCommand;
            }
        }
        /// <summary>
        /// Used as the command's CanExecute: enabled only while the parent's sub-sheet is not shown
        /// and the concept holds at least one item.
        /// </summary>
        bool CanAddToTrainingProgram
        {
            get
            {
                return !_parent.SubSheetEnabled && !IsEmpty; // a patient needs a concept
            }
        }
        /// <summary>
        /// Does nothing when the parent is another kind of creation view model.
        /// </summary>
        void AddToTrainingProgram()
        {
            if (_parent is PatientTrainingCreationViewModel)
            {
                (_parent as PatientTrainingCreationViewModel).AddToTrainingProgram();
            }
        }
        #endregion
    }
}
