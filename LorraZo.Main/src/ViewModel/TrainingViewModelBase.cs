/*
 * Base for one stored training shown as an entry of a training list (TrainingListViewModelBase).
 * It keeps the warm-up, main and cool-down items of the training in three lists that are filled on
 * the first read of any of them, through InitialiseTrainingItems of the derived class, and owns
 * those items as their IContainerTrainingItem. It carries the two list flags, IsIncluded (the
 * training's checkbox: merged into the concept) and IsTrainingSelected, and three commands that
 * hand the checkbox, preview and delete requests to the owning list. The flags only raise change
 * notification; what a checkbox change means is decided by the list and its editor. Disposal
 * disposes every item this training created.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;

using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using static LorraZo.Model.Enums;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Models one training entry in a list owned by a TrainingListViewModelBase, which receives all
    /// command callbacks. Training items are not built until one of the item lists is first read.
    /// </summary>
    public abstract class TrainingViewModelBase : ViewModelBase, IContainerTrainingItem
    {
        #region Fields
        /// <summary>
        /// The list this entry belongs to; the commands report to it and do nothing without it.
        /// </summary>
        protected TrainingListViewModelBase _parent;

        /// <summary>
        /// Items per stage, each in SeqNr order as InitialiseTrainingItems adds them. They are
        /// created empty in the constructor, so the list properties never return null.
        /// </summary>
        protected List<TrainItemViewModelBase> _warmupItems;
        protected List<TrainItemViewModelBase> _trainingItems;
        protected List<TrainItemViewModelBase> _cooldownItems;

        /// <summary>
        /// Guards InitialiseTrainingItems so the items are built at most once per instance.
        /// </summary>
        protected bool _areTrainingItemsInitialised;

        private bool _isIncluded;           // bound to the CheckBox of the entry: TRUE = merged into the concept
        private bool _isTrainingSelected;
        private bool _isDeletable;

        private RelayCommand _selectFavCommand;
        private RelayCommand _deleteFavCommand;
        private RelayCommand _showPreviewCommand;

        /// <summary>
        /// Makes Dispose a no-op after the first successful run.
        /// </summary>
        private bool disposed;
        #endregion // Fields

        #region Constructor
        /// <summary>
        /// If isDeletable is TRUE, the entry offers the delete command (this needs edit rights).
        /// No database work happens here; it is deferred until an item list is first read.
        /// </summary>
        /// <param name="parent">The list that owns this entry.</param>
        /// <param name="isDeletable">Whether the entry may be deleted from its list.</param>
        protected TrainingViewModelBase(TrainingListViewModelBase parent, bool isDeletable)
        {
            _parent = parent;
            _isDeletable = isDeletable;

            _warmupItems = new List<TrainItemViewModelBase>();
            _trainingItems = new List<TrainItemViewModelBase>();
            _cooldownItems = new List<TrainItemViewModelBase>();
            _areTrainingItemsInitialised = false;
        }
        #endregion // Constructor

        #region Training data (derived classes)

        /// <summary>
        /// Name of the training; the lists sort and search on it.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Database ID of the training; previews and lists identify the training by it.
        /// </summary>
        public abstract int TrainingID { get; }

        /// <summary>
        /// TRUE when the main items must be done in the stored order; a concept that is still empty
        /// takes this value over when the training is merged into it.
        /// </summary>
        public abstract bool FixedOrder { get; }

        /// <summary>
        /// Builds the item view models of the training and adds each through AddTrainingItem. Called
        /// once, on the first read of an item list.
        /// </summary>
        protected abstract void InitialiseTrainingItems();

        #endregion // Training data (derived classes)

        #region Properties

        /// <summary>
        /// Each of the three item getters triggers the one-time load, so whichever reader comes
        /// first pays the database cost. Afterwards all three return the same list instances.
        /// </summary>
        public List<TrainItemViewModelBase> WarmupItems
        {
            get
            {
                EnsureTrainingItems();
                return _warmupItems;
            }
        }

        public List<TrainItemViewModelBase> TrainingItems
        {
            get
            {
                EnsureTrainingItems();
                return _trainingItems;
            }
        }

        public List<TrainItemViewModelBase> CooldownItems
        {
            get
            {
                EnsureTrainingItems();
                return _cooldownItems;
            }
        }

        public bool IsIncluded
        {
            get { return _isIncluded; }
            set
            {
                // The equal-value guard keeps the CheckBox binding from receiving redundant change
                // notifications. The list is not told here: lists reset this flag themselves, and
                // the preview sets it just before it merges the training.
                if (value == _isIncluded)
                    return;
                _isIncluded = value;
                base.OnPropertyChanged("IsIncluded");
            }
        }

        public bool IsTrainingSelected
        {
            get { return _isTrainingSelected; }
            set
            {
                if (value == _isTrainingSelected)
                    return;
                _isTrainingSelected = value;
                base.OnPropertyChanged("IsTrainingSelected");
            }
        }

        /// <summary>
        /// Fixed at construction; the constructor documentation ties it to edit rights.
        /// </summary>
        public bool IsItemDeletable
        {
            get { return _isDeletable; }
        }

        #endregion // Properties

        #region Commands

        /// <summary>
        /// Each command is created lazily and the same instance is returned on every read, so
        /// bindings keep a stable reference.
        /// </summary>
        public ICommand SelectFavCommand
        {
            get
            {
                if (_selectFavCommand == null)
                    _selectFavCommand = new RelayCommand(param => this.SelectFav());

                return _selectFavCommand;
            }
        }

        /// <summary>
        /// Can only execute for deletable entries.
        /// </summary>
        public ICommand DeleteFavCommand
        {
            get
            {
                if (_deleteFavCommand == null)
                    _deleteFavCommand = new RelayCommand(param => this.DeleteFav(),
                        param => this.IsItemDeletable);

                return _deleteFavCommand;
            }
        }

        public ICommand ShowPreviewCommand
        {
            get
            {
                if (_showPreviewCommand == null)
                    _showPreviewCommand = new RelayCommand(param => this.ShowPreview());

                return _showPreviewCommand;
            }
        }

        /// <summary>
        /// The CheckBox binding has already set IsIncluded; the list and its editor decide whether
        /// that merges or unmerges the training.
        /// </summary>
        private void SelectFav()
        {
            if (_parent != null)
                _parent.OnTrainingCheckboxChanged(this);
        }

        /// <summary>
        /// The list asks for confirmation and removes the entry itself; a list that does not delete
        /// ignores the request.
        /// </summary>
        private void DeleteFav()
        {
            if (_parent != null && IsItemDeletable)
                _parent.OnTrainingDeleteRequest(this);
        }

        private void ShowPreview()
        {
            if (_parent != null)
                _parent.OnTrainingPreviewEnabled(this);
        }

        #endregion // Commands

        #region Protected Functions

        /// <summary>
        /// Runs InitialiseTrainingItems once. The flag is set before the call, so a failed load is
        /// not retried and items added before the failure are kept.
        /// </summary>
        protected void EnsureTrainingItems()
        {
            if (_areTrainingItemsInitialised)
                return;

            _areTrainingItemsInitialised = true;
            try
            {
                InitialiseTrainingItems();
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Appends an item to the list of its stage. An unknown stage is shown under the main
        /// training; a null item is ignored.
        /// </summary>
        /// <param name="item">The item to add.</param>
        /// <param name="stage">The stage it was stored with.</param>
        protected void AddTrainingItem(TrainItemViewModelBase item, TrainStage stage)
        {
            if (item == null)
                return;

            switch (stage)
            {
                case TrainStage.WARMING_UP: _warmupItems.Add(item); break;
                case TrainStage.TRAIN_POWER: _trainingItems.Add(item); break;
                case TrainStage.COOLING_DOWN: _cooldownItems.Add(item); break;
                default: _trainingItems.Add(item); break;
            }
        }

        #endregion // Protected Functions

        #region IDisposable Support
        /// <summary>
        /// Unregisters from the messenger and disposes the items of all three stages. Any exception
        /// is logged, and base.Dispose always runs in the finally block.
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

                        DisposeItems(_warmupItems);
                        DisposeItems(_trainingItems);
                        DisposeItems(_cooldownItems);
                    }
                    // Set only when no exception was thrown, so a later Dispose call tries the
                    // cleanup again.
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

        private static void DisposeItems(List<TrainItemViewModelBase> items)
        {
            if (items == null)
                return;

            foreach (TrainItemViewModelBase item in items)
            {
                if (item != null)
                    item.Dispose();
            }
            items.Clear();
        }
        #endregion  // IDisposable Support
    }
}
