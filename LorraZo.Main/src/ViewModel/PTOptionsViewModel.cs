/*
 * Drives the option toolbox of a physical-test picker. Each command asks the parent creation view
 * model to prepare one source of tests: favourites, strength or cardio equipment, quick starts or
 * extra tests. It then records which panel is open in CurrentOption. The list and equipment
 * properties pass straight through to the parent, so the toolbox binds to the parent's instances.
 * CurrentOption works as a toggle, so choosing the open panel again closes it, and creating or
 * customising tests depends on whether the parent is a PhysicalTestCreationViewModel.
 */
using System;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;

namespace LorraZo.Main.ViewModel
{
    public class PTOptionsViewModel : ViewModelBase, IPhysicalTestWorkspaceViewModel
    {
        /// <summary>
        /// String codes for the open toolbox panel, stored in CurrentOption; the no-selection code
        /// means every panel is closed.
        /// </summary>
        private const string TOOLBOX_NO_SELECTION = "0";
        private const string TOOLBOX_FAV = "1";
        private const string TOOLBOX_EQUIP_STRENGTH = "2";
        private const string TOOLBOX_EQUIP_CARDIO = "3";
        private const string TOOLBOX_QUICK = "4";
        private const string TOOLBOX_EXTRA = "5";

        #region DataMembers

        /// <summary>
        /// Owner that prepares each test source and holds the list view models exposed below; every
        /// command calls into it.
        /// </summary>
        private PTCreationViewModelBase _parent;
        private String _currentOption;
        /// <summary>
        /// Backing value for FavExists, taken from the constructor and raised to true by
        /// OnFavCreated.
        /// </summary>
        private bool _favExists;

        private RelayCommand _selectFavouriteCommand;
        
        private RelayCommand _selectStrengthEquipCommand;
        private RelayCommand _selectCardioEquipCommand;

        private RelayCommand _selectQuickstartCommand;
        private RelayCommand _selectExtraTestsCommand;

        private RelayCommand _createNewTestCommand;
        #endregion

        #region PTOptionsViewModel

        public PTOptionsViewModel(PTCreationViewModelBase parent, bool favExists)
        {
            _parent = parent;
            _favExists = favExists;
            _currentOption = TOOLBOX_NO_SELECTION;
        }
        #endregion

        #region Properties

        public PTListViewModelBase PhysicalTestFavs
        {
            get { return _parent.PhysicalTestFavs; }
        }

        public PTStrengthEquipViewModel PTStrengthEquip
        {
            get { return _parent.PTStrengthEquip; }
        }

        public PTCardioEquipViewModel PTCardioEquip
        {
            get { return _parent.PTCardioEquip; }
        }
        
        public PTListViewModelBase PhysicalTestQuickstarts
        {
            get { return _parent.PhysicalTestQuickstarts; }
        }

        public PhysicalTestExtratestViewModel PhysicalTestExtratest
        {
            get { return _parent.PhysicalTestExtratest; }
        }

        public String CurrentOption 
        { 
            get { return _currentOption; } 
            // Setting the value already held closes the panel instead: with the strength code
            // open, setting it again stores the no-selection code. Change notification is raised
            // on every set, even when the stored value ends up the same.
            set 
            {
                if (value == _currentOption)
                {
                    _currentOption = TOOLBOX_NO_SELECTION;
                }
                else
                {
                    _currentOption = value;
                }

                OnPropertyChanged("CurrentOption"); 
            }  
        }

        public Boolean FavExists 
        {
            get { return _favExists; }
            set 
            { 
                // Skips the notification when the value does not change.
                if(value == _favExists)
                {
                    return;
                }

                _favExists = value;
                OnPropertyChanged("FavExists");
            }
        }

        public Boolean CanCustomise
        {
            // True for any other parent type; for a PhysicalTestCreationViewModel it follows that
            // parent's IsConceptVisible, which bindings re-read after OnConceptVisibilityChanged.
            get { return (this._parent is PhysicalTestCreationViewModel) ? ((this._parent as PhysicalTestCreationViewModel).IsConceptVisible) : true; }
        }

        public Boolean CanCreateNew
        {
            // The new-test option is offered only inside a PhysicalTestCreationViewModel, the same
            // type check CreateNewTest makes before acting.
            get { return (this._parent as PhysicalTestCreationViewModel) != null; }
        }
         #endregion

