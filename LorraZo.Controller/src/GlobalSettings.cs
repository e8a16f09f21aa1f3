/*
 * Process-wide settings holder: assembly folder, application and database config file paths, and
 * the date-time format, each stored by an Init method and read through a property.
 */
using static LorraZo.Model.Enums;

namespace LorraZo.Controller
{
    public sealed class GlobalSettings
    {
        /// <summary>
        /// Paths stay empty strings until their Init method runs; the Init methods store any value
        /// as given, with no check or lock, and the last call wins.
        /// </summary>
        private static string _assemblyDir = "";
        private static string _appConfigFilePath = "";
        private static string _dbConfigFilePath = "";
        /// <summary>
        /// Starts equal to DEFAULT_DT_FORMAT until InitDTFormat replaces it.
        /// </summary>
        private static DateAndTimeFormat _dtFormat = DateAndTimeFormat.DMY;

        public const DateAndTimeFormat DEFAULT_DT_FORMAT = DateAndTimeFormat.DMY;

        public static string AssemblyDirectory
        {
            get { return _assemblyDir; }
        }

        public static void InitAssemblyDir(string assDir)
        {
            _assemblyDir = assDir;
        }

        public static string AppConfigFilePath
        {
            get { return _appConfigFilePath; }
        }

        public static void InitAppConfigFilePath(string appConfigFilePath)
        {
            _appConfigFilePath = appConfigFilePath;
        }

        public static string DbConfigFilePath
        {
            get { return _dbConfigFilePath; }
        }

        public static void InitDbConfigFilePath(string dbConfigFilePath)
        {
            _dbConfigFilePath = dbConfigFilePath;
        }

        public static DateAndTimeFormat DtFormat
        {
            get { return _dtFormat; }
        }

        public static void InitDTFormat(DateAndTimeFormat dtFormat)
        {
            _dtFormat = dtFormat;
        }
    }
}
