/*
 * Base for the physical-test creation page. It holds a concept view model set by derived classes,
 * an optional preview, and a dictionary of side sheets keyed by PhysicalTestSheetType. The
 * constructor loads the template tests and registers the quickstart and extratest sheets. The
 * strength and cardio equipment sheets are created the first time their option is chosen.
 * Selection changes from the equipment, extratest and list sheets are passed to the concept. After
 * that every list sheet is reset and any preview is closed. Preview mode is the only state behind
 * SubSheetEnabled, and leaving it drops the preview and clears list selections.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Model;
using LorraZo.StringResource;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// ViewModel abstract base class for
    /// the physical test creation page: 
    ///         - creation options
    ///         - equipment list
    ///         - extratest list
    ///         - favourites list
    ///         - templates list
    ///         - physical test concept
    /// </summary>
    public abstract class PTCreationViewModelBase : ViewModelBase
    {
        #region Fields
        /// <summary>
        /// Not created here. A derived class must set it before option handlers, selection handlers
        /// or UnregisterMessages run, because they use it with no null check.
        /// </summary>
        protected PTConceptViewModelBase _physicalTestConcept;
        private PhysicalTestPreviewViewModel _physicalTestPreview;
        private bool _previewMode;
        /// <summary>
        /// Every sheet is also held in its own typed field. Walking Values is how lists are reset,
        /// have their selections cancelled, are searched for included tests and are disposed.
        /// </summary>
        protected Dictionary<PhysicalTestSheetType, IPhysicalTestWorkspaceViewModel> _sheets;
        private PTStrengthEquipViewModel _strengthEquip;
        private PTCardioEquipViewModel _cardioEquip;
        private PhysicalTestListViewModel _quickstarts;
        private PhysicalTestExtratestViewModel _extraTest;

        /// <summary>
        /// Makes Dispose release the concept, the preview and the sheets only once.
        /// </summary>
        private bool disposed = false;

        public abstract void OnConceptSavePending();

        public abstract void OnConceptNoSavePending();
        #endregion

        #region Ctor
        public PTCreationViewModelBase()
        {
            // Read once at construction and exposed read-only through MachineIconDir.
            MachineIconDir = IconHelper.GetMachineIconDir();

            _physicalTestPreview = null;
            this._sheets = new Dictionary<PhysicalTestSheetType, IPhysicalTestWorkspaceViewModel>();

            _strengthEquip = null;
            _cardioEquip = null;

            List<IPhysicalTest> listTemplates;
            using (UnitOfWork _unitOfWork = new UnitOfWork())
            {
                // If the templates cannot be read, the constructor stops here with IsVMOk false,
                // and neither the quickstart sheet nor the extratest sheet exists.
                ErrorCodeApp eec = _unitOfWork.TemplateTests.GetTests(out listTemplates);
                if (eec != ErrorCodeApp.NONE)
                {
                    this.IsVMOk = false;
                    this.LastVMError = eec;
                    return;
                }
            }
            _quickstarts = new PhysicalTestListViewModel(this, Strings.Button_Templates, listTemplates);
            _sheets.Add(PhysicalTestSheetType.Quickstart, _quickstarts);

            _extraTest = new PhysicalTestExtratestViewModel(this);
            _sheets.Add(PhysicalTestSheetType.Extratest, _extraTest);

            this.RegisterForMessages();
        }
        #endregion

        #region other members
        private void RegisterForMessages()
        {
        }

        /// <summary>
        /// Also unregisters the concept and the quickstart list. The strength, cardio and extratest
        /// sheets are not unregistered here.
        /// </summary>
        public virtual void UnregisterMessages()
        {
            Messenger.Unregister(this);
            _physicalTestConcept.UnregisterMessages();
            _quickstarts.UnregisterMessages();
        }

        public virtual void ReregisterForMessages()
        {
            this.RegisterForMessages();
            _physicalTestConcept.ReregisterForMessages();
            _quickstarts.ReregisterForMessages();
        }

        /// <summary>
        /// Goto one of two parallel list views: "Favourites" or "Templates"
        /// </summary>
        public void OnPhysicalTestFavouritesOption()
        {
            this.CancelPreviewMode();
        }
        /// <summary>
        /// Together with OnPTStrengthEquipSelectionChanged () create the strength equipment sheet
        /// with all the necessary interactions with this view model and its members. 
        /// </summary>
        public void OnPTStrengthEquipOption()
        {
            // The first call creates the strength sheet and adds it to _sheets, and later calls
            // reuse it. The Add therefore runs once per key, because Dictionary.Add throws on a
            // duplicate key.
            if (PTStrengthEquip == null)
            {
                PTStrengthEquip = new PTStrengthEquipViewModel(this);
                _sheets.Add(PhysicalTestSheetType.EquipStrength, PTStrengthEquip);
            }
            // Every visit re-syncs the equipment selection with the concept, so the checkboxes
            // match what the concept currently holds.
            PTStrengthEquip.SynchroniseEquipWithConceptTest(_physicalTestConcept);

            this.CancelPreviewMode();
        }

        /// <summary>
        /// Together with <see cref="OnPTCardioEquipSelectionChanged"/> create the cardio equipment sheet
        /// with all the necessary interactions  with this view model and its members.
        /// </summary>
        public void OnPTCardioEquipOption()
        {
            // Created on first use like the strength sheet, so the EquipCardio key is added only
            // once.
            if (PTCardioEquip == null)
            {
                PTCardioEquip = new PTCardioEquipViewModel(this);
                _sheets.Add(PhysicalTestSheetType.EquipCardio, PTCardioEquip);
            }
            PTCardioEquip.SynchroniseEquipWithConceptTest(_physicalTestConcept);

            this.CancelPreviewMode();
        }

        /// <summary>
        /// Together with OnPTTemplateSelectionChanged () create the quickstart template sheet
        /// with all the necessary interactions  with this view model and its members. 
        /// </summary>
        public void OnPhysicalTestQuickstartOption()
        {
            this.CancelPreviewMode();
        }

        /// <summary>
        /// Together with OnPTExtraTestSelectionChanged () create the extratest sheet
        /// with all the necessary interactions with this view model and its members. 
        /// </summary>
        public void OnPhysicalTestExtraTestsOption()
        {
            // The extratest sheet always exists after a successful constructor, so it is synced
            // unconditionally each time the option is chosen.
            this._extraTest.SynchroniseExtraWithConceptTest(this._physicalTestConcept);
            this.CancelPreviewMode();
        }



        /// <summary>
        /// responds to message PTCONCEPT_ITEM_REMOVED
        /// reset PT list views and 
        /// if _previewMode then reset preview 
        /// </summary>
        /// <param name="item"></param>
        public void OnPTConceptItemRemoved(DisplayItemDeletableViewModel item)
        {
            // Only the equipment sheet for the removed item's device type is re-synced, and only
            // if that sheet was ever opened.
            if (item.DeviceType == TypeDevice.CARDIO)
            {
                if (PTCardioEquip != null)
                    PTCardioEquip.SynchroniseEquipWithConceptTest(_physicalTestConcept);
            }
            else if (item.DeviceType == TypeDevice.STRENGTH)
            {
                if (PTStrengthEquip != null)
                    PTStrengthEquip.SynchroniseEquipWithConceptTest(_physicalTestConcept);
            }

            this.TestListsReset();
            this.CancelPreviewMode();
        }

        /// <summary>
        /// handle extratest item selection changed from concept page (can add or remove or no change at all)
        /// - reset PT list views
        /// - if _previewMode reset preview
        /// </summary>
        /// <param name="item"></param>
        public void OnPTConceptExtraTestRemoved(ExtraTestViewModel item)
        {
            // Clears the matching checkbox in the extratest sheet so it agrees with the concept
            // after the removal.
            this._extraTest.DeselectExtraTest(item);
            this.TestListsReset();
            this.CancelPreviewMode();
        }

        public void OnPTConceptExerciseRemoved(ExerciseDeletableViewModel exer)
        {
            // A removed exercise can belong to a strength machine, so only the strength sheet is
            // re-synced, and only if it has been opened.
            if (PTStrengthEquip != null)
                PTStrengthEquip.SynchroniseEquipWithConceptTest(_physicalTestConcept);

            this.TestListsReset();
            this.CancelPreviewMode();
        }

        public void OnPTConceptReset()
        {
            this.TestListsReset();
            this.CancelPreviewMode();
        }

        private void OnPTConceptCustomised()
        {
            this.TestListsReset();
            this.CancelPreviewMode();
        }

        /// <summary>
        /// handle strength item selection changed from equipment list (can add or remove or no change at all)
        /// - if not _existsUnsavedConcept create new concept and insert in PhysicalTestConceptView 
        /// - else add or remove forwarded to PTConceptView
        /// - reset PT list views
        /// - if _previewMode reset preview
        /// </summary>
        /// <param name="item"></param>
        public void OnPTStrengthEquipSelectionChanged(DisplayPTStrengthSelectVM item)
        {
            // A machine with one exercise follows its checkbox directly. For several
            // sub-exercises, the choice dialog message is sent first, and the count of checked
            // exercises is read after NotifyColleagues returns. That count overrides the item's
            // IsSelected: for example, 0 checked deselects and removes, and 2 checked selects and
            // adds.
            if (!item.ContainsMultipleSubExercises)
            {
                if (item.IsSelected)
                {
                    _physicalTestConcept.AddStrengthTest(item);
                }
                else
                {
                    _physicalTestConcept.RemoveStrengthTest(item);
                }
            }
            else
            {
                // show dialog to choose
                Messenger.NotifyColleagues("SHOW_DIALOG_TEST_EXERCISE_LIST", item.ExerciseList);

                if (item.ExerciseList.CountSelected() > 0)
                {
                    item.IsSelected = true;
                    _physicalTestConcept.AddStrengthTest(item);
                }
                else
                {
                    item.IsSelected = false;
                    _physicalTestConcept.RemoveStrengthTest(item);
                }
            }

            this.OnPTConceptCustomised();
        }
        /// <summary>
        /// handle cardio item selection changed from equipment list (can add or remove or no change at all)
        /// - if not _existsUnsavedConcept create new concept and insert in PhysicalTestConceptView 
        /// - else add or remove forwarded to PTConceptView
        /// - reset PT list views
        /// - if _previewMode reset preview
        /// </summary>
        /// <param name="item"></param>
        public void OnPTCardioEquipSelectionChanged(DisplayPTCardioSelectVM item)
        {
            // The checkbox state alone decides whether the cardio test is added to or removed from
            // the concept.
            if (item.IsSelected)
            {
                _physicalTestConcept.AddCardioTest(item);
            }
            else
            {
                _physicalTestConcept.RemoveCardioTest(item);
            }
            this.OnPTConceptCustomised();
        }

        /// <summary>
        /// handle extratest item selection changed from extratest list (can add or remove or no change at all)
        /// - if not _existsUnsavedConcept create new concept and insert in PhysicalTestConceptView 
        /// - else add or remove forwarded to PTConceptView
        /// - reset PT list views
        /// - if _previewMode reset preview
        /// </summary>
        /// <param name="item"></param>
        public void OnPhysicalTestExtraTestSelectionChanged(ExtraTestSelectableViewModel item)
        {
            if (item.IsSelected)
            {
                _physicalTestConcept.AddExtraTest(item);
            }
            else
            {
                // Removal is by ExtraTestId, while adding passes the whole selectable item.
                _physicalTestConcept.RemoveExtraTest(item.ExtraTestId);
            }
            this.OnPTConceptCustomised();
        }

        /// <summary>
        /// responds to event message PHYSICALTEST_PREVIEW
        /// Set _previewMode active 
        /// Create preview viewmodel
        /// </summary>
        /// <param name="test"></param>
        public void OnPhysicalTestPreviewEnabled(PhysicalTestViewModel test)
        {
            // The preview is replaced before PreviewMode is set, so the view sees the new preview
            // when SubSheetEnabled turns true.
            this.PhysicalTestPreview = new PhysicalTestPreviewViewModel(this, test);
            this.PreviewMode = true;

        }

        /// <summary>
        /// responds to message  "PT_CHECKBOX_CHANGED"
        /// - if included merge the test into the concept
        /// - else unmerge it, keeping tests still included in any test list
        /// - if _previewMode reset preview
        /// </summary>
        /// <param name="test"></param>
        public void OnPhysicalTestCheckboxChanged(PhysicalTestViewModel test)
        {
            if (test == null)
                return;
            if (test.IsIncluded)
            {
                this._physicalTestConcept.MergePhysicalTest(test);
            }
            else
            {
                // When a test is unchecked, the tests still included in any list sheet are
                // collected and passed along, so the concept can keep what those tests still need.
                List<PhysicalTestViewModel> concatCheckedBoxes = new List<PhysicalTestViewModel>();

                //look in all test lists if any has other test marked for 'IsIncluded'
                if (_sheets != null && _sheets.Values != null)
                {
                    foreach (IPhysicalTestWorkspaceViewModel sheet in this._sheets.Values)
                    {
                        // Only sheets derived from PTListViewModelBase are searched. Other sheets
                        // in the dictionary are skipped.
                        if (sheet is PTListViewModelBase)
                        {
                            concatCheckedBoxes.AddRange((sheet as PTListViewModelBase).GetIncluded());
                        }
                    }
                }

                this._physicalTestConcept.UnmergePhysicalTest(concatCheckedBoxes, test);
            }


            CancelPreviewMode();
        }

        /// <summary>
        /// responds to event message PHYSICALTEST_LIST_SELECTION_CHANGED
        /// ignored iff !_PreviewMode (i.e. if selection changed while "preview" mode deselected)
        /// if _PreviewMode then
        ///      if test==null (last has been deselected) : reset preview
        ///      else: change preview according to new test
        /// </summary>
        /// <param name="test"></param>
        public void OnPhysicalTestSelectionChanged(PhysicalTestViewModel test)
        {
            // Selection changes affect the preview only while preview mode is on. A null selection
            // clears the preview but leaves preview mode on.
            if (PreviewMode == false)
                return;

            if (test == null)
                PhysicalTestPreview = null;
            else
                PhysicalTestPreview = new PhysicalTestPreviewViewModel(this, test);
        }

        public void OnPhysicalTestDeleted()
        {
            this.CancelPreviewMode();
        }

        public void OnPTPreviewAdded(PhysicalTestViewModel test)
        {
            // Merges the previewed test into the concept before closing the preview, the same way
            // a ticked checkbox does.
            this._physicalTestConcept.MergePhysicalTest(test);
            this.CancelPreviewMode();

        }

        public void OnPTPreviewCancelled()
        {
            this.CancelPreviewMode();

        }

        #endregion // unknown

        #region member accessor/manipulator/getter
        public PTOptionsViewModel PhysicalTestOptions
        {
            // The Dictionary indexer throws KeyNotFoundException if no sheet was added under
            // CreateOptions. The as-cast gives null if the sheet there has a different type.
            get { return _sheets[PhysicalTestSheetType.CreateOptions] as PTOptionsViewModel; }
        }
        public PTListViewModelBase PhysicalTestFavs
        {
            // Same rule as above for the Fav key: it must have been added to _sheets before this
            // getter is read.
            get { return _sheets[PhysicalTestSheetType.Fav] as PTListViewModelBase; }
        }
        public PTStrengthEquipViewModel PTStrengthEquip
        {
            get { return _strengthEquip; }
            set
            {
                // The change notification is raised only when a different instance is assigned.
                // The same rule applies to the other setters below.
                if (value == _strengthEquip)
                    return;
                _strengthEquip = value;
                OnPropertyChanged("PTStrengthEquip");
            }
        }
        public PTCardioEquipViewModel PTCardioEquip
        {
            get { return _cardioEquip; }
            set
            {
                if (value == _cardioEquip)
                    return;
                _cardioEquip = value;
                OnPropertyChanged("PTCardioEquip");
            }
        }
        public PTListViewModelBase PhysicalTestQuickstarts
        {
            get { return _sheets[PhysicalTestSheetType.Quickstart] as PTListViewModelBase; }
        }
        public PhysicalTestExtratestViewModel PhysicalTestExtratest
        {
            get { return this._extraTest; }
        }
        public PTConceptViewModelBase PhysicalTestConcept
        {
            get
            {
                return _physicalTestConcept;
            }
            set
            {
                if (value == _physicalTestConcept)
                    return;
                _physicalTestConcept = value;
                OnPropertyChanged("PhysicalTestConcept");

            }
        }
        public PhysicalTestPreviewViewModel PhysicalTestPreview
        {
            get
            {
                return _physicalTestPreview;
            }
            set
            {
                if (value == _physicalTestPreview)
                    return;
                _physicalTestPreview = value;
                OnPropertyChanged("PhysicalTestPreview");
            }
        }
        public bool PreviewMode
        {
            get
            {
                return _previewMode;
            }
            set
            {
                if (value == _previewMode)
                    return;
                _previewMode = value;
                OnPropertyChanged("PreviewMode");
                // SubSheetEnabled is derived from PreviewMode, so its change notification is
                // raised here as well.
                OnPropertyChanged("SubSheetEnabled");
            }
        }
        public String MachineIconDir
        {
            get;
            private set;
        }

        /// <summary>
        /// Enable tooltips and display all list elements in all PT lists
        /// Is used by PatientDetailsView
        /// </summary>
        public bool SubSheetEnabled
        {
            get { return this.PreviewMode; }
        }
        #endregion // member accessor/manipulator/getter

        #region unknown member ( PhysicalTestCreationViewModel )
        #region IDataErrorInfo Members
        /// <summary>
        /// Set to false by the constructor when the templates fail to load. Otherwise it is left to
        /// derived classes.
        /// </summary>
        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }
        #endregion // IDataErrorInfo Members

        /// <summary>
        /// Resets every list sheet. Non-list sheets such as the equipment sheets are skipped.
        /// </summary>
        protected void TestListsReset()
        {
            if (this._sheets != null && this._sheets.Values != null)
            {
                foreach (IPhysicalTestWorkspaceViewModel sheet in this._sheets.Values)
                {
                    if (sheet is PTListViewModelBase)
                    {
                        (sheet as PTListViewModelBase).Reset();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the selection in every list sheet, so leaving preview mode does not leave a
        /// highlighted test behind.
        /// </summary>
        private void TestListsCancelSelection()
        {
            if (this._sheets != null && this._sheets.Values != null)
            {
                foreach (IPhysicalTestWorkspaceViewModel sheet in this._sheets.Values)
                {
                    if (sheet is PTListViewModelBase)
                    {
                        (sheet as PTListViewModelBase).CancelSelection();
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing when preview mode is already off. It clears the field instead of the
        /// property, so no PhysicalTestPreview change notification is raised. The view sees only
        /// PreviewMode and SubSheetEnabled change.
        /// </summary>
        protected void CancelPreviewMode()
        {
            if (this.PreviewMode == true)
            {
                this._physicalTestPreview = null;
                this.PreviewMode = false;
                this.TestListsCancelSelection();
            }
        }
        #endregion // unknown member ( PhysicalTestCreationViewModel )




        #region IDispose

        /// <summary>
        /// Actions for deleting unmanaged objects also
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Runs only once. On explicit disposal it unregisters, then disposes the concept, the
            // preview and every disposable sheet. Exceptions are logged, and base disposal still
            // runs in finally.
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        //Detach handlers (common)
                        this.UnregisterMessages();
                        //Detach handlers (this class)
                        if( this._physicalTestConcept != null )
                            this._physicalTestConcept.Dispose();
                        if (this._physicalTestPreview != null)
                            this._physicalTestPreview.Dispose();
                        if (this._sheets != null && this._sheets.Values != null)
                        {
                            foreach (IPhysicalTestWorkspaceViewModel sheet in this._sheets.Values)
                            {
                                if (sheet is IDisposable)
                                    (sheet as IDisposable).Dispose();
                            }
                        }
                    }
                    this.disposed = true;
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
