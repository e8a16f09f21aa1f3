/*
 * Chipcard page at the second level of the settings navigation: each of its commands asks the
 * parent SettingsViewModel to open one third-level sheet, for readers, content, format or
 * diagnosis. The page holds no editable data, so it reports nothing pending, saving does nothing,
 * and it always reports itself as working.
 */
using System;
using System.Windows.Input;
using LorraZo.StringResource;
using LorraZo.Common.HelperFunctions;
using LorraZo.DataAccess.Repositories;
using static LorraZo.Controller.Logger;
using LorraZo.Model;


namespace LorraZo.Main.ViewModel
{
    public class SettingsChipcardVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel2VM
    {
        /// <summary>
        /// The only state besides the cached commands; every navigation goes through it.
        /// </summary>
        private SettingsViewModel _parent;

        private RelayCommand _selectCCReadersCommand;
        private RelayCommand _selectCCContentCommand;
        private RelayCommand _selectCCFormatCommand;
        private RelayCommand _selectCCDiagnoseCommand;

        private RelayCommand _selectXXXCommand;

        public SettingsChipcardVM(SettingsViewModel parent)
        {
            _parent = parent;
        }

        public override string DisplayName
        {
            get { return Strings.Label_CCSettings; }
        }


        #region LevelManagement

        public ICommand SelectCCReadersCommand
        {
            get
            {
                if (_selectCCReadersCommand == null)
                {
                    // Each command is built on first access and then reused; none has a
                    // can-execute check, so all are always enabled.
                    _selectCCReadersCommand = new RelayCommand((param) => this.SelectCCReaders());
                }
                return _selectCCReadersCommand;
            }
        }
        public ICommand SelectCCContentCommand
        {
            get
            {
                if (_selectCCContentCommand == null)
                {
                    _selectCCContentCommand = new RelayCommand((param) => this.SelectCCContent());
                }
                return _selectCCContentCommand;
            }
        }
        public ICommand SelectCCFormatCommand
        {
            get
            {
                if (_selectCCFormatCommand == null)
                {
                    _selectCCFormatCommand = new RelayCommand((param) => this.SelectCCFormat());
                }
                return _selectCCFormatCommand;
            }
        }
        public ICommand SelectCCDiagnoseCommand
        {
            get
            {
                if (_selectCCDiagnoseCommand == null)
                {
                    _selectCCDiagnoseCommand = new RelayCommand((param) => this.SelectCCDiagnose());
                }
                return _selectCCDiagnoseCommand;
            }
        }
        public ICommand SelectXXXCommand
        {
            get
            {
                if (_selectXXXCommand == null)
                {
                    _selectXXXCommand = new RelayCommand((param) => this.SelectXXX());
                }
                return _selectXXXCommand;
            }
        }



        private void SelectCCReaders()
        {
            // Only the SettingsLevel3 value is passed; which sheet is shown for it is left to the
            // parent.
            _parent.OnLevel3SheetSelected(SettingsLevel3.CC_READERS);
        }
        private void SelectCCContent()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.CC_CONTENT);
        }
        private void SelectCCFormat()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.CC_FORMAT);
        }
        private void SelectCCDiagnose()
        {
            _parent.OnLevel3SheetSelected(SettingsLevel3.CC_DIAGNOSE);
        }
        private void SelectXXX()
        {
        }


        #endregion LevelManagement

        #region ISettingsWorkspaceVM

        /// <summary>
        /// Always false because this page keeps no edits; SaveSettingsSheet below is empty for the
        /// same reason.
        /// </summary>
        public bool SavePending
        {
            get { return false; }
        }

        public void SaveSettingsSheet()
        {
            //not needed yet
        }

        #endregion ISettingsWorkspaceVM

        #region IViewModel


        /// <summary>
        /// The setters discard their value, so assignments from outside leave IsVMOk true and
        /// LastVMError OK.
        /// </summary>
        public Boolean IsVMOk { get { return true; } set { } }
        public ErrorCodeApp LastVMError { get { return ErrorCodeApp.NONE; } set { } }   //no reinitialising is taken care of!

        #endregion IViewModel
    }
}
