/*
 * Fixed names, folder paths, registry keys, database and service settings and my.ini parsing
 * patterns that the rest of the application reads. The paths are computed once, when the type is
 * first used, from the machine's common application data and program files folders. Static fields
 * initialize in text order, so each derived path must stay below the fields it concatenates. A
 * string field read too early is null and concatenates as empty, which gives a path missing its
 * base.
 */
using System;

namespace LorraZo.Controller
{
    public class ENT_CONSTANTS
    {
        #region Common
        public const string MANUFACTURER = "ObnoVex";
        public const string PRODUCT_NAME = "LorraZo";
        public const string DBBACKUPSERVICE_PRODUCT_NAME = "DBBackupService";

        #region Document directory
        /// <summary>
        /// Base of all data paths: the all-users application data folder plus the manufacturer
        /// folder.
        /// </summary>
        public static string DATA_DIR_BASE = Environment.GetFolderPath(
            Environment.SpecialFolder.CommonApplicationData) + 
            "\\" + MANUFACTURER;
        public static string DATA_DIR_LORRAZO = DATA_DIR_BASE + "\\" + PRODUCT_NAME;
        public static string DATA_DIR_IMAGES = DATA_DIR_BASE + "\\" + PRODUCT_NAME + "\\Images";
        public static string DATA_DIR_USER_MANUALS = DATA_DIR_BASE + "\\" + PRODUCT_NAME + "\\User_Manuals";
        public static string DATA_DIR_MYSQL = DATA_DIR_BASE + "\\" + "MySQL Server 5.6";
        public static string LOG_DIR_MYSQL = DATA_DIR_BASE + "\\" + "MySQLLog";
        public static string DATA_DIR_DBBACKUPSERVICE = DATA_DIR_BASE + "\\" + DBBACKUPSERVICE_PRODUCT_NAME;
        public static string BACKUP_DIR_MYSQL_DEFAULT = DATA_DIR_BASE + "\\" + "MySQLBackup";
        /// <summary>
        /// These subfolder names start with a backslash, so they join a backup root by plain
        /// concatenation without adding another separator.
        /// </summary>
        public static string BACKUP_SUBDIR_AUTO = "\\Auto";
        public static string BACKUP_SUBDIR_MANUAL = "\\Manual";
        public static string BACKUP_SUBDIR_RESTORE = "\\B4Restore";
        public static string BACKUP_SUBDIR_INSTALL = "\\Install";
        #endregion

        #region Install directory
        /// <summary>
        /// On 64-bit Windows the 32-bit Program Files folder is chosen, and on 32-bit Windows the
        /// only Program Files folder; either way the manufacturer folder is appended.
        /// </summary>
        public static string INSTALL_DIR_BASE = Environment.Is64BitOperatingSystem ?
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\" + MANUFACTURER :
            Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\" + MANUFACTURER;
        public static string INSTALL_DIR_LORRAZO = INSTALL_DIR_BASE + "\\" + PRODUCT_NAME;
        public static string INSTALL_DIR_MYSQL = INSTALL_DIR_BASE + "\\" + "MySQL Server 5.6";
        #endregion

        public const string LOG_SUBPATH = "Log";
        public const string LOG_DEBUG_SUBPATH = LOG_SUBPATH + "\\Debug";

        public static string DB_BACKUP_FILE_POSTFIX_AUTO = "A";
        public static string DB_BACKUP_FILE_POSTFIX_MANUAL = "M";
        public static string DB_BACKUP_FILE_POSTFIX_RESTORE = "R";
        public static string DB_BACKUP_FILE_POSTFIX_INSTALL = "I";

        public const string DB_CONFIG_FILE_EXT = ".exe.DBconfig";
        /// <summary>
        /// Spelled out in full, this equals the install folder plus PRODUCT_NAME plus
        /// DB_CONFIG_FILE_EXT, ending in LorraZo.exe.DBconfig.
        /// </summary>
        public static string DB_CONFIG_FULL_PATH = INSTALL_DIR_LORRAZO + "\\" + PRODUCT_NAME + ".exe" + ".DBconfig";
        public const string APP_CONFIG_FILE_EXT = ".config";

        public const string WEBSITE_LORRAZO = "www.training-product.example";

        /// <summary>
        /// Registry paths end with a backslash so a subkey or value name can be appended directly.
        /// </summary>
        public const string REGISTRY_ENT_APP_BASE = "SOFTWARE\\" + MANUFACTURER + "\\" + PRODUCT_NAME + "\\";
        public const string REGISTRY_CC_DRIVER_BASE = "SOFTWARE\\" + "Microsoft" + "\\" + "Windows" + "\\" +
            "CurrentVersion" + "\\" + "Uninstall" + "\\";
        public const string REGISTRY_MYSQL_SERVER_BASE = "SOFTWARE\\" + MANUFACTURER + "\\" + "MySQLServer" + "\\";
        public const string REGISTRY_DOTNET_CLIENT_BASE = "SOFTWARE\\" + "Microsoft" + "\\" + "NET Framework Setup" + "\\" +
            "NDP" + "\\" + "v4" + "\\" + "Client" + "\\";
        public const string REGISTRY_DOTNET_FULL_BASE = "SOFTWARE\\" + "Microsoft" + "\\" + "NET Framework Setup" + "\\" +
            "NDP" + "\\" + "v4" + "\\" + "Full" + "\\";

        public const string DB_ENT_NAME = "lorrazo";
        public const int DB_DEFAULT_MYSQL_PORT = 46464;
        public const string DB_LOCAL_SERVER = "localhost";
        public const string DB_ROOT_USERNAME = "root";
        public const string DB_ROOT_IN = "<DB_ROOT_PASSWORD>";
        public const string DB_LORRAZO_USERNAME = "lorrazouser";
        public const string DB_LORRAZO_IN = "<DB_USER_PASSWORD>";
        public const string DB_ANONYMOUS_USER = "";

        public const string DB_SERVICE_MYSQL = "EN_LorraZo_MySqlServer56";
        public const string DB_SERVICE_BACKUP = "EN_LorraZo_MySqlBackup";
        public const int MAX_TRIES_FREE_PORT = 50;

        /// <summary>
        /// Each my.ini key text, equals sign included, pairs with a regex for its value: \d+ takes
        /// the port digits, and [\s\S]* takes every remaining character, newlines included.
        /// </summary>
        public const string MY_INI_PORT_TITLE = "port=";
        public const string MY_INI_PORT_PATTERN = "\\d+";
        public const string MY_INI_INSTALL_DIR_TITLE = "basedir=";
        public const string MY_INI_INSTALL_DIR_PATTERN = @"[\s\S]*";
        public const string MY_INI_DATA_DIR_TITLE = "datadir=";
        public const string MY_INI_DATA_DIR_PATTERN = @"[\s\S]*";

        #endregion
    }
}
