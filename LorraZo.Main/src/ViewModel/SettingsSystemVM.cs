/*
 * Level-2 settings sheet for system options that holds no editable data of its own. Each command
 * only asks the parent SettingsViewModel to open one level-3 sheet: language, date and time, units
 * or file location. Its save and status members return fixed values, so it always reports itself
 * as valid with nothing to save. Each command is created on first read of its property and reused
 * after that.
 */
using LorraZo.Common.HelperFunctions;
using LorraZo.Model;
using LorraZo.StringResource;
using System.Windows.Input;

namespace LorraZo.Main.ViewModel
{
    public class SettingsSystemVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel2VM
    {
        private SettingsViewModel _parent;

        public SettingsSystemVM(SettingsViewModel parent)
        {
            _parent = parent;
        }

        #region Public interface

        /// <summary>
        /// Returns the string used for this ViewModels part of the Tabheader in workspace.
        /// </summary>
        public override string DisplayName
        {
            // Localised text used for this sheet's part of the workspace tab header.
            get { return Strings.Label_SystemSettings; }
        }

        #endregion

        #region Commands (SelectLanguageCommand, SelectDateTimeCommand, SelectUnitsCommand, SelectFileLocationCommand, SelectXXXCommand)

        RelayCommand _selectLanguageCommand;

        public ICommand SelectLanguageCommand
        {
            get
            {
                // Built once on first access, so the view always binds to the same command
                // instance.
                if (_selectLanguageCommand == null)
                    _selectLanguageCommand = new RelayCommand(
                        param => SelectLanguage()
                       );
                return _selectLanguageCommand;
            }
        }

        RelayCommand _selectDateTimeCommand;

        public ICommand SelectDateTimeCommand
        {
            get
            {
                if (_selectDateTimeCommand == null)
                    _selectDateTimeCommand = new RelayCommand(
                        param => SelectDateTime()
                       );
                return _selectDateTimeCommand;
            }
        }

        RelayCommand _selectUnitsCommand;

        public ICommand SelectUnitsCommand
        {
            get
            {
                if (_selectUnitsCommand == null)
                    _selectUnitsCommand = new RelayCommand(
                        param => SelectUnits()
                       );
                return _selectUnitsCommand;
            }
        }

        RelayCommand _selectFileLocationCommand;

        public ICommand SelectFileLocationCommand
        {
            get
            {
                if (_selectFileLocationCommand == null)
                    _selectFileLocationCommand = new RelayCommand(
                        param => SelectFileLocation()
                       );
                return _selectFileLocationCommand;
            }
        }

        RelayCommand _selectXXXCommand;

        public ICommand SelectXXXCommand
        {
            get
            {
                if (_selectXXXCommand == null)
                    _selectXXXCommand = new RelayCommand(
                        param => SelectXXX()
                       );
                return _selectXXXCommand;
            }
        }
        #endregion

        #region Commands private methods

        private void SelectLanguage()
        {
            // The SettingsLevel3 value tells the parent which level-3 sheet to show; the other
            // Select methods differ only in this value.
            _parent.OnLevel3SheetSelected(SettingsLevel3.LANG);
        }

        private void SelectDateTime()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.DATE_TIME);
        }

        private void SelectUnits()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.UNITS);
        }

        private void SelectFileLocation()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.FILE_LOCATION);
        }

        private void SelectXXX()
        {
        }

        #endregion

        #region ISettingsLevel3VM

        /// <summary>
        /// Always false, and SaveSettingsSheet does nothing, because this sheet keeps no state that
        /// could be saved.
        /// </summary>
        public bool SavePending { get { return false; } }
        public void SaveSettingsSheet() { }

        #endregion

        #region ISettingsWorkspace

        /// <summary>
        /// The setters discard what they are given, so IsVMOk always reads true and LastVMError
        /// always reads OK.
        /// </summary>
        public bool IsVMOk
        {
            get { return true; }
            set { }
        }

        public ErrorCodeApp LastVMError
        {
            get { return ErrorCodeApp.NONE; }
            set { }
        }
        #endregion
    }
}
