/*
 * Builds a training concept from warm-up, main and cool-down lists held by the base class, either
 * by merging a whole existing training or by accepting one machine item. Both paths number new
 * items after their stage's current maximum and renumber with ResetSequenceNumbers. They then set
 * ConceptSavePending, raise visibility notifications and notify the parent creation view model.
 * Editing records the original item and its stage before passing an editable copy to the parent.
 * The anonymous save only reaches the parent when it is a TrainingCreationViewModel.
 */
using System.Windows.Input;
using static LorraZo.Model.Enums;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    public class TrainingConceptViewModel : TrainingConceptViewModelBase
    {
        #region Fields
        private RelayCommand _saveAsAnonymousCommand;
        #endregion      // Fields

        #region Constructor
        public TrainingConceptViewModel(TrainingCreationViewModelBase parent)
            : base(parent)
        {
        }
        #endregion      // Constructor

        #region Methods
        /// <summary>
        /// Copies another training's in-gym items into the matching stages of this concept. A null
        /// training returns at once, with no flags set and no one notified.
        /// </summary>
        public override void MergeTraining(TrainingViewModelBase training)
        {
            if (training == null)
                return;

            //Check if the concept's name is blank
            if (!IsConceptNameSet)
            {
                Name = training.Name;
            }

            //If the user has not done any customisation to the training concept,
            //the use the fixed order value setting of the selected training
            if (IsEmpty)
            {
                // IsEmpty is tested before any items are appended below, so it reflects the
                // concept as it was before this merge.
                FixedOrder = training.FixedOrder;
            }

            TrainItemViewModelBase trainItem;
            // Each stage counts on from its own current maximum. With a maximum of 3 and two
            // in-gym warm-up items, the copies get 4 and 5. Items not in the gym are skipped
            // without taking a number.
            int seqNr = GetMaxSeqNr(TrainStage.WARMING_UP);

            if (training.WarmupItems != null)
                foreach (TrainItemViewModelBase item in training.WarmupItems)
                {
                    ////Check if this item is in the gym, else exclude it
                    if (item.InGym)
                    {
                        seqNr++;
                        trainItem = CopyTrainingItem(seqNr, item);

                        // A null copy is dropped, but the number it took is not given back.
                        if (trainItem != null)
                            _warmupItems.Add(trainItem);
                    }
                }

            seqNr = GetMaxSeqNr(TrainStage.TRAIN_POWER);
            if (training.TrainingItems != null)
                foreach (TrainItemViewModelBase item in training.TrainingItems)
                {
                    ////Check if this item is in the gym, else exclude it
                    if (item.InGym)
                    {
                        seqNr++;
                        trainItem = CopyTrainingItem(seqNr, item);

                        if (trainItem != null)
                            _trainingItems.Add(trainItem);
                    }
                }

            seqNr = GetMaxSeqNr(TrainStage.COOLING_DOWN);
            if (training.CooldownItems != null)
                foreach (TrainItemViewModelBase item in training.CooldownItems)
                {
                    ////Check if this item is in the gym, else exclude it
                    if (item.InGym)
                    {
                        seqNr++;
                        trainItem = CopyTrainingItem(seqNr, item);

                        if (trainItem != null)
                            _cooldownItems.Add(trainItem);
                    }
                }

            // Renumbering runs once, after all three stages have been appended.
            ResetSequenceNumbers();

            ConceptSavePending = true;

            OnPropertyChanged("WarmupItemsVisible");
            OnPropertyChanged("TrainingItemsVisible");
            OnPropertyChanged("CooldownItemsVisible");
            OnPropertyChanged("FixedOrderVisible");

            // Reports a change rather than a customisation, unlike AddTrainingItemToConcept.
            _parent.OnTrainingConceptChanged();
        }

        /// <summary>
        /// Accepts one machine item into the stage it selected, numbered one past that stage's
        /// current maximum. A null result returns before anything is marked pending.
        /// </summary>
        public override void AddTrainingItemToConcept(MachineDetailViewModelBase item)
        {
            int seqNr = GetMaxSeqNr(item.SelectedTrainingStageValue);
            TrainItemViewModelBase trainItem = AcceptTrainingItem(seqNr + 1, item);

            if (trainItem == null)
                return;

            //Add the item in the concept
            switch (item.SelectedTrainingStageValue)
            {
                // A stage outside these three adds nothing, yet renumbering, the pending flag and
                // the customisation notice below still run.
                case TrainStage.WARMING_UP: _warmupItems.Add(trainItem); OnPropertyChanged("WarmupItemsVisible"); break;
                // Only the main stage also refreshes FixedOrderVisible.
                case TrainStage.TRAIN_POWER: _trainingItems.Add(trainItem); OnPropertyChanged("TrainingItemsVisible"); OnPropertyChanged("FixedOrderVisible"); break;
                case TrainStage.COOLING_DOWN: _cooldownItems.Add(trainItem); OnPropertyChanged("CooldownItemsVisible"); break;
            }

            ResetSequenceNumbers();

            ConceptSavePending = true;

            _parent.OnTrainingConceptCustomised();
        }

        /// <summary>
        /// Stores the original item and its stage in base fields before the edit copy is passed to
        /// the parent.
        /// </summary>
        public override void OnTrainingItemRequestEdit(TrainItemViewModelBase item)
        {
            _oldItem = item;
            _oldItemTrainingStage = item.SelectedTrainingStageValue;
            MachineDetailViewModelBase newItem = EditTrainingItem(item);

            _parent.OnTrainingItemToBeEdited(newItem);
        }
        #endregion      // Methods

        #region Properties
        public ICommand SaveAsAnonymousCommand
        {
            get
            {
                if (_saveAsAnonymousCommand == null)
                    _saveAsAnonymousCommand = new RelayCommand((param) => this.SaveAsAnonymous(),
                                                 (param) => this.CanSaveAsAnonymous);

                return _saveAsAnonymousCommand;
            }
        }
        private bool CanSaveAsAnonymous
        {
            // The anonymous save is offered only while the parent's sub-sheet is off, there are
            // unsaved changes and the concept is not empty.
            get { return (!_parent.SubSheetEnabled && ConceptSavePending && !IsEmpty);}
        }
        #endregion      // Properties

        #region Privates
        private void SaveAsAnonymous()
        {
            // Any other parent type makes the command do nothing.
            if (_parent is TrainingCreationViewModel)
                (_parent as TrainingCreationViewModel).SaveAsAnonymous();
        }
        #endregion      // Privates
    }
}
