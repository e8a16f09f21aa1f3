/*
 * Wraps each supplied patient name in a PatientNameViewModel and shows them through the default
 * WPF collection view, which holds the sort order, the search filter and the current selection.
 * The constructor builds the wrappers, sorts by surname then first name and sets the starting
 * selection. Only after that does it subscribe to the view's CurrentChanging and CurrentChanged
 * events. When the parent is a PatientDetailsViewModel, CurrentChanging asks it whether the move
 * may go ahead, and CurrentChanged then passes it the new patient's ID. The sort commands and
 * SearchText change the same view, so the selection always refers to the sorted, filtered order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Data;
using System.Windows.Input;
using LorraZo.Common.Extensions;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class PatientListViewModel : ViewModelBase
    {
        #region Construction and variables

        /// <summary>
        /// The parent is consulted and notified only when it is a PatientDetailsViewModel; any
        /// other IContainerPatientList is stored but never called here. It can be replaced later
        /// through Parent.
        /// </summary>
        private IContainerPatientList _parent;
        private readonly ObservableCollection<PatientNameViewModel> _patientNames;
        /// <summary>
        /// Because it is the default view of _patientNames, any control bound to PatientNames
        /// shares this view's sort, filter and current item.
        /// </summary>
        private readonly ICollectionView _CVPatientNames;
        private string _searchText;
        private RelayCommand _sortByFirstNameCommand, _sortBySurnameCommand;

        public PatientListViewModel(IContainerPatientList parent, IList<PatientName> patientNames, int selectedPatientID)
        {
            _parent = parent;
            _patientNames = new ObservableCollection<PatientNameViewModel>();

            if (patientNames != null)
            {
                // create view models for the names in the patient names list
                foreach (PatientName patientName in patientNames)
                {
                    _patientNames.Add(new PatientNameViewModel(this, patientName));
                }
            }

            // GetDefaultView returns the same view each time for the same collection, so this
            // field and the bound list control work on one shared object.
            _CVPatientNames = CollectionViewSource.GetDefaultView(_patientNames);

            if (_CVPatientNames == null)
            {
                throw new NullReferenceException("_CVPatientNames");
            }

            // This starting order (surname ascending, then first name) also decides what the first
            // click of either sort command does.
            _CVPatientNames.SortDescriptions.Add(new SortDescription("Surname", ListSortDirection.Ascending));
            _CVPatientNames.SortDescriptions.Add(new SortDescription("FirstName", ListSortDirection.Ascending));

            // With an empty list no position is set. A positive ID selects the patient with that
            // ID, and if no patient matches, the position is left as the view had it. Zero or a
            // negative ID selects the first item in sorted order.
            if (_patientNames != null && _patientNames.Count > 0)
            {
                if (selectedPatientID > 0)
                    MoveToPatientWithID(selectedPatientID);
                else
                    _CVPatientNames.MoveCurrentToPosition(0);
            }


            // The handlers are attached after the starting selection is set, so those first moves
            // neither ask nor notify the parent.
            _CVPatientNames.CurrentChanged += _CVPatientNames_CurrentChanged;
            _CVPatientNames.CurrentChanging += _CVPatientNames_CurrentChanging;


        }

        /// <summary>
        /// Copies edited names onto the selected wrapper so the list shows them; nothing happens
        /// when no patient is selected.
        /// </summary>
        public void OnSelectedNameChanged(string firstname, string surname)
        {
            if (SelectedPatient != null)
            {
                SelectedPatient.FirstName = firstname;
                SelectedPatient.Surname = surname;
               
            }
        }

        /// <summary>
        /// Raises SelectedPatient again so bindings re-read the selected wrapper without the
        /// selection moving.
        /// </summary>
        public void OnPatientChanged()
        {
            OnPropertyChanged("SelectedPatient");
        }

        void _CVPatientNames_CurrentChanging(object sender, CurrentChangingEventArgs e)
        {

            // called before list selection changes.
            if (_parent is PatientDetailsViewModel)
            {
                // If the parent returns false, setting e.Cancel leaves the selection on the
                // current patient and CurrentChanged does not follow.
                bool continueOK = ((_parent as PatientDetailsViewModel).OnPatientSelectionChanging());
                if (!continueOK)
                {
                    // returning bool to say not to proceed with change of patient
                    e.Cancel = true;
                }
            }
        }

        void _CVPatientNames_CurrentChanged(object sender, EventArgs e)
        {
            // called after a list selection has been changed. In other words, a new patient has been selected
            if (_parent is PatientDetailsViewModel)
            {
                // let screens know a new patient has been selected
                OnPropertyChanged("SelectedPatient");

                // CurrentItem is null when the view has moved to no item (for example position
                // -1). SelectedPatient is still raised, but the parent gets no ID.
                if (SelectedPatient != null)
                    (_parent as PatientDetailsViewModel).OnPatientSelectionChanged(SelectedPatient.PatientID);
            }
        }


        #endregion

        #region Properties

        public ObservableCollection<PatientNameViewModel> PatientNames
        {
            get { return _patientNames; }
        }

        /// <summary>
        /// Currently patient that is selected
        /// </summary>
        public PatientNameViewModel SelectedPatient
        {
            get
            {
                // CurrentItem already reflects sorting and filtering, so this is the highlighted
                // row, not an index into PatientNames.
                if (_CVPatientNames == null || _CVPatientNames.CurrentItem == null)
                    return null;
                else 
                    return (_CVPatientNames.CurrentItem as PatientNameViewModel);
            }
        }

        public IContainerPatientList Parent
        {
            get { return _parent; } 
            set { _parent = value;}
        }

        #endregion

        #region Sorting

        public ICommand SortByFirstNameCommand
        {
            get
            {
                if (_sortByFirstNameCommand == null)
                    _sortByFirstNameCommand = new RelayCommand(param => this.SortByFirstName());

                return _sortByFirstNameCommand;
            }
        }

        public ICommand SortBySurnameCommand
        {
            get
            {
                if (_sortBySurnameCommand == null)
                    _sortBySurnameCommand = new RelayCommand(param => this.SortBySurname());

                return _sortBySurnameCommand;
            }
        }

        /// <summary>
        /// The direction becomes descending only when the primary sort is already FirstName
        /// ascending; otherwise it is ascending. Example: from the starting surname sort, one click
        /// gives first name ascending, a second gives descending, a third gives ascending again.
        /// </summary>
        private void SortByFirstName()
        {
            if (_CVPatientNames == null || _CVPatientNames.SortDescriptions == null)
                return;

            // first get the current sort direction
            ListSortDirection currentSortDirection = ListSortDirection.Ascending;

            if (_CVPatientNames.SortDescriptions.Count > 0)
            {
                SortDescription currentSortDescription = _CVPatientNames.SortDescriptions[0];

                if (currentSortDescription.PropertyName == "FirstName" && currentSortDescription.Direction == ListSortDirection.Ascending)
                {
                    // already ascending, so we'll go for descending
                    currentSortDirection = ListSortDirection.Descending;
                }
            }

            // Both descriptions are rebuilt in the same direction, so names that tie on the
            // primary key are ordered by the secondary key in the same direction.
            _CVPatientNames.SortDescriptions.Clear();
            _CVPatientNames.SortDescriptions.Add(new SortDescription("FirstName", currentSortDirection));
            _CVPatientNames.SortDescriptions.Add(new SortDescription("Surname", currentSortDirection));
        }

        private void SortBySurname()
        {
            if (_CVPatientNames == null ||_CVPatientNames.SortDescriptions == null)
                return;

            // first get the current sort direction
            ListSortDirection currentSortDirection = ListSortDirection.Ascending;

            if (_CVPatientNames.SortDescriptions.Count > 0)
            {
                SortDescription currentSortDescription = _CVPatientNames.SortDescriptions[0];

                // The view starts sorted by surname ascending, so the first click of this command
                // sorts surnames descending.
                if (currentSortDescription.PropertyName == "Surname" && currentSortDescription.Direction == ListSortDirection.Ascending)
                {
                    // already ascending, so we'll go for descending
                    currentSortDirection = ListSortDirection.Descending;
                }
            }

            _CVPatientNames.SortDescriptions.Clear();
            _CVPatientNames.SortDescriptions.Add(new SortDescription("Surname", currentSortDirection));
            _CVPatientNames.SortDescriptions.Add(new SortDescription("FirstName", currentSortDirection));
        }

        #endregion

        #region Searching

        /// <summary>
        /// Is the search box to be visible? (i.e. if more than 4 patients risplay)
        /// </summary>
        public bool IsSearchVisible
        {
            // The search box appears only for five or more patients. The count is the full list,
            // not the filtered view.
            get
            {
                if (_patientNames == null)
                    return false;
                else
                    return (_patientNames.Count > 4);
            }
        }


        public string SearchText
        {
            get { return _searchText; }
            set
            {
                _searchText = value;

                // Each set replaces the whole filter, which makes the view re-evaluate every item.
                // An item passes if either name contains the captured search value, compared with
                // OrdinalIgnoreCase through the Contains extension.
                _CVPatientNames.Filter = delegate(object item) 
                { 
                    PatientNameViewModel pvm = (item as PatientNameViewModel);

                    if (pvm == null)
                        return false;
                    else
                        return (pvm.FirstName.Contains(value, StringComparison.OrdinalIgnoreCase) || pvm.Surname.Contains(value, StringComparison.OrdinalIgnoreCase));
                };

                // Raised after the new filter is in place, so bindings read IsEmpty for the
                // freshly filtered view.
                OnPropertyChanged("SearchContainsNoMatch");
            }
        }

        public bool SearchContainsNoMatch
        {
            get
            {
                // IsEmpty counts only items that pass the filter, so this is true when the search
                // hides every patient, even if the list itself is not empty.
                if (_CVPatientNames == null)
                    return true;
                else
                    return _CVPatientNames.IsEmpty;
            }
        }

        #endregion

        /// <summary>
        /// The index counts positions in sorted, filtered order, and the move raises
        /// CurrentChanging, so the parent can refuse it.
        /// </summary>
        public void SetSelectedIndex(int index)
        {
            if (_CVPatientNames != null)
                _CVPatientNames.MoveCurrentToPosition(index);
        }

        /// <summary>
        /// Move the collection view to the patient with the supplied ID (or no patient if the selectedPatientID is 0)
        /// </summary>
        /// <returns>The position of the selected patient</returns>
        public int MoveToPatientWithID(int patientID)
        {
            // Returns -1 when there is no view or no patient with the ID. On success it returns
            // the patient's position in the view's sorted, filtered order.
            if (_CVPatientNames == null)
                return -1;

            if (patientID == 0)
            {
                // Position -1 clears the selection; through CurrentChanging the parent can still
                // refuse this.
                _CVPatientNames.MoveCurrentToPosition(-1);
                return -1;
            }

            if (_CVPatientNames.SourceCollection != null)
            {
                // The search runs over SourceCollection, which is the unsorted and unfiltered
                // list, so the ID is matched against every patient.
                foreach (PatientNameViewModel patientName in _CVPatientNames.SourceCollection)
                {
                    if(patientName.PatientID == patientID)
                    {
                        _CVPatientNames.MoveCurrentTo(patientName);
                        return _CVPatientNames.CurrentPosition;
                    }
                }
            }

            return -1;
        }


        private int SelectedPatientIndex
        {
            get
            {
                if (_CVPatientNames == null)
                    return -1;
             
                    // Like SelectedPatient, this is a position in the sorted, filtered view, and
                    // -1 when nothing is current.
                    return _CVPatientNames.CurrentPosition;
            }
        }

        #region IDispose

        bool disposed = false;
        protected override void Dispose(bool disposing)
        {
            // If an exception is thrown before disposed is set, the flag stays false, so a later
            // call tries the cleanup again. base.Dispose runs in the finally block on every call
            // that passes this check.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Removes this instance's Messenger registrations before the wrappers it
                        // owns are disposed.
                        Messenger.Unregister(this);

                        if (_patientNames != null)
                        {
                            foreach (PatientNameViewModel pvm in _patientNames)
                            {
                                if(pvm != null)
                                    pvm.Dispose();
                            }
                        }
                    }
                    disposed = true;
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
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
