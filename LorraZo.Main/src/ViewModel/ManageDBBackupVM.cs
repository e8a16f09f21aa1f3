/*
 * Prepares and runs a manual MySQL database backup from the settings screen. The constructor reads
 * the database settings, the dump tool path and the manual backup folder once. From them it fixes
 * CanBackup and PreBackupErrors for the life of the sheet. The backup command calls
 * MySqlHelpers.BackupDatabase synchronously and reports the outcome in StatusBackup and in the
 * error log. Cancelling only asks the parent SettingsViewModel to close the sheet, and there is
 * never anything to save.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using LorraZo.Model;
using LorraZo.Controller;
using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;

using LorraZo.DBHelper;

using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageDBBackupVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        #region Fields

        #region Data
        /// <summary>
        /// Parent settings screen; used only to close this sheet through OnLevel3SheetCancelled.
        /// </summary>
        private SettingsViewModel _parent;

        /// <summary>
        /// Read once in the constructor and never refreshed, so a folder or dump tool that appears
        /// later is seen only by a new instance of this view model.
        /// </summary>
        private DBSettings _dbSettings;
        private string _mysqlDumpFile;
        private string _backupFolder; /// The FULL desired backup folder. Only non-empty if valid/existing.

        /// <summary>
        /// Starts empty so no status shows until the first backup attempt.
        /// </summary>
        private string _statusBackup;

        #endregion Data

        #region Threads and commands
        private RelayCommand _backupDBCommand;
        private RelayCommand _cancelBackupDBCommand;
        #endregion Threads and commands

        #region Misc
        bool disposed = false;
        #endregion Misc

        #endregion Fields

        #region Constructors

        public ManageDBBackupVM(SettingsViewModel parent)
        {
            _parent = parent;

            _statusBackup = "";

            _dbSettings = ManageDBHelper.GetDBSettings();
            _mysqlDumpFile = ManageDBHelper.GetMySqlDumpFile();
            _backupFolder = ManageDBHelper.GetValidManualBackupFolder();

            // The checks run in order and the first failure wins. A missing settings object or
            // dump tool path is reported before the folder is looked at, so the folder message
            // appears only when the database configuration itself was found.
            if ((_dbSettings == null) || (_mysqlDumpFile == null) || (_mysqlDumpFile == string.Empty))
            {
                PreBackupErrors = Strings.ErrDB_Incompatible + System.Environment.NewLine + Strings.ErrDB_CheckServer + System.Environment.NewLine + Strings.ErrDB_CheckConfigSettings;
                CanBackup = false;
            }
            else if ((_backupFolder == null) || (_backupFolder == string.Empty))
            {
                // The message begins with the desired folder name so the user knows which folder
                // has to be created.
                PreBackupErrors = ManageDBHelper.GetDesiredBackupFolderName();
                PreBackupErrors += System.Environment.NewLine + Strings.ErrDB_BackupFolderCreate;
                CanBackup = false;
            }
            else
            {
                PreBackupErrors = "";
                CanBackup = true;
            }

            // Set true even when CanBackup is false: the sheet itself loaded, and the problem is
            // shown through PreBackupErrors instead.
            IsVMOk = true;
        }
        #endregion Constructors

        #region Public/exposed members

        #region Implementation of abstract methods

        private void RegisterForMessages()
        {
        }

        public void UnregisterMessages()
        {
            LorraZo.Controller.Msg.Messenger.Unregister(this);
        }

        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
        #endregion Implementation of abstract methods

        public string PreBackupErrors { get; private set; }

        public bool CanBackup { get; private set; }

        public string BackupFolder
        {
            get
            {
                return _backupFolder;         
            }            
        }
        
        public bool BackupFolderExists 
        {
            get
            {
                return !string.IsNullOrEmpty(_backupFolder);
            }            
        }

        public string StatusBackup
        {
            get
            {
                return _statusBackup;
            }
            set
            {
                // Equal text raises no PropertyChanged, so a second attempt that ends with the
                // same message as the first leaves the displayed status untouched.
                if (value == _statusBackup) return;

                _statusBackup = value;
                OnPropertyChanged("StatusBackup");
            }
        }

        public override string DisplayName
        {
            get { return Strings.Button_DBCreateBackup; }
        }

        public ICommand BackupDBCommand
        {
            get
            {
                // Created once on first access; its CanExecute reads CanBackupDB, which only
                // mirrors the constructor's decision.
                if (_backupDBCommand == null)
                    _backupDBCommand = new RelayCommand(param => this.BackupDB(), param => this.CanBackupDB);
                
                return _backupDBCommand;
            }
        }

        public ICommand CancelBackupDBCommand
        {
            get
            {
                if (_cancelBackupDBCommand == null)
                    _cancelBackupDBCommand = new RelayCommand(param => this.CancelBackupDB());

                return _cancelBackupDBCommand;
            }
        }

        #endregion Public/exposed members

        #region Private Helpers

        #region CommandExecutes

        bool CanBackupDB
        {
            get
            {
                return CanBackup;
            }
        }

        /// <summary>
        /// Runs the dump on the calling thread and waits for it. Failure arrives either as an error
        /// code or as an exception, and both produce the same user message.
        /// </summary>
        void BackupDB()
        {
            string backupFilename, backupFilePath;

            try
            {
                backupFilename = "";
                // The manual postfix is passed so this backup's file is named apart from backups
                // made with other postfixes; the helper returns the file's path and name through
                // the out parameters.
                ErrorCodeDBBackup retVal = MySqlHelpers.BackupDatabase(_dbSettings, _dbSettings.Database, _mysqlDumpFile, _backupFolder,
                                                                   ENT_CONSTANTS.DB_BACKUP_FILE_POSTFIX_MANUAL,
                                                                   out backupFilePath, ref backupFilename);
                // Any code other than NoError counts as failure; the specific code and the file
                // name go only to the log, never to the screen.
                if (retVal != ErrorCodeDBBackup.NONE)
                {
                    StatusBackup = Strings.ErrDB_BackupFail + System.Environment.NewLine + Strings.ErrDB_CheckServer + System.Environment.NewLine + Strings.ErrApp_FolderPermCheck;
                    ErrorLogFile.LogDate(StatusBackup);
                    ErrorLogFile.LogDate(retVal.ToString());
                    ErrorLogFile.LogDate(backupFilename);
                }
                else
                {
                    // On success the full file path is shown indented on the line below the
                    // success text.
                    StatusBackup = Strings.ErrDB_BackupSuccess + System.Environment.NewLine + "  " + backupFilePath;
                    ErrorLogFile.LogDate(StatusBackup);
                }
            }
            catch (Exception ex)
            {
                StatusBackup = Strings.ErrDB_BackupFail + System.Environment.NewLine + Strings.ErrDB_CheckServer + System.Environment.NewLine + Strings.ErrApp_FolderPermCheck;
                ErrorLogFile.LogDate(StatusBackup);
                ErrorLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Only closes the sheet; a backup already written stays on disk.
        /// </summary>
        void CancelBackupDB()
        {
            _parent.OnLevel3SheetCancelled();
        }
        #endregion CommandExecutes

        #region Others

        /// <summary>
        /// Always false, and SaveSettingsSheet does nothing, because this sheet edits no data.
        /// </summary>
        public bool SavePending
        {
            get { return false; }
        }

        public void SaveSettingsSheet()
        {
        }
        #endregion Others

        #endregion Private Helpers

        #region Implement ILoadErrosVM
        public bool IsVMOk { get; set; }
        public ErrorCodeApp LastVMError { get; set; }
        #endregion

        #region IDisposable members
        /// <summary>
        /// Invoked when this object is being removed from the application
        /// and will be subject to garbage collection.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated calls no-ops. If UnregisterMessages throws, the flag stays
            // false and the exception is logged, but the finally block still runs the base
            // cleanup.
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                        UnregisterMessages();
                    disposed = true;
                }
                catch (Exception ex) { ErrorLogFile.LogException(ex); }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
        #endregion
    }
}
