/*
 * Gathers MySQL facts and backup paths for the rest of the application and runs maintenance
 * scripts. The version and dump-tool lookups read the server settings from RegistryMgr, while
 * GetDBSettings loads the config-file settings and then proves they can connect. The backup folder
 * falls back from the user's stored folder to the default manual subfolder, and whichever folder
 * is returned has been created. Failures are written to ErrorLogFile and reported to callers as an
 * empty string, null or false.
 */
using LorraZo.Business;
using LorraZo.Common.Extensions;
using LorraZo.Controller;
using static LorraZo.Controller.Logger;
using LorraZo.Controller.RegistryHelper;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;

namespace LorraZo.DBHelper
{
    public class ManageDBHelper
    {
        /// <summary>
        /// Used to show the MySQL version in the System Info section
        /// </summary>
        public static string GetMySqlVersionNumber()
        {
            try
            {
                string statusMsg = "";
                MySqlSettings mySqlSettings = RegistryMgr.GetMySqlServerSettings(ref statusMsg);

                // A null settings object is the failure signal, and the lookup's statusMsg is the
                // only detail logged; callers get an empty string, never null.
                if (mySqlSettings == null)
                {
                    ErrorLogFile.LogDate(statusMsg);
                    return "";
                }

                return mySqlSettings.Version;
            }
            catch (System.Exception ex)
            {
                // Any exception from the lookup is logged and turned into an empty string, so this
                // method does not throw.
                ErrorLogFile.LogDate("\r\nGetMySqlVersionNumber() threw exception:");
                ErrorLogFile.LogException(ex);
                return "";
            }
        }

        /// <returns>null if there was a problem</returns>
        public static DBSettings GetDBSettings()
        {
            string statusMsg = "";

            //-----------------------------------------------------------------
            // Get DB settings
            //-----------------------------------------------------------------
            ErrorCodeApp result;
            string configFile = ENT_CONSTANTS.DB_CONFIG_FULL_PATH;
            // There are two checks in order: the settings must load from the config file with
            // NoError, and only then is a connection string built and tested.
            DBSettings dbSettings = MySqlHelpers.GetWorkingDBSettings(configFile, out result);

            if (result != ErrorCodeApp.NONE)
            {
                statusMsg = StringLibrary.GetErrorCodeAppString(result);

                statusMsg += System.Environment.NewLine
                    + LorraZo.StringResource.Strings.ErrDB_CheckServer
                    + System.Environment.NewLine
                    + LorraZo.StringResource.Strings.ErrDB_CheckConfigSettings;

                ErrorLogFile.LogDate(statusMsg);

                return null;
            }

            //-----------------------------------------------------------------
            // Connection string
            //-----------------------------------------------------------------
            string connString = MySqlHelpers.GenerateConnectionString(dbSettings);
            // statusMsg is passed by ref, so anything the check writes comes before the connection
            // error text and the server and port appended below.
            DBLibrary.ConnStringStatus status = MySqlHelpers.VerifyConnection(connString, ref statusMsg);

            if (status != DBLibrary.ConnStringStatus.SUCCESS)
            {
                statusMsg += DBLibrary.GetConnStringError(status)
                    + System.Environment.NewLine + "   Server: " + dbSettings.Server
                    + System.Environment.NewLine + "   Port: " + dbSettings.Port;

                ErrorLogFile.LogDate(statusMsg);

                return null;
            }

            return dbSettings;
        }

        //---------------------------------------------------------------------
        // GetMySqlDumpFile
        //---------------------------------------------------------------------
        public static string GetMySqlDumpFile()
        {
            // Get the MySQL settings
            string statusMsg = "";
            MySqlSettings mySqlSettings = RegistryMgr.GetMySqlServerSettings(ref statusMsg);

            if (mySqlSettings == null)
            {
                ErrorLogFile.LogDate(statusMsg);
                return "";
            }

            // Only the path from the server settings is used, and it must exist on disk. Unlike
            // GetMySqlVersionNumber, nothing here catches exceptions, so one from either lookup
            // reaches the caller.
            string mySqlDumpFile = mySqlSettings.DumpFile;

            if (!Common.Utilities.FileUtils.DoesFileExist(mySqlDumpFile, ref statusMsg))
            {
                ErrorLogFile.LogDate(statusMsg);
                return "";
            }

            return mySqlDumpFile;
        }

        //---------------------------------------------------------------------
        // User enters the folder they wish to back up to, and this folder must be 
        // created and be a valid folder.
        //---------------------------------------------------------------------
        public static string GetValidManualBackupFolder()
        {
            string statusMsg = "";

            string folder;
            // The unit of work is disposed right after the single read, so no session stays open
            // while folders are created.
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                folder = unitOfWork.UserSettings.GetDBBackupDir();
            }

            // CanFolderBeCreated creates the folder, so a returned path already exists. An empty
            // stored value fails here and falls through to the default.
            if (CanFolderBeCreated(folder))
                return folder;

            // This text is logged only if the default also fails; if the default works, the first
            // failure is never logged.
            statusMsg += folder + " could not be created.";

            // Could not create the desired folder, so set to the default and create that folder
            folder = ENT_CONSTANTS.BACKUP_DIR_MYSQL_DEFAULT + ENT_CONSTANTS.BACKUP_SUBDIR_MANUAL;

            // For example, if the stored folder cannot be created, the default root plus the
            // manual subfolder is created instead. If that fails too, both messages are logged and
            // the empty string tells the caller that no folder is usable.
            if (CanFolderBeCreated(folder))
                return folder;

            statusMsg += folder + " could not be created.";
            ErrorLogFile.LogDate(statusMsg);
            return "";
        }

