/*
 * Base list of selectable physical tests shared by the test-source panels. It is filled through
 * the protected InitialisePhysicalTests, which wraps each test in a PhysicalTestViewModel and
 * exposes a sorted ICollectionView for binding. The view's current item is the selected test, and
 * every change to a non-null current item is forwarded to the parent creation view model. Preview
 * and checkbox events from the items reach the parent the same way. Search text filters the view
 * by name, and the include flags on the items can be read back or cleared.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using LorraZo.Common.Extensions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.StringResource;

using LorraZo.Common.HelperFunctions;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class PTListViewModelBase : ViewModelBase, IPhysicalTestWorkspaceViewModel
    {
        /// <summary>
        /// Null until InitialisePhysicalTests runs. Methods that use it check for null, while those
        /// using _collectionView need that initialisation to have happened first.
        /// </summary>
        protected ObservableCollection<PhysicalTestViewModel> _physicalTests;
        protected ICollectionView _collectionView;
        private String _searchText;
        /// <summary>
        /// Receives the selection, preview and checkbox events from this list.
        /// </summary>
        protected PTCreationViewModelBase _parent;
        
        public PTListViewModelBase(PTCreationViewModelBase parent)
        {
            _parent = parent;
            RegisterForMessages();
        }

        private void RegisterForMessages()
        {

        }

        /// <summary>
        /// Called by PTCreationViewModel class
        /// (Prior call to Messenger class' NotifyColleagues method);
        /// </summary>
        public virtual void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public virtual void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        protected void InitialisePhysicalTests(List<IPhysicalTest> favTests, Boolean isDeletable)
        {
            // Each call replaces the collection and its view; a null list gives an empty
            // collection.
            _physicalTests = new ObservableCollection<PhysicalTestViewModel>();

            if (favTests != null)
            {
                PhysicalTestViewModel viewModel;

                foreach (IPhysicalTest test in favTests)
                {
                    // Each item gets this list as its owner, so its preview and checkbox events
                    // come back through the handlers below.
                    viewModel = new PhysicalTestViewModel(this, test, isDeletable);
                    if(viewModel != null)
                    {
                        _physicalTests.Add(viewModel);
                    }                    
                }
            }

            // The default view is the one WPF binds to for this collection, so the sorting, filter
            // and current item set here are what the bound list shows.
            _collectionView = CollectionViewSource.GetDefaultView(_physicalTests);

            if(_collectionView == null)
            {
                throw new NullReferenceException("collectionView");
            }

            _collectionView.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
            // Position -1 leaves nothing selected. The CurrentChanged handler is attached
            // afterwards, so this reset does not reach the parent.
            _collectionView.MoveCurrentToPosition(-1);
            _collectionView.CurrentChanged += new System.EventHandler(OnCollectionViewCurrentChanged);
        }

        public ObservableCollection<PhysicalTestViewModel> PhysicalTests
        {
            get{ return _physicalTests; }
        }

        public ICollectionView CollectionView
        {
            get { return _collectionView; }
        }

        /// <summary>
        /// Get visibility of search textbox according to nr of physicaltests
        /// </summary>
        public Boolean IsSearchVisible
        {
            get 
            {
                // Search is shown only for more than four tests: five tests show it, four hide it.
                return (_physicalTests == null) ? false : (_physicalTests.Count > 4);
            }
        }

        public String SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;
                // Each set replaces the whole filter and captures the new value, so the view
                // refreshes to names matched against the latest text using OrdinalIgnoreCase.
                // Items that are not PhysicalTestViewModel are hidden. This needs the view built
                // by InitialisePhysicalTests.
                _collectionView.Filter = delegate(object item)
                {
                    PhysicalTestViewModel test = item as PhysicalTestViewModel;
                    if (test == null)
                    {
                        return false;
                    }

                    return test.Name.Contains(value, StringComparison.OrdinalIgnoreCase);
                };

                // Raised after the filter is assigned, so SearchContainsNoMatch reads the
                // refreshed view.
                OnPropertyChanged("SearchContainsNoMatch");
            }
        }

        public Boolean SearchContainsNoMatch
        {
            get
            {
                // True when the current filter leaves no visible item, or when the list has no
                // tests at all.
                return _collectionView.IsEmpty;
            }
        }

        public void OnPhysicalTestPreviewEnabled(PhysicalTestViewModel test)
        {
            // Selecting first fires CurrentChanged, so the parent receives the selection change
            // before the preview call.
            SetCurrentItem(test);
            _parent.OnPhysicalTestPreviewEnabled(test);
        }

        public void OnPhysicalTestCheckboxChanged(PhysicalTestViewModel test)
        {
            _parent.OnPhysicalTestCheckboxChanged(test);
        }

        #region State

        public void Reset()
        {
            // Clears include flags and selection. Clearing the selection does not notify the
            // parent, because the CurrentChanged handler ignores a null current item.
            CancelIncludes();
            CancelSelection();
        }

        public void CancelSelection()
        {
            _collectionView.MoveCurrentToPosition(-1);
        }

        public void CancelIncludes()
        {
            if (_physicalTests != null)
            {
                foreach (PhysicalTestViewModel test in _physicalTests)
                {
                    test.IsIncluded = false;
                }
            }
        }

        /// <summary>
        /// Returns a new list in collection order, not the view's sorted order; it is empty when
        /// nothing is included or the list is not initialised.
        /// </summary>
        public List<PhysicalTestViewModel> GetIncluded()
        {
            List<PhysicalTestViewModel> included = new List<PhysicalTestViewModel>();

            if (_physicalTests != null)
            {
                foreach (PhysicalTestViewModel test in _physicalTests)
                {
                    if (test != null && test.IsIncluded)
                    {
                        included.Add(test);
                    }
                }
            }

            return included;
        }

        private void SetCurrentItem(PhysicalTestViewModel current)
        {
            _collectionView.MoveCurrentTo(current);
        }

        public void SetCurrentItem(String name)
        {
            if (_physicalTests != null)
            {
                foreach (PhysicalTestViewModel test in _physicalTests)
                {
                    // Exact, case-sensitive match. The first match wins, and no match leaves the
                    // current item unchanged.
                    if (test.Name == name)
                    {
                        _collectionView.MoveCurrentTo(test);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// If CV.CurrentItem == null, selection cancelled by user
        /// </summary>
        private void OnCollectionViewCurrentChanged(object sender, EventArgs e)
        {
            // A null current item means the selection was cleared, for example by moving to
            // position -1, and that is not passed on to the parent.
            if (_collectionView.CurrentItem == null)
            {
                return;
            }

            if (!(_collectionView.CurrentItem is PhysicalTestViewModel))
            {
                return;
            }

            _parent.OnPhysicalTestSelectionChanged(_collectionView.CurrentItem as PhysicalTestViewModel);
        }
        #endregion


        #region IDisposable

        private bool disposed = false;

        protected override void Dispose(bool disposing)
        {
            // Disposal unregisters from Messenger and disposes every item once. The flag blocks
            // repeat calls, and base.Dispose still runs if an item throws.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();

                        if (_physicalTests != null)
                        {
                            foreach (PhysicalTestViewModel test in _physicalTests)
                            {
                                if (test != null)
                                {
                                    test.Dispose();
                                }
                            }
                        }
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
        #endregion
    }
}
