/*
 * Provides three view models for physical tests. PhysicalTestViewModel wraps one IPhysicalTest (a
 * favourite, template or ongoing test). On the first read of any of its item properties it loads
 * the test's exercise and extra-test IDs through short-lived UnitOfWork instances. It sorts the
 * exercises by machine type into strength and cardio rows, and it hands checkbox, delete and
 * preview commands up to its parent list. PhysicalTestSaveAsViewModel backs the save-as dialog: it
 * holds the editable name and either passes the request to its creation parent or closes the
 * dialog through the messenger. ResultTestItemViewModel pairs one stored result's display name
 * with a device-specific detail object, opens edit dialogs for manual and strength results, and
 * broadcasts a refresh when an edit changed data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Business;
using LorraZo.StringResource;
using LorraZo.Model;
using LorraZo.Common.Extensions;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    #region PhysicalTestViewModel
    /// <summary>
    /// Models one test entry in a list owned by a PTListViewModelBase, which receives all command
    /// callbacks. Test items are not built until one of the item properties is first read.
    /// </summary>
    public class PhysicalTestViewModel : ViewModelBase
    {
        #region Fields
        private IPhysicalTest _test;     // Lowe Level Model: Stores Test Name, DBtestID and BelongsTo
        /// <summary>
        /// Maps machine ID to the IDs of that machine's exercises for strength machines in the
        /// test. Only InitialiseTestItems fills it.
        /// </summary>
        private Dictionary<int, List<int>> _strengthTest;
        /// <summary>
        /// Holds the same machine-ID-to-exercises mapping, but for cardio machines.
        /// </summary>
        private Dictionary<int, List<int>> _cardioTest;
        /// <summary>
        /// Flat list of display rows: one row per strength machine first, then one row per cardio
        /// exercise.
        /// </summary>
        private List<DisplayItemViewModel> _displayEquipItem;
        /// <summary>
        /// Holds one entry per manual (extra) test ID of the test.
        /// </summary>
        private List<ExtraTestViewModel> _extraTest;
        private bool _isIncluded;         // to be displayed in CheckBox, if IsIncluded = TRUE, the CheckBox is checked.
        private bool _isDeletable;
        private bool _isTestSelected;

        private PTListViewModelBase _parent;
        private RelayCommand _selectFavCommand;
        private RelayCommand _deleteFavCommand;
        private RelayCommand _showPreviewCommand;
        /// <summary>
        /// Guards InitialiseTestItems so the database is read at most once per instance. It is
        /// protected, so derived view models can read or set it.
        /// </summary>
        protected bool _areTestItemsInitialised;
        /// <summary>
        /// Makes Dispose a no-op after the first successful run.
        /// </summary>
        private bool disposed;
        #endregion   // Fields

        #region Constructor
        /// <summary>
        /// Convenience constructor for entries that are not deletable.
        /// </summary>
        public PhysicalTestViewModel(PTListViewModelBase parent, IPhysicalTest test)
            : this(parent, test, false)
        { }

        /// <summary>
        /// If IsDeletable=TRUE, this need edit right.
        /// </summary>
        public PhysicalTestViewModel(PTListViewModelBase parent, IPhysicalTest test, bool isDeletable)
        {
            _parent = parent;
            _test = test;

            // The collections are created empty here, so the item properties never return null,
            // even when _test is null and loading is skipped.
            _strengthTest = new Dictionary<int, List<int>>();
            _cardioTest = new Dictionary<int, List<int>>();
            _displayEquipItem = new List<DisplayItemViewModel>();
            _extraTest = new List<ExtraTestViewModel>();
            _isDeletable = isDeletable;

            // No database work happens in the constructor; it is deferred until an item property
            // is first read.
            _areTestItemsInitialised = false;
        }
        #endregion  // Constructor

        #region Private Functions

        /// <summary>
        /// Asks the repository matching the runtime type of _test for its exercise IDs, each inside
        /// its own UnitOfWork. For any other IPhysicalTest implementation it returns OK with
        /// exerciseIDs left null, which the caller treats as a test with no exercises.
        /// </summary>
        private ErrorCodeApp DB_GetExerciseIDList(out List<int> exerciseIDs)
        {
            exerciseIDs = null;
            ErrorCodeApp ferr = ErrorCodeApp.NONE;

            if (_test is FavTest)
            {
                using (var uow = new UnitOfWork())
                {
                    // Error Code : FavTestRepository.GetExerciseIDList
                    ferr = uow.FavTests.GetExerciseIDList((_test as FavTest).TestID, out exerciseIDs);
                }
            }
            else if (_test is TemplateTest)
            {
                using (var uow = new UnitOfWork())
                {
                    // Error Code : TemplateTestRepository.GetExerciseIDList
                    ferr = uow.TemplateTests.GetExerciseIDList((_test as TemplateTest).TestID, out exerciseIDs);
                }
            }
            else if (_test is OngoingTest)
            {
                using (var uow = new UnitOfWork())
                {
                    // Error Code : OngoingTestRepository.GetExerciseIDList
                    ferr = uow.OngoingTests.GetExerciseIDList((_test as OngoingTest).TestID, out exerciseIDs);
                }
            }

            return ferr;
        }

        /// <summary>
        /// Uses the same type dispatch for manual test IDs; an unrecognised test type again yields
        /// OK and a null list.
        /// </summary>
        private ErrorCodeApp DB_GetExtraIDList(out List<int> extraIDs)
        {
            extraIDs = null;
            ErrorCodeApp ferr = ErrorCodeApp.NONE;

            if (_test is FavTest)
            {
                using (var uow = new UnitOfWork())
                {
                    // Error Code : FavTestRepository.GetExtraIDList
                    ferr = uow.FavTests.GetExtraTestIDList((_test as FavTest).TestID, out extraIDs);
                }
            }
            else if (_test is TemplateTest)
            {
                using (var uow = new UnitOfWork())
                {
                    // Error Code : TemplateTestRepository.GetExtraIDList
                    ferr = uow.TemplateTests.GetExtraTestIDList((_test as TemplateTest).TestID, out extraIDs);
                }
            }
            else if (_test is OngoingTest)
            {
                using (var uow = new UnitOfWork())
                {
                    // Error Code : OngoingTestRepository.GetExtraIDList
                    ferr = uow.OngoingTests.GetExtraTestIDList((_test as OngoingTest).TestID, out extraIDs);
                }
            }

            return ferr;
        }

        /// <summary>
        /// Builds the collections in a fixed order: exercise IDs, machine classification, strength
        /// rows, cardio rows, extra tests, then at most one error report. Example: exercise 11 on
        /// strength machine 3 and exercise 20 on cardio machine 7 give one row for machine 3 in the
        /// Strength group, followed by one row for exercise 20 under a group headed by machine 7.
        /// </summary>
        private void InitialiseTestItems()
        {
            // The rows are appended rather than rebuilt, so without this return repeated reads
            // would duplicate every row.
            if (_areTestItemsInitialised == true)
                return;
            // With no test the flag stays false, so each later read comes back here and returns
            // the empty collections.
            if (_test == null)
                return;

            // This will fill out the _strengthTest and _cardioTest, and _extraTest dictionary
            ErrorCodeApp ferr;
            List<int> exerIDs = null;
            // The result is kept to decide whether extra tests are fetched and whether an error is
            // shown at the end.
            ferr = DB_GetExerciseIDList(out exerIDs);

            int machineID;
            TypeDevice equipmentType;
            if (exerIDs != null && exerIDs.Count > 0)
            {
                foreach (int exerID in exerIDs)
                {
                    // Get Machine ID from Exercise ID, Display exercise list for the machine
                    // Print Machine Name and Machine Icon at the side.
                    machineID = GlobalData.ExerIDTestID_MachineID(exerID);
                    // Exercises whose machine lookup returns 0 are left out of both dictionaries.
                    if (machineID == 0)
                        continue;
                    // Opens a fresh UnitOfWork per exercise to read the machine type. Machines
                    // that are neither strength nor cardio are dropped silently.
                    using (var uow = new UnitOfWork())
                    {
                        equipmentType = uow.Machines.GetMachineType(machineID);
                    }
                    if (equipmentType == TypeDevice.STRENGTH)
                    {
                        // Each exercise is passed as a one-element list under its machine ID key.
                        _strengthTest.AddDictElement(machineID, new List<int>() { exerID });
                    }
                    else if (equipmentType == TypeDevice.CARDIO)
                    {
                        _cardioTest.AddDictElement(machineID, new List<int>() { exerID });
                    }
                }
            }

            // Strength Tests
            // Create a GroupViewModel to group strength tests
            {
                // All strength machines share this single group, which has ID 0.
                GroupViewModel strGroup = new GroupViewModel(Strings.Label_Strength, 0);
                DisplayItemViewModel strengthItem;

                // Create DisplayItemViewModel for each Machine
                if (_strengthTest != null)
                {
                    foreach (var machine in _strengthTest)
                    {
                        // Creates one row per strength machine, carrying all of that machine's
                        // exercise IDs.
                        strengthItem = new DisplayItemViewModel(machine.Key, machine.Value, strGroup);
                        if (strengthItem != null)
                        {
                            _displayEquipItem.Add(strengthItem);
                        }
                    }
                }

                DisplayItemViewModel cardioItem;
                Machine machineDB;
                string machineName;
                GroupViewModel cardGroup;

                // Cardio Tests
                // Group Each Machine Separately
                if (_cardioTest != null)
                {
                    foreach (var machine in _cardioTest)
                    {
                        using (var uow = new UnitOfWork())
                        {
                            // The machine record is loaded only to build the group heading.
                            machineDB = uow.Machines.GetByPrimaryKey(machine.Key);
                        }
                        // The heading is short name, a space, then name. A missing record gives an
                        // empty heading, but the exercise rows are still created.
                        machineName = (machineDB != null) ? machineDB.ShortName + " " + machineDB.Name : "";
                        // Each cardio machine gets its own group keyed by machine ID, so its
                        // exercises are listed under it separately.
                        cardGroup = new GroupViewModel(machineName, machine.Key);
                        if (machine.Value != null)
                        {
                            foreach (int exerID in machine.Value)
                            {
                                // Create DisplayItemViewModel for each Cardio Exercise
                                cardioItem = new DisplayItemViewModel(machine.Key, exerID, cardGroup);
                                if (cardioItem != null)
                                {
                                    _displayEquipItem.Add(cardioItem);
                                }
                            }
                        }
                    }
                }


                // Manual Tests
                List<int> extraIDs = null;

                // Get Extra Tests
                if (ferr == ErrorCodeApp.NONE)
                {
                    // Extra-test IDs are read only when the exercise lookup succeeded. On failure
                    // the manual list stays empty and the exercise error is the one reported.
                    ferr = DB_GetExtraIDList(out extraIDs);
                }
                if (extraIDs != null && extraIDs.Count > 0)
                {
                    ExtraTestViewModel extra;
                    foreach (int extraID in extraIDs)
                    {
                        // Create ExtraTestViewModel for each Extra Tests
                        extra = new ExtraTestViewModel(extraID);
                        if (extra != null)
                        {
                            _extraTest.Add(extra);
                        }
                    }
                }

                // Shows a single status dialog, through the SHOW_DIALOG_STATUS message, for
                // whichever lookup failed.
                if (ferr != ErrorCodeApp.NONE)
                {
                    GeneralStatusViewModel vm;
                    vm = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(ferr));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
                }

                // The flag is set even after an error was reported, so a failed load is not
                // retried and the partly built collections stay as they are.
                _areTestItemsInitialised = true;
            }
        }
        #endregion  // Private Functions

        #region Properties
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

        public ICommand DeleteFavCommand
        {
            get
            {
                if (_deleteFavCommand == null)
                    _deleteFavCommand = new RelayCommand(param => this.DeleteFav());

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
        /// The parent decides what a checkbox change means; IsIncluded is not changed here.
        /// </summary>
        private void SelectFav()
        {
            _parent.OnPhysicalTestCheckboxChanged(this);
        }

        private void DeleteFav()
        {
            // Deletion is passed on only when the parent is a PhysicalTestGeneralFavsViewModel;
            // under any other parent this command does nothing.
            if (_parent is PhysicalTestGeneralFavsViewModel)
            {
                (_parent as PhysicalTestGeneralFavsViewModel).OnPhysicalTestDeleteRequest(this);
            }
        }

        private void ShowPreview()
        {
            _parent.OnPhysicalTestPreviewEnabled(this);
        }


        /// <summary>
        /// Name and TestID read straight through to _test and assume it is not null, unlike the
        /// item properties, which tolerate a null test.
        /// </summary>
        public string Name
        {
            get { return _test.Name; }
        }

        public int TestID
        {
            get { return _test.TestID; }
        }

        /// <summary>
        /// Each of the four item getters triggers the one-time load, so whichever binding reads
        /// first pays the database cost. Afterwards all four return the same collection instances.
        /// </summary>
        public Dictionary<int, List<int>> StrengthTest
        {
            get
            {
                if (_areTestItemsInitialised == false)
                {
                    InitialiseTestItems();
                }
                return _strengthTest;
            }
        }

        public Dictionary<int, List<int>> CardioTest
        {
            get
            {
                if (_areTestItemsInitialised == false)
                {
                    InitialiseTestItems();
                }
                return _cardioTest;
            }
        }

        public List<ExtraTestViewModel> ExtraTest
        {
            get
            {
                if (_areTestItemsInitialised == false)
                {
                    InitialiseTestItems();
                }
                return _extraTest;
            }
        }

        public List<DisplayItemViewModel> DisplayItems
        {
            get
            {
                if (_areTestItemsInitialised == false)
                {
                    InitialiseTestItems();
                }
                return _displayEquipItem;
            }
        }

        public bool IsIncluded
        {
            get { return _isIncluded; }
            set
            {
                // The equal-value guard keeps the CheckBox binding from receiving redundant change
                // notifications.
                if (value == _isIncluded)
                    return;
                _isIncluded = value;
                // This is required as this is bound to a CheckBox
                // And displayList is a collection of multiple PhysicalTestViewModel
                base.OnPropertyChanged("IsIncluded");
            }
        }

        /// <summary>
        /// Fixed at construction; the constructor documentation ties it to edit rights.
        /// </summary>
        public bool IsItemDeletable
        {
            get { return _isDeletable; }
        }

        public bool IsTestSelected
        {
            get { return _isTestSelected; }
            set
            {
                if (value == _isTestSelected)
                    return;
                _isTestSelected = value;
                // This is required as this is bound to a CheckBox
                // And displayList is a collection of multiple PhysicalTestViewModel
                base.OnPropertyChanged("IsTestSelected");
            }
        }

        #endregion // Properties

        #region IDisposable Support
        /// <summary>
        /// *** Registered for De-registering Only !
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unregisters from the messenger, disposes the child rows and extra tests, and clears
            // both dictionaries. Any exception is logged, and base.Dispose always runs in the
            // finally block.
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        Messenger.Unregister(this);

                        if (_displayEquipItem != null)
                        {
                            foreach (DisplayItemViewModel item in _displayEquipItem)
                                if (item != null)
                                    item.Dispose();
                        }

                        if (_extraTest != null)
                        {
                            foreach (ExtraTestViewModel item in _extraTest)
                                if (item != null)
                                    item.Dispose();
                        }

                        _strengthTest.Clear();
                        _cardioTest.Clear();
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
        #endregion  // IDisposable Support

    }
    #endregion // PhysicalTestViewModel


    #region PhysicalTestSaveAsViewModel
    /// <summary>
    /// Backs the save-as dialog for a test concept. OK is enabled only for a non-blank name; cancel
    /// closes the dialog through the messenger.
    /// </summary>
    public class PhysicalTestSaveAsViewModel : ViewModelBase
    {
        #region Fields

        private PTConceptViewModelBase _concept;
        private string _favName;

        private PhysicalTestCreationViewModel _parent;
        private RelayCommand _dialogOkCommand;
        private RelayCommand _dialogCancelCommand;

        #endregion // Fields

        #region Constructor
        public PhysicalTestSaveAsViewModel(PhysicalTestCreationViewModel parent, PTConceptViewModelBase concept)
        {
            _parent = parent;
            _concept = concept;
            // The proposed favourite name starts as the concept's current name.
            _favName = concept.Name;

            // Starts false, which the property documentation reads as "save as a new favourite".
            // Code outside this class is expected to set it.
            IsSaved = false;
        }

        #endregion  // Constructor

        #region Commands
        public ICommand DialogOkCommand
        {
            get
            {
                // The second delegate is the can-execute check, so OK stays disabled while
                // CanRequestSaveAs is false.
                if (_dialogOkCommand == null)
                    _dialogOkCommand = new RelayCommand(param => this.RequestSaveAs(),
                        param => this.CanRequestSaveAs);

                return _dialogOkCommand;
            }
        }

        public ICommand DialogCancelCommand
        {
            get
            {
                if (_dialogCancelCommand == null)
                    _dialogCancelCommand = new RelayCommand(param => this.CancelSaveAs());

                return _dialogCancelCommand;
            }
        }
        #endregion  // Commands


        #region Properties
        public string FavName
        {
            get { return _favName; }
            set
            {
                if (value == _favName)
                    return;

                _favName = value;
                base.OnPropertyChanged("FavName");
            }
        }

        public PTConceptViewModelBase Concept
        {
            get { return _concept; }
        }

        /// <summary>
        /// If FALSE, Create -> Save New Fav
        /// </summary>
        public bool IsSaved
        {
            get;
            set;
        }


        public override string DisplayName
        {
            get
            {
                return Strings.Misc_SaveAs;
            }
        }

        private bool CanRequestSaveAs
        {
            get
            {
                // Examples: "" and "   " give false, while " Knee " gives true. The name is stored
                // and passed on untrimmed.
                return (!String.IsNullOrEmpty(_favName) && _favName.Trim() != string.Empty);
            }
        }

        #endregion  // Properties

        #region Private Functions
        /// <summary>
        /// The parent performs the save and handles any closing; nothing is closed here.
        /// </summary>
        private void RequestSaveAs()
        {
            // Will be handled by PhysicalTestCreationViewModel
            _parent.OnPhysicalTestSaveAsRequest(this);
        }

        /// <summary>
        /// Cancel only closes the dialog; the parent is not told about it.
        /// </summary>
        private void CancelSaveAs()
        {
            // Close Dialog
            Messenger.NotifyColleagues("CLOSE_DIALOG_TEST_SAVEAS");
        }
        #endregion Private Functions
    }
    #endregion  // PhysicalTestSaveAsViewModel

    #region ResultTestItemViewModel
    /// <summary>
    /// ResultTestItemViewModel is displayed on ResultSinglePTViewModel.
    /// ResultSinglePTViewModel displays Result based on PhysicalTest.
    /// </summary>
    public class ResultTestItemViewModel : ViewModelBase
    {
        #region Fields
        private string _resultTestItemName;     // Display Name for tests such as Sit Ups, Hand Grip
        private IResultTestItemDetail _resultTestItemDetail;   // Detailed Results based on its Device
        private ResultSingleTestViewModel _parent;

        private RelayCommand _editCommand;      // To Manual Tests Result
        #endregion  // Fields


        #region Constructor
        #region Previous Codes
        /// <summary>
        /// Each constructor looks up the display name through a UnitOfWork supplied and owned by
        /// the caller, then wraps the result in a detail object for its device type.
        /// </summary>
        public ResultTestItemViewModel(ResultSingleTestViewModel parent, UnitOfWork testResultsUoW, StrengthtestResult resultItem)
        {
            _parent = parent;
            _resultTestItemName = testResultsUoW.Tests.GetStrengthTestDisplayName(resultItem.ExerciseID);
            _resultTestItemDetail = new StrengthResultTestItemDetail(_parent, resultItem);   // Manage Two Info under one IResultTestItemDetail for Datagrid
        }

        public ResultTestItemViewModel(ResultSingleTestViewModel parent, UnitOfWork testResultsUoW, CardiotestResult resultItem)
        {
            _parent = parent;
            _resultTestItemName = testResultsUoW.Tests.GetCardioTestDisplayName(resultItem.ExerciseID);
            _resultTestItemDetail = new CardioResultTestItemDetail(_parent, resultItem);
        }

        public ResultTestItemViewModel(ResultSingleTestViewModel parent, UnitOfWork testResultsUoW, MilltestResult resultItem)
        {
            _parent = parent;
            // Mill and motion results use the same cardio display-name lookup, keyed by exercise
            // ID.
            _resultTestItemName = testResultsUoW.Tests.GetCardioTestDisplayName(resultItem.ExerciseID);
            _resultTestItemDetail = new MillResultTestItemDetail(_parent, resultItem);
        }

        public ResultTestItemViewModel(ResultSingleTestViewModel parent, UnitOfWork testResultsUoW, MotiontestResult resultItem)
        {
            _parent = parent;
            _resultTestItemName = testResultsUoW.Tests.GetCardioTestDisplayName(resultItem.ExerciseID);
            _resultTestItemDetail = new MotionResultTestItemDetail(_parent, resultItem);
        }

        public ResultTestItemViewModel(ResultSingleTestViewModel parent, UnitOfWork testResultsUoW, ExtratestResult resultItem)
        {
            _parent = parent;
            // Manual results are named through the ExtraTests repository and keyed by extra-test
            // ID, not by exercise ID.
            _resultTestItemName = testResultsUoW.ExtraTests.GetExtraTestDisplayName(resultItem.ExtraTestID);
            _resultTestItemDetail = new ManualResultTestItemDetail(_parent, resultItem);
        }
        #endregion
        #endregion  // Constructor


        #region Properties
        public string ResultTestItemName
        {
            get { return _resultTestItemName; }
        }

        public IResultTestItemDetail ResultTestItemDetail
        {
            get { return _resultTestItemDetail; }
            // Replacing the detail raises a notification so the grid rebinds; setting the same
            // instance does nothing.
            set
            {
                if (value == _resultTestItemDetail)
                {
                    return;
                }
                _resultTestItemDetail = value;
                base.OnPropertyChanged("ResultTestItemDetail");
            }
        }

        public ICommand EditResultTestItemCommand
        {
            get
            {
                if (_editCommand == null)
                    _editCommand = new RelayCommand(param => this.EditResultTestItem());

                return _editCommand;
            }
        }

        #endregion  // Properties

        #region Functions
        /// <summary>
        /// Only manual and strength details can be edited; for any other detail type this does
        /// nothing. The dialog model is built from the stored result ID, and IsResultChanged is
        /// read right after NotifyColleagues returns. NEW_TEST_DATA_FROM_USER is broadcast only
        /// when that flag is true, so an unchanged edit triggers no reload.
        /// </summary>
        private void EditResultTestItem()
        {
            if (_resultTestItemDetail is ManualResultTestItemDetail)
            {
                EditManualResultViewModel vm = new EditManualResultViewModel((_resultTestItemDetail as ManualResultTestItemDetail).DBTestResultID);
                Messenger.NotifyColleagues("SHOW_DIALOG_EDIT_MANUAL_RESULT", vm);
                if (vm.IsResultChanged == true)
                {
                    Messenger.NotifyColleagues("NEW_TEST_DATA_FROM_USER");
                }
            }
            else if (_resultTestItemDetail is StrengthResultTestItemDetail)
            {
                EditStrengthResultViewModel vm = new EditStrengthResultViewModel((_resultTestItemDetail as StrengthResultTestItemDetail).DBTestResultID);
                Messenger.NotifyColleagues("SHOW_DIALOG_EDIT_STRENGTH_RESULT", vm);
                if (vm.IsResultChanged == true)
                {
                    Messenger.NotifyColleagues("NEW_TEST_DATA_FROM_USER");
                }
            }
        }
        #endregion  // Functions
    }
    #endregion // ResultTestItemViewModel
}
