/*
 * Lets the user choose the folder for database backups, either through a folder browser or by
 * resetting it to a built-in default, and saves it as a user setting. One unit of work is created
 * in the constructor. It is used both to read the current backup folder and to write and commit
 * the new one, and it is released only in Dispose. Any change to the folder sets a pending flag
 * that enables the save command. A save that completes clears the flag and returns to the main
 * settings screen.
 */
using System;
using LorraZo.DataAccess.Repositories;
using System.Windows.Input;
using LorraZo.Common.HelperFunctions;
using System.Windows.Forms;
using static LorraZo.Controller.Logger;
using LorraZo.Controller;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageDBLocationVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        SettingsViewModel _parent;

        /// <summary>
        /// Owned by this view model for its whole lifetime, so the setting changed in
        /// SaveDBLocation is committed on the same instance it was read from; set to null once
        /// disposed.
        /// </summary>
        protected UnitOfWork _UoW;

        bool _savePending;

        #region SCREEN PROPERTIES

        /// DATABASE LOCATION SCREEN 
        string _backupFolder;

        #endregion SCREEN PROPERTIES
        
        RelayCommand _selectFolderCommand;
        RelayCommand _useDefaultCommand;

        RelayCommand _saveDBLocationCommand;
        RelayCommand _cancelDBLocationCommand;

        bool disposed;

        #region CONSTRUCTOR

        public ManageDBLocationVM(SettingsViewModel parent)
        {
            _parent = parent;

            _UoW = new UnitOfWork();

            _savePending = false;

            // The default is fixed at construction from two constants, while the shown folder
            // comes from the stored user setting, so the screen opens on the saved value rather
            // than on the default.
            DefaultBackupFolder = ENT_CONSTANTS.BACKUP_DIR_MYSQL_DEFAULT + ENT_CONSTANTS.BACKUP_SUBDIR_MANUAL;
            _backupFolder = _UoW.UserSettings.GetDBBackupDir();

            IsVMOk = true;
        }

        #endregion

        #region GLOBAL METHODS

        private void RegisterForMessages()
        {

        }

        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        #endregion GLOBAL METHODS

        #region SCREEN METHODS

        #region PROPERTIES

        public string DefaultBackupFolder
        {
            get;
            private set;
        }

        public bool CanUseDefault { get { return (DefaultBackupFolder != string.Empty); } }

        public string BackupFolder
        {
            get
            {
                return _backupFolder;
            }
            // Every change, whether from a command or from the binding, marks a save as pending.
            // Assigning the current value again, such as choosing the default when it is already
            // set, leaves both the flag and the save command unchanged.
            set
            {
                if (value != _backupFolder)
                {
                    _backupFolder = value;
                    _savePending = true;

                    OnPropertyChanged("BackupFolder");
                }
            }
        }

        #endregion PROPERTIES:

        #region DEPENDNECY PROPERTIES
        
        #endregion DEPENDNECY PROPERTIES
        
        #region DISPLAY PROPERTIES

        /// <summary>
        /// Returns the DisplayName to use on WorkspaceViewModel Title.
        /// This can/should be bound/set when constructed
        /// </summary>
        public override string DisplayName { get { return StringResource.Strings.Label_BackupLocation; } }

        #endregion DISPLAY PROPERTIES

        #region SELECT FOLDER COMMAND 
        public ICommand SelectFolderCommand
        {
            get
            {
                if (_selectFolderCommand == null)
                {
                    _selectFolderCommand = new RelayCommand(param => SelectFolder());
                }

                return _selectFolderCommand;
            }
        }
        #endregion SELECT FOLDER COMMAND

        #region USE DEFAULT COMMAND 
        public ICommand UseDefaultCommand
        {
            get
            {
                if (_useDefaultCommand == null)
                {
                    _useDefaultCommand = new RelayCommand(param => UseDefault());
                }

                return _useDefaultCommand;
            }
        }
        #endregion USE DEFAULT COMMAND
        
        #region SAVE COMMAND
        
        public ICommand SaveDBLocationCommand
        {
            get
            {
                if (_saveDBLocationCommand == null)
                {
                    _saveDBLocationCommand = new RelayCommand(param => SaveDBLocation(), param => CanSaveDBLocation);
                }

                return _saveDBLocationCommand;
            }
        }


        #endregion SAVE COMMAND

        #region CANCEL COMMAND
        
        public ICommand CancelDBLocationCommand
        {
            get
            {
                if (_cancelDBLocationCommand == null)
                {
                    _cancelDBLocationCommand = new RelayCommand(param => CancelDBLocation());
                }

                return _cancelDBLocationCommand;
            }
        }

        #endregion CANCEL COMMAND

        #region DATA HANDLING
        void SelectFolder()
        {
            //get folder from OS
            string newPath = SelectNewFolder(_backupFolder);
            // SelectNewFolder returns an empty string when the dialog is cancelled or fails, so in
            // that case the current folder is kept and no save becomes pending.
            if (newPath == null || newPath == string.Empty)
            {
                return;
            }

            BackupFolder = newPath;
        }

        void UseDefault()
        {
            //validate
            if (DefaultBackupFolder == null || DefaultBackupFolder == string.Empty)
            {
                return;
            }

            BackupFolder = DefaultBackupFolder;
        }


        private bool CanSaveDBLocation
        {
            get
            {
                return _savePending;
            }
        }

        /// <summary>
        /// The setting is written to the held unit of work first and committed only by
        /// SaveUowAndInformUser. If that returns false, the method stops with the pending flag
        /// still set, so the sheet stays open and can be saved again. Only a commit that completes
        /// clears the flag and navigates back, through the same parent call that cancel uses.
        /// </summary>
        private void SaveDBLocation()
        {
            try
            {
                _UoW.UserSettings.SetDBBackupDir(BackupFolder);

                //do UoW save here
                if (ApplicationController.Instance.SaveUowAndInformUser(_UoW) == false)
                {
                    return;
                }

                _savePending = false;

                //go back to Main Settings screen
                _parent.OnLevel3SheetCancelled();
            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
            }
        }

        void CancelDBLocation()
        {
            //go back to Main Settings screen
            _parent.OnLevel3SheetCancelled();
        }

        /// <summary>
        /// Opens the Windows Forms folder browser at the current folder and returns the chosen
        /// path. It returns an empty string on cancel or on any exception, which is logged, and
        /// callers treat empty as no choice.
        /// </summary>
        string SelectNewFolder(string selectedPath)
        {
            try
            {
                using (FolderBrowserDialog browseDlg = new FolderBrowserDialog())
                {
                browseDlg.Description = StringResource.Strings.Button_SelectBackupFolder;
                browseDlg.SelectedPath = selectedPath;

                DialogResult result = browseDlg.ShowDialog();

                if (result == DialogResult.OK)
                    return browseDlg.SelectedPath;
                else
                    return "";
                }

            }
            catch (Exception e)
            {
                ErrorLogFile.LogException(e);
                return "";
            }

        }
        #endregion DATA HANDLING

        #endregion SCREEN METHODS

        #region ISettingsWorkspaceVM Members

        public bool SavePending
        {
            get
            {
                return _savePending;
            }
        }
       
        /// <summary>
        /// Lets the settings host run the same save, which also navigates back to the main settings
        /// screen when the commit completes.
        /// </summary>
        public void SaveSettingsSheet()
        {
            SaveDBLocation();
        }

        #endregion ISettingsWorkspaceVM Members


        #region IValidateableVM Members

        public bool IsVMOk { get; set; }

        public ErrorCodeApp LastVMError { get; set; }

        #endregion IValidateableVM Members

        #region DISPOSE

        /// <summary>
        /// Besides unregistering messages, disposal releases the held unit of work and clears the
        /// field. The disposed flag turns later calls into no-ops, and base disposal runs in the
        /// finally block even if this throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        //unregister ALL messages
                        UnregisterMessages();

                        if (_UoW != null)
                        {
                            _UoW.Dispose();
                            _UoW = null;
                        }
                    }
                    // Indicate that the instance has been disposed.
                    this.disposed = true;
                }
                catch (Exception e)
                {
                    ErrorLogFile.LogException(e);
                }
                finally
                {
                    base.Dispose(disposing);
                    
                }
            }
        }
        #endregion DISPOSE
    }
}
