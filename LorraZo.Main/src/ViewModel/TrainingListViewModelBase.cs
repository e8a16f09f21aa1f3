/*
 * Shared state for a searchable list of trainings. Subclasses fill _trainings and create
 * _collectionView over it, and this class adds name filtering, selection helpers and management of
 * the IsIncluded and IsTrainingSelected flags on each item. Selection moves from the collection
 * view to the owning ITrainingEditor through OnCollectionViewCurrentChanged, once a subclass
 * attaches it to CurrentChanged. Until the collection and view are created both fields are null:
 * most helpers guard against that, but SearchText and SearchContainsNoMatch use the view directly.
 * Subclasses report a failed load through IsVMOk and LastVMError.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;

using LorraZo.Common.Extensions;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public abstract class TrainingListViewModelBase : ViewModelBase
    {
        #region Fields

        protected ObservableCollection<TrainingViewModelBase> _trainings;
        protected ICollectionView _collectionView;
        private string _searchText;

        ////////////////////////////////
        //// Connected ViewModels
        ////////////////////////////////
        protected ITrainingEditor _parent;
        #endregion // Fields

        #region Constructor

        public TrainingListViewModelBase(ITrainingEditor parent)
        {
            _parent = parent;
            RegisterForMessages();
        }

        private void RegisterForMessages()
        {
        }

        public virtual void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public virtual void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion // Constructor

        #region Presentation Properties
        public ObservableCollection<TrainingViewModelBase> Trainings
        {
            get { return _trainings; }
        }

        public ICollectionView CollectionView
        {
            get { return _collectionView; }
        }

        /// <summary>
        /// Search is offered only for longer lists: 5 trainings show it, while 4 or a null
        /// collection hide it.
        /// </summary>
        public bool IsSearchVisible
        {
            get
            {
                if (_trainings == null)
                    return false;

                return _trainings.Count > 4;
            }
        }

        public string SearchText
        {
            get { return _searchText; }
            // Each set replaces the whole filter, which makes the view refresh. A training matches
            // when its Name contains the text under OrdinalIgnoreCase, so "leg" matches "Leg
            // Press". Items that are not TrainingViewModelBase are always filtered out.
            // SearchContainsNoMatch is then raised so a no-match hint can update.
            set
            {
                _searchText = value;
                _collectionView.Filter =
                    delegate(object item)
                    {
                        TrainingViewModelBase vm = item as TrainingViewModelBase;
                        if (vm == null)
                            return false;
                        else 
                            return vm.Name.Contains(value, StringComparison.OrdinalIgnoreCase);
                    };

                OnPropertyChanged("SearchContainsNoMatch");
            }
        }

        public bool SearchContainsNoMatch
        {
            // True when the filter leaves nothing visible, and also when the list itself is empty.
            get { return _collectionView.IsEmpty; }
        }
        #endregion // Presentation Properties

        #region Error Handling

        public bool IsVMOk { get; set; }
        public ErrorCodeApp LastVMError { get; set; }

        #endregion

        #region Functionality

        /// <summary>
        /// Makes the training current first, which can raise CurrentChanged and so
        /// OnFavSelectionChanged. Only after that is the editor told to preview it.
        /// </summary>
        public void OnTrainingPreviewEnabled(TrainingViewModelBase training)
        {
            SetCurrentItem(training);
            if (_parent != null)
                _parent.OnFavPreviewEnabled(training);
        }

        public void OnTrainingCheckboxChanged(TrainingViewModelBase training)
        {
            if (_parent != null)
                _parent.OnFavCheckboxChanged(training);
        }

        /// <summary>
        /// Clears the included flags before deselecting. Deselection leaves CurrentItem null, which
        /// OnCollectionViewCurrentChanged ignores, so the editor is not told about it.
        /// </summary>
        public void Reset()
        {
            CancelIncludes();
            CancelSelection();
        }

        public void CancelSelection()
        {
            if (_collectionView != null)
                _collectionView.MoveCurrentToPosition(-1);
        }

        /// <summary>
        /// Clears IsTrainingSelected, a flag separate from both IsIncluded and the view's current
        /// item.
        /// </summary>
        public void CancelSelectedItems()
        {
            if (_trainings != null)
            {
                foreach (TrainingViewModelBase vm in Trainings)
                    vm.IsTrainingSelected = false;
            }
        }

        public void CancelIncludes()
        {
            if (_trainings != null)
            {
                foreach (TrainingViewModelBase vm in Trainings)
                    vm.IsIncluded = false;
            }
        }

        /// <summary>
        /// Builds a new list on each call, empty when nothing is included or nothing is loaded. It
        /// follows the order of the underlying collection, not the sorted or filtered view, so
        /// trainings hidden by the search are still returned.
        /// </summary>
        public List<TrainingViewModelBase> GetIncluded()
        {
            List<TrainingViewModelBase> result = new List<TrainingViewModelBase>();
            if (_trainings != null)
            {
                foreach (TrainingViewModelBase vm in Trainings)
                {
                    if (vm != null && vm.IsIncluded == true)
                        result.Add(vm);
                }
            }
            return result;
        }

        //////////////////////////////////////////////////////////////////////
        // Event handler methods
        //////////////////////////////////////////////////////////////////////
        protected void SetCurrentItem(TrainingViewModelBase current)
        {
            if (_collectionView != null)
                _collectionView.MoveCurrentTo(current);
        }

        /// <summary>
        /// Names are compared exactly and case-sensitively, and the first match wins; with no match
        /// the current item stays as it was.
        /// </summary>
        public void SetCurrentItem(string name)
        {
            if (_trainings != null)
            {
                foreach (TrainingViewModelBase vm in Trainings)
                {
                    if (vm.Name == name)
                    {
                        if (_collectionView != null)
                            _collectionView.MoveCurrentTo(vm);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Only non-null TrainingViewModelBase items reach the editor, so moving to position -1
        /// notifies nothing.
        /// </summary>
        protected virtual void OnCollectionViewCurrentChanged(object sender, EventArgs e)
        {
            if (_collectionView == null)
                return;

            if (_collectionView.CurrentItem == null)
                return;

            if (!(_collectionView.CurrentItem is TrainingViewModelBase))
                return;

            if (_parent != null)
                _parent.OnFavSelectionChanged(_collectionView.CurrentItem as TrainingViewModelBase);
        }
        public abstract void OnTrainingDeleteRequest(TrainingViewModelBase item);
        #endregion // Functionality

    }
}