        #region InteractionMethods

        /// <summary>
        /// Lets the parent tell bindings to re-read CanCustomise, since this class does not observe
        /// the parent's concept visibility itself.
        /// </summary>
        public void OnConceptVisibilityChanged()
        {
            OnPropertyChanged("CanCustomise");
        }

        public void OnFavCreated()
        {
            FavExists = true;
            // The guard is needed because CurrentOption toggles: setting the favourites code while
            // favourites is already open would close the panel instead of showing the new
            // favourite.
            if(CurrentOption != TOOLBOX_FAV)
            {
                CurrentOption = TOOLBOX_FAV;
            }
        }

        public void OnCollapseOptions()
        {
            // Guarded so an already closed toolbox does not raise another change notification.
            if (CurrentOption != TOOLBOX_NO_SELECTION)
            {
                CurrentOption = TOOLBOX_NO_SELECTION;
            }
        }
        #endregion

        #region Commands

        public ICommand SelectFavouriteCommand
        {
            get
            {
                // Each command is created on first read and reused afterwards, so every binding
                // gets the same instance.
                if (_selectFavouriteCommand == null)
                    _selectFavouriteCommand = new RelayCommand(param => this.SelectFavourite());
                return _selectFavouriteCommand;
            }
        }

        public ICommand SelectStrengthEquipCommand
        {
            get
            {
                if (_selectStrengthEquipCommand == null)
                    _selectStrengthEquipCommand = new RelayCommand(param => this.SelectStrengthEquip());
                return _selectStrengthEquipCommand;
            }
        }

        public ICommand SelectCardioEquipCommand
        {
            get
            {
                if (_selectCardioEquipCommand == null)
                    _selectCardioEquipCommand = new RelayCommand(param => this.SelectCardioEquip());
                return _selectCardioEquipCommand;
            }
        }

        public ICommand SelectQuickstartCommand
        {
            get
            {
                if (_selectQuickstartCommand == null)
                    _selectQuickstartCommand = new RelayCommand(param => this.SelectQuickstart());
                return _selectQuickstartCommand;
            }
        }

        public ICommand SelectExtraTestsCommand
        {
            get
            {
                if (_selectExtraTestsCommand == null)
                    _selectExtraTestsCommand = new RelayCommand(param => this.SelectExtraTests());
                return _selectExtraTestsCommand;
            }
        }

        public ICommand CreateNewTestCommand
        {
            get
            {
                if (_createNewTestCommand == null)
                    _createNewTestCommand = new RelayCommand(param => this.CreateNewTest());
                return _createNewTestCommand;
            }
        }
        #endregion

        #region CommandImpllementation

        private void SelectFavourite()
        {
            // The parent prepares the source before the panel code changes. A second click on the
            // open panel still calls the parent, then closes the panel through the toggle in
            // CurrentOption.
            _parent.OnPhysicalTestFavouritesOption();
            CurrentOption = TOOLBOX_FAV;
        }

        private void SelectStrengthEquip()
        {
            _parent.OnPTStrengthEquipOption();
            CurrentOption = TOOLBOX_EQUIP_STRENGTH;
            // Raised after the parent has handled the option so bindings re-read the equipment
            // view model from the parent.
            OnPropertyChanged("PTStrengthEquip");
        }

        private void SelectCardioEquip()
        {
            _parent.OnPTCardioEquipOption();
            CurrentOption = TOOLBOX_EQUIP_CARDIO;
            OnPropertyChanged("PTCardioEquip");
        }

        private void SelectQuickstart()
        {
            _parent.OnPhysicalTestQuickstartOption();
            CurrentOption = TOOLBOX_QUICK;
        }

        private void SelectExtraTests()
        {
            _parent.OnPhysicalTestExtraTestsOption();
            CurrentOption = TOOLBOX_EXTRA;
        }

        private void CreateNewTest()
        {
            // Does nothing for other parent types, matching what CanCreateNew reports to the view.
            if (this._parent is PhysicalTestCreationViewModel)
            {
                (this._parent as PhysicalTestCreationViewModel).OnPhysicalTestNewOption();
            }
        }
        #endregion
    }
}
