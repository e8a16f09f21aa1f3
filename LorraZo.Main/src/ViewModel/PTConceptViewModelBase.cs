/*
 * Holds one physical test concept while it is being built: strength exercise IDs keyed by machine
 * ID, cardio test IDs keyed by machine ID, and a collection of extra tests. Add, remove, merge and
 * unmerge calls change these stores and mark the concept as having a pending save. For strength
 * and cardio they also rebuild the flat DisplayItems list that the view binds to. Merging filters
 * incoming items against what the gym has, querying a fresh UnitOfWork per machine. The parent
 * creation view model is told of save-pending transitions, resets, name changes and removals made
 * from child items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;

using LorraZo.Model;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using LorraZo.Common.Extensions;
using LorraZo.StringResource;
using LorraZo.Controller;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Derived concept view models add commands on top of this state, and every change path reports
    /// to the parent given at construction.
    /// </summary>
    public abstract class PTConceptViewModelBase : ViewModelBase
	{
        //*** PRIVATE PROPERTIES *****************************************************

        private string _name;
        /// <summary>
        /// Maps a strength machine ID to the exercise IDs chosen on it; a machine with no key is
        /// not part of the test.
        /// </summary>
        protected Dictionary<int, List<int>> _strengthTest;
        /// <summary>
        /// Maps a cardio machine ID to the cardio test IDs chosen on it, so one machine can carry
        /// several tests.
        /// </summary>
        protected Dictionary<int, List<int>> _cardioTest;
        /// <summary>
        /// Display copy of the two dictionaries; CreateDisplayItems replaces this collection
        /// instead of editing it, so the dictionaries stay the source of truth.
        /// </summary>
        private ObservableCollection<DisplayItemDeletableViewModel> _displayEquipItem;
        protected ObservableCollection<ExtraTestDeletableViewModel> _extraTest;

        /// <summary>
        /// Default collection view over _extraTest, used to sort the extra tests for display.
        /// </summary>
        private readonly ICollectionView _displayManualItem;
        protected PTCreationViewModelBase _parent;

        /// <summary>
        /// Backing field for ConceptSavePending; after construction it changes through the property
        /// setter, so the parent hears each transition.
        /// </summary>
        private bool _conceptSavePending;


        // ************************************************************
        // *** CONSTRUCTORS
        // ************************************************************
        public string DEFAULT_TEST_NAME = string.Empty;

        public PTConceptViewModelBase(PTCreationViewModelBase parent)
		{
            _parent = parent;
            _name = DEFAULT_TEST_NAME;
			_strengthTest = new Dictionary<int,List<int>>();
            _cardioTest = new Dictionary<int, List<int>>();
            _displayEquipItem = new ObservableCollection<DisplayItemDeletableViewModel>();

            _extraTest = new ObservableCollection<ExtraTestDeletableViewModel>();

            // The sort is attached to the default view of this exact collection instance; a null
            // view is treated as fatal because RegisterForMessages subscribes to it next.
            _displayManualItem = CollectionViewSource.GetDefaultView(_extraTest);
            if (_displayManualItem == null) throw new NullReferenceException("_displayManualItem");
            _displayManualItem.SortDescriptions.Add(new SortDescription("Quantity", ListSortDirection.Ascending));
            // The field is set directly, so the parent is not notified during construction.
            _conceptSavePending = false;
            RegisterForMessages();
        }

        private void RegisterForMessages()
        {
            _displayManualItem.CollectionChanged += _displayManualItem_CollectionChanged;
        }

        /// <summary>
        /// Detaches from the messenger and from the extra-test view; ReregisterForMessages
        /// reattaches only the view handler, because RegisterForMessages registers nothing with the
        /// messenger.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
            _displayManualItem.CollectionChanged -= _displayManualItem_CollectionChanged;
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        ////*** PUBLIC PROPERTIES ***********************************************************
        public string Name
        {
            get { return _name; }
            set
            {
                // Equal values return early, so neither PropertyChanged nor the parent's
                // OnConceptNameChanged fire for a no-op assignment.
                if (value == _name)
                    return;

                _name = value;
                OnPropertyChanged("Name");
                // Only a PhysicalTestCreationViewModel parent is told of name changes; other
                // parent types only see the PropertyChanged event.
                if (_parent is PhysicalTestCreationViewModel)
                    (_parent as PhysicalTestCreationViewModel).OnConceptNameChanged();
            }
        }

        public Dictionary<int, List<int>> StrengthTest
        {
            get { return _strengthTest; }
        }

        public Dictionary<int, List<int>> CardioTest
        {
            get { return _cardioTest; }
        }

        public ObservableCollection<DisplayItemDeletableViewModel> DisplayItems
        {
            get { return _displayEquipItem; }
        }

        /// <summary>
        /// Flattens the strength and cardio lists into one new list, strength first, keeping
        /// duplicates across machines. Example: strength {4: [10, 11]} and cardio {7: [2]} give
        /// [10, 11, 2].
        /// </summary>
        public List<int> ExerciseIDs
        {
            get
            {
                List<int> exerIDs = new List<int>();
                if (_strengthTest != null && _strengthTest.Values != null)
                {
                    foreach (List<int> exerList in _strengthTest.Values)
                    {
                        exerIDs.AddRange(exerList);
                    }
                }

                if (_cardioTest != null && _cardioTest.Values != null)
                {
                    foreach (List<int> cardioTest in _cardioTest.Values)
                    {
                        exerIDs.AddRange(cardioTest);
                    }
                }
                return exerIDs;
            }
        }

        public ObservableCollection<ExtraTestDeletableViewModel> ExtraTests
        {
            get { return _extraTest; }
        }

        /// <summary>
        /// Returns the extra test IDs in collection order, skipping null entries; an empty
        /// collection gives an empty list.
        /// </summary>
        public List<int> ExtraTestIDs
        {
            get
            {
                List<int> exerIDs = new List<int>();
                if (_extraTest != null)
                {
                    foreach (ExtraTestDeletableViewModel extraTest in _extraTest)
                    {
                        if (extraTest != null)
                            exerIDs.Add(extraTest.ExtraTestId);
                    }
                }
                return exerIDs;
            }
        }

        public bool ConceptSavePending
        {
            get { return _conceptSavePending; }
            set
            {
                // Only real transitions reach the parent: setting true twice calls
                // OnConceptSavePending once, and setting false calls OnConceptNoSavePending only
                // if a save was pending.
                if (value == _conceptSavePending)
                    return;

                _conceptSavePending = value;
                if (_conceptSavePending)
                {
                    _parent.OnConceptSavePending();
                }
                else
                {
                     _parent.OnConceptNoSavePending();
                }
            }
        }

        // Returns TRUE when no test of any type (strength, cardio, manual) is defined
        public bool IsEmpty
        {
            get { return _strengthTest.Count == 0 && _cardioTest.Count == 0 && _extraTest.Count == 0; }
        }

        /// <summary>
        /// True once Name differs from DEFAULT_TEST_NAME; MergePhysicalTest relies on it to adopt a
        /// merged test's name only while the concept still has the default name.
        /// </summary>
        public bool IsConceptNameSet
        {
            get
            {
                return (Name != DEFAULT_TEST_NAME);
            }
        }

        // *** PUBLIC METHODS *************************************************************

        public void AddStrengthTest(DisplayPTStrengthSelectVM item)
        {
            // Indexer assignment replaces any list already stored for this device, so re-adding a
            // machine overwrites its previous exercise selection instead of combining with it.
            _strengthTest[item.DeviceId] = LorraZo.Common.DeepClone.ObjectClone.MemberCopy(item.SelectedExerciseIDs);
            ConceptSavePending = true;
            CreateDisplayItems();
        }

        public void AddCardioTest(DisplayPTCardioSelectVM item)
        {
            // Adds one cardio test under its device through AddDictElement, then marks the save
            // pending and rebuilds the display list.
            _cardioTest.AddDictElement(item.DeviceId, new List<int> { item.TestId });
            ConceptSavePending = true;
            CreateDisplayItems();
        }

        public void AddExtraTest(ExtraTestViewModel extraTest)
        {
            // Extra tests are not part of DisplayItems, so no rebuild follows; the wrapper is
            // given this concept as its owner.
            _extraTest.Add(new ExtraTestDeletableViewModel(this, extraTest));
            ConceptSavePending = true;
        }

        public void RemoveStrengthTest(DisplayPTStrengthSelectVM item)
        {
            _strengthTest.RemoveDictElement(item.DeviceId);
            ConceptSavePending = true;
            CreateDisplayItems();
        }

        public void RemoveCardioTest(DisplayPTCardioSelectVM item)
        {
            _cardioTest.RemoveDictElement(item.DeviceId, new List<int> { item.TestId });
            ConceptSavePending = true;
            CreateDisplayItems();
        }

        public void RemoveExtraTest(int extraID)
        {
            if (_extraTest != null)
            {
                // Removes only the first entry with a matching ID; returning straight after Remove
                // keeps the foreach from moving on over the changed collection. When nothing
                // matches, the save-pending flag is left untouched.
                foreach (ExtraTestDeletableViewModel extraTest in _extraTest)
                {
                    if (extraTest.ExtraTestId == extraID)
                    {
                        _extraTest.Remove(extraTest);
                        ConceptSavePending = true;
                        return;
                    }
                }
            }
        }

        public void RemoveStrengthExercise(int equipID, int exerID)
        {
            _strengthTest.RemoveDictElement(equipID, new List<int> { exerID });
            ConceptSavePending = true;
            CreateDisplayItems();
        }

        /// <summary>
        /// Strength items drop the whole machine entry, while cardio items drop only their one test
        /// ID. Any other device type changes no store but still marks a pending save and rebuilds.
        /// </summary>
        public void RemoveSelectedItem(DisplayItemViewModel item)
        {
            switch (item.DeviceType)
            {
                case TypeDevice.STRENGTH:
                    _strengthTest.RemoveDictElement(item.DeviceId);
                    break;
                case TypeDevice.CARDIO:
                    _cardioTest.RemoveDictElement(item.DeviceId, new List<int> { item.TestId });
                    break;
            }
            ConceptSavePending = true;
            CreateDisplayItems();
        }

        /// <summary>
        /// Folds a saved test into the concept. Strength and cardio entries pass through the gym
        /// filters in MergeStrength and MergeCardio, and extra tests are added only if absent and
        /// in the gym. The display list is rebuilt once at the end rather than per entry. A null
        /// test changes nothing; a non-null one always leaves a pending save, even if every item
        /// was filtered out.
        /// </summary>
        public void MergePhysicalTest(PhysicalTestViewModel test)
        {
            if (test == null)
                return;

            // The first merged test names a still-unnamed concept, and later merges keep that
            // name.
            if (!IsConceptNameSet)
                Name = test.Name;

            if (test.StrengthTest != null)
            {
                foreach (KeyValuePair<int,List<int>> ele in test.StrengthTest)
                {
                    MergeStrength(ele.Key, ele.Value);
                }
            }
            if (test.CardioTest != null)
            {
                foreach (KeyValuePair<int, List<int>> ele in test.CardioTest)
                {
                    MergeCardio(ele.Key, ele.Value);
                }
            }

            if (test.ExtraTest != null)
            {
                foreach (ExtraTestViewModel extraTest in test.ExtraTest)
                {
                    MergeExtra(extraTest);
                }
            }

            ConceptSavePending = true;
            CreateDisplayItems();
        }

        /// <summary>
        /// Removes what one merged test contributed while keeping anything a still-merged test also
        /// supplies. The retained tests are first collected into fresh dictionaries and a
        /// de-duplicated ID list, and these are passed with the unmerged test's items to the
        /// conditional removals.
        /// </summary>
        public void UnmergePhysicalTest(List<PhysicalTestViewModel> retainPhysicalTests, PhysicalTestViewModel unmergeTest)
        {
            Dictionary<int, List<int>> strengthTest = new Dictionary<int, List<int>>();
            Dictionary<int, List<int>> cardioTest = new Dictionary<int, List<int>>();
            List<int> manualTest = new List<int>();

            if (retainPhysicalTests != null)
            {
                foreach (PhysicalTestViewModel test in retainPhysicalTests)
                {
                    if (test == null)
                        continue;

                    if (test.StrengthTest != null)
                    {
                        foreach (KeyValuePair<int, List<int>> ele in test.StrengthTest)
                        {
                            strengthTest.AddDictElement(ele.Key, ele.Value);
                        }
                    }
                    if (test.CardioTest != null)
                    {
                        foreach (KeyValuePair<int, List<int>> ele in test.CardioTest)
                        {
                            cardioTest.AddDictElement(ele.Key, ele.Value);
                        }
                    }

                    if (test.ExtraTest != null)
                    {
                        foreach (ExtraTestViewModel extraTest in test.ExtraTest)
                        {
                            if (extraTest != null && !manualTest.Contains(extraTest.ExtraTestId))
                                manualTest.Add(extraTest.ExtraTestId);
                        }
                    }
                }
            }
            _strengthTest.ConditionalRemoveDictElement(strengthTest, unmergeTest.StrengthTest);
            _cardioTest.ConditionalRemoveDictElement(cardioTest, unmergeTest.CardioTest);
            ConditionalRemoveExtraTest(manualTest, unmergeTest.ExtraTest);

            ConceptSavePending = true;
            CreateDisplayItems();
        }

        public bool ContainsStrengthTest(int equipID)
        {
            return _strengthTest.ContainsKey(equipID);
        }

        public bool ContainsStrengthTestExercise(int equipID, int exerID)
        {
            List<int> exerList;
            if (_strengthTest.TryGetValue(equipID, out exerList)
                && exerList != null
                && exerList.Contains(exerID))
                return true;

            return false;
        }

        public bool ContainsCardioTest(int equipID, int testID)
        {
            List<int> testList;
            if (_cardioTest.TryGetValue(equipID, out testList)
                && testList != null
                && testList.Contains(testID))
                return true;

            return false;
        }

        public bool ContainsExtraTest(int extraID)
        {
            if (_extraTest != null)
            {
                foreach (ExtraTestDeletableViewModel extraTest in _extraTest)
                {
                    if (extraTest.ExtraTestId == extraID)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Handles removal of a display item: the concept drops the item before the parent is told,
        /// so the parent already sees the updated concept.
        /// </summary>
        public void OnPhysicalTestItemRemoved(DisplayItemDeletableViewModel item)
        {
            // Remove the item from our concept
            RemoveSelectedItem(item);

            // Tell our parent object that a chil item in our concept was removed
            _parent.OnPTConceptItemRemoved(item);
        }

        public void OnPhysicalTestExtraTestRemoved(ExtraTestViewModel item)
        {
            // Remove the extraTest from our concept
            RemoveExtraTest(item.ExtraTestId);

            // Tell our parent object that a chil item in our concept was removed
            _parent.OnPTConceptExtraTestRemoved(item);
        }

        /// <summary>
        /// Removes a single exercise from its machine's list rather than the whole machine entry,
        /// then informs the parent.
        /// </summary>
        public void OnPhysicalTestExerciseRemoved(ExerciseDeletableViewModel exer)
        {
            // Remove the exerciseitem from our concept
            RemoveStrengthExercise(exer.DeviceId, exer.ExerciseID);

            // Tell our parent object that a child exercise in our concept was removed
            _parent.OnPTConceptExerciseRemoved(exer);
        }

        private void _displayManualItem_CollectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Starts a fresh concept: ClearAllTestItems empties the stores and calls the parent's
        /// OnPTConceptReset before the new name is set. The pending flag is then cleared, so an
        /// empty new test does not count as unsaved.
        /// </summary>
        public void OnNewTestCreated(string newName)
        {
            ClearAllTestItems();

            Name = newName;
            this.ConceptSavePending = false;
        }


        /// <summary>
        /// Performs the same reset as OnNewTestCreated but returns to the default name, so
        /// IsConceptNameSet becomes false and the next merged test can name the concept.
        /// </summary>
        public void OnTestCancelled()
        {
            ClearAllTestItems();

            Name = DEFAULT_TEST_NAME;
            this.ConceptSavePending = false;
        }

        // *** PROTECTED METHODS *************************************************************

        protected void CreateDisplayItems()
        {
            // Rebuilds DisplayItems from scratch in a new collection. Every strength machine
            // becomes one item in a shared Strength group with key 0, and every cardio test
            // becomes its own item in a per-machine group. Because the field is replaced, the
            // PropertyChanged calls at the end are what make bound views pick up the new list.
            _displayEquipItem = new ObservableCollection<DisplayItemDeletableViewModel>();
            GroupViewModel group = new GroupViewModel(Strings.Label_Strength, 0);
            if (_strengthTest != null)
            {
                foreach (KeyValuePair<int, List<int>> ele in _strengthTest)
                {
                    DisplayItemDeletableViewModel test = new DisplayItemDeletableViewModel(this, ele.Key, ele.Value, group);
                    if (test != null)
                        _displayEquipItem.Add(test);
                }
            }

            if (_cardioTest != null)
            {
                foreach (KeyValuePair<int, List<int>> ele in _cardioTest)
                {
                    Machine m;
                    // One UnitOfWork is opened and disposed per cardio machine, only to read the
                    // names for the group header.
                    using (UnitOfWork uow = new UnitOfWork())
                    {
                        m = uow.Machines.GetByPrimaryKey(ele.Key);
                    }
                    // A machine missing from the database yields an empty group name; for a found
                    // machine the label is ShortName, a space, then Name.
                    string groupName = (m != null ? m.ShortName + " " + m.Name : "");
                    GroupViewModel cardio = new GroupViewModel(groupName, ele.Key);
                    if (ele.Value != null)
                    {
                        foreach (int testID in ele.Value)
                        {
                            DisplayItemDeletableViewModel test = new DisplayItemDeletableViewModel(this, ele.Key, testID, cardio);
                            if (test != null)
                                _displayEquipItem.Add(test);
                        }
                    }
                }
            }
            OnPropertyChanged("DisplayItems");
            OnPropertyChanged("IsEmpty");
        }

        /// <summary>
        /// Removes each extra test of the unmerged test unless a retained test still has its ID.
        /// Example: keepManual holds 3 and 5 and removeManual holds 5 and 7, so only 7 is removed.
        /// A null list on either side removes nothing.
        /// </summary>
        private void ConditionalRemoveExtraTest(List<int> keepManual, List<ExtraTestViewModel> removeManual)
        {
            if (keepManual == null || removeManual == null)
                return;

            foreach (ExtraTestViewModel removeExtra in removeManual)
            {
                if (!keepManual.Contains(removeExtra.ExtraTestId))
                    RemoveExtraTest(removeExtra.ExtraTestId);
            }
        }

        /// <summary>
        /// Merges one strength machine only if it is in the gym, keeping only the exercises the gym
        /// also has. Example: a machine in the gym with exercises 10, 11 and 12, where 11 is not in
        /// the gym, merges [10, 12]. If no exercise passes, or the list is null, the machine is not
        /// added at all.
        /// </summary>
        protected void MergeStrength(int newEquipID, List<int> newExercises)
        {
            using (UnitOfWork _patPhyUoW = new UnitOfWork())
            {
                if (!_patPhyUoW.Machines.IsMachineInGym(newEquipID))
                    return;

                if (newExercises != null)
                {
                    List<int> filteredExerciseList = new List<int>();
                    foreach (int exerID in newExercises)
                    {
                        if (_patPhyUoW.Exercises.IsExerciseInGym(exerID))
                            filteredExerciseList.Add(exerID);
                    }

                    if (filteredExerciseList.Count > 0)
                        _strengthTest.AddDictElement(newEquipID, filteredExerciseList);
                }
            }
        }


        /// <summary>
        /// Applies the same gym filtering as MergeStrength to cardio tests, using
        /// IsCardiotestInGym.
        /// </summary>
        protected void MergeCardio(int newEquipID, List<int> newTests)
        {
            using (UnitOfWork _patPhyUoW = new UnitOfWork())
            {
                if (!_patPhyUoW.Machines.IsMachineInGym(newEquipID))
                    return;

                if (newTests != null)
                {
                    List<int> filteredTestsList = new List<int>();
                    foreach (int testID in newTests)
                    {
                        if (_patPhyUoW.Tests.IsCardiotestInGym(testID))
                            filteredTestsList.Add(testID);
                    }

                    if (filteredTestsList.Count > 0)
                        _cardioTest.AddDictElement(newEquipID, filteredTestsList);
                }
            }
        }

        protected void MergeExtra(ExtraTestViewModel extraTest)
        {
            // Skips IDs already in the concept and tests not in the gym; AddExtraTest sets the
            // pending save for each added test.
            if (!ContainsExtraTest(extraTest.ExtraTestId) && extraTest.InGym)
                AddExtraTest(extraTest);
        }

        /// <summary>
        /// Replaces the strength, cardio and display stores with new empty instances, empties the
        /// extra tests in place so their sorted view stays attached, and raises DisplayItems,
        /// ExtraTests and IsEmpty so bindings re-read them; the parent is told of the reset last.
        /// ConceptSavePending is not touched here, so callers set it themselves.
        /// </summary>
        private void ClearAllTestItems()
        {
            _strengthTest = new Dictionary<int, List<int>>();
            _cardioTest = new Dictionary<int, List<int>>();
            _displayEquipItem = new ObservableCollection<DisplayItemDeletableViewModel>();
            _extraTest.Clear();
            OnPropertyChanged("DisplayItems");
            OnPropertyChanged("ExtraTests");
            OnPropertyChanged("IsEmpty");
            _parent.OnPTConceptReset();
        }

        #region ### Managing IDisposable ######################################
        bool disposed = false;
        /// <summary>
        /// On explicit disposal, detaches the handlers and clears the stores. An exception is
        /// logged rather than rethrown and leaves disposed false, while base.Dispose still runs
        /// from finally.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();
                        _strengthTest.Clear();
                        _cardioTest.Clear();
                        _displayEquipItem.Clear();
                        _extraTest.Clear();
                    }

                    // Clean up unmanaged resources here.
                    disposed = true;
                }
                catch (Exception ex)
                {
                    Logger.ErrorLogFile.LogException(ex);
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
