/*
 * Tracks which section of the training toolbox is expanded and exposes that section's view model,
 * taken from the parent editor, so at most one section has content at a time. Each select command
 * first records the section, then asks the parent to prepare it, and shows a status dialog through
 * the messenger if the parent returns an error code. Selecting the section that is already open
 * collapses it, because the CurrentOption setter toggles. The parent must call
 * OnConceptVisibilityChanged, OnFavCreated and OnCollapseOptions to keep the toolbox in step with
 * its own state.
 */
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class TrainingOptionsViewModel : ViewModelBase
    {
        #region CONSTS

        /// <summary>
        /// Section codes stored in CurrentOption. While the no-selection code is set, every section
        /// property returns null.
        /// </summary>
        private const string TOOLBOX_NO_SELECTION = "0";
        private const string TOOLBOX_FAV = "1";
        private const string TOOLBOX_EQUIP = "2";
        private const string TOOLBOX_PROT_STRENGTH = "3";
        private const string TOOLBOX_PROT_CARDIO = "4";
        private const string TOOLBOX_QUICK = "5";

        #endregion

        #region FIELDS

        /// <summary>
        /// Supplies the section view models and the handlers that load them. Some members here
        /// apply only when the parent is a TrainingCreationViewModel.
        /// </summary>
        private ITrainingEditor _parent;

        // Expanded options.
        private string _currentOption;
        /// <summary>
        /// Read once from the database in the constructor; after that it is set to true only by
        /// OnFavCreated.
        /// </summary>
        private bool _favExists;

        // Commands.
        private RelayCommand _selectFavouriteCommand;
        private RelayCommand _selectQuickstartCommand;
        private RelayCommand _selectCustomiseCommand;
        private RelayCommand _selectProtocolStrengthCommand;
        private RelayCommand _selectProtocolCardioCommand;
        private RelayCommand _createNewTrainingCommand;

        #endregion

        #region CONSTRUCTOR

        public TrainingOptionsViewModel(ITrainingEditor parent)
        {
            _parent = parent;

            // The unit of work is disposed as soon as the check is done, so this view model holds
            // none afterwards.
            using (UnitOfWork uow = new UnitOfWork())
            {
                _favExists = uow.FavTrainings.FavTrainingExists();
            }

            _currentOption = TOOLBOX_NO_SELECTION;
        }

        #endregion

        #region PROPERTIES

        // Expanded options.
        public TrainingListViewModelBase TrainingFavs
        {
            get
            {
                // Returns the parent's view model only while this section is open and null
                // otherwise, so closed sections expose no content.
                if (this.CurrentOption == TOOLBOX_FAV)
                    return _parent.TrainingFavs;
                else
                    return null;
            }
        }
        
        public TrainingQuickstartViewModel TrainingQuickstarts
        {
            get
            {
                if (this.CurrentOption == TOOLBOX_QUICK)
                    return _parent.TrainingQuickstarts;
                else
                    return null;
            }
        }

        public TrainingEquipmentViewModel TrainingCustomise
        {
            get
            {
                if (this.CurrentOption == TOOLBOX_EQUIP)
                    return _parent.TrainingCustomise;
                else
                    return null;
            }
        }

        public TrainingProtStrengthViewModel TrainingProtStrength
        {
            get
            {
                if (this.CurrentOption == TOOLBOX_PROT_STRENGTH)
                    return _parent.TrainingProtStrength;
                else
                    return null; 
            }
        }

        public TrainingProtCardioViewModel TrainingProtCardio
        {
            get
            {
                if (this.CurrentOption == TOOLBOX_PROT_CARDIO)
                    return _parent.TrainingProtCardio;
                else
                    return null; 
            }
        }

        public string CurrentOption
        {
            get { return _currentOption; }
            set 
            {
                // Assigning the current value toggles the toolbox shut. With "3" open, setting "3"
                // again gives "0", while setting "4" switches to the cardio section.
                if (value == _currentOption)
                {
                    _currentOption = TOOLBOX_NO_SELECTION;
                }
                else
                {
                    _currentOption = value;
                }
                
                // Update all listed things
                OnPropertyChanged("CurrentOption");
                // All five section properties are raised, because one change can turn one of them
                // from null into a view model and another back into null.
                OnPropertyChanged("TrainingFavs");
                OnPropertyChanged("TrainingQuickstarts");
                OnPropertyChanged("TrainingCustomise");
                OnPropertyChanged("TrainingProtStrength");
                OnPropertyChanged("TrainingProtCardio");
            }
        }

        public bool FavExists
        {
            get { return _favExists; }
            set 
            {
                // A notification is raised only when the value really changes.
                if (value == _favExists) return;

                _favExists = value;
                OnPropertyChanged("FavExists");
            }
        }

        public bool CanCustomise
        {
            get
            {
                // Only a creation parent can block customising, through its concept visibility;
                // every other parent always allows it.
                if (this._parent is TrainingCreationViewModel)
                {
                    return (_parent as TrainingCreationViewModel).IsConceptVisible;
                }

                return true;
            }
        }

        public bool CanCreateNew
        {
            get
            {
                // True only when the parent is a TrainingCreationViewModel, the one type here that
                // offers OnTrainingNewOption.
                return !(((_parent as TrainingCreationViewModel) == null));
            }
        }

        /// <summary>
        /// Nothing else raises CanCustomise, so the parent must call this whenever its concept
        /// visibility changes.
        /// </summary>
        public void OnConceptVisibilityChanged()
        {
            OnPropertyChanged("CanCustomise");
        }

        public void OnFavCreated()
        {
            FavExists = true;

            // The guard matters: assigning TOOLBOX_FAV while that section is already open would
            // toggle it closed instead of showing the new favourite.
            if (CurrentOption != TOOLBOX_FAV) CurrentOption = TOOLBOX_FAV;            
        }

        public void OnCollapseOptions()
        {
            // Skips the setter when the toolbox is already collapsed, which avoids a pointless
            // round of change notifications.
            if (CurrentOption != TOOLBOX_NO_SELECTION) CurrentOption = TOOLBOX_NO_SELECTION;
        }

        #region COMMANDS

        public ICommand SelectFavouriteCommand
        {
            get
            {
                // Each command is created on first access and then cached. None of them supplies a
                // can-execute check, so they are always executable.
                if (_selectFavouriteCommand == null)
                    _selectFavouriteCommand = new RelayCommand((param) => this.SelectFavourite());
                return _selectFavouriteCommand;
            }
        }

        public ICommand SelectQuickstartCommand
        {
            get
            {
                if (_selectQuickstartCommand == null)
                    _selectQuickstartCommand = new RelayCommand((param) => this.SelectQuickstart());
                return _selectQuickstartCommand;
            }
        }

        public ICommand SelectCustomiseCommand
        {
            get
            {
                if (_selectCustomiseCommand == null)
                    _selectCustomiseCommand = new RelayCommand((param) => this.SelectCustomise());
                return _selectCustomiseCommand;
            }
        }
        
        public ICommand SelectProtocolStrengthCommand
        {
            get
            {
                if (_selectProtocolStrengthCommand == null)
                    _selectProtocolStrengthCommand = new RelayCommand((param) => this.SelectProtocolStrength());
                return _selectProtocolStrengthCommand;
            }
        }

        public ICommand SelectProtocolCardioCommand
        {
            get
            {
                if (_selectProtocolCardioCommand == null)
                    _selectProtocolCardioCommand = new RelayCommand((param) => this.SelectProtocolCardio());
                return _selectProtocolCardioCommand;
            }
        }

        public ICommand CreateNewTrainingCommand
        {
            get
            {
                if (_createNewTrainingCommand == null)
                    _createNewTrainingCommand = new RelayCommand((param) => this.CreateNewTraining());
                return _createNewTrainingCommand;
            }
        }

        #endregion
        #endregion

        #region COMMAND METHODS

        private void SelectFavourite()
        {
            // The section is set before the parent handler runs. If the section was already open
            // it collapses, but the handler is still called and any error it returns is still
            // reported.
            CurrentOption = TOOLBOX_FAV;
            ErrorCodeApp ret = _parent.OnTrainingFavouritesOption();

            if (ret != ErrorCodeApp.NONE)
            {
                InformUserOfError(ret);
            }
        }

        private void SelectQuickstart()
        {
            CurrentOption = TOOLBOX_QUICK;
            ErrorCodeApp ret = _parent.OnTrainingQuickstartOption();

            if (ret != ErrorCodeApp.NONE)
            {
                InformUserOfError(ret);
            }
        }

        private void SelectCustomise()
        {
            CurrentOption = TOOLBOX_EQUIP;
            ErrorCodeApp ret = _parent.OnTrainingCustomiseOption();

            if (ret != ErrorCodeApp.NONE)
            {
                InformUserOfError(ret);
            }
        }
        
        private void SelectProtocolStrength()
        {
            CurrentOption = TOOLBOX_PROT_STRENGTH;
            ErrorCodeApp ret = _parent.OnTrainingProtStrengthOption();
            
            if (ret != ErrorCodeApp.NONE)
            {
                InformUserOfError(ret);
            }
        }

        private void SelectProtocolCardio()
        {
            CurrentOption = TOOLBOX_PROT_CARDIO;
            ErrorCodeApp ret = _parent.OnTrainingProtCardioOption();

            if (ret != ErrorCodeApp.NONE)
            {
                InformUserOfError(ret);
            }
        }

        private void CreateNewTraining()
        {            
            // For any other parent this command does nothing, and it never changes the expanded
            // section.
            if (this._parent is TrainingCreationViewModel)
            {
                ErrorCodeApp ret = (_parent as TrainingCreationViewModel).OnTrainingNewOption();

                if (ret != ErrorCodeApp.NONE)
                {
                    InformUserOfError(ret);
                }
            }            
        }

        private void InformUserOfError(ErrorCodeApp errorCode)
        {
            // The error code is turned into display text and broadcast as a SHOW_DIALOG_STATUS
            // message; whichever colleague handles that message shows the dialog.
            GeneralStatusViewModel vm = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(errorCode));
            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
        }

        #endregion
    }
}
