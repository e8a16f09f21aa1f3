/*
 * Read-only service settings page. Every property fetches its value afresh on each read, and
 * nothing is cached. The software version comes from the registry. The database version, install
 * date and log location come from a new unit of work. The database host and port come from the
 * database config file. Both versions go through VersionType.MajorMinor. The save and validation
 * members report no pending changes and no error, so the settings workspace never has to wait on
 * this page.
 */
using System.Windows.Input;

using LorraZo.Common;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Controller.AppConfiguration;
using LorraZo.Common.HelperFunctions;
using LorraZo.Common.Utilities;
using LorraZo.DBHelper;
using RegistryHelper = LorraZo.Controller.RegistryHelper;


namespace LorraZo.Main.ViewModel
{
    public class SettingsServiceVM : ViewModelBase, ISettingsWorkspaceVM, ISettingsLevel2VM
    {
        #region Fields
        /// <summary>
        /// Settings workspace that owns this page; it is kept but not read by the members here.
        /// </summary>
        SettingsViewModel _parent;
        RelayCommand _selectXXXCommand;
        #endregion // Fields

        #region Constructor
        public SettingsServiceVM(SettingsViewModel parent)
        {
            _parent = parent;
        }
        #endregion // Constructor

        #region Public Properties

        public string SWVersion
        {
            get
            {
                string displayVersion = "";
                // Reads the ProductVersion registry value and passes it to VersionType.MajorMinor
                // for display.
                string productVersion = RegistryHelper.RegistryMgr.GetLorrazoRegistryValue("ProductVersion", ref displayVersion);
                return VersionType.MajorMinor(productVersion);
            }
        }
        public string DBVersion
        {
            get
            {
                // A unit of work is opened and disposed on every read, so each binding refresh
                // queries the database again.
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    string dbVersion = unitOfWork.VersionDatas.GetDBVersion();
                    return VersionType.MajorMinor(dbVersion);
                }
            }
        }


        public string DBInstallDate
        {
            get
            {
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    return unitOfWork.VersionDatas.GetDBInstallDate();
                }
            }
        }

        public string MysqlVersion
        {
            get
            {
                return ManageDBHelper.GetMySqlVersionNumber();
            }
        }

        /// <summary>
        /// Fixed service names, shown as text rather than looked up.
        /// </summary>
        public string ServiceMysql { get { return "EN_LorraZo_MySqlServer56"; } }

        public string ServiceDBBackup { get { return "EN_LorraZo_MySqlBackup"; } }

        public string LogLocation
        {
            get
            {
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    return unitOfWork.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
                }
            }
        }


        public string DBMachineName
        {
            get
            {
                ErrorCodeApp ecode;
                string arg = "";
                // Re-reads the config file on every get. The error code and argument are ignored,
                // and a failed read shows as an empty string.
                var dbSettings = ConfigMgr.GetDatabaseSettings(GlobalSettings.DbConfigFilePath, out ecode, ref arg);
                if (dbSettings == null)
                {
                    return "";
                }
                else
                {
                    // When the config points to exactly "localhost", the registry's computer name
                    // is shown instead. For example, Server "localhost" with ComputerName "PC1"
                    // shows "PC1". If the registry settings cannot be read, "localhost" itself is
                    // shown. Any other server value is shown unchanged, and the comparison is
                    // case-sensitive.
                    if (dbSettings.Server == "localhost")
                    {
                        var lorrazoSettings = RegistryHelper.RegistryMgr.GetLorrazoSettings(ref arg);
                        if (lorrazoSettings == null)
                        {
                            return dbSettings.Server;
                        } else
                        {
                            return lorrazoSettings.ComputerName;
                        }
                    }
                    else
                    {
                        return dbSettings.Server;
                    }
                }
            }
        }


        public string DBPortNumber
        {
            get
            {
                ErrorCodeApp ecode;
                string arg = "";
                var dbSettings = ConfigMgr.GetDatabaseSettings(GlobalSettings.DbConfigFilePath, out ecode, ref arg);
                if (dbSettings != null)
                {
                    // The port is returned as the stored string, or empty when the settings cannot
                    // be read.
                    return dbSettings.Port;
                }
                else
                {
                    return "";
                }
            }
        }

        public override string DisplayName
        {
            get { return LorraZo.StringResource.Strings.Label_ServiceSettings; }
        }

        public ICommand SelectXXXCommand
        {
            get
            {
                if (_selectXXXCommand == null)
                {
                    _selectXXXCommand = new RelayCommand(param => this.SelectXXX());
                }
                return _selectXXXCommand;
            }
        }
        #endregion // Public Properties

        #region Private Methods
        void SelectXXX()
        {
        }
        #endregion // Private Methods

        #region Implement ISettingsLevel2VM

        /// <summary>
        /// Always false, so the workspace never asks this page to save, and SaveSettingsSheet has
        /// nothing to do.
        /// </summary>
        public bool SavePending { get { return false; } }

        public void SaveSettingsSheet()
        {
        }
        #endregion // Implement ISettingsLevel2VM

        // Validation
        public bool IsVMOk { get { return true; } set { } }
        /// <summary>
        /// Always reports NoError, and assigned values are discarded.
        /// </summary>
        public ErrorCodeApp LastVMError
        {
            get { return ErrorCodeApp.NONE; }
            set { }
        }
    }
}
