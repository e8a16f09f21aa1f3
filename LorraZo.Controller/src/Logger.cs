/*
 * Resolves one log folder and lazily opens three shared log files in it: a dated debug log,
 * ChipcardBase.log and AppStartup.log. LogDir picks and caches the folder on first read. Each file
 * property builds its path from LogDir on first read and then returns the same LogFile.
 * InitLogDirectory swaps the cached folder, so files it clears reopen under the new folder on
 * their next read.
 */
using LorraZo.Common.HelperFunctions;
using System;
using LorraZo.Common.Utilities;
using LorraZo.Common.Logging;
using LorraZo.Controller.RegistryHelper;

namespace LorraZo.Controller
{
    public sealed class Logger
    {
        /// <summary>
        /// Empty means not yet resolved; LogDir fills it on first read.
        /// </summary>
        private static string _logDir = "";
        private static LogFile _errorLogFile = null;
        private static readonly object syncLockError = new object();
        private static LogFile _CCLogFile = null;
        private static readonly object syncLockCC = new object();
        private static LogFile _appStartupLogFile = null;
        private static readonly object syncLockStartup = new object();

        /// <summary>
        /// Passing the current folder changes nothing. Otherwise the error and chipcard files are
        /// cleared so their next read rebuilds the path under the new folder; the startup log file
        /// is not cleared and keeps its old path.
        /// </summary>
        public static void InitLogDirectory(string logDir)
        {
            if (_logDir == logDir)
            {
                return;
            }
            _logDir = logDir;
            _errorLogFile = null;
            _CCLogFile = null;
        }

        #region properties

        /// <summary>
        /// Tries three folders in turn, creating each and keeping the first that then exists:
        /// registry ProductDataDir plus Log, then the product data folder plus Log, then that same
        /// location built from its parts. If all fail the value stays empty and the next read
        /// retries; an exception from CreateDirectory for the registry folder moves on to the next
        /// folder, while one from a later folder ends the getter early.
        /// </summary>
        public static string LogDir
        {
            get
            {
                if (_logDir == "")
                {
                    String logDir;
                    string dummyStr = "";
                    string regProdDataDir = 
                        RegistryMgr.GetLorrazoRegistryValue("ProductDataDir", ref dummyStr);
                    // An empty registry value counts as a failed read; the ref text is not used.
                    if (regProdDataDir != String.Empty) // Registry read succeeded
                    {
                        logDir = regProdDataDir + "\\" + "Log";
                        try
                        {
                            System.IO.Directory.CreateDirectory(logDir);
                        }
                        catch (Exception)
                        {
                        }
                        if (FileUtils.DoesDirectoryExist(logDir, ref dummyStr))
                        {
                            _logDir = logDir;
                        }
                    }

                    if (_logDir == "")
                    {
                        logDir = ENT_CONSTANTS.DATA_DIR_LORRAZO + "\\" + "Log";
                        System.IO.Directory.CreateDirectory(logDir);
                        if (FileUtils.DoesDirectoryExist(logDir, ref dummyStr))
                        {
                            _logDir = logDir;
                        }
                    }

                    if (_logDir == "")
                    {
                        // app data dir/manufacturer/product/Log
                        logDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) +
                            "\\" + ENT_CONSTANTS.MANUFACTURER +
                            "\\" + ENT_CONSTANTS.PRODUCT_NAME +
                            "\\" + ENT_CONSTANTS.LOG_SUBPATH;
                        System.IO.Directory.CreateDirectory(logDir);
                        if (FileUtils.DoesDirectoryExist(logDir, ref dummyStr))
                        {
                            _logDir = logDir;
                        }
                    }
                }
                return _logDir;
            }
        }

        public static LogFile ErrorLogFile
        {
            get
            {
                // The outer check skips the lock once the file exists; the inner check stops two
                // threads that both saw null from each creating a LogFile.
                if (_errorLogFile == null)
                {
                    lock (syncLockError)
                    {
                        if (_errorLogFile == null)
                        {
                            string errorLogFilePath;
                            // The date is taken once, at first access, giving Debug\yyyyMMdd
                            // Debug.log; a process running past midnight keeps the earlier day's
                            // file until InitLogDirectory clears it.
                            errorLogFilePath = LogDir + @"\Debug" + "\\" + string.Format("{0:yyyyMMdd}", DateTime.Now) + " Debug.log";
                            _errorLogFile = new LogFile(errorLogFilePath, LogFile.LogLevel.All);
                        }
                    }
                }
                return _errorLogFile;
            }
        }

        public static LogFile CCLogFile
        {
            get
            {
                if (_CCLogFile == null)
                {
                    lock (syncLockCC)
                    {
                        
                        if (_CCLogFile == null)
                        {
                            string logFilePath;
                            logFilePath = LogDir + "\\ChipcardBase.log";
                            _CCLogFile = new LogFile(logFilePath, LogFile.LogLevel.All);
                        }
                    }
                }
                return _CCLogFile;
            }
        }

        public static LogFile AppStartupLogFile
        {
            get
            {
                if (_appStartupLogFile == null)
                {
                    lock (syncLockStartup)
                    {

                        if (_appStartupLogFile == null)
                        {
                            string logFilepath;
                            logFilepath = LogDir + "\\AppStartup.log";
                            _appStartupLogFile = new LogFile(logFilepath, LogFile.LogLevel.All);
                        }
                    }
                }
                return _appStartupLogFile;
            }
        }

        #endregion
    }
}