        /// <summary>
        /// This only reports the folder the user would get and creates nothing, so the folder may
        /// not exist yet.
        /// </summary>
        public static string GetDesiredBackupFolderName()
        {
            string folder;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                folder = unitOfWork.UserSettings.GetDBBackupDir();
            }

            // If the desired folder isn't set, then use the default folder
            if (folder == string.Empty)
                folder = ENT_CONSTANTS.BACKUP_DIR_MYSQL_DEFAULT + ENT_CONSTANTS.BACKUP_SUBDIR_MANUAL;

            // Only an empty string triggers the default; a null stored value is returned as null.
            return folder;
        }

        /// <summary>
        /// This creates the folder as a side effect and returns true only if the folder exists
        /// afterwards.
        /// </summary>
        public static bool CanFolderBeCreated(string folder)
        {
            // A null folder passes this test. Directory.Exists then returns false and
            // CreateDirectory throws, so the null ends up logged and reported as false.
            if (folder == string.Empty)
                return false;

            // Create the desired folder if it doesn't exist
            if (System.IO.Directory.Exists(folder))
                return true;

            try
            {
                System.IO.Directory.CreateDirectory(folder);

                if (System.IO.Directory.Exists(folder))
                    return true;
            }
            catch (System.Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            return false;
        }

        /// <summary>
        /// A backup counts as valid once any USE statement in it names a database whose name
        /// contains lorrazo, in any letter case. A missing file, or one with no such line, returns
        /// false.
        /// </summary>
        public static bool IsSqlBackupFileValid(string sqlFile)
        {
            if (!System.IO.File.Exists(sqlFile))
                return false;

            // The pattern is case-sensitive for USE and not anchored, so it matches anywhere in a
            // line, and the captured name runs up to the first semicolon. For example, USE
            // `lorrazo_db`; captures `lorrazo_db` with its backticks, which still contains
            // lorrazo.
            string _dbNamePattern = "USE (?<_dbName>[^;]*);";
            System.Text.RegularExpressions.Regex _dbNameRegEx
                = new System.Text.RegularExpressions.Regex(_dbNamePattern);

            string _dbName;

            using (System.IO.StreamReader reader = new System.IO.StreamReader(sqlFile))
            {
                while (reader.Peek() >= 0)
                {
                    string line = reader.ReadLine();

                    if (line.IsStringEmpty())
                        continue;

                    System.Text.RegularExpressions.Match m = _dbNameRegEx.Match(line);

                    if (m.Success)
                    {
                        _dbName = m.Groups["_dbName"].Value;

                        bool isValidDBBackup
                            = _dbName.Contains("lorrazo", System.StringComparison.OrdinalIgnoreCase);

                        // The first line with an accepted name ends the scan. A wrong name is
                        // logged and scanning goes on, so a later correct USE line still makes the
                        // file valid.
                        if (isValidDBBackup)
                        {
                            return true;
                        }
                        else
                        {
                            ErrorLogFile.LogDate("SQL file contains incorrect database in USE statement.");
                            ErrorLogFile.LogDate("    File: " + sqlFile);
                            ErrorLogFile.LogDate("    Database name: " + _dbName);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the given script using root credentials.
        /// </summary>
        public static bool ExecuteScript(string scriptPath, string scriptName, string rootConnString, ref string statusMsg)
        {
            // statusMsg is passed by ref and collects the whole transcript of both attempts, each
            // with its own banner.
            statusMsg += "\r\n";
            statusMsg += "\r\n------------------------------------------------------------------------------";
            statusMsg += "\r\n-- Script name: " + scriptName;
            statusMsg += "\r\n-- Attempt: 1";
            statusMsg += "\r\n------------------------------------------------------------------------------";
            string statusFromRunScript = string.Empty;
            bool success = false;

            try
            {
                // RunScript
                ScriptRunner sr = new ScriptRunner();
                // Each attempt gets a new ScriptRunner, whose constructor clears the shared status
                // text, so each appended output covers one attempt only.
                success = sr.RunScript(rootConnString, scriptPath, out statusFromRunScript);
            }

            catch (System.Exception ex)
            {
                // An exception on the first attempt is recorded and treated like a false result,
                // which leads to the retry below.
                statusMsg += "\r\n" + ex.ToCustomString();
                success = false;
            }

            finally
            {
                // The finally block appends the runner's output whether RunScript returned or
                // threw; after a throw it holds the empty string set above.
                statusMsg += "\r\n" + statusFromRunScript;
            }


            // Try again
            if (!success)
            {
                // The retry runs the same script with the same connection string at once, with no
                // delay.
                statusMsg += "\r\n";
                statusMsg += "\r\n------------------------------------------------------------------------------";
                statusMsg += "\r\n-- Error running script ! Attempting to run script again !!! Script name: " + scriptName;
                statusMsg += "\r\n-- Attempt: 2";
                statusMsg += "\r\n------------------------------------------------------------------------------";
                statusFromRunScript = string.Empty;

                try
                {
                    // RunScript
                    ScriptRunner sr = new ScriptRunner();
                    success = sr.RunScript(rootConnString, scriptPath, out statusFromRunScript);
                }

                catch (System.Exception ex)
                {
                    statusMsg += "\r\nException occurred running script.";
                    statusMsg += "\r\n" + ex.ToCustomString();
                    // A throw on the second attempt returns false, but the finally block still
                    // appends the runner's output first.
                    return false;
                }

                finally
                {
                    statusMsg += "\r\n" + statusFromRunScript;
                }

                if (!success)
                {
                    statusMsg += "\r\nError occurred running script.";
                    return false;
                }
            }

            return true;
        }
    }
}
