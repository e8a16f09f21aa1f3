/*
 * Builds the filter screen for comparing a patient's test results, starting from an ordered list
 * of test sessions. From that list it derives per-series exercise IDs, sequence numbers and dates,
 * then creates selectable session items and test items. Selecting sessions narrows the visible
 * test items to those the selected sessions contain. Selecting a test item or one of its
 * quantities adds or removes graphs on a shared graph view model, always passing the current list
 * of selected session IDs. The constructor must finish with IsVMOk true before the screen is used,
 * because an early stop leaves later state unbuilt. Commands switch the chart style between column
 * and line, return to the parent overview, and pass the current graphs with patient, indication
 * and practice details to a PDF options dialog.
 */
#region Using Directives

using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Common;
using LorraZo.Controller;
using LorraZo.DataAccess;
using LorraZo.StringResource;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;

#endregion

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Owns the selection state for sessions, test items and quantities, and turns every selection
    /// change into calls on GraphTestResultsViewModel.
    /// </summary>
    public class ResultTestFilterViewModel : ViewModelBase
    {
        #region Member Variables

        /// <summary>
        /// Unit of work supplied by the caller and used for name lookups; this class never disposes
        /// it.
        /// </summary>
        private UnitOfWork _testResultsUoW;

        private readonly Patient _dbPatient;    
        private readonly Indication _dbIndication;
        /// <summary>
        /// The order of this list defines the sequence numbers: the first result gets 1, the second
        /// 2, and so on.
        /// </summary>
        private readonly List<TestResult> _dbOrderedTestResults;
        
        /// <summary>
        /// Distinct exercise IDs per series in ascending order, or null when the result list is
        /// null or reading it threw; the item builder skips null lists.
        /// </summary>
        private List<int> _uniqueStrengthIDs = null;
        private List<int> _uniqueCardioIDs = null;
        private List<int> _uniqueMillIDs = null;
        private List<int> _uniqueMotionIDs = null;
        /// <summary>
        /// Distinct extra (manual) test IDs, kept apart from the exercise IDs because their names
        /// come from a different lookup.
        /// </summary>
        private List<int> _uniqueExtraIDs = null;

        /// <summary>
        /// Exercise ID to test name; IDs missing from it are shown as their number.
        /// </summary>
        private readonly Dictionary<int, string> _ExerciseID_TestName = null;
        private readonly Dictionary<int, string> _ExtraID_TestName = null;
        /// <summary>
        /// Quantity display names from the repository, plus a RESULT entry added in the
        /// constructor.
        /// </summary>
        private readonly Dictionary<QuantityID, string> _QuantityID_DisplayName = null;
        /// <summary>
        /// TestResultID to its one-based position in _dbOrderedTestResults; graph points are
        /// deleted by this number.
        /// </summary>
        private readonly Dictionary<int, int> _TestResultID_SeqNr = null;
        /// <summary>
        /// Sequence number to done date, handed to the graph view model together with the sequence
        /// map.
        /// </summary>
        private readonly Dictionary<int, DateTime> _SeqNr_DoneDate = null;
        private readonly Dictionary<int, DateTime> _TestResultID_DoneDate = null;

        /// <summary>
        /// One selectable item per non-null session, in list order.
        /// </summary>
        private readonly List<FilterTestResultViewModel> _testResults;
        /// <summary>
        /// Items for strength, cardio, mill and motion exercises, in that order; manual items are
        /// kept apart because they are matched against extra test IDs, not exercise IDs.
        /// </summary>
        private readonly List<FilterTestItemViewModel> _testItemsExercise;
        private readonly List<FilterTestItemViewModel> _testItemsManual;
        /// <summary>
        /// The subset of both item lists currently shown, rebuilt in place by CreateDisplayItems.
        /// </summary>
        private ObservableCollection<FilterTestItemViewModel> _displayTestItems;

        /// <summary>
        /// Backing value for IsCheckedSelectAll; starts false.
        /// </summary>
        private bool _isCheckedSelectAll;
        /// <summary>
        /// Set true in the constructor and not changed elsewhere in this class; while true, every
        /// selection change that touches strength data rebuilds the strength overview graph.
        /// </summary>
        private bool _includeStrengthOverviewGraph;
        /// <summary>
        /// Current chart style; starts as Column and is toggled by ConvertGraphType.
        /// </summary>
        private GraphSeriesType _graphSeriesType;
        private string _convertGraphTypeText;

        /// <summary>
        /// Point sources per series; the selection handlers pick one by the item's SeriesType when
        /// adding a graph.
        /// </summary>
        private GraphStrengthDetails _strengthDetails;
        private GraphCardioDetails _cardioDetails;
        private GraphMillDetails _millDetails;
        private GraphMotionDetails _motionDetails;
        private GraphManualDetails _manualDetails;
        /// <summary>
        /// Holds all drawn graphs; its ContainsGraph flag also enables PDF export and type
        /// conversion.
        /// </summary>
        private GraphTestResultsViewModel _graphs;

        /// <summary>
        /// Receives the back-to-overview request.
        /// </summary>
        private ResultTestsViewModel _parent;

        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        private RelayCommand _backToOverviewCommand;
        private RelayCommand _generateTestPdfCommand;
        private RelayCommand _convertGraphTypeCommand;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds all state in a fixed order. On any failure it logs, sets IsVMOk to false and
        /// LastVMError, and stops, so later fields can stay null.
        /// </summary>
        public ResultTestFilterViewModel(ResultTestsViewModel parent,
                                            UnitOfWork testResultsUoW,
                                            List<TestResult> dbOrderedTestResults,
                                            Patient dbPatient,
                                            Indication dbIndication)
        {
            try
            {                                
                _parent = parent;
                this._testResultsUoW = testResultsUoW;

                this._dbOrderedTestResults = dbOrderedTestResults;
                this._dbPatient = dbPatient; 
                this._dbIndication = dbIndication;

                _isCheckedSelectAll = false;

                // Must run right after the inputs are stored, because the item builder and the
                // graph details below read these lists.
                InitialiseUniqueIDLists();

                // get mapping for display
                ////////////////////////////////////////////////////////////////
                _ExerciseID_TestName = _testResultsUoW.Tests.GetMapping_ExerID_TestName();
                // A null mapping ends construction at once with IsVMOk false; the maps, items and
                // graphs after this point are then never built.
                if (this._ExerciseID_TestName == null)
                {
                    Logger.ErrorLogFile.LogDate("ResultTestFilterViewModel(): "
                                            + "_ExerciseID_TestName == null");

                    IsVMOk = false;
                    LastVMError = ErrorCodeApp.GEN_ERROR;
                    return;
                }

                _ExtraID_TestName = _testResultsUoW.ExtraTests.GetMapping_ExtraID_TestName();
                if (this._ExtraID_TestName == null)
                {
                    Logger.ErrorLogFile.LogDate("ResultTestFilterViewModel(): "
                                            + "_ExtraID_TestName == null");

                    IsVMOk = false;
                    LastVMError = ErrorCodeApp.GEN_ERROR;
                    return;
                }

                _QuantityID_DisplayName = _testResultsUoW.Quantities.GetMapping_QuantityID_DisplayName();
                if (_QuantityID_DisplayName == null)
                {
                    Logger.ErrorLogFile.LogDate("ResultTestFilterViewModel(): "
                                            + "_QuantityID_DisplayName == null");

                    IsVMOk = false;
                    LastVMError = ErrorCodeApp.GEN_ERROR;
                    return;
                }
                // Done after the null check so the indexer never runs on a null dictionary; it
                // adds or overwrites the RESULT label.
                this._QuantityID_DisplayName[QuantityID.NONE] = Strings.Label_Result;

                // get mapping for end date limit    
                ////////////////////////////////////////////////////////////////
                _TestResultID_SeqNr = new Dictionary<int, int>();
                _SeqNr_DoneDate = new Dictionary<int, DateTime>();
                _TestResultID_DoneDate = new Dictionary<int, DateTime>();
                // Numbering starts at 1. Example: results with IDs 12, 5 and 30 in that order map
                // to 1, 2 and 3, and each date is stored under both ID and number. Indexer
                // assignment means a repeated TestResultID overwrites instead of throwing and
                // keeps only its last number and date in the ID maps.
                int seqNr = 1;

                if (_dbOrderedTestResults != null)
                {
                    foreach (var result in _dbOrderedTestResults)
                    {
                        _TestResultID_SeqNr[result.TestResultID] = seqNr;
                        _SeqNr_DoneDate[seqNr] = result.DoneDate;
                        _TestResultID_DoneDate[result.TestResultID] = result.DoneDate;

                        seqNr++;
                    }
                }

                // create test results
                ////////////////////////////////////////////////////////////////
                _testResults = new List<FilterTestResultViewModel>();
                // Needs _TestResultID_SeqNr filled first, since each session item is given its
                // sequence number by ID.
                this.InitialiseTestResults();

                // create test items
                ////////////////////////////////////////////////////////////////
                _testItemsExercise = new List<FilterTestItemViewModel>();
                _testItemsManual = new List<FilterTestItemViewModel>();
                // Needs the unique ID lists and the name maps built above.
                this.InitialiseTestItems();

                // create display items
                ////////////////////////////////////////////////////////////////
                _displayTestItems = new ObservableCollection<FilterTestItemViewModel>();
                // No session is selected yet, so this yields an empty display list and sets every
                // test item to unselected.
                this.CreateDisplayItems();

                // strength graph details
                this._includeStrengthOverviewGraph = true;

                // graph type
                this._graphSeriesType = GraphSeriesType.COLUMN;                
                // Sets the button to offer the opposite style, which here is line.
                SetButtonTextConvertGraphType(_graphSeriesType);

                // graph details
                ////////////////////////////////////////////////////////////////
                this._strengthDetails = new GraphStrengthDetails(_dbOrderedTestResults, 
                                                                    _TestResultID_SeqNr,                                                       
                                                                    _TestResultID_DoneDate,
                                                                    _uniqueStrengthIDs);

                // Each details object gets the same result list and ID maps but only the unique
                // IDs of its own series.
                this._cardioDetails = new GraphCardioDetails(_dbOrderedTestResults, 
                                                                _TestResultID_SeqNr,                                                       
                                                                _TestResultID_DoneDate,
                                                                _uniqueCardioIDs);

                this._millDetails = new GraphMillDetails(_dbOrderedTestResults, 
                                                            _TestResultID_SeqNr,                                                    
                                                            _TestResultID_DoneDate,
                                                            _uniqueMillIDs);

                this._motionDetails = new GraphMotionDetails(_dbOrderedTestResults, 
                                                                _TestResultID_SeqNr,
                                                                _TestResultID_DoneDate,
                                                                _uniqueMotionIDs);

                // The manual details take the extra test IDs instead of exercise IDs.
                this._manualDetails = new GraphManualDetails(_dbOrderedTestResults,
                                                               _TestResultID_SeqNr,
                                                               _TestResultID_DoneDate,
                                                               _uniqueExtraIDs);

                // create graphs
                this._graphs = new GraphTestResultsViewModel(this._ExerciseID_TestName,
                                                             this._ExtraID_TestName,
                                                             this._QuantityID_DisplayName,
                                                             this._TestResultID_SeqNr,
                                                             this._SeqNr_DoneDate,                                              
                                                             this._graphSeriesType);

                // Reached only when every step above succeeded.
                IsVMOk = true;
            }
            catch (Exception excp)
            {
                // Any exception thrown above ends here, including one from a child builder.
                Logger.ErrorLogFile.LogException(excp);

                IsVMOk = false;
                LastVMError = ErrorCodeApp.GEN_EXCEPTION;
            }
        }

        #region Helpers

        /// <summary>
        /// Each list is derived on its own from the full result list, so a failure in one leaves
        /// only that list null.
        /// </summary>
        private void InitialiseUniqueIDLists()
        {
            this._uniqueStrengthIDs = GetAllUniqueExerciseIDs(_dbOrderedTestResults, SeriesType.SERIES_STRENGTH);
            this._uniqueCardioIDs = GetAllUniqueExerciseIDs(_dbOrderedTestResults, SeriesType.SERIES_CARDIO);
            this._uniqueMillIDs = GetAllUniqueExerciseIDs(_dbOrderedTestResults, SeriesType.SERIES_MILL);
            this._uniqueMotionIDs = GetAllUniqueExerciseIDs(_dbOrderedTestResults, SeriesType.SERIES_MOTION);
            this._uniqueExtraIDs = GetAllUniqueExtraTestIDs(_dbOrderedTestResults);
        }

        /// <summary>
        /// Every non-null result was numbered by the constructor loop over this same list, so the
        /// sequence lookup finds its ID; null entries are skipped.
        /// </summary>
        private void InitialiseTestResults()
        {
            if (_dbOrderedTestResults == null)
                return;

            List<int> exerciseIds;
            List<int> extraIds;
            FilterTestResultViewModel item;

            foreach (TestResult dbResult in this._dbOrderedTestResults)
            {
                if (dbResult != null)
                {
                    // Either list can be null when reading the result's child collections threw.
                    exerciseIds = this.GetAllExerciseIDsForTestResult(dbResult);
                    extraIds = this.GetAllExtraIDsForTestResult(dbResult);

                    item = new FilterTestResultViewModel(this, 
                                                            dbResult.TestResultID,
                                                            dbResult.DoneDate,
                                                            _TestResultID_SeqNr[dbResult.TestResultID],
                                                            exerciseIds,
                                                            extraIds);
                    if (item != null)
                        this._testResults.Add(item);
                }
            }
        }

        /// <summary>
        /// Builds one item per unique ID with a group number used for display grouping. Strength
        /// items take group 1, cardio, mill and motion take group 2, and manual items take group 3.
        /// An exercise name falls back to the ID as text when it is not in the map.
        /// </summary>
        private void InitialiseTestItems()
        {
            int groupID = 1;
            string testName;
            FilterTestItemViewModel item;

            if (this._uniqueStrengthIDs != null)
            {
                foreach (int id in this._uniqueStrengthIDs)
                {
                    if (!this._ExerciseID_TestName.TryGetValue(id, out testName))
                        testName = id.ToString();

                    item = new FilterTestItemViewModel(this,
                                                        TestGroup.STRENGTH, 
                                                        groupID,  
                                                        SeriesType.SERIES_STRENGTH,
                                                        id,
                                                        testName,                                                        
                                                        this._QuantityID_DisplayName);
                    if (item != null)
                        this._testItemsExercise.Add(item);
                }
            }

            // Incremented once before cardio and not again before mill and motion, so all three
            // share group 2.
            groupID++;
            if (this._uniqueCardioIDs != null)
            {
                foreach (int id in this._uniqueCardioIDs)
                {
                    if (!this._ExerciseID_TestName.TryGetValue(id, out testName))
                        testName = id.ToString();

                    item = new FilterTestItemViewModel(this,
                                                        TestGroup.CARDIO,
                                                        groupID,
                                                        SeriesType.SERIES_CARDIO,
                                                        id,
                                                        testName,
                                                        this._QuantityID_DisplayName);
                    if (item != null)
                        this._testItemsExercise.Add(item);
                }
            }

            // Mill and motion items also use TestGroup.CARDIO; only their SeriesType tells their
            // graphs apart.
            if (this._uniqueMillIDs != null)
            {
                foreach (int id in this._uniqueMillIDs)
                {
                    if (!this._ExerciseID_TestName.TryGetValue(id, out testName))
                        testName = id.ToString();

                    item = new FilterTestItemViewModel(this,
                                                        TestGroup.CARDIO,
                                                        groupID,
                                                        SeriesType.SERIES_MILL,
                                                        id,
                                                        testName,
                                                        this._QuantityID_DisplayName);
                    if (item != null)
                        this._testItemsExercise.Add(item);
                }
            }

            if (this._uniqueMotionIDs != null)
            {
                foreach (int id in this._uniqueMotionIDs)
                {
                    if (!this._ExerciseID_TestName.TryGetValue(id, out testName))
                        testName = id.ToString();

                    item = new FilterTestItemViewModel(this,
                                                        TestGroup.CARDIO,
                                                        groupID,
                                                        SeriesType.SERIES_MOTION,
                                                        id,
                                                        testName,
                                                        this._QuantityID_DisplayName);
                    if (item != null)
                        this._testItemsExercise.Add(item);
                }
            }

            // Manual items take group 3.
            groupID++;
            if (this._uniqueExtraIDs != null)
            {
                foreach (int id in this._uniqueExtraIDs)
                {     
                    // Manual names come from the repository one ID at a time rather than from a
                    // prebuilt map, so there is no numeric fallback here.
                    testName = this._testResultsUoW.ExtraTests.GetExtraTestDisplayName(id);

                    // SeriesType.NONE together with TestGroup.MANUAL is what the selection
                    // handlers use to pick _manualDetails.
                    item = new FilterTestItemViewModel(this,
                                                        TestGroup.MANUAL,
                                                        groupID,
                                                        SeriesType.NONE,
                                                        id,
                                                        testName,                                                        
                                                        this._QuantityID_DisplayName);
                    if (item != null)
                        this._testItemsManual.Add(item);
                }
            }
        }

        /// <summary>
        /// Called when the <see cref="FilterTestResultViewModel.IsSelected"/> is changed.
        /// </summary>
        /// <param name="item">Selected test result item.</param>
        public void FilterTestResultSelectionChanged(FilterTestResultViewModel item)
        {
            // Runs first so that test items the new session selection no longer covers are
            // unselected and hidden before the graphs change.
            CreateDisplayItems();

            // Adding passes the whole selected list, while removal needs only the sequence number
            // of the deselected session. Example: deselecting the second session in list order
            // deletes point 2.
            if (item.IsSelected)
            {
                // add point for each selected series graph for each quantity
                this._graphs.AddPoint(this._strengthDetails,
                                      this._cardioDetails,
                                      this._millDetails,
                                      this._motionDetails,
                                      this._manualDetails,                              
                                      GetSelectedTestResults());
            }
            else
            {
                // remove point for each series graph for each quantity
                this._graphs.DeletePoint(this._TestResultID_SeqNr[item.TestResultID]);
            }

            // recreate strength overview graph
            if (this._includeStrengthOverviewGraph)
            {
                // The overview is rebuilt from the selection after the change rather than patched
                // point by point.
                this._graphs.RecreateStrengthOverviewGraph(this._strengthDetails,
                                                           GetSelectedTestResults());
            }
        }

        /// <summary>
        /// Called when <see cref="FilterQuantityViewModel.IsSelected"/> is changed.
        /// </summary>
        /// <param name="item">Selected test item.</param>
        /// <param name="quantity">Selected quantity.</param>
        public void FilterQuantitySelectionChanged(FilterTestItemViewModel item,
                                                   FilterQuantity quantity)        
        {
            // Adding needs the point source for the item's series; removal works from the item's
            // identity and the quantity ID alone.
            if (quantity.IsSelected)
            {                
                IGraphPoints details = null;

                switch (item.SeriesType)
                { 
                    // Unknown maps to the manual details only for manual items; any other
                    // combination leaves details null, and no graph is added.
                    case SeriesType.NONE:
                    {
                        if (item.TestGroup == TestGroup.MANUAL)
                            details = this._manualDetails;

                        break;      
                    }                        
                    case SeriesType.SERIES_STRENGTH:
                    {
                        details = this._strengthDetails;

                        break;                      
                    }
                    case SeriesType.SERIES_CARDIO:
                    {
                        details = this._cardioDetails;

                        break; 
                    }
                    case SeriesType.SERIES_MILL:
                    {
                        details = this._millDetails;

                        break;
                    }
                    case SeriesType.SERIES_MOTION:
                    {
                        details = this._motionDetails;

                        break; 
                    }
                }                

                if (details != null)
                {
                    // The graph key is a new GraphTestItem built from group, ID and series type;
                    // the delete calls build the same key, so both sides must set these three
                    // fields alike.
                    this._graphs.AddSingleSeriesGraph(details,
                                                      new GraphTestItem()
                                                      {
                                                          TestGroup = item.TestGroup,
                                                          TestItemID = item.TestItemID,
                                                          SeriesType = item.SeriesType
                                                      },
                                                      quantity,
                                                      GetSelectedTestResults());
                }
            }
            else
            {   
                // remove series graph
                this._graphs.DeleteSingleSeriesGraph(new GraphTestItem()
                                                    {
                                                        TestGroup = item.TestGroup,
                                                        TestItemID = item.TestItemID,
                                                        SeriesType = item.SeriesType
                                                    },
                                                    quantity.QuantityID);
            }

            // strength overview graph
            if (this._includeStrengthOverviewGraph && item.SeriesType == SeriesType.SERIES_STRENGTH)
            {
                // Only strength items feed the overview, so other series skip the rebuild.
                this._graphs.RecreateStrengthOverviewGraph(this._strengthDetails,
                                                           GetSelectedTestResults());
            }
        }

        /// <summary>
        /// Called when the <see cref="FilterTestItemViewModel.IsSelected"/> is changed.
        /// </summary>
        /// <param name="item">Selected test item.</param>
        public void FilterTestItemSelectionChanged(FilterTestItemViewModel item)
        {
            // check
            if (item == null)
                return;

            // Selecting an item draws one graph for each quantity already ticked on it;
            // deselecting removes all of its graphs whatever the quantity state.
            if (item.IsSelected)
            {
                // determine which details to use
                IGraphPoints details = null;
                // Read once so that every graph added for this item uses the same selection.
                List<int> selectedResultIds;

                switch (item.SeriesType)
                {
                    case SeriesType.NONE:
                    {
                        if (item.TestGroup == TestGroup.MANUAL)
                            details = this._manualDetails;

                        break;
                    }
                    case SeriesType.SERIES_STRENGTH:
                    {
                        details = this._strengthDetails;

                        break;
                    }
                    case SeriesType.SERIES_CARDIO:
                    {
                        details = this._cardioDetails;

                        break;
                    }
                    case SeriesType.SERIES_MILL:
                    {
                        details = this._millDetails;

                        break;
                    }
                    case SeriesType.SERIES_MOTION:
                    {
                        details = this._motionDetails;

                        break;
                    }
                }

                // create graphs per selected quantity
                if (details != null)
                {
                    // selected result ids
                    selectedResultIds = GetSelectedTestResults();

                    // An item without quantities adds nothing.
                    if (item.FilterQuantities != null)
                    {
                        foreach (var quantity in item.FilterQuantities)
                        {
                            if (quantity.IsSelected)
                            {
                                this._graphs.AddSingleSeriesGraph(details,
                                                                  new GraphTestItem()
                                                                  {
                                                                      TestGroup = item.TestGroup,
                                                                      TestItemID = item.TestItemID,
                                                                      SeriesType = item.SeriesType
                                                                  },
                                                                  quantity,                                                              
                                                                  selectedResultIds);
                            }
                        }
                    }
                }
            }
            else
            {
                // remove all series graphs
                this._graphs.DeleteSingleSeriesGraphs(new GraphTestItem()
                                                    {
                                                        TestGroup = item.TestGroup,
                                                        TestItemID = item.TestItemID,
                                                        SeriesType = item.SeriesType
                                                    });
            }

            // strength overview graph
            if (this._includeStrengthOverviewGraph && item.SeriesType == SeriesType.SERIES_STRENGTH)
            {
                // The same strength-only rebuild as in the quantity handler.
                this._graphs.RecreateStrengthOverviewGraph(this._strengthDetails,
                                                           GetSelectedTestResults());
            }
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Fixed after construction; the selection state lives on the items themselves.
        /// </summary>
        public List<FilterTestResultViewModel> TestResults
        {
            get
            {
                return _testResults;
            }
        }

        #region TestItems

        /// <summary>
        /// Visible test items. The setter raises the change only when a different instance is
        /// assigned, while CreateDisplayItems changes the existing instance and raises the
        /// notification itself.
        /// </summary>
        public ObservableCollection<FilterTestItemViewModel> DisplayTestItems
        {
            get
            {
                return _displayTestItems;
            }
            set
            {
                if (value != _displayTestItems)
                {
                    _displayTestItems = value;

                    base.OnPropertyChanged("DisplayTestItems");
                }                
            }
        }

        #endregion

        #region Graph View Model

        /// <summary>
        /// Replacing the graph view model notifies the view; the selection handlers then work on
        /// the new instance.
        /// </summary>
        public GraphTestResultsViewModel GraphTestResultsVM
        {
            get { return this._graphs; }

            set
            {
                if (value != this._graphs)
                {
                    this._graphs = value;
                    this.OnPropertyChanged("GraphTestResultsVM");
                }
            }
        }

        #endregion

        #region Select All

        /// <summary>
        /// Select or deselect all test results depending on checked state.
        /// </summary>
        public bool IsCheckedSelectAll
        {
            get { return _isCheckedSelectAll; }
            
            set
            {
                // The guard stops a repeated value from reapplying the selection to every session.
                if (value == _isCheckedSelectAll) return;
                _isCheckedSelectAll = value;

                // Runs before the notification, setting each session item's IsSelected in turn.
                SelectAllTests(_isCheckedSelectAll);

                base.OnPropertyChanged("IsCheckedSelectAll");
            }
        }

        #endregion        

        #region Convert Graph Type

        /// <summary>
        /// Text for the conversion button, set through SetButtonTextConvertGraphType.
        /// </summary>
        public string ConvertGraphTypeText
        {
            get { return this._convertGraphTypeText; }

            set
            {
                if (value == this._convertGraphTypeText)
                    return;

                this._convertGraphTypeText = value;
                base.OnPropertyChanged("ConvertGraphTypeText");                
            }
        }

        #endregion

        /// <summary>
        /// False when construction stopped early or threw; LastVMError then holds the reason.
        /// </summary>
        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }

        #endregion

        #region Overrides / Helpers

        /// <summary>
        /// Collects the exercise and extra IDs available in all selected sessions. It then refills
        /// the display list from the stored items in their fixed order, keeping items whose ID is
        /// in the set and setting IsSelected false on the rest. Example: two selected sessions
        /// offering exercises 2 and 4, and 4 and 7, show the items for 2, 4 and 7.
        /// </summary>
        private void CreateDisplayItems()
        {
            List<int> selExerciseIds = new List<int>();
            List<int> selExtraIds = new List<int>();

            if (this._testResults != null)
            {
                // distinct test items of all selected test results
                foreach (var result in this._testResults)
                {
                    if (result.IsSelected)
                    {
                        selExerciseIds.AddRange(result.AvailableExerciseIDs);
                        selExtraIds.AddRange(result.AvailableExtraIDs);
                    }
                }

                // Distinct only shrinks the lists before the Contains checks; membership is the
                // same without it.
                selExerciseIds = selExerciseIds.Distinct().ToList();
                selExtraIds = selExtraIds.Distinct().ToList();
            }

            // update list displayed                        
            this._displayTestItems.Clear();

            if (this._testItemsExercise != null)
            {
                foreach (FilterTestItemViewModel item in this._testItemsExercise)
                {
                    if (item != null)
                    {
                        // Matching uses TestItemID alone, not the item's series type.
                        if (selExerciseIds.Contains(item.TestItemID))
                            this._displayTestItems.Add(item);
                        else
                            item.IsSelected = false;
                    }
                }
            }

            if (this._testItemsManual != null)
            {
                foreach (FilterTestItemViewModel item in this._testItemsManual)
                {
                    if (item != null)
                    {
                        if (selExtraIds.Contains(item.TestItemID))
                            this._displayTestItems.Add(item);
                        else
                            item.IsSelected = false;
                    }
                }
            }            

            // Raised as well as the collection's own change events from Clear and Add.
            base.OnPropertyChanged("DisplayTestItems");
        }

        /// <summary>
        /// IDs come out in _testResults order, which follows the ordered result list. Example:
        /// sessions 7, 3 and 9 with the last two selected give [3, 9].
        /// </summary>
        private List<int> GetSelectedTestResults()
        {
            return this._testResults.Where(t => t.IsSelected)
                                    .Select(t => t.TestResultID)
                                    .ToList();
        }

        /// <summary>
        /// The button names the style to switch to: Column shows the convert-to-line text, and any
        /// other type shows the convert-to-column text.
        /// </summary>
        private void SetButtonTextConvertGraphType(GraphSeriesType graphSeriesType)
        {
            ConvertGraphTypeText = graphSeriesType == GraphSeriesType.COLUMN ? 
                                            Strings.Button_ConvertToLineGraph 
                                            : Strings.Button_ConvertToColumnGraph;           
        }

        /// <summary>
        /// Sets every session item; no graph is touched here directly.
        /// </summary>
        private void SelectAllTests(bool isCheckedSelectAll)
        {
            foreach (FilterTestResultViewModel test in this._testResults)
            {
                test.IsSelected = isCheckedSelectAll;
            }               
        }

        #endregion

        #region Other Helpers

        /// <summary>
        /// Concatenates the strength, cardio, mill and motion exercise IDs of one session without
        /// removing duplicates. Returns null for a null result, or after logging when reading the
        /// collections throws.
        /// </summary>
        private List<int> GetAllExerciseIDsForTestResult(TestResult result)
        {
            if (result == null)
                return null;

            try
            {
                List<int> strengthIDs = result.strengthtest_results
                                            .Select(r => r.ExerciseID).ToList();

                List<int> cardioIDs = result.cardiotest_results
                                            .Select(r => r.ExerciseID).ToList();

                List<int> millIDs = result.milltest_results
                                            .Select(r => r.ExerciseID).ToList();

                List<int> motionIDs = result.motiontest_results
                                            .Select(r => r.ExerciseID).ToList();

                return strengthIDs.Concat(cardioIDs).Concat(millIDs).Concat(motionIDs).ToList();
            }
            catch (Exception excp)
            {
                Logger.ErrorLogFile.LogException(excp);
                return null;
            }
        }

        /// <summary>
        /// Extra test IDs of one session; null on null input or after a logged failure.
        /// </summary>
        private List<int> GetAllExtraIDsForTestResult(TestResult result)
        {
            if (result == null)
                return null;

            try
            {
                return result.extratest_results.Select(r => r.ExtraTestID).ToList();
            }
            catch (Exception excp)
            {
                Logger.ErrorLogFile.LogException(excp);
                return null;
            }
        }

        /// <summary>
        /// Flattens the chosen series across all sessions and returns distinct IDs in ascending
        /// order, so 5, 2, 5 and 9 become 2, 5 and 9. Series types without a case, such as Unknown,
        /// return null.
        /// </summary>
        private List<int> GetAllUniqueExerciseIDs(List<TestResult> testResults,
                                                  SeriesType seriesType)
        {
            if (testResults == null)
                return null;

            try
            {   
                switch (seriesType)
                {
                    case SeriesType.SERIES_STRENGTH:
                    {
                        return testResults.SelectMany(r => r.strengthtest_results)
                                      .Select(r => r.ExerciseID)
                                      .Distinct()
                                      .OrderBy(e => e)
                                      .ToList();
                       
                    }
                    case SeriesType.SERIES_CARDIO:
                    {
                        return testResults.SelectMany(r => r.cardiotest_results)
                                      .Select(r => r.ExerciseID)
                                      .Distinct()
                                      .OrderBy(e => e)
                                      .ToList();
                        
                    }
                    case SeriesType.SERIES_MILL:
                    {
                        return testResults.SelectMany(r => r.milltest_results)
                                      .Select(r => r.ExerciseID)
                                      .Distinct()
                                      .OrderBy(e => e)
                                      .ToList();
                       
                    }
                    case SeriesType.SERIES_MOTION:
                    {
                        return testResults.SelectMany(r => r.motiontest_results)
                                      .Select(r => r.ExerciseID)
                                      .Distinct()
                                      .OrderBy(e => e)
                                      .ToList();
                       
                    }
                    default:
                        return null;
                }
            }
            catch (Exception excp)
            {
                Logger.ErrorLogFile.LogException(excp);
                return null;
            }
        }

        /// <summary>
        /// The same flattening for extra tests; null on null input or after a logged failure.
        /// </summary>
        private List<int> GetAllUniqueExtraTestIDs(List<TestResult> testResults)
        {
            if (testResults == null)
                return null;

            try
            {
                return testResults.SelectMany(r => r.extratest_results)
                                    .Select(r => r.ExtraTestID)
                                    .Distinct()
                                    .OrderBy(e => e)
                                    .ToList();
            }
            catch (Exception excp)
            {
                Logger.ErrorLogFile.LogException(excp);
                return null;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Cached command with no CanExecute check.
        /// </summary>
        public ICommand BackToOverviewCommand
        {
            get
            {
                if (_backToOverviewCommand == null)
                    _backToOverviewCommand = new RelayCommand(param => this.BackToOverview());

                return _backToOverviewCommand;
            }
        }

        /// <summary>
        /// Enabled only while the graph view model reports ContainsGraph.
        /// </summary>
        public ICommand GenerateTestPdfCommand
        {
            get
            {
                if (_generateTestPdfCommand == null)
                    _generateTestPdfCommand = new RelayCommand(param => this.GenerateTestPdf(),
                                                               param => this.CanGenerateTestPdf);

                return _generateTestPdfCommand;
            }
        }

        public ICommand ConvertGraphTypeCommand
        {
            get
            {
                if (_convertGraphTypeCommand == null)
                    _convertGraphTypeCommand = new RelayCommand(param => this.ConvertGraphType(),
                                                                param => this.CanConvertGraphType);

                return _convertGraphTypeCommand;
            }
        }

        /// <summary>
        /// Press control back to overview
        /// </summary>
        private void BackToOverview()
        {
            // Navigation is left entirely to the parent.
            _parent.GoBackToOverview();
        }

        /// <summary>
        /// Check if there is a graph to save to pdf
        /// </summary>
        private bool CanGenerateTestPdf
        {
            get
            {
                return this._graphs.ContainsGraph;
            }
        }

        /// <summary>
        /// Reads practice details and the logo path through a short-lived unit of work. It bundles
        /// them with the patient, the indication and the current graph collections, then opens the
        /// PDF options dialog through the messenger.
        /// </summary>
        private void GenerateTestPdf()
        {
            CompanyInfo cInfo;
            string imageDir;

            // A separate unit of work, disposed at the end of the block, so _testResultsUoW is not
            // used for settings.
            using (var unitOfWork = new UnitOfWork())
            {
                cInfo = unitOfWork.UserSettings.GetCompanyInfo();
                // Directory and file name are joined with a backslash, so Images and logo.png give
                // Images\logo.png.
                imageDir = unitOfWork.SystemSettings.GetSystemSettingValue(SystemSettingEnum.IMAGE_PATH) + "\\"
                         + unitOfWork.SystemSettings.GetSystemSettingValue(SystemSettingEnum.COMPANY_LOGO_DIR);
            }
            
            // create data for report
            ReportTestResultsData reportData = new ReportTestResultsData()
            { 
                PatientData = this._dbPatient,
                IndicationData = new List<Indication>() { this._dbIndication },
                CompanyDetails = cInfo,
                LogoImageDir = imageDir,
                StrengthGraphCollection = this._graphs.StrengthGraphCollection, 
                CardioGraphCollection = this._graphs.CardioGraphCollection,
                MillGraphCollection = this._graphs.MillGraphCollection,
                MotionGraphCollection = this._graphs.MotionGraphCollection,
                ManualGraphCollection = this._graphs.ManualGraphCollection,                
            };

            // The overview graph is passed only when it has more than one series; otherwise the
            // report gets none.
            if (this._graphs.OverviewHasMultipleSeries)
                reportData.StrengthOverviewGraph = this._graphs.StrengthOverviewCollection.FirstOrDefault();    
            else
                reportData.StrengthOverviewGraph = null;
           
            // The dialog is raised by whichever colleague listens for this message key.
            TestPDFOptionsViewModel popupViewModel = new TestPDFOptionsViewModel(reportData);
            Messenger.NotifyColleagues("SHOW_DIALOG_TEST_PDF_OPTIONS", popupViewModel);
        }

        /// <summary>
        /// Check if there is any graph to convert.
        /// </summary>
        private bool CanConvertGraphType
        {
            get
            {
                return this._graphs.ContainsGraph;               
            }
        }

        /// <summary>
        /// Toggles between the two styles: Line becomes Column and anything else becomes Line. The
        /// button text and the graph view model are then updated from the new value.
        /// </summary>
        private void ConvertGraphType()
        {
            _graphSeriesType = _graphSeriesType == GraphSeriesType.LINE ? 
                                            GraphSeriesType.COLUMN : GraphSeriesType.LINE;

            SetButtonTextConvertGraphType(_graphSeriesType);

            // Passes the new style to the graph view model, which received the initial Column
            // value in the constructor.
            this._graphs.SetGraphType(_graphSeriesType);
        }

        #endregion
    }
}
