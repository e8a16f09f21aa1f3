/*
 * Represents one test session (one stored test result) in the results filter, as a check box
 * showing its sequence number and date. It keeps the IDs of the exercises and extra (manual)
 * tests the session contains, which the parent uses to decide which test items to show. Selecting
 * or deselecting the session is passed on to the parent filter view model, which then adds or
 * removes the session's points in the graphs.
 */
using System;
using System.Collections.Generic;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    public class FilterTestResultViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Receives every selection change of this session.
        /// </summary>
        private ResultTestFilterViewModel _parent;

        private int _testResultID;
        private DateTime _doneDate;
        private int _seqNr;

        /// <summary>
        /// Never null: a null list from the caller (its lookup failed) is stored as an empty list,
        /// so the session then offers no test items.
        /// </summary>
        private List<int> _availableExerciseIDs;
        private List<int> _availableExtraIDs;

        private bool _isSelected;

        #endregion // Fields

        #region Constructor

        public FilterTestResultViewModel(ResultTestFilterViewModel parent, int testResultID, DateTime doneDate, int seqNr,
                                         List<int> availableExerciseIDs, List<int> availableExtraIDs)
        {
            _parent = parent;
            _testResultID = testResultID;
            _doneDate = doneDate;
            _seqNr = seqNr;
            _availableExerciseIDs = availableExerciseIDs ?? new List<int>();
            _availableExtraIDs = availableExtraIDs ?? new List<int>();

            // Sessions start unselected, so no graph point exists for them yet.
            _isSelected = false;
        }

        #endregion // Constructor

        #region Public Properties

        public int TestResultID
        {
            get { return _testResultID; }
        }

        public DateTime DoneDate
        {
            get { return _doneDate; }
        }

        /// <summary>
        /// One-based position of the session in the ordered result list; the graphs number their
        /// points with it.
        /// </summary>
        public int SeqNr
        {
            get { return _seqNr; }
        }

        /// <summary>
        /// Text of the check box, e.g. "2   14/03/2015" in the day-month-year format.
        /// </summary>
        public string DisplayText
        {
            get { return _seqNr + "   " + ConvertToDisplay.GetDateFormattedString(_doneDate); }
        }

        public List<int> AvailableExerciseIDs
        {
            get { return _availableExerciseIDs; }
        }

        public List<int> AvailableExtraIDs
        {
            get { return _availableExtraIDs; }
        }

        /// <summary>
        /// Setting the same value again does nothing. A change is stored first, because the parent
        /// reads IsSelected to decide between adding and removing graph points.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                if (value == _isSelected)
                    return;

                _isSelected = value;
                _parent.FilterTestResultSelectionChanged(this);
                OnPropertyChanged("IsSelected");
            }
        }

        #endregion // Public Properties
    }
}
