/*
 * Backs the training section of the settings screens. Each command asks the parent settings view
 * model to open one level-3 sheet, named by a SettingsLevel3 value, so the parent owns all
 * navigation. The page edits nothing itself, so its settings-workspace members report no pending
 * save, a valid view model and no error. Their setters and the save method do nothing.
 */
using System.Windows;
using System.Windows.Input;

using LorraZo.Common;
using LorraZo.Controller;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    public class SettingsTrainingVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel2VM
    {
        #region Fields
        /// <summary>
        /// Set once by the constructor and used by every select method without a null check, so a
        /// parent must always be passed in.
        /// </summary>
        SettingsViewModel _parent = null;

        RelayCommand _selectTrainDefaultsCommand = null;
        RelayCommand _selectDisplayResultCommand = null;
        RelayCommand _selectFormulaCommand = null;
        RelayCommand _selectXXXCommand = null;
        #endregion Fields

        public SettingsTrainingVM(SettingsViewModel parent)
        {
            _parent = parent;
        }


        public override string DisplayName
        {
            get { return Strings.Label_TrainingSettings; }
        }





        #region COMMANDS

        /// <summary>
        /// Like the other commands, this one is built on first access and reused; it has no
        /// CanExecute, so it is always enabled.
        /// </summary>
        public ICommand SelectTrainDefaultsCommand
        {
            get
            {
                if (_selectTrainDefaultsCommand == null)
                {
                    _selectTrainDefaultsCommand = new RelayCommand(
                        param => this.SelectTrainDefaults());
                }
                return _selectTrainDefaultsCommand;
            }
        }


        public ICommand SelectDisplayResultCommand
        {
            get
            {
                if (_selectDisplayResultCommand == null)
                {
                    _selectDisplayResultCommand = new RelayCommand(
                        param => this.SelectDisplayResult());
                }
                return _selectDisplayResultCommand;
            }
        }
 


        public ICommand SelectFormulaCommand
        {
            get
            {
                if (_selectFormulaCommand == null)
                {
                    _selectFormulaCommand = new RelayCommand(
                        param => this.SelectFormula());
                }
                return _selectFormulaCommand;
            }
        }






        public ICommand SelectXXXCommand
        {
            get
            {
                if (_selectXXXCommand == null)
                {
                    _selectXXXCommand = new RelayCommand(
                        param => this.SelectXXX());
                }
                return _selectXXXCommand;
            }
        }
        #endregion

        #region Functionality

        /// <summary>
        /// Hands the training-defaults sheet identifier to the parent, which carries out the
        /// switch.
        /// </summary>
        void SelectTrainDefaults()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.TRAIN_DEFAULTS);
        }

        void SelectDisplayResult()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.DISPLAY_RESULT);
        }

        void SelectFormula()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.FORMULA);
        }
        


        void SelectXXX()
        {
        }
        #endregion // Functionality

        #region ISettingsWorkspaceVM Members

        /// <summary>
        /// Always false, so nothing on this page is ever reported as unsaved.
        /// </summary>
        public bool SavePending
        {
            get
            {
                return false;
            }
        }

        public void SaveSettingsSheet()
        {
        }

        /// <summary>
        /// The setters discard their values, so callers that set IsVMOk or LastVMError cannot
        /// change what these getters return.
        /// </summary>
        public bool IsVMOk
        {
            get
            {
                return true;
            }
            set
            {
            }
        }

        public ErrorCodeApp LastVMError
        {
            get
            {
                return ErrorCodeApp.NONE;
            }
            set
            {
            }
        }

        #endregion //ISettingsWorkspaceVM Members


    }
}
