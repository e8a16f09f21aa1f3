/*
 * Backs a diagnostics settings page: every public ICommand lazily wraps a private handler in a
 * RelayCommand, and the view binds to the commands and to properties that raise PropertyChanged
 * only when their value really changes. Chip-card handlers call IncomingDataHandler or
 * ChipcardHelper and report the outcome by sending a GeneralStatusViewModel through Messenger. The
 * database part needs an order of calls: ReadConfigDB fills _dbSettingsGet, which the read-only
 * *Get properties show and which MakeBackup requires. WriteConfigDB re-reads the config file and
 * overlays the non-empty *Set inputs. File dialogs start from the folder of LastSavedCCFile when
 * it still exists, and disposing clears the application-wide TECH_ANALYSIS_BUSY flag.
 */
using System;
using System.Resources;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Linq;

using LorraZo.Common.HelperFunctions;
using static LorraZo.Controller.Logger;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using LorraZo.Controller.AppConfiguration;
using LorraZo.Controller.RegistryHelper;
using LorraZo.Business;

using LorraZo.DBHelper;
using System.IO;
using LorraZo.Controller;
using LorraZo.Common.ByteManipulation;
using LorraZo.Common;
using LorraZo.Common.Logging;
using LorraZo.Main.View;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Implements the settings-workspace interfaces with constant answers, because this page holds
    /// nothing that needs saving; all of its work happens when a command runs.
    /// </summary>
    public class TechnicalAnalysisVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel2VM
    {
        #region Finalize

        /// <summary>
        /// Guards Dispose so its body runs at most once after it has completed without an
        /// exception.
        /// </summary>
        private bool disposed = false;

        #endregion

        #region OWN FIELDS

        private readonly SettingsViewModel _parent;
        /// <summary>
        /// Starts true and changes only in DisableTechAnalysis, which copies the value read back
        /// from the shared application property; TechAnalysisStatus turns it into text for the
        /// view.
        /// </summary>
        private bool _techAnalysisBusy;
        /// <summary>
        /// Empty means no chip-card file has been chosen or saved yet; GetDefaultDirectory checks
        /// for this before taking the file's folder.
        /// </summary>
        private string _lastSavedCCFile;
        /// <summary>
        /// Null until ReadConfigDB runs; while it is null every *Get property returns an empty
        /// string and MakeBackup stops with INVALID_DB_SETTINGS.
        /// </summary>
        private DBSettings _dbSettingsGet = null;

        /// <summary>
        /// Loads the backup folder from the user settings and sets a default mysqldump path, so the
        /// backup section shows usable values before the user picks anything.
        /// </summary>
        public TechnicalAnalysisVM(SettingsViewModel parent)
        {
            _parent = parent;
            _techAnalysisBusy = true;
            _lastSavedCCFile = "";

            // The UnitOfWork lives only for this one read and is disposed before the constructor
            // goes on.
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                _backupDir = unitOfWork.UserSettings.GetDBBackupDir();
            }

            // Default location of the dump program; ChangeDumpFile replaces it, and MakeBackup
            // checks only that it is non-empty, not that the file exists.
            _dumpFile = "C:\\Program Files\\MySQL\\MySQL Server 5.6\\\\bin\\mysqldump.exe";
        }

        /// <summary>
        /// Updated after a successful CCToFile and whenever FileToCC gets an existing file, so the
        /// next file or folder dialog opens in that file's folder.
        /// </summary>
        public string LastSavedCCFile
        {
            get
            {
                return _lastSavedCCFile;
            }

            set
            {
                if (value != _lastSavedCCFile)
                {
                    _lastSavedCCFile = value;
                    OnPropertyChanged("LastSavedCCFile");
                }
            }
        }

        #endregion

        #region OVERRIDES

        public override string DisplayName
        {
            get
            {
                return "Technical Analysis ...";
            }
        }

        #endregion

        #region SelectXXXCommand

        private RelayCommand _selectXXXCommand;

        public ICommand SelectXXXCommand
        {
            get
            {
                if (_selectXXXCommand == null)
                    _selectXXXCommand = new RelayCommand(param => this.SelectXXX());
                return _selectXXXCommand;
            }
        }

        void SelectXXX()                                                                                    /*{{{*/
        {
        }
        #endregion

        #region DisableTechAnalysisCommand

        /// <summary>
        /// Maps the flag to text: true gives "Enabled" and false gives "Disabled"; the view is told
        /// to refresh it only inside DisableTechAnalysis.
        /// </summary>
        public string TechAnalysisStatus
        {
            get
            {
                if( !_techAnalysisBusy )
                    return "Disabled";
                else
                    return "Enabled";
            }
        }

        private RelayCommand _disableTechAnalysisCommand;

        public ICommand DisableTechAnalysisCommand
        {
            get
            {
                if (_disableTechAnalysisCommand == null)
                    _disableTechAnalysisCommand = new RelayCommand(param => this.DisableTechAnalysis());
                return _disableTechAnalysisCommand;
            }
        }

        /// <summary>
        /// Logs the shared flag's current value, sets it to false, then reads it back, so the local
        /// field and the status text follow what the application property actually holds and not
        /// just the value written. The read-back cast expects the stored value to be a bool; any
        /// other type throws here.
        /// </summary>
        void DisableTechAnalysis()                                                                          /*{{{*/
        {
            // Make sure Tech. Analysis is enabled
            if (Application.Current.Properties.Contains(AppProperty.TECH_ANALYSIS_BUSY))
                Logger.ErrorLogFile.LogRaw("TECH_ANALYSIS_BUSY current setting: " + (bool)Application.Current.Properties[AppProperty.TECH_ANALYSIS_BUSY]);
            else
                Logger.ErrorLogFile.LogRaw("TECH_ANALYSIS_BUSY setting does not exist in Application.Current.Properties[]");

            // Writing through the indexer adds the key when it is missing, so this line also
            // creates the entry on first use.
            Application.Current.Properties[AppProperty.TECH_ANALYSIS_BUSY] = false;

            if (Application.Current.Properties.Contains(AppProperty.TECH_ANALYSIS_BUSY))
            {
                _techAnalysisBusy = (bool)Application.Current.Properties[AppProperty.TECH_ANALYSIS_BUSY];
                Logger.ErrorLogFile.LogRaw("Set TECH_ANALYSIS_BUSY: " + _techAnalysisBusy);
                OnPropertyChanged("TechAnalysisStatus");
            }
            else
                Logger.ErrorLogFile.LogRaw("TECH_ANALYSIS_BUSY setting could not be set in Application.Current.Properties[]");
        }                                                                                                   /*}}}*/

        #endregion

        #region ReadCCBytesBinCommand

        private RelayCommand _readCCBytesHexCommand;

        public ICommand ReadCCBytesHexCommand
        {
            get
            {
                if (_readCCBytesHexCommand == null)
                    _readCCBytesHexCommand = new RelayCommand(param => this.ReadCCBytesHex());
                return _readCCBytesHexCommand;
            }
        }

        /// <summary>
        /// Forces a card read that returns the card bytes as hex text, saves that text to a
        /// timestamped log when it is non-empty, and shows the read status in a dialog. For
        /// example, a status message "OK" becomes "OK", a blank line, then "Logfile: &lt;path&gt;".
        /// </summary>
        void ReadCCBytesHex()
        {                                                                                    /*{{{*/
            string byteString = "";
            IncomingDataHandler handler = new IncomingDataHandler();
            // The out parameter overwrites the initial empty string, so the check below depends on
            // the handler returning an empty string when it got no bytes.
            var resultStatus = handler.ForceReadCCByteArray(ByteArrayConversion.BaseType.HEX, out byteString);
            string statusMsg = resultStatus.StatusMsg;

            if (byteString != "")
            {
                string CCByteLogFileName;
                // LogByteData builds the name down to the second, so two reads within the same
                // second produce the same log file name.
                LogByteData(byteString, out CCByteLogFileName);
                statusMsg = statusMsg + System.Environment.NewLine + System.Environment.NewLine + "Logfile: " + CCByteLogFileName;
            }

            GeneralStatusViewModel statusVM = new GeneralStatusViewModel(
                    Strings.TitleStatus_ReadCC, statusMsg);
            Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusVM);
        }                                                                                                   /*}}}*/

        #endregion

        #region ReadCCBytesDecimalCommand

        private RelayCommand _readCCBytesDecimalCommand;

        public ICommand ReadCCBytesDecimalCommand
        {
            get
            {
                if (_readCCBytesDecimalCommand == null)
                    _readCCBytesDecimalCommand = new RelayCommand(param => this.ReadCCBytesDecimal());
                return _readCCBytesDecimalCommand;
            }
        }

        /// <summary>
        /// Same flow as ReadCCBytesHex, but the bytes are turned into decimal text before they are
        /// logged and shown.
        /// </summary>
        void ReadCCBytesDecimal()                                                                                    /*{{{*/
        {
            string byteString = "";
            IncomingDataHandler handler = new IncomingDataHandler();
            var resultStatus = handler.ForceReadCCByteArray(ByteArrayConversion.BaseType.DECIMAL, out byteString);
            string statusMsg = resultStatus.StatusMsg;

            if (byteString != "")
            {
                string CCByteLogFileName;
                LogByteData(byteString, out CCByteLogFileName);
                statusMsg = statusMsg + System.Environment.NewLine + System.Environment.NewLine + "Logfile: " + CCByteLogFileName;
            }

            GeneralStatusViewModel statusVM = new GeneralStatusViewModel(
                    Strings.TitleStatus_ReadCC, statusMsg);
            Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusVM);
        }                                                                                                   /*}}}*/

        #endregion

        #region ForceReadCCCommand

        private RelayCommand _forceReadCCCommand;

        public ICommand ForceReadCCCommand
        {
            get
            {
                if (_forceReadCCCommand == null)
                    _forceReadCCCommand = new RelayCommand(param => this.ForceReadCC());
                return _forceReadCCCommand;
            }
        }

        /// <summary>
        /// Forces a card read with saveDataToDB set to false and shows only the returned status
        /// message; nothing is written to a file here.
        /// </summary>
        void ForceReadCC()                                                                                    /*{{{*/
        {
            IncomingDataHandler handler = new IncomingDataHandler();
            var resultStatus = handler.ForceReadCC(saveDataToDB: false);
            GeneralStatusViewModel statusVM = new GeneralStatusViewModel(
                    Strings.TitleStatus_ReadCC, resultStatus.StatusMsg);
            Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusVM);
        }                                                                                                   /*}}}*/

        #endregion

        #region ForceReadSaveCCCommand

        private RelayCommand _forceReadSaveCCCommand;

        public ICommand ForceReadSaveCCCommand
        {
            get
            {
                if (_forceReadSaveCCCommand == null)
                    _forceReadSaveCCCommand = new RelayCommand(param => this.ForceReadSaveCC());
                return _forceReadSaveCCCommand;
            }
        }

        /// <summary>
        /// Identical to ForceReadCC except that it passes saveDataToDB: true to the handler.
        /// </summary>
        void ForceReadSaveCC()                                                                                    /*{{{*/
        {
            IncomingDataHandler handler = new IncomingDataHandler();
            var resultStatus = handler.ForceReadCC(saveDataToDB: true);
            GeneralStatusViewModel statusVM = new GeneralStatusViewModel(
                    Strings.TitleStatus_ReadCC, resultStatus.StatusMsg);
            Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusVM);
        }                                                                                                   /*}}}*/

        #endregion

        #region FormatCardCommand

        private RelayCommand _formatCardCommand;

        public ICommand FormatCardCommand
        {
            get
            {
                if (_formatCardCommand == null)
                    _formatCardCommand = new RelayCommand(param => this.FormatCard());
                return _formatCardCommand;
            }
        }

        /// <summary>
        /// Hands formatting entirely to ChipcardHelper.FormatChipcard and shows its message in a
        /// dialog titled with the format button's label.
        /// </summary>
        void FormatCard()                                                                                    /*{{{*/
        {
            UserResultStatus resultStatus = ChipcardHelper.FormatChipcard();
            GeneralStatusViewModel statusVM = new GeneralStatusViewModel(
                    Strings.Button_FormatCard, resultStatus.StatusMsg);
            Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusVM);
        }                                                                                                   /*}}}*/

        #endregion

        #region CCToFileCommand

        private RelayCommand _CCToFileCommand;

        public ICommand CCToFileCommand
        {
            get
            {
                if (_CCToFileCommand == null)
                    _CCToFileCommand = new RelayCommand(param => this.CCToFile());
                return _CCToFileCommand;
            }
        }

        /// <summary>
        /// Asks for a folder and dumps the card there as "&lt;yyyyMMdd HH.mm.ss&gt; CCBytes.log". A
        /// cancelled or failed dialog returns an empty string and the method ends with no dialog. A
        /// folder that has vanished gets ERROR without touching the card. Every other case
        /// shows a status dialog.
        /// </summary>
        void CCToFile()                                                                                    /*{{{*/
        {
            UserResultStatus resultStatus = new UserResultStatus();

            // Show save as dialog and get directory
            string dirName = SelectCCFolder();
            if (dirName == string.Empty)
                return;

            // Handle the directory
            if (Directory.Exists(dirName) == false)
            {
                resultStatus.StatusCode = ResultStatusCode.ERROR;
                resultStatus.StatusMsg = "Directory does not exist: " + dirName;
            }
            else
            {
                string backupFileName = string.Format("{0:yyyyMMdd HH.mm.ss}", System.DateTime.Now);
                string filePath = dirName + "\\" + backupFileName + " CCBytes.log";

                // The path is passed by ref, so the helper may change it; the path held after the
                // call is the one stored and shown.
                resultStatus = ChipcardHelper.WriteCCBytesToFile(ref filePath);
                if (resultStatus.StatusCode == ResultStatusCode.SUCCESS)
                {
                    // Only a successful write moves LastSavedCCFile, so a failed dump leaves the
                    // next dialog's start folder as it was.
                    LastSavedCCFile = filePath;
                    resultStatus.StatusMsg = resultStatus.StatusMsg + Environment.NewLine + filePath;
                }
            }

            GeneralStatusViewModel statusVM = new GeneralStatusViewModel(
                    "Save Chipcard content to file", resultStatus.StatusMsg);
            Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusVM);
        }                                                                                                   /*}}}*/
        #endregion

        #region FileToCC								

        private RelayCommand _FileToCCCommand;

        public ICommand FileToCCCommand
        {
            get
            {
                if (_FileToCCCommand == null)
                    _FileToCCCommand = new RelayCommand(param => this.FileToCC());
                return _FileToCCCommand;
            }
        }

        /// <summary>
        /// Asks for an existing file and writes its bytes to the card. A cancelled dialog ends the
        /// method silently. A file that no longer exists gives ERROR. Otherwise the file
        /// is remembered as LastSavedCCFile before the write, whatever the write's result.
        /// </summary>
        void FileToCC()                                                                                    /*{{{*/
        {
            UserResultStatus resultStatus = new UserResultStatus();

            // Show open file dialog and get file name
            string fileName = SelectCCFile();
            if (fileName == string.Empty)
                return;

            // Handle the file
            if (File.Exists(fileName) == false)
            {
                resultStatus.StatusCode = ResultStatusCode.ERROR;
                resultStatus.StatusMsg = "File does not exist: " + fileName;
            }
            else
            {
                LastSavedCCFile = fileName;
                byte[] fileBytes;
                resultStatus = ChipcardHelper.WriteFileBytesToCC(fileName, out fileBytes);
            }

            GeneralStatusViewModel statusVM = new GeneralStatusViewModel(
                    "Write file contents to Chipcard", resultStatus.StatusMsg);
            Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_STATUS, statusVM);
        }                                                                                                   /*}}}*/

        #endregion
        
        #region ShowVersionsCommand

        /// <summary>
        /// Text built by ShowVersions: one line for the client and one for the database.
        /// </summary>
        private string _versionNumbers = "";
        public string VersionNumbers
        {
            get
            {
                return _versionNumbers;
            }

            set
            {
                if (value != _versionNumbers)
                {
                    _versionNumbers = value;
                    OnPropertyChanged("VersionNumbers");
                }
            }
        }

        private RelayCommand _showVersionsCommand;

        public ICommand ShowVersionsCommand
        {
            get
            {
                if (_showVersionsCommand == null)
                    _showVersionsCommand = new RelayCommand(param => this.ShowVersions());
                return _showVersionsCommand;
            }
        }

        /// <summary>
        /// Clears the text first so that pressing the button again replaces the old output instead
        /// of adding to it. The client version comes from the ProductVersion registry value and the
        /// database version comes through a short-lived UnitOfWork, giving e.g. "LorraZo client:
        /// X" on one line and "Database: Y" on the next.
        /// </summary>
        void ShowVersions()                                                                                    /*{{{*/
        {
            VersionNumbers = "";
            string startPath = "";
            // startPath is passed by ref as the registry helper requires; its value is not used
            // afterwards.
            string LorrazoVersion = RegistryMgr.GetLorrazoRegistryValue("ProductVersion", ref startPath);
            VersionNumbers = VersionNumbers + "LorraZo client: " + LorrazoVersion + System.Environment.NewLine;

            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                string DBversion = unitOfWork.VersionDatas.GetDBVersion();
                VersionNumbers = VersionNumbers + "Database: " + DBversion;
            }
        }                                                                                                   /*}}}*/

        #endregion

        #region ReadConfigDBCommand

        private RelayCommand _readConfigDBCommand;

        public ICommand ReadConfigDBCommand
        {
            get
            {
                if (_readConfigDBCommand == null)
                    _readConfigDBCommand = new RelayCommand(param => this.ReadConfigDB());
                return _readConfigDBCommand;
            }
        }

        /// <summary>
        /// Loads the database settings from the path held in GlobalSettings and keeps them in
        /// _dbSettingsGet. Running this is also the precondition for MakeBackup. The five *Get
        /// properties have no setters and compute their values from that field, so their change
        /// notifications must be raised by hand here.
        /// </summary>
        void ReadConfigDB()                                                                                    /*{{{*/
        {
            string result = "";
            // Copies the path into a bound property so the view shows which file was read.
            DbConfigFilePath = GlobalSettings.DbConfigFilePath;
            ErrorCodeApp statusCode = new ErrorCodeApp();
            _dbSettingsGet = ConfigMgr.GetDatabaseSettings(DbConfigFilePath, out statusCode, ref result);

            OnPropertyChanged("ServerGet");
            OnPropertyChanged("PortGet");
            OnPropertyChanged("UsernameGet");
            OnPropertyChanged("PasswordGet");
            OnPropertyChanged("DatabaseGet");
        }                                                                                                   /*}}}*/

        private string _dbConfigFilePath = "";
        public string DbConfigFilePath
        {
            get
            {
                return _dbConfigFilePath;
            }

            set
            {
                if ( value != _dbConfigFilePath)
                {
                    _dbConfigFilePath = value;
                    OnPropertyChanged("DbConfigFilePath");
                }
            }
        }

        /// <summary>
        /// Like the other *Get properties, it reads through _dbSettingsGet and returns an empty
        /// string until ReadConfigDB has run.
        /// </summary>
        public string ServerGet 
        {
            get
            {
                if (_dbSettingsGet == null)
                {
                    return "";
                }
                else
                {
                    return _dbSettingsGet.Server;
                }
            }
        }

        public string PortGet 
        {
            get
            {
                if (_dbSettingsGet == null)
                {
                    return "";
                }
                else
                {
                    return _dbSettingsGet.Port;
                }
            }
        }

        public string UsernameGet 
        {
            get
            {
                if (_dbSettingsGet == null)
                {
                    return "";
                }
                else
                {
                    return _dbSettingsGet.Username;
                }
            }
        }

        public string PasswordGet 
        {
            get
            {
                if (_dbSettingsGet == null)
                {
                    return "";
                }
                else
                {
                    return _dbSettingsGet.Password;
                }
            }
        }

        public string DatabaseGet 
        {
            get
            {
                if (_dbSettingsGet == null)
                {
                    return "";
                }
                else
                {
                    return _dbSettingsGet.Database;
                }
            }
        }

        #endregion

        #region WriteConfigDBCommand

        private RelayCommand _writeConfigDBCommand;

        public ICommand WriteConfigDBCommand
        {
            get
            {
                if (_writeConfigDBCommand == null)
                    _writeConfigDBCommand = new RelayCommand(param => this.WriteConfigDB());
                return _writeConfigDBCommand;
            }
        }

        /// <summary>
        /// Re-reads the settings file fresh instead of reusing _dbSettingsGet, overlays every
        /// non-empty *Set input, and writes the result back through XMLConfigMgr. An empty input
        /// means keep the file's value, so this page cannot set a field to empty. Example:
        /// ServerSet "db01" with all other inputs empty changes only Server. _dbSettingsGet is not
        /// updated, so the *Get values stay old until ReadConfigDB runs again.
        /// </summary>
        void WriteConfigDB()                                                                                    /*{{{*/
        {
            // Reset so that each run shows only its own report.
            ResultWriteConfig = "";
            string result = "";
            ErrorCodeApp statusCode = new ErrorCodeApp();

            //Set the new database settings
            string dbConfigFilePath = GlobalSettings.DbConfigFilePath;
            DBSettings dbSettingsSet = ConfigMgr.GetDatabaseSettings(dbConfigFilePath, out statusCode, ref result);
            ResultWriteConfig = ResultWriteConfig + "DBConfigFile: " + dbConfigFilePath;
            // Records the read status and message before any change is applied, so a failed read
            // is visible next to the write result.
            ResultWriteConfig = ResultWriteConfig + System.Environment.NewLine + "GetDatabaseSettings: " + statusCode + ": " + result;
            
            // Each of these checks treats an empty string as leave unchanged, matching the empty
            // initial value of the *Set fields.
            if (_serverSet != "")
            {
                dbSettingsSet.Server = _serverSet;
            }

            if (_portSet != "")
            {
                dbSettingsSet.Port = _portSet;
            }

            if (_usernameSet != "")
            {
                dbSettingsSet.Username = _usernameSet;
            }

            if (_passwordSet != "")
            {
                dbSettingsSet.Password = _passwordSet;
            }

            if (_databaseSet != "")
            {
                dbSettingsSet.Database = _databaseSet;
            }

            // Cleared before it is reused as the write call's message, so the read's text does not
            // carry over into the write line.
            result = "";
            statusCode = XMLConfigMgr.SetDBSettings(dbConfigFilePath, dbSettingsSet, ref result);
            ResultWriteConfig = ResultWriteConfig + System.Environment.NewLine + "SetDatabaseSettings: " + statusCode + ": " + result;
        }                                                                                                   /*}}}*/

        /// <summary>
        /// A three-line report: the config path, then the read status and message, then the write
        /// status and message.
        /// </summary>
        private string _resultWriteConfig = "";
        public string ResultWriteConfig
        {
            get
            {
                return _resultWriteConfig;
            }

            set
            {
                if (value != _resultWriteConfig)
                {
                    _resultWriteConfig = value;
                    OnPropertyChanged("ResultWriteConfig");
                }
            }
        }

        /// <summary>
        /// Bound input for WriteConfigDB; the empty default means the server in the file is kept.
        /// The other *Set fields follow the same rule.
        /// </summary>
        private string _serverSet = "";
        public string ServerSet
        {
            get
            {
                return _serverSet;
            }

            set
            {
                if (value != _serverSet)
                {
                    _serverSet = value;
                    OnPropertyChanged("ServerSet");
                }
            }
        }

        private string _portSet = "";
        public string PortSet
        {
            get
            {
                return _portSet;
            }

            set
            {
                if (value != _portSet)
                {
                    _portSet = value;
                    OnPropertyChanged("PortSet");
                }
            }
        }

        private string _usernameSet = "";
        public string UsernameSet
        {
            get
            {
                return _usernameSet;
            }

            set
            {
                if (value != _usernameSet)
                {
                    _usernameSet = value;
                    OnPropertyChanged("UsernameSet");
                }
            }
        }

        private string _passwordSet = "";
        public string PasswordSet
        {
            get
            {
                return _passwordSet;
            }

            set
            {
                if (value != _passwordSet)
                {
                    _passwordSet = value;
                    OnPropertyChanged("PasswordSet");
                }
            }
        }

        private string _databaseSet = "";
        public string DatabaseSet
        {
            get
            {
                return _databaseSet;
            }

            set
            {
                if (value != _databaseSet)
                {
                    _databaseSet = value;
                    OnPropertyChanged("DatabaseSet");
                }
            }
        }

        #endregion

        #region BACKUP MANUAL COMMANDS

        #region ChangeDBBackupDirCommand

        private RelayCommand _changeDBBackupDirCommand;

        public ICommand ChangeDBBackupDirCommand
        {
            get
            {
                if (_changeDBBackupDirCommand == null)
                    _changeDBBackupDirCommand = new RelayCommand(param => this.ChangeDBBackupDir());
                return _changeDBBackupDirCommand;
            }
        }

        /// <summary>
        /// Opens the folder picker at the current backup folder and keeps the old value on cancel
        /// or error. The new folder is held only in this view model; nothing here writes it back to
        /// the user settings read by the constructor.
        /// </summary>
        void ChangeDBBackupDir()                                                                                    /*{{{*/
        {
            string selectedPath = SelectNewFolder(BackupDir);
            if ((selectedPath == null) || (selectedPath == string.Empty))
                return;
            BackupDir = selectedPath;
        }

        /// <summary>
        /// Any exception from the dialog is logged and turned into an empty string, so callers
        /// handle errors just like a cancel.
        /// </summary>
        string SelectNewFolder(string selectedPath)                   /*{{{*/
        {
            try
            {
                using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog())
                {
                    dlg.Description = "Select the directory.";
                    dlg.SelectedPath = selectedPath;
                    System.Windows.Forms.DialogResult result = dlg.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        return dlg.SelectedPath;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorLogFile.LogException(ex);
                return "";
            }
        }                                                                                                   /*}}}*/

        /// <summary>
        /// Filled from the user settings at construction; MakeBackup refuses to run while it is
        /// empty.
        /// </summary>
        private string _backupDir = "";
        public string BackupDir
        {
            get
            {
                return _backupDir;
            }

            set
            {
                if (value != _backupDir)
                {
                    _backupDir = value;
                    OnPropertyChanged("BackupDir");
                }
            }
        }

        #endregion

        #region ChangeDumpFileCommand

        private RelayCommand _changeDumpFileCommand;

        public ICommand ChangeDumpFileCommand
        {
            get
            {
                if (_changeDumpFileCommand == null)
                    _changeDumpFileCommand = new RelayCommand(param => this.ChangeDumpFile());
                return _changeDumpFileCommand;
            }
        }

        /// <summary>
        /// Path.GetDirectoryName throws on an empty string, and this call is outside
        /// SelectDumpFile's try, so DumpFile must be non-empty here. The constructor's default and
        /// this method's early return on an empty result keep it that way.
        /// </summary>
        void ChangeDumpFile()                                                                                    /*{{{*/
        {
            // Take the directory name from the current
            string selectedPath = Path.GetDirectoryName(DumpFile);

            // Query a new filanem from the user
            string selectedFile = SelectDumpFile(selectedPath);
            if ((selectedFile == null) || (selectedFile == string.Empty))
                return;

            // Set the variable to the new filename
            DumpFile = selectedFile;
        }

        private string _dumpFile = "";
        public string DumpFile
        {
            get
            {
                return _dumpFile;
            }

            set
            {
                if (value != _dumpFile)
                {
                    _dumpFile = value;
                    OnPropertyChanged("DumpFile");
                }
            }
        }

        /// <summary>
        /// Lets the user choose an existing program file, starting from the current dump path;
        /// CheckFileExists means only an existing file can be returned. Cancel or an exception
        /// gives an empty string.
        /// </summary>
        string SelectDumpFile(string selectedPath)                   /*{{{*/
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.FileName = DumpFile;
                dlg.DefaultExt = ".exe";
                dlg.Filter = "Exe Files (*.EXE)|*.EXE|All files (*.*)|*.*";
                dlg.CheckFileExists = true;
                dlg.InitialDirectory = selectedPath;
                dlg.Title = "MySql dump application";

                // WPF's ShowDialog returns a nullable bool, and only true means the user confirmed
                // a file.
                bool? result = dlg.ShowDialog();
                if ((result == true) && (result != null))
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
                Logger.ErrorLogFile.LogException(ex);
                return "";
            }
        }                                                                                                   /*}}}*/
        #endregion

        #region MakeBackupCommand

        private RelayCommand _makeBackupCommand;

        public ICommand MakeBackupCommand
        {
            get
            {
                if (_makeBackupCommand == null)
                    _makeBackupCommand = new RelayCommand(param => this.MakeBackup());
                return _makeBackupCommand;
            }
        }

        /// <summary>
        /// Checks its inputs in a fixed order and stops at the first missing one, so a page that
        /// has not run ReadConfigDB reports INVALID_DB_SETTINGS even when the folder and dump
        /// program are set. When all three are present, MySqlHelpers.BackupDatabase does the dump
        /// with the manual-backup file suffix and fills resultMsg by ref. An exception adds the
        /// folder and the full exception text.
        /// </summary>
        void MakeBackup()                                                                                    /*{{{*/
        {
            string resultMsg = "";
            string CommandOutput = null;
            if (_dbSettingsGet == null)
                resultMsg = resultMsg + "INVALID_DB_SETTINGS";
            else if (_dumpFile == string.Empty)
                resultMsg += "NO_MYSQL_DUMP_EXE";
            else if (_backupDir == string.Empty)
                resultMsg += "NO_DB_BACKUP_DIR";
            else
            {
                try
                {
                    MySqlHelpers.BackupDatabase(_dbSettingsGet, "lorrazo", _dumpFile, _backupDir, ENT_CONSTANTS.DB_BACKUP_FILE_POSTFIX_MANUAL, out CommandOutput, ref resultMsg);
                }
                catch (Exception ex)
                {
                    resultMsg = resultMsg + "Backup failed: " + _backupDir + ex.ToString();
                }
            }

            // Set once at the end; because the setter compares values, running again with the same
            // outcome raises no change notification.
            ResultBackup = resultMsg;
        }                                                                                                   /*}}}*/

        private string _resultBackup = "";
        public string ResultBackup
        {
            get
            {
                return _resultBackup;
            }

            set
            {
                if (value != _resultBackup)
                {
                    _resultBackup = value;
                    OnPropertyChanged("ResultBackup");
                }
            }
        }
        #endregion

        #endregion

        #region DisplaySplashWindowCommand

        private RelayCommand _displaySplashWindowCommand;

        public ICommand DisplaySplashWindowCommand
        {
            get
            {
                if (_displaySplashWindowCommand == null)
                    _displaySplashWindowCommand = new RelayCommand(param => this.DisplaySplashWindow());
                return _displaySplashWindowCommand;
            }
        }

        /// <summary>
        /// ShowDialog is modal, so this command blocks until the splash window is closed.
        /// </summary>
        void DisplaySplashWindow()                                                                                    /*{{{*/
        {
            LorraZo.Main.View.SplashImageWindow win = new LorraZo.Main.View.SplashImageWindow();
            win.ShowDialog();
        }                                                                                                   /*}}}*/

        #endregion

        #region ShowTimedWindowCommand

        private RelayCommand _showTimedWindowCommand;

        public ICommand ShowTimedWindowCommand
        {
            get
            {
                if (_showTimedWindowCommand == null)
                    _showTimedWindowCommand = new RelayCommand(param => this.ShowTimedWindow());
                return _showTimedWindowCommand;
            }
        }

        /// <summary>
        /// Only builds the timed status view model and sends it through Messenger; closing the
        /// dialog after a delay is up to whoever handles SHOW_TIMED_DIALOG_STATUS.
        /// </summary>
        void ShowTimedWindow()                                                                                    /*{{{*/
        {
            TimedGeneralStatusViewModel timedStatusVM = new TimedGeneralStatusViewModel(
                "Timed dialog box", "Window will disappear after 5 seconds." + System.Environment.NewLine +
                    "Do you have enough time to read this?");
            LorraZo.Controller.Msg.Messenger.NotifyColleagues(MsgTypes.SHOW_TIMED_DIALOG_STATUS, timedStatusVM);
        }                                                                                                   /*}}}*/

        #endregion

        #region StartProgressDialogCommand

        private RelayCommand _startProgressDialogCommand;

        public ICommand StartProgressDialogCommand
        {
            get
            {
                if (_startProgressDialogCommand == null)
                    _startProgressDialogCommand = new RelayCommand(param => this.StartProgressDialog());
                return _startProgressDialogCommand;
            }
        }

        #endregion

        #region StopProgressDialogCommand

        private RelayCommand _stopProgressDialogCommand;

        public ICommand StopProgressDialogCommand
        {
            get
            {
                if (_stopProgressDialogCommand == null)
                    _stopProgressDialogCommand = new RelayCommand(param => this.StopProgressDialog());
                return _stopProgressDialogCommand;
            }
        }

        /// <summary>
        /// Sends a ProgressBar model with the loading and busy labels to the SHOW_DIALOG_PROGRESS
        /// handler. StopProgressDialog closes it with a message that carries no payload.
        /// </summary>
        void StartProgressDialog()                                                                                    /*{{{*/
        {
            ProgressBar backStatus = new ProgressBar(Strings.Label_LoadingCC, Strings.Label_Busy, 10);
            LorraZo.Controller.Msg.Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_PROGRESS, backStatus);
        }                                                                                                   /*}}}*/

        /// <summary>
        /// Sends only a close message, so the receiver decides what happens if no progress dialog
        /// is open.
        /// </summary>
        void StopProgressDialog()                                                                                    /*{{{*/
        {
            LorraZo.Controller.Msg.Messenger.NotifyColleagues(MsgTypes.CLOSE_DIALOG_PROGRESS);
        }                                                                                                   /*}}}*/

        #endregion

        #region StartContinuousProgressDialogCommand

        private RelayCommand _startContinuousProgressDialogCommand;

        public ICommand StartContinuousProgressDialogCommand
        {
            get
            {
                if (_startContinuousProgressDialogCommand == null)
                    _startContinuousProgressDialogCommand = new RelayCommand(param => this.StartContinuousProgressDialog());
                return _startContinuousProgressDialogCommand;
            }
        }

        #endregion

        #region StopContinuousProgressDialogCommand

        private RelayCommand _stopContinuousProgressDialogCommand;

        public ICommand StopContinuousProgressDialogCommand
        {
            get
            {
                if (_stopContinuousProgressDialogCommand == null)
                    _stopContinuousProgressDialogCommand = new RelayCommand(param => this.StopContinuousProgressDialog());
                return _stopContinuousProgressDialogCommand;
            }
        }

        /// <summary>
        /// Uses its own pair of show and close messages, so stopping the plain progress dialog does
        /// not close this one, and the reverse.
        /// </summary>
        void StartContinuousProgressDialog()                                                                                    /*{{{*/
        {
            ProgressBar backStatus = new ProgressBar(Strings.Label_LoadingCC, Strings.Label_Busy, 10);
            LorraZo.Controller.Msg.Messenger.NotifyColleagues(MsgTypes.SHOW_DIALOG_CONTINUE_PROGRESS, backStatus);
        }                                                                                                   /*}}}*/

        void StopContinuousProgressDialog()                                                                                    /*{{{*/
        {
            LorraZo.Controller.Msg.Messenger.NotifyColleagues(MsgTypes.CLOSE_DIALOG_CONTINUE_PROGRESS);
        }                                                                                                   /*}}}*/

        #endregion

        #region FILE SELECTION IO HELPERS

        /// <summary>
        /// Picks the start folder for the chip-card dialogs. It tries the folder of LastSavedCCFile
        /// first, then "&lt;data exchange path&gt;\DataTransfer\", then "C:\". For example, a last
        /// file "D:\Cards\a.log" gives "D:\Cards" when that folder exists. Exceptions from FileInfo
        /// or the database read reach the caller's catch, so the dialog is skipped and an empty
        /// string comes back.
        /// </summary>
        string GetDefaultDirectory()
        {
            if (_lastSavedCCFile != string.Empty)
            {
                string fileDirectory;
                fileDirectory = new FileInfo(_lastSavedCCFile).DirectoryName;
                if (Directory.Exists(fileDirectory))
                    return fileDirectory;
            }

            // If last file was not saved in valid directory then take the first directory from database
            string dataExchangeFilePath;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                dataExchangeFilePath = unitOfWork.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
            }

            // The setting is used without a trailing separator; e.g. "E:\Exchange" becomes
            // "E:\Exchange\DataTransfer\".
            if (Directory.Exists(dataExchangeFilePath + "\\DataTransfer\\") == true)
                return dataExchangeFilePath + "\\DataTransfer\\";
            else
                return "C:\\";
        }

        /// <summary>
        /// Offers any file type but requires the file to exist. An empty string comes back on
        /// cancel or error, and FileToCC takes that as an abort.
        /// </summary>
        string SelectCCFile()                                                                                    /*{{{*/
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.FileName = "CC contents";
                dlg.DefaultExt = ".txt";
                dlg.Filter = "All files (*.*)|*.*";
                dlg.CheckFileExists = true;
                dlg.InitialDirectory = GetDefaultDirectory();
                dlg.Title = "Select file";

                bool? result = dlg.ShowDialog();
                if ((result == true) && (result != null))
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
                Logger.ErrorLogFile.LogException(ex);
                return "";
            }
        }                                                                                                   /*}}}*/
        /// <summary>
        /// Same pattern as SelectNewFolder, but starts from GetDefaultDirectory, so the save folder
        /// follows the last chip-card file.
        /// </summary>
        string SelectCCFolder()                                                                                /*{{{*/
        {
            try
            {
                using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog())
                {
                    dlg.Description = "Select the directory where you want to save.";
                    dlg.SelectedPath = GetDefaultDirectory();
                    System.Windows.Forms.DialogResult result = dlg.ShowDialog();
                    if (result == System.Windows.Forms.DialogResult.OK)
                    {
                        return dlg.SelectedPath;
                    }
                    else
                    {
                        return "";
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorLogFile.LogException(ex);
                return "";
            }
        }                                                                                                   /*}}}*/

        #endregion

        #region HELPER METHODS
        /// <summary>
        /// Writes the byte text as raw log content to "&lt;data exchange
        /// path&gt;\DataTransfer\&lt;yyyyMMdd HH.mm.ss&gt; CCByteData.log" and returns that path.
        /// An empty input writes nothing and returns an empty name. Unlike GetDefaultDirectory, it
        /// does not check that the folder exists, so the result then depends on LogFile.
        /// </summary>
        static private void LogByteData(string byteString, out string CCByteLogFileName) 
        {
            if (byteString == "")
            {
                CCByteLogFileName = "";
                return;
            }

            string dataExchangeFilePath;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                dataExchangeFilePath = unitOfWork.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
            }

            CCByteLogFileName = dataExchangeFilePath + "\\DataTransfer\\" + string.Format("{0:yyyyMMdd HH.mm.ss}", System.DateTime.Now) + " CCByteData.log";

            LogFile logFile;
            logFile = new LogFile(CCByteLogFileName, LogFile.LogLevel.All);
            logFile.LogRaw(byteString);
        }
        #endregion

        #region ISettingsWorkspaceVM

        /// <summary>
        /// This page never has unsaved edits: SavePending is always false, SaveSettingsSheet does
        /// nothing, IsVMOk is always true, LastVMError is always SUCCESSFULL, and their setters
        /// ignore what they are given.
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
        #endregion
        #region IDispose								

        /// <summary>
        /// On a managed dispose it resets the shared TECH_ANALYSIS_BUSY flag to false, so the rest
        /// of the application sees analysis as not busy once this page goes away. An exception is
        /// logged and not rethrown, and base.Dispose always runs in finally. If the flag write
        /// throws, disposed stays false, so a later call runs the body again, base.Dispose
        /// included.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                try
                {
                    if (disposing)
                    {
                        // Dispose other managed resources
                        Application.Current.Properties[AppProperty.TECH_ANALYSIS_BUSY] = false;
                    }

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
}                                                                                /*}}}*/
