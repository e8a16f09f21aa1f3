/*
 * Provides static helpers that build a Connector/NET connection string from a DBSettings, open a
 * short-lived connection, and report progress by appending lines to a caller-owned statusMsg
 * string passed by ref. The query helpers retry a statement up to three times and catch its
 * exceptions, so callers learn of failure only through return values and the appended text.
 * Backups run the external dump tool with quoted arguments and write its output into a timestamped
 * .sql file. Local settings come from the registry and the server's ini file, and
 * GetWorkingDBSettings tries a fixed account before the configured one.
 */
using MySql.Data.MySqlClient;
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

using LorraZo.Common;
using LorraZo.Common.Extensions;
using LorraZo.Common.Logging;
using LorraZo.Common.Utilities;
using LorraZo.Controller;
using LorraZo.Controller.AppConfiguration;
using LorraZo.Controller.RegistryHelper;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using ConnStringStatus = LorraZo.Model.DBLibrary.ConnStringStatus;

namespace LorraZo.DBHelper
{
    /// <summary>
    /// Holds no fields and every member is static, so no call depends on an earlier one having run.
    /// </summary>
    public class MySqlHelpers
    {
        #region MySQL Connection

        /// <summary>
        /// Reads the version the server reports when the connection opens, without running a query;
        /// returns an empty string when the connection cannot be opened.
        /// </summary>
        public static string GetMySQLVersionNumber_Method1(DBSettings dBSettings, ref string statusMsg)
        {
            statusMsg += "\r\nCalling GetMySQLVersionNumber_Method1().....";

            try
            {
                string connString = GenerateConnectionString(dBSettings);
                using (MySqlConnection conn = new MySqlConnection(connString))
                {
                    // Opening is enough here, because ServerVersion is only available on an open
                    // connection.
                    conn.Open();
                    return conn.ServerVersion;
                }
            }
            catch (Exception e)
            {
                statusMsg += "\r\nGetMySQLVersionNumber() threw exception:";
                statusMsg += "\r\n" + e.ToCustomString();
            }

            // Reached only after an exception, so an empty result always means the connect or read
            // failed.
            return "";
        }

        /// <summary>
        /// Gets the same information as Method1 but by running a query on the open connection, so
        /// it also exercises statement execution.
        /// </summary>
        public static string GetMySQLVersionNumber_Method2(DBSettings dBSettings, ref string statusMsg)
        {
            statusMsg += "\r\nCalling GetMySQLVersionNumber_Method2().....";

            try
            {
                string connString = GenerateConnectionString(dBSettings);
                using (MySqlConnection conn = new MySqlConnection(connString))
                {
                    conn.Open();

                    //Execute query "SELECT VERSION();"
                    string sqlStatement = "SELECT VERSION()";
                    // ExecuteScalarStringQuery retries up to three times and returns an empty
                    // string, or null when no row comes back, instead of throwing.
                    return ExecuteScalarStringQuery(sqlStatement, conn, ref statusMsg);
                }
            }
            catch (Exception e)
            {
                statusMsg += "\r\nGetMySQLVersionNumber() threw exception:";
                statusMsg += "\r\n" + e.ToCustomString();
            }

            return "";
        }

        /// <summary>
        /// Builds a multi-line diagnostic text from the open connection's properties; the text is
        /// returned, not appended to statusMsg, and is empty on failure.
        /// </summary>
        public static string GetMySqlConnectionDetails(DBSettings dBSettings, ref string statusMsg)
        {
            statusMsg += "\r\nCalling GetMySqlConnectionDetails().....";

            try
            {
                string connString = GenerateConnectionString(dBSettings);
                using (MySqlConnection conn = new MySqlConnection(connString))
                {
                    conn.Open();

                    string str = "MySQL Connection Details:";
                    str += "\r\n  ServerVersion = " + conn.ServerVersion;
                    str += "\r\n  ConnectionString = " + conn.ConnectionString;
                    str += "\r\n  ConnectionTimeout = " + conn.ConnectionTimeout.ToString();
                    str += "\r\n  Database = " + conn.Database;
                    str += "\r\n  DataSource = " + conn.DataSource;
                    str += "\r\n  IsPasswordExpired = " + conn.IsPasswordExpired.ToString();
                    // Ping makes a round trip to the server, so True here means the connection is
                    // still alive at this point.
                    str += "\r\n  Ping = " + conn.Ping().ToString();
                    str += "\r\n  ServerThread = " + conn.ServerThread.ToString();
                    str += "\r\n  StateString = " + conn.State;
                    str += "\r\n  UseCompression = " + conn.UseCompression.ToString();

                    return str;
                }
            }
            catch (Exception e)
            {
                statusMsg += "\r\nGetMySqlConnectionDetails() threw exception:";
                statusMsg += "\r\n" + e.ToCustomString();
            }

            return "";
        }

