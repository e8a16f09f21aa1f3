/*
 * Restores the MySQL database from a chosen .sql backup. Picking a file through the dialog sets
 * SqlFile, whose setter validates the file and fills the status text the view shows; the Restore
 * command is enabled only while that check passes. RestoreDB runs its checks in order, then backs
 * up the current database into a restore subfolder. Only after that backup succeeds does it run
 * the chosen script against the server. Every outcome, success or failure, ends as a message in
 * StatusRestore and in the error log.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.IO;

using LorraZo.Model;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.DBHelper;
using LorraZo.StringResource;



namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public class ManageDBRestoreVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel3VM
    {
        private SettingsViewModel _parent;

        /// <summary>
        /// Full path of the selected backup; empty until a file is chosen.
        /// </summary>
        private string _sqlFile;
        /// <summary>
        /// Result of the last validity check on _sqlFile; it enables RestoreDB through
        /// CanRestoreDB.
        /// </summary>
        private bool _isSqlFileValid;
        /// <summary>
        /// File-validation message: empty when the file is valid, an invalid-file message
        /// otherwise.
        /// </summary>
        private string _statusSqlFile;
        /// <summary>
        /// Message from the last restore attempt; cleared whenever a new file is chosen.
        /// </summary>
        private string _statusRestore;


        private RelayCommand _selectFileCommand;
        private RelayCommand _restoreDBCommand;
        private RelayCommand _cancelRestoreDBCommand;



        public ManageDBRestoreVM(SettingsViewModel parent)
        {
            _parent = parent;
            _sqlFile = "";
            _isSqlFileValid = false;
            _statusSqlFile = "";
            _statusRestore = "";

            IsVMOk = true;
        }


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


        // Properties

        public string SqlFile
        {
            get
            {
                return _sqlFile;
            }
            set
            {
                if (value == _sqlFile)
                {
                    return;
                }

                _sqlFile = value;
                // Validation runs on every new path, so the Restore button and the file status
                // always describe the current selection.
                IsSqlFileValid = ManageDBHelper.IsSqlBackupFileValid(_sqlFile);

                if ( IsSqlFileValid == true )
                {
                    StatusSqlFile = "";
                }
                else
                {
                    StatusSqlFile = Strings.ErrDB_BackupFileInvalid;
                }

                // A new file clears the previous restore result, so an old success or failure is
                // not shown next to it.
                StatusRestore = "";

                // SqlFile's own notification is raised last, after the validity and status
                // properties have been updated.
                base.OnPropertyChanged("SqlFile");
            }
        }

        public bool IsSqlFileValid
        {
            get
            {
                return _isSqlFileValid;
            }
            set
            {
                // Assigning the current value returns early and raises no change event; the other
                // setters follow the same rule.
                if (value == _isSqlFileValid)
                {
                    return;
                }

                _isSqlFileValid = value;
                base.OnPropertyChanged("IsSqlFileValid");
            }
        }

        public string StatusSqlFile
        {
            get
            {
                return _statusSqlFile;
            }
            set
            {
                if (value == _statusSqlFile)
                {
                    return;
                }

                _statusSqlFile = value;

                base.OnPropertyChanged("StatusSqlFile");
            }
        }

        public string StatusRestore
        {
            get
            {
                return _statusRestore;
            }
            set
            {
                if (value == _statusRestore)
                {
                    return;
                }

                _statusRestore = value;

                base.OnPropertyChanged("StatusRestore");
            }
        }


        // Commands

        public override string DisplayName
        {
            get
            {
                return Strings.Button_DBRestoreBackup;
            }
        }

        public ICommand SelectFileCommand
        {
            get
            {
                if (_selectFileCommand == null)
                {
                    _selectFileCommand = new RelayCommand(
                        param => this.SelectFile()
                        );
                }

                return _selectFileCommand;
            }
        }

        public ICommand RestoreDBCommand
        {
            get
            {
                if (_restoreDBCommand == null)
                {
                    _restoreDBCommand = new RelayCommand(
                        param => this.RestoreDB(),
                        param => this.CanRestoreDB
                        );
                }

                return _restoreDBCommand;
            }
        }


        public ICommand CancelRestoreDBCommand
        {
            get
            {
                if (_cancelRestoreDBCommand == null)
                {
                    _cancelRestoreDBCommand = new RelayCommand(
                        param => this.CancelRestoreDB()
                        );
                }

                return _cancelRestoreDBCommand;
            }
        }


        // Private methods

        private void SelectFile()
        {
            string selectedfile = SelectSqlBackupFile();
            // An empty result means the dialog was cancelled or failed, so the current selection
            // and its status are left as they were.
            if ( selectedfile == null || selectedfile == string.Empty )
            {
                return;
            }

            SqlFile = selectedfile;
        }

        private bool CanRestoreDB
        {
            get
            {
                // Enabled only for a file that passed validation when it was selected; RestoreDB
                // checks the file again before using it.
                return ( IsSqlFileValid );
            }
        }

        private void RestoreDB()
        {
            try
            {
                // The connection settings and the dump tool path are both needed for the safety
                // backup; if either is missing, nothing is touched.
                DBSettings dbsettings = ManageDBHelper.GetDBSettings();
                string mysqldumpfile = ManageDBHelper.GetMySqlDumpFile();
                // The safety backup goes into a restore subfolder under the default MySQL backup
                // folder.
                string backupfoldername = ENT_CONSTANTS.BACKUP_DIR_MYSQL_DEFAULT + ENT_CONSTANTS.BACKUP_SUBDIR_RESTORE;

                if (dbsettings == null || mysqldumpfile == null || mysqldumpfile == string.Empty)
                {
                    StatusRestore = Strings.ErrDB_Incompatible + Environment.NewLine + Strings.ErrDB_CheckServer + Environment.NewLine + Strings.ErrDB_CheckConfigSettings;
                    ErrorLogFile.Log(StatusRestore);
                    return;
                }

                // The folder is checked before any database work, so a permission problem stops
                // the restore early and the message shows the folder path.
                if ( !ManageDBHelper.CanFolderBeCreated(backupfoldername) )
                {
                    StatusRestore = Strings.ErrDB_BackupCurrentFail + " " + Strings.ErrDB_BackupFolderCreate + Environment.NewLine + "  " + backupfoldername + Environment.NewLine + Strings.ErrApp_FolderPermCheck;
                    ErrorLogFile.Log(StatusRestore);
                    return;
                }

                // The file is validated again here because it may have changed or been removed
                // since it was selected.
                bool isvalidfile = ManageDBHelper.IsSqlBackupFileValid(SqlFile);
                if (isvalidfile == false)
                {
                    StatusRestore = Strings.ErrDB_RestoreFail + " " + Strings.ErrDB_BackupFileInvalid + Environment.NewLine + "  " + SqlFile;
                    ErrorLogFile.Log(StatusRestore);
                    return;
                }


                string outputfilename;
                string errorstring = "";
                // Dumps the current database into the restore folder using the restore postfix;
                // the output file name and any error text come back through the out parameters.
                ErrorCodeDBBackup backupresult = MySqlHelpers.BackupDatabase(dbsettings, dbsettings.Database, mysqldumpfile, backupfoldername, ENT_CONSTANTS.DB_BACKUP_FILE_POSTFIX_RESTORE, out outputfilename, ref errorstring);
                // Any backup result other than Success stops here, so the chosen script never runs
                // over data that has no fresh backup.
                if (backupresult != ErrorCodeDBBackup.NONE)
                {
                    StatusRestore = Strings.ErrDB_BackupCurrentFail + Environment.NewLine + Strings.ErrDB_CheckServer + Environment.NewLine + Strings.ErrApp_FolderPermCheck + Environment.NewLine + "  " + backupfoldername;
                    ErrorLogFile.LogDate(StatusRestore);
                    ErrorLogFile.LogDate("BACKUP (before restore) FAILED!   " + backupresult.ToString());
                    ErrorLogFile.LogDate(errorstring);
                    return;
                }


                string ConnectionString = MySqlHelpers.GenerateConnectionString(dbsettings);
                // The script is passed both as a full path and as a bare file name; for example,
                // C:\Backups\gym.sql gives gym.sql.
                string sqlscript = Path.GetFileName(SqlFile);

                errorstring = "";
                // Runs the chosen script with the generated connection string; errorstring is
                // reset first so that only this step's text gets logged.
                bool runok = ManageDBHelper.ExecuteScript(SqlFile, sqlscript, ConnectionString, ref errorstring);
                if (runok == false)
                {
                    StatusRestore = Strings.ErrDB_RestoreFail + " " + Strings.ErrDB_BackupFileCheck + Environment.NewLine + "  " + SqlFile;
                    ErrorLogFile.LogDate(StatusRestore);
                    ErrorLogFile.LogDate(errorstring);

                    return;
                }


                // Reached only when both the backup and the script have succeeded.
                StatusRestore = Strings.ErrDB_RestoreSuccess + " " + SqlFile;
                ErrorLogFile.LogDate(StatusRestore);
            }
            catch (Exception ex)
            {
                // Any exception along the way ends with a general failure message and logs the
                // exception; it is not rethrown.
                StatusRestore = Strings.ErrDB_RestoreFail + Environment.NewLine + Strings.ErrDB_CheckServer + Environment.NewLine + Strings.ErrDB_BackupFileCheck + Environment.NewLine + "  " + SqlFile;
                ErrorLogFile.LogDate(StatusRestore);
                ErrorLogFile.LogException(ex);
            }
        }


        private void CancelRestoreDB()
        {
            // Returns to the parent without touching the selection or the database.
            _parent.OnLevel3SheetCancelled();
        }


        private string SelectSqlBackupFile()
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.FileName = "";
                dlg.DefaultExt = ".sql";
                dlg.Filter = "Sql Files (*.SQL)|*.SQL|All files (*.*)|*.*";
                // Only files that exist can be picked; the filter lists .sql files first and
                // offers all files as a second choice.
                dlg.CheckFileExists = true;
                // The dialog opens in the folder that the helper reports for backups.
                dlg.InitialDirectory = ManageDBHelper.GetDesiredBackupFolderName();
                dlg.Title = Strings.Button_SelectBackupFile;

                // ShowDialog returns a nullable bool, so only an explicit true counts as a choice;
                // cancelling or closing the dialog returns an empty string.
                if (dlg.ShowDialog() == true)
                {
                    return dlg.FileName;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception ex)
            {
                // Dialog errors are logged and returned as an empty result, which SelectFile
                // treats like a cancel.
                ErrorLogFile.LogException(ex);
                return "";
            }
        }




        #region ISettingsWorkspaceVM MEMBERS

        /// <summary>
        /// Nothing is held for a later save, because the restore acts at once, so this sheet never
        /// reports pending changes.
        /// </summary>
        public bool SavePending
        {
            get { return false; }
        }

        public void SaveSettingsSheet()
        {
        }

        #endregion



        #region IViewModel MEMBERS


        public bool IsVMOk { get; set; }


        public ErrorCodeApp LastVMError { get; set; }

        #endregion IViewModel MEMBERS



        #region IDisposable MEMBERS

        bool disposed = false;

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly
        // or indirectly by a user's code. Managed and unmanaged resources
        // can be disposed.
        // If disposing equals false, the method has been called by the 
        // runtime from inside the finalizer and you should not reference 
        // other objects. Only unmanaged resources can be disposed.
        protected override void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!this.disposed)
            {
                // Only the messenger registrations are released here; the disposed flag stops
                // repeat work, and base.Dispose always runs from finally.
                try
                {
                    // If disposing equals true, dispose all managed 
                    // and unmanaged resources.
                    if (disposing)
                    {
                        UnregisterMessages();
                    }
                    // NO UNMANAGED RESOURCES!

                    // Note disposing has been done.
                    disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    // Call base class implementation.
                    base.Dispose(disposing);
                }

            }
        }

        #endregion

    }

}