        #endregion

        #region Common database operations

        /// <summary>
        /// Convenience overload that turns the settings into a connection string and delegates;
        /// null settings give an empty string, which then fails inside the other overload's try and
        /// returns false.
        /// </summary>
        public static bool DoesDatabaseExist(DBSettings dbSettings, string dbName, out string versionNo, ref string statusMsg)
        {
            statusMsg += "\r\nCalling DoesDatabaseExist(DBSettings).....";

            string connString = GenerateConnectionString(dbSettings);
            return DoesDatabaseExist(connString, dbName, out versionNo, ref statusMsg);
        }

        /// <summary>
        /// Treats the database as existing when a USE statement on it succeeds, then reads its
        /// version from the versiondata table; versionNo is always assigned, empty unless the
        /// lookup ran.
        /// </summary>
        public static bool DoesDatabaseExist(string connString, string dbName, out string versionNo, ref string statusMsg)
        {
            statusMsg += "\r\nCalling DoesDatabaseExist().....";
            statusMsg += "\r\n  Database name: " + dbName;

            versionNo = "";
            // Backticks in the name are doubled and the name is wrapped in backticks, so a name
            // such as my`db becomes USE `my``db`; and a null name becomes an empty identifier.
            string sqlUseDBStatement = "USE `" + (dbName ?? string.Empty).Replace("`", "``") + "`;";
            string sqlGetVersionNoStatement = "SELECT Value FROM versiondata WHERE Name = 'VERSION'";

            try
            {
                using (MySqlConnection conn = new MySqlConnection(connString))
                {
                    statusMsg += "\r\nConnecting to MySQL...";
                    conn.Open();

                    // ExecuteStatement catches its own exceptions, so an unknown database shows up
                    // here as false after three attempts and reaches the final return false.
                    bool bTest = ExecuteStatement(sqlUseDBStatement, conn, ref statusMsg);
                    if (bTest)
                    {
                        // The result is still true if this lookup fails; versionNo is then empty,
                        // or null when the table has no VERSION row.
                        versionNo = ExecuteScalarStringQuery(sqlGetVersionNoStatement, conn, ref statusMsg);

                        statusMsg += "\r\n  Database exists: " + dbName;
                        statusMsg += "\r\n  Version No.: " + versionNo;
                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                statusMsg += "\r\nDoesDatabaseExist() threw exception:";
                statusMsg += "\r\n" + e.ToCustomString();

                // Only adds a note to the log; the return value is false whatever the message
                // says.
                if (e.Message.Contains("Unknown database"))
                {
                    statusMsg += "\r\nException message contains text ERROR_UNKNOWN_DATABASE -> DB definitely does NOT exist !!!";
                }
                return false;
            }

            return false;
        }

        #endregion

        #region MySQL Backup

        /// <summary>
        /// Backup a database or all databases from a MySQL Server to local backup directory.
        /// </summary>
        /// <param name="dbName">Blank for all databases, name of local db for a local database, name of tenant db for a tenant database.</param>
        /// <param name="dataBackupDir">Directory for storage of database backups.</param>
        /// <param name="filePostfix">Postfix to add to filename of backup file.</param>
        /// <returns>Error code of the backup, Success when the backup completed.</returns>
        public static ErrorCodeDBBackup BackupDatabase(DBSettings dbSettings,
                                                       string dbName,
                                                       string dumpFile,
                                                       string dataBackupDir,
                                                       string filePostfix,
                                                       out string sqlFile,
                                                       ref string statusMsg)
        {
            // Assigned first so the out parameter holds a value on every early return.
            sqlFile = "";
            statusMsg += "\r\nCalling BackupDatabase().....";
            statusMsg += "\r\n  Database name: " + dbName;
            statusMsg += "\r\n  Pathname of mysqldump program: " + dumpFile;
            statusMsg += "\r\n  Directory for storage of database backups: " + dataBackupDir;

            // Only an empty string is rejected here; a null path passes this check and fails later
            // inside the try, giving FAIL_BACKUP_DB.
            if (dumpFile == string.Empty)
            {
                statusMsg += "\r\nFAIL: The MySQL dump program could not be found.";
                statusMsg += "\r\nPath to mysqldumpFile is empty.";
                return ErrorCodeDBBackup.NO_MYSQL_DUMP_EXE;
            }

            if (dataBackupDir == string.Empty)
            {
                statusMsg += "\r\nFAIL: The location for the MySQL backup could not be accessed.";
                statusMsg += "\r\nmysqlDataBackupDir is empty.";
                return ErrorCodeDBBackup.NO_DB_BACKUP_DIR;
            }

            try
            {
                //based on a date, write into a different dump file name.
                DateTime timeSource = DateTime.Now;
                int year = timeSource.Year;
                int month = timeSource.Month;
                int day = timeSource.Day;
                int hour = timeSource.Hour;
                int min = timeSource.Minute;
                int sec = timeSource.Second;
                int milli = timeSource.Millisecond;

                // The parts are not zero-padded; at 9:05:07.042 the name ends in -9-5-7-42,
                // followed by filePostfix and .sql, so the millisecond keeps names apart for
                // backups made within one second.
                sqlFile = dataBackupDir + "\\" + year + "-" + month + "-" + day + "-" + hour + "-" + min + "-" + sec + "-" + milli + filePostfix + ".sql";
                statusMsg += "\r\n  Backup file: " + sqlFile;

                // The writer creates or overwrites the backup file before the tool is launched, so
                // a launch failure can leave an empty file behind.
                using (StreamWriter writer = new StreamWriter(sqlFile))
                {
                    //To create a process object We need to introduce two mandatory properties. These are FileName and Arguments.
                    //FileName is the name of application to launch. Arguments are input parameters that are passed to our mysqldump tool.
                    ProcessStartInfo psi = new ProcessStartInfo();
                    psi.FileName = dumpFile; //the path to the mysqldump program
                    psi.RedirectStandardInput = false;
                    // Standard output must be redirected, which also needs UseShellExecute false,
                    // so the dump text can be read and copied into the file.
                    psi.RedirectStandardOutput = true;
                    // Decodes the tool's output as UTF-8, matching the
                    // --default-character-set=utf8 option passed below.
                    psi.StandardOutputEncoding = System.Text.Encoding.UTF8;

                    //we need the database name, username, password and host to get backup for our specific database.
                    string dbs;
                    // An empty name dumps every database; a null name takes the other branch and
                    // becomes --databases "".
                    if (dbName == string.Empty)
                    {
                        dbs = "--all-databases";
                    }
                    else
                    {
                        dbs = "--databases " + QuoteArgument(dbName);
                    }

                    // Every value goes through QuoteArgument, so spaces or quotes in a password,
                    // host or name stay inside one argument.
                    psi.Arguments = dbs
                        + " --user=" + QuoteArgument(dbSettings.Username)
                        + " --password=" + QuoteArgument(dbSettings.Password)
                        + " --host=" + QuoteArgument(dbSettings.Server)
                        + " --port=" + QuoteArgument(dbSettings.Port)
                        + " --default-character-set=utf8";
                    psi.UseShellExecute = false;

                    Process process = Process.Start(psi);
                    // Reading all output before waiting drains the pipe, so the tool cannot stall
                    // on a full output buffer while this method waits for it to exit.
                    string output = process.StandardOutput.ReadToEnd();
                    writer.WriteLine(output);
                    process.WaitForExit();
                    int exitCode = process.ExitCode;
                    process.Close();
                    if (exitCode != 0)
                    {
                        statusMsg += "\r\nFAIL: The MySQL dump program exited with code " + exitCode + ".";
                        return ErrorCodeDBBackup.FAIL_BACKUP_DB;
                    }
                }
                statusMsg += "\r\nDATABASE BACKUP SUCCESSFUL.";
                // Success means the output was captured and the process exited with code zero.
                return ErrorCodeDBBackup.NONE;
            }
            catch (Exception ex)
            {
                statusMsg += "\r\nException occurred during database Backup !";
                statusMsg += "\r\n" + ex.ToCustomString();
                return ErrorCodeDBBackup.FAIL_BACKUP_DB;
            }
        }

        #endregion

        #region Private helper methods

        /// <summary>
        /// Runs a statement with no result set up to three times on the caller's open connection;
        /// returns true on the first success and false after three failures, logging each attempt.
        /// </summary>
        private static bool ExecuteStatement(string sqlStatement, MySqlConnection conn, ref string statusMsg)
        {
            statusMsg += "\r\n\r\nExecuting SQL statement: " + sqlStatement;
            for (int attempt = 1; attempt <= 3; ++attempt)
            {
                statusMsg += "\r\nAttempt: " + attempt;
                try
                {
                    using (MySqlCommand cmd = new MySqlCommand(sqlStatement, conn))
                    {
                        var result = cmd.ExecuteNonQuery();
                        statusMsg += "\r\nSQL statement SUCCESS: " + sqlStatement;
                        return true;
                    }
                }
                catch (Exception e)
                {
                    statusMsg += "\r\nSQL statement FAIL: " + sqlStatement;
                    statusMsg += "\r\nExecuteSQLStatement() threw exception:";
                    statusMsg += "\r\n" + e.ToCustomString();
                }
            }
            return false;
        }


        /// <summary>
        /// Returns the first column of the first row as a string, or null when there is no row; a
        /// non-string value or DBNull throws on the cast, which counts as a failed attempt.
        /// </summary>
        private static string ExecuteScalarStringQuery(string sqlStatement, MySqlConnection conn, ref string statusMsg)
        {
            statusMsg += "\r\n\r\nExecuting SQL statement: " + sqlStatement;
            for (int attempt = 1; attempt <= 3; ++attempt)
            {
                statusMsg += "\r\nAttempt: " + attempt;
                try
                {
                    using (MySqlCommand cmd = new MySqlCommand(sqlStatement, conn))
                    {
                        string result = (string)cmd.ExecuteScalar();
                        statusMsg += "\r\nSQL statement result: " + result;
                        return result;
                    }
                }
                catch (Exception e)
                {
                    statusMsg += "\r\nSQL statement FAIL: " + sqlStatement;
                    statusMsg += "\r\nExecuteSQLStatement() threw exception:";
                    statusMsg += "\r\n" + e.ToCustomString();
                }
            }
            return "";
        }


        /// <summary>
        /// The scalar is unboxed as long, as COUNT-style results are, so any other type throws and
        /// counts as a failed attempt; -1 is returned after three failures.
        /// </summary>
        private static int ExecuteScalarIntQuery(string sqlStatement, MySqlConnection conn, ref string statusMsg)
        {
            statusMsg += "\r\n\r\nExecuting SQL statement: " + sqlStatement;
            for (int attempt = 1; attempt <= 3; ++attempt)
            {
                statusMsg += "\r\nAttempt: " + attempt;
                try
                {
                    using (MySqlCommand cmd = new MySqlCommand(sqlStatement, conn))
                    {
                        long result = (long)cmd.ExecuteScalar();
                        statusMsg += "\r\nSQL statement result: " + result.ToString();

                        int returnVal = (int)result;
                        statusMsg += "\r\nSQL statement result: " + returnVal.ToString();

                        return returnVal;
                    }
                }
                catch (Exception e)
                {
                    statusMsg += "\r\nSQL statement FAIL: " + sqlStatement;
                    statusMsg += "\r\nExecuteSQLStatement() threw exception:";
                    statusMsg += "\r\n" + e.ToCustomString();
                }
            }
            return -1;
        }

        /// <summary>
        /// Quotes one value by the usual Windows command-line rules, so the child process gets it
        /// back unchanged.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // An empty or null value becomes a pair of quotes, so the argument is still
                // present but empty.
                return "\"\"";
            }

            // Backslashes before a quote are doubled and the quote is escaped, so a"b becomes a\"b
            // and a\"b becomes a\\\"b.
            string escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            // Trailing backslashes are doubled because the closing quote added next would
            // otherwise be escaped by them; C:\dir\ becomes "C:\dir\\".
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        #endregion

        #region MySQL Connection


        /// <summary>
        /// Values are inserted as they are, with no quoting, so each must not contain a semicolon
        /// or it would split into a further key.
        /// </summary>
        public static string GenerateConnectionString(string server, string port, string uid, string pwd)
        {
            // Connect Timeout is in seconds, so opening a connection to an unreachable host may
            // block for up to 100 seconds.
            string connString = string.Concat(
                    "SERVER=", server, ";",
                    "PORT=", port, ";",
                    "UID=", uid, ";",
                    "PWD=", pwd, ";",
                    "Connect Timeout=100;",
                    "CHARSET=utf8;");
            return connString;
        }

        /// <summary>
        /// Same layout as the four-string overload, taken from a DBSettings; returns an empty
        /// string for null settings, so later opens fail rather than throwing here.
        /// </summary>
        public static string GenerateConnectionString(DBSettings dbSettings)
        {
            if (dbSettings == null)
            {
                return "";
            }

            string connString = string.Concat(
                    "SERVER=", dbSettings.Server, ";",
                    "PORT=", dbSettings.Port, ";",
                    "UID=", dbSettings.Username, ";",
                    "PWD=", dbSettings.Password, ";",
                    "Connect Timeout=100;",
                    "CHARSET=utf8;");
            return connString;
        }


        /// <summary>
        /// Opens and closes a connection once and maps any failure to a status by searching the
        /// text of the exception and all its inner exceptions.
        /// </summary>
        public static ConnStringStatus VerifyConnection(string connString, ref string statusMsg)
        {
            try
            {
                using (MySqlConnection conn = new MySqlConnection(connString))
                {
                    conn.Open();
                }
                statusMsg += "\r\nConnection string OK.";
                return ConnStringStatus.SUCCESS;
            }
            catch (Exception e)
            {
                statusMsg += "\r\n" + e.ToCustomString();

                string tempErrorMsg = "EXCEPTION = " + e.Message;
                // Joins the whole exception chain into one string, such as EXCEPTION = A : Inner
                // Exception = B, so a cause found only in an inner exception still matches below.
                while (e.InnerException != null)
                {
                    e = e.InnerException;
                    tempErrorMsg += " : Inner Exception = " + e.Message;
                }

                //Specific checks for error codes
                if (tempErrorMsg.Contains("Call to GetHostEntry failed")
                              || tempErrorMsg.Contains("No such host is known"))
                {
                    // Host checks run first, so an outer unable-to-connect message with an inner
                    // unknown-host message is classed as SERVER_INVALID, not as a port problem.
                    return ConnStringStatus.SERVER_INVALID;
                }
                else if (tempErrorMsg.Contains("Unable to connect to any of the specified MySQL hosts"))
                {
                    return ConnStringStatus.PORT_INVALID;
                }
                else if (tempErrorMsg.Contains("Access denied for user")
                                || tempErrorMsg.Contains("using method 'mysql_native_password' failed")
                                || tempErrorMsg.Contains("Authentication to host"))
                {
                    return ConnStringStatus.PWD_INVALID;
                }
                else
                {
                    // Any failure whose text matches none of the phrases above, including a
                    // malformed connection string, lands here.
                    return ConnStringStatus.ERROR;
                }
            }
        }

        /// <summary>
        /// Returns true only when VerifyConnection succeeds; on failure it logs the settings with
        /// the password masked, followed by the error text for the status.
        /// </summary>
        public static bool IsDBSettingsValid(DBSettings dbSettings, ref string statusMsg)
        {
            if (dbSettings == null)
            {
                statusMsg += "\r\ndbSettings is null => invalid.";
                return false;
            }

            string connString = GenerateConnectionString(dbSettings);
            ConnStringStatus connStatusMySQL = MySqlHelpers.VerifyConnection(connString, ref statusMsg);
            if (connStatusMySQL == ConnStringStatus.SUCCESS)
            {
                statusMsg += "\r\nSUCCESS connecting to database. Valid connection string: ";
                return true;
            }
            else
            {
                statusMsg += "\r\nFAILED to connect to database. Invalid connection string: ";
                statusMsg += "\r\n   Server: " + dbSettings.Server;
                statusMsg += "\r\n   Port: " + dbSettings.Port;
                statusMsg += "\r\n   Username: " + dbSettings.Username;
                statusMsg += "\r\n   Password: xxxx";
                statusMsg += "\r\n" + DBLibrary.GetConnStringError(connStatusMySQL);
            }

            return false;
        }

        #endregion

        #region MySQL Registry Functions


        /// <summary>
        /// Requires both registry settings and an existing server executable file; the messages
        /// built here stay local and are not returned.
        /// </summary>
        public static bool IsMySqlServerInstalledLocally()
        {
            string errorMessage = "";

            MySqlSettings mySQLSettings = RegistryMgr.GetMySqlServerSettings(ref errorMessage);
            if (mySQLSettings == null)
            {
                errorMessage += "\r\n** MySQL Database Server is NOT installed on this computer !! (no settings in Registry)";
                return false;
            }

            if (!FileUtils.DoesFileExist(mySQLSettings.MysqldFile, ref errorMessage))
            {
                errorMessage += "\r\n** MySQL Database Server is NOT installed on this computer !! (MysqldFile does not exist: " + mySQLSettings.MysqldFile + ")";
                return false;
            }

            errorMessage += "\r\n\r\n** MySQL Database Server is installed on this computer!!";
            return true;
        }

        /// <summary>
        /// Builds localhost settings with the fixed application account and database, taking only
        /// the port from the server's ini file; returns null if the ini path, the file or the port
        /// is missing.
        /// </summary>
        public static DBSettings GetLocalLorrazoDBSettings()
        {
            string errorMessage = "";

            string iniFile = RegistryMgr.GetMySqlServerIniFile(ref errorMessage);
            if (iniFile == string.Empty)
            {
                errorMessage += "\r\n IniFile not found in registry.";
                return null;
            }

            if (!FileUtils.DoesFileExist(iniFile, ref errorMessage))
            {
                errorMessage += "\r\n IniFile does not exist: " + iniFile;
                return null;
            }

            string port = GetMySQLPortFromIniFile(iniFile, ref errorMessage);
            if (port == string.Empty)
            {
                errorMessage += "\r\n Port number not found in IniFile: " + iniFile;
                return null;
            }

            // Only the port is read from the machine; the server, account, password and database
            // are fixed values.
            DBSettings dbSettings = new DBSettings { Server = "localhost", Port = port, Username = "lorrazouser", Password = "<DB_PASSWORD>", Database = "lorrazo" };
            return dbSettings;
        }

        /// <summary>
        /// Returns an empty string for an empty path; otherwise the value of the named group from
        /// the file.
        /// </summary>
        public static string GetMySQLPortFromIniFile(string iniFile, ref string statusMsg)
        {
            if (iniFile == string.Empty)
            {
                return "";
            }

            string groupName = "_pattern";
            string prefix = "port=";
            string valuePattern = "\\d+";
            // Builds ^port=(?<_pattern>\d+)$, which matches a whole string such as port=3306 and
            // yields 3306; spaces around the equals sign or trailing text stop it matching.
            string pattern = string.Concat("^", prefix, "(?<", groupName, ">", valuePattern, ")$");
            return FileUtils.GetPatternValueFromFile(iniFile, pattern, groupName, ref statusMsg);
        }

        #endregion

        #region MySQLController Methods

        /// <summary>
        /// Note: This method is useful for the Main App GUI's Database Configuration module.
        /// </summary>
        public static ErrorCodeApp InitAndTestLocalDBSettings(DBSettings dbSettings)
        {
            // Null settings are reported with the same code as a corrupt configuration file, as is
            // any exception below.
            if (dbSettings == null)
            {
                return ErrorCodeApp.CONFIG_FILE_LOAD_FAIL;
            }

            try
            {
                // Stores the settings first; the unit of work created right after is then used to
                // check the connection.
                UnitOfWorkLocal.InitLocalDBSettings(dbSettings);

                using (UnitOfWorkLocal unitOfWork = new UnitOfWorkLocal())
                {
                    string errorMessage = "";
                    ErrorCodeApp errorCode = unitOfWork.CheckDB.CheckConnection(ref errorMessage);
                    // The check's message text is written to the error log whether or not the
                    // connection worked.
                    Logger.ErrorLogFile.LogRaw(errorMessage);

                    if (errorCode != ErrorCodeApp.NONE)
                    {
                        Logger.ErrorLogFile.LogDate(" ** Could not connect to local Database...");
                        return errorCode;
                    }
                    else
                    {
                        Logger.ErrorLogFile.LogDate(" ** Connected to local Database...");
                        return ErrorCodeApp.NONE;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.ErrorLogFile.LogException(ex);
                return ErrorCodeApp.CONFIG_FILE_LOAD_FAIL;
            }
        }

        /// <summary>
        /// Reads settings from the config file, then tries the fixed application account on that
        /// server before the configured account, and returns the first that connects; errorCode
        /// comes from the config read and is changed only when both attempts fail.
        /// </summary>
        public static DBSettings GetWorkingDBSettings(string configFilePath, out ErrorCodeApp errorCode)
        {
            string errorMessage = "";

            DBSettings dbSettings = ConfigMgr.GetDatabaseSettings(configFilePath, out errorCode, ref errorMessage);
            Logger.AppStartupLogFile.LogDate(errorMessage);
            if (dbSettings == null)
            {
                Logger.AppStartupLogFile.LogDate(" ** Error reading Database Settings section from config file ...");
                Logger.AppStartupLogFile.LogRaw(string.Format("  Configuration file is: {0}", configFilePath));
                return null;
            }
            Logger.AppStartupLogFile.LogDate(" ** Success reading Database Settings section from config file ...");
            Logger.AppStartupLogFile.LogRaw(string.Format("  Configuration file: {0}", configFilePath));
            Logger.AppStartupLogFile.LogRaw(string.Format("  Server={0}, Port={1}, Username={2}, Password={3}, Database={4}", dbSettings.Server, dbSettings.Port, dbSettings.Username, "xxxx", dbSettings.Database));

            // Copies server, port and database from the config but swaps in the fixed application
            // account, so this account is tried first.
            DBSettings dbSettingsNew = new DBSettings { Server = dbSettings.Server, Port = dbSettings.Port, Username = "lorrazouser", Password = "<DB_PASSWORD>", Database = dbSettings.Database };
            String connString = GenerateConnectionString(dbSettingsNew);
            string tempMsg = "";
            ConnStringStatus connStatusMySQL = VerifyConnection(connString, ref tempMsg);
            if (connStatusMySQL == ConnStringStatus.SUCCESS && dbSettingsNew != null)
            {
                return dbSettingsNew;
            }

            // Falls back to the credentials in the config file as read.
            connString = GenerateConnectionString(dbSettings);
            tempMsg = "";
            connStatusMySQL = VerifyConnection(connString, ref tempMsg);
            if (connStatusMySQL == ConnStringStatus.SUCCESS && dbSettings != null)
            {
                return dbSettings;
            }

            errorMessage = "";
            string serviceName = "EN_LorraZo_MySqlServer56";
            var status = WindowsServiceMgr.ServiceStatus(serviceName, ref errorMessage);
            // A service that is not running sets the stopped code, so the caller can tell a
            // stopped server apart from other connection failures.
            if (!status.Equals(WINDOWS_SERVICE_STATUS.Running))
            {
                errorCode = ErrorCodeApp.DB_SERVICE_NOT_RUNNING;
            }

            Logger.AppStartupLogFile.LogDate(errorMessage);

            // If the config read gave OK and the service is running, this sets the general failure
            // code; a non-OK code from the config read with the service running is returned as it
            // was.
            if (errorCode == ErrorCodeApp.NONE)
            {
                errorCode = ErrorCodeApp.DB_CONN_FAIL_CHECK_SERVER;
            }

            return null;
        }

        #endregion
    }
}
