/*
 * Drives startup and shutdown: OnStartup takes a machine-wide mutex to stop a second copy, hooks
 * crash and session-end handlers, reloads per-user properties from isolated storage, then checks
 * the database in stages (saved settings, raw MySQL connection, Entity Framework connection and
 * query, version match against the registry). The main window is shown either way. Only when every
 * stage passes are global settings, date format and log directory loaded from the database;
 * otherwise an error dialog is sent through the Messenger. Current.Properties is the shared state:
 * startup flags live there, and OnExit writes its entries back to isolated storage.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;

using LorraZo.Business;
using LorraZo.Controller;
using LorraZo.Common;
using LorraZo.Common.Extensions;
using LorraZo.Common.Utilities;
using LorraZo.Controller.RegistryHelper;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.DBHelper;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.StringResource;
using LorraZo.TransferController;

namespace LorraZo.Main
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The "Global\" prefix puts the named mutex in the machine-wide kernel namespace, so
        /// copies started from different user sessions also see each other.
        /// </summary>
        private static readonly string appGuid = @"Global\BelroNor-app-unique-mutexID-747747747747";
        /// <summary>
        /// Created when the class loads with initiallyOwned false; ownership is only taken by the
        /// WaitOne call in OnStartup.
        /// </summary>
        private static readonly Mutex mutex = new Mutex(false, appGuid);
        /// <summary>
        /// Per-user, per-domain isolated storage file: it is read near the start of OnStartup and
        /// overwritten in full by OnExit.
        /// </summary>
        private static readonly string isolatedFilename = "LorraZoStorage.txt";

        #region Event Handlers
        protected override void OnStartup(StartupEventArgs e)
        {
            // Blank lines separate this run from earlier runs in the same startup log.
            Logger.AppStartupLogFile.LogRaw("\r\n\r\n");
            Logger.AppStartupLogFile.LogDate("STARTING LORRAZO....  ");

            // ensure that the application variable is initialised even if there is a problem with the database connection
            // else we have problems when trying to access it in the rest of the application code
            ApplicationController appController = ApplicationController.Instance;

            // WaitOne with a zero timeout returns at once: true if this process now owns the
            // mutex, false if another running copy holds it.
            Logger.AppStartupLogFile.LogRaw("  Checking for multiple instances......");
            // make sure this app only has one instance running
            if (!mutex.WaitOne(TimeSpan.FromSeconds(0), false))
            {
                Logger.AppStartupLogFile.LogRaw("  LorraZo Instance already running -> closing this instance");
                // A Windows Forms message box with a fresh NativeWindow owner is used, since no
                // WPF window exists yet at this point.
                System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.NativeWindow(), Strings.LorraZo_AppAlreadyRunning, Strings.LorraZo_AppTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                // Returning right after Shutdown skips all further startup, including
                // base.OnStartup, so the Startup event is never raised for the duplicate copy.
                Current.Shutdown();  //exit the entire application
                return;
            }

            Logger.AppStartupLogFile.LogDate("INITIALISING LORRAZO ....  ");
            // Handlers are hooked before any database work so that exceptions thrown later in
            // startup are still logged.
            RegisterForEvents();
            // Must run before InitLanguage, which reads the LANGUAGE restored here;
            // otherwise the language would always fall back to "en".
            RestoreIsolatedStorage();

            string strAssemblyFullPath = GetAssemblyFullPath();
            string appConfigFile = strAssemblyFullPath + ".config";
            // Path of the database settings file that GetWorkingDBSettings reads below and that
            // GlobalSettings keeps on the success path.
            string appDBSettingsFile = ENT_CONSTANTS.DB_CONFIG_FULL_PATH;
            string assemblyDir = System.IO.Path.GetDirectoryName(strAssemblyFullPath);
            // The log directory is captured now, before Logger.InitLogDirectory may change it from
            // the database, so the debug listener below writes under this first directory.
            String appLogDir = Logger.LogDir;


            // The current dispatcher is stored as an application property. OnExit will also write
            // it to isolated storage through its ToString text, but restore ignores that key.
            Current.Properties[AppProperty.UI_DISPATCHER] = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            Logger.AppStartupLogFile.LogRaw("App.xaml.cs OnStartup ThreadID: " + Thread.CurrentThread.GetHashCode());

            ErrorCodeApp errorCode = ErrorCodeApp.NONE;
            DBSettings dbSetting = null;

            // "0" stays as the version text shown in the error dialog when the compatibility check
            // never runs, e.g. when the connection fails first.
            string dBVersionActual = "0";
            string dBVersionReqd = "0";


            // Check existence and validity of database configuration file
            // if everything is ok then attempt to deploy everything necessary for app to work
            dbSetting = MySqlHelpers.GetWorkingDBSettings(appDBSettingsFile, out errorCode);
            // When no settings come back, errorCode keeps whatever GetWorkingDBSettings set
            // through its ref argument, and the later checks are skipped.
            if (dbSetting != null)
            {
                // NOTE: GlobalSettings not initialised when in this function
                errorCode = StartupLorraZoDB(dbSetting);

                // The version check needs a working connection, so it only runs after every
                // connection stage has returned NoError.
                if (errorCode == ErrorCodeApp.NONE)
                {
                    string statusMsg = "";
                    // The out values are kept for DisplayDatabaseErrorMessage, so a version
                    // mismatch can show both numbers.
                    errorCode = CheckDBCompatibility(out dBVersionActual, out dBVersionReqd, ref statusMsg);
                    // statusMsg holds the whole comparison trace built by IsDBCompatible, so the
                    // startup log records why a mismatch was rejected.
                    Logger.AppStartupLogFile.LogDate(statusMsg);
                }
            }

            // DATABASE_OK ends up true only when every database stage
            // succeeded; the branch below treats true as "continue normal startup".
            if (errorCode == ErrorCodeApp.NONE)
                Current.Properties[AppProperty.DATABASE_OK] = true;
            else
                Current.Properties[AppProperty.DATABASE_OK] = false;

            // Must come before MainWindow is built, because the language metadata override only
            // affects elements created afterwards.
            InitLanguage();  // selects the language to be used by the app and initialises the string resources
            // Starts each run as false; it is set to false after restore, so a saved value for
            // this key never carries over.
            Current.Properties[AppProperty.PROMPTED_USER_PERMISSION_CHECK] = false;

            // The window is created and shown on both paths, so a database failure still leaves
            // the application open with an error dialog on top.
            var mainView = new MainWindow() { DataContext = appController };

            // finally show the view ...
            mainView.Show();
            // Marks in the startup log the point where the window became visible.
            Logger.AppStartupLogFile.LogDate("OPENING LORRAZO....  ");

            // we dont know what the status of this is at the moment as we do not have access to the user settings in the database yet
            StartupDebugListener(appLogDir);

            // everything is good - dont show message and can continue start up
            if (Current.Properties.Contains(AppProperty.DATABASE_OK)
             && ((bool)Current.Properties[AppProperty.DATABASE_OK]))
            {
                // Init application settings
                // Global settings dependent on user/system settings being retrieved from db
                GlobalSettings.InitAssemblyDir(assemblyDir);
                // These GlobalSettings are set only on the success path; after a database failure
                // they are never initialised.
                GlobalSettings.InitAppConfigFilePath(appConfigFile);
                // Set together with the two calls above, only after the database checks have
                // passed.
                GlobalSettings.InitDbConfigFilePath(appDBSettingsFile);

                // Filled from the user settings table below and passed to GlobalSettings so later
                // code formats dates the same way.
                DateAndTimeFormat dateTimeFormat;
                // Each query uses its own UnitOfWork, disposed at the end of its using block, so
                // no context is held open across startup.
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    // Reads the stored date/time format from the user settings through this
                    // short-lived unit of work.
                    dateTimeFormat = unitOfWork.UserSettings.GetDTFormat();
                }
                // Handed to GlobalSettings only after the unit of work above is disposed.
                GlobalSettings.InitDTFormat(dateTimeFormat);

                // Filled with the LOG_FILE_PATH system setting from the database, which then becomes
                // the Logger's directory.
                string applogDir;
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    // Reads the LOG_FILE_PATH entry from the system settings table.
                    applogDir = unitOfWork.SystemSettings
                                       .GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
                }
                // From here on the Logger uses the directory configured in the database; the debug
                // listener started earlier stays in the first directory.
                Logger.InitLogDirectory(applogDir);

                // reset flag in home page to indicate database startup exceptions have now ceased
                // this is needed in case I need to select the database tab, if I select the 
                // database tab before startup OK then it takes to the about page - no good!!!!
                // However, this has no effect if the database startup exceptions flag is
                // is still indicating there were exceptions when starting the database
                if (appController.CurrentPageViewModel is ViewModel.HomePageViewModel)
                    ((ViewModel.HomePageViewModel)(appController.CurrentPageViewModel)).StartupOK = true;

                // This flag is what later tells OnExit to dispose the transfer module, so it is
                // only ever true after a successful database startup.
                Current.Properties[AppProperty.ENABLE_PROTOCOL_COMPARISON] = true;
                // Enables the technical analysis entry of the settings screen once the program is up.
                Current.Properties[AppProperty.TECH_ANALYSIS_ENABLED] = true;
                var testModule = LorraZo.TransferController.Transfer.Instance.TransferModule;

            }
            else
                DisplayDatabaseErrorMessage(errorCode, dBVersionActual, dBVersionReqd);


            // test the log file on startup to ensure I have write permissions to that file
            try
            {
                // Runs on both paths; a failure to write the error log is reported in a status
                // dialog instead of stopping startup.
                Logger.ErrorLogFile.TEST_LOG_VIA_EXCEPTION();
            }
            catch (Exception ex)
            {
                // The short form of the exception becomes the dialog text, and its first argument
                // names the failing logger.
                string errMsg = ex.ToShortCustomString();
                GeneralStatusViewModel vm = new GeneralStatusViewModel("User permissions. Logger.ErrorLogFile", errMsg);
                // The dialog is requested through the Messenger rather than opened directly;
                // whichever listener handles "SHOW_DIALOG_STATUS" displays it.
                Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
            }

            // Called last, so the base Startup event fires only after the window is shown and all
            // checks have run.
            base.OnStartup(e);
        }


        /// <summary>
        /// Runs the connection stages in a fixed order and stops at the first one that fails: raw
        /// MySQL server connection, Entity Framework connection string, then a real query through
        /// UnitOfWork. Any exception thrown along the way is logged and turned into
        /// NoDatabaseConnection.
        /// </summary>
        private static ErrorCodeApp StartupLorraZoDB(DBSettings dbSettings)
        {
            // A null dbSettings gives GenericError here, so the InvalidDatabaseConfigFile null
            // branch inside VerifyMySqlConnection is never reached from this path.
            try
            {
                // no incoming parameters or database setting is incorrect
                if (dbSettings == null)
                    return ErrorCodeApp.GEN_ERROR;

                // set up parameters for data access layer
                UnitOfWork.InitDatabaseSettings(dbSettings);
                UnitOfWorkLocal.InitLocalDBSettings(dbSettings);

                // UnitOfWork.InitDatabaseSettings must already have run, because the later stages
                // build their connections from those stored settings.
                ErrorCodeApp errorCode = VerifyMySqlConnection(dbSettings);
                if (errorCode != ErrorCodeApp.NONE)
                    return errorCode;

                // Only reached once the server accepts the plain MySQL connection, so a failure
                // here points at the Entity Framework setup rather than the server.
                errorCode = VerifyEFConnectionString(dbSettings);
                if (errorCode != ErrorCodeApp.NONE)
                    return errorCode;

                // The first real use of the data layer; it depends on InitDatabaseSettings above.
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    string srvrInfoMsg = "";
                    // srvrInfoMsg is filled through ref with server details and logged whether or
                    // not the check passes.
                    errorCode = unitOfWork.CheckDB.CheckConnection(ref srvrInfoMsg);
                    Logger.AppStartupLogFile.LogRaw(srvrInfoMsg);

                    if (errorCode != ErrorCodeApp.NONE)
                        return errorCode;

                    // Reached only when all three stages have passed.
                    Logger.AppStartupLogFile.LogDate(" ** EF connection ok ...");
                }
                return ErrorCodeApp.NONE;

            }
            catch (Exception ex)
            {
                Logger.AppStartupLogFile.LogException(ex);
                // Any unexpected exception, including one from InitDatabaseSettings, is reported
                // as no connection.
                return ErrorCodeApp.DB_CONN_LOST;
            }
        }

        /// <summary>
        /// Tests a direct MySQL connection built only from server, port, username and password. On
        /// a failed status it logs the status text, the settings with the password written as
        /// asterisks, and the library's error text for that status.
        /// </summary>
        private static ErrorCodeApp VerifyMySqlConnection(DBSettings dbSettings)
        {
            if (dbSettings == null)
                return ErrorCodeApp.CONFIG_FILE_LOAD_FAIL;

            Logger.AppStartupLogFile.LogDate("Verify MySQL connection");

            try
            {
                // The connection string is built from the saved server, port, username and
                // password.
                string mysqlConnStr = MySqlHelpers.GenerateConnectionString(
                                                            dbSettings.Server,
                                                            dbSettings.Port,
                                                            dbSettings.Username,
                                                            dbSettings.Password);
                string status = "";
                // status is filled through ref and is only logged when the connection is not
                // valid.
                DBLibrary.ConnStringStatus connectionStatus = MySqlHelpers.VerifyConnection(mysqlConnStr, ref status);

                // SUCCESS is the only status treated as success; every other value falls
                // through to logging and NoDatabaseConnection.
                if (connectionStatus == DBLibrary.ConnStringStatus.SUCCESS)
                    return ErrorCodeApp.NONE;

                Logger.AppStartupLogFile.LogRaw(status);
                Logger.AppStartupLogFile.LogRaw("   Server: " + dbSettings.Server);
                Logger.AppStartupLogFile.LogRaw("   Port: " + dbSettings.Port);
                Logger.AppStartupLogFile.LogRaw("   Username: " + dbSettings.Username);
                // The password value itself is never written to the log.
                Logger.AppStartupLogFile.LogRaw("   Password: *****");

                // Logs the library's text for the specific failing status after the settings.
                Logger.AppStartupLogFile.LogRaw(DBLibrary.GetConnStringError(connectionStatus));

                return ErrorCodeApp.DB_CONN_LOST;
            }

            catch (Exception ex)
            {
                Logger.AppStartupLogFile.LogException(ex);
                return ErrorCodeApp.DB_CONN_LOST;
            }
        }

        /// <summary>
        /// Builds the Entity Framework connection string from the same settings and asks UnitOfWork
        /// to verify it. Both a false result and an exception map to NoDatabaseConnection.
        /// </summary>
        private static ErrorCodeApp VerifyEFConnectionString(DBSettings dbSettings)
        {
            if (dbSettings == null)
                return ErrorCodeApp.DB_CONN_LOST;

            Logger.AppStartupLogFile.LogDate("Verify Entity Framework connection");

            try
            {
                // Built from the same settings used for the plain MySQL check, so a failure here
                // is not caused by the settings file itself.
                string efConnectionString = UnitOfWork.GenerateEFConnString(dbSettings);
                bool isVerified = UnitOfWork.VerifyEFConnString(efConnectionString);

                if (!isVerified)
                {
                    // No detail is logged for a false result; only a thrown exception leaves an
                    // entry.
                    return ErrorCodeApp.DB_CONN_LOST;
                }

                return ErrorCodeApp.NONE;

            }

            catch (Exception ex)
            {
                Logger.AppStartupLogFile.LogException(ex);
                return ErrorCodeApp.DB_CONN_LOST;
            }
        }

        /// <summary>
        /// Reads the installed database version through a UnitOfWork and the required version from
        /// the registry value "DBVersion", then lets IsDBCompatible decide. On an exception the out
        /// values keep whatever was read before the throw: if the registry read fails,
        /// dBVersionActual holds the database value while dBVersionReqd is still "0".
        /// </summary>
        private static ErrorCodeApp CheckDBCompatibility(out string dBVersionActual,
                                                         out string dBVersionReqd,
                                                         ref string statusMsg)
        {
            // Default values out parameters
            dBVersionActual = "0";
            // Both out parameters are defaulted first, since the compiler requires them to be
            // assigned on every path, including the catch.
            dBVersionReqd = "0";

            try
            {
                // server version
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    // The database's own version record is read first; if that read throws, both
                    // out values stay "0".
                    dBVersionActual = unitOfWork.VersionDatas.GetDBVersion();
                }

                // compare the required client database version to 
                // the actual database version installed on the DB server

                statusMsg = "";
                // statusMsg is cleared before this call, so any text the caller passed in is
                // discarded and the log shows only this check's trace.
                dBVersionReqd = RegistryMgr.GetLorrazoRegistryValue("DBVersion", ref statusMsg);

                // statusMsg keeps growing through IsDBCompatible, which appends every step of the
                // comparison.
                bool isCompatible = IsDBCompatible(dBVersionActual, dBVersionReqd, ref statusMsg);

                // Any outcome other than an exact match maps to IncompatibleDBVersion.
                return (isCompatible) ? ErrorCodeApp.NONE : ErrorCodeApp.DB_INCOMPATIBLE;
            }
            catch (Exception ex)
            {
                Logger.AppStartupLogFile.LogException(ex);
                // A thrown exception is reported as a version mismatch, not as a connection error.
                return ErrorCodeApp.DB_INCOMPATIBLE;
            }
        }

        /// <summary>
        /// Both strings must pass VersionType.ValidVersion before they are parsed, and the two
        /// versions must compare exactly equal; a newer database is rejected just like an older
        /// one. The sign of CompareTo only chooses the advice: negative asks for a database
        /// upgrade, positive for an application upgrade.
        /// </summary>
        private static bool IsDBCompatible(string actualDB, string reqdDB, ref string statusMsg)
        {
            try
            {
                // Every step is appended to statusMsg so the caller can log the full trace in one
                // entry.
                statusMsg += Environment.NewLine + "Comparing version numbers...";
                statusMsg += Environment.NewLine + "  Actual DB version      : " + actualDB;
                statusMsg += Environment.NewLine + "  Required DB version: " + reqdDB;

                // i.e. not a valid string versioning number 4.3.2
                if (!VersionType.ValidVersion(actualDB, ref statusMsg))
                {
                    statusMsg += Environment.NewLine + " Actual version number is invalid. ";
                    statusMsg += "LorraZo application is not compatible with the installed version of the database.";
                    // Rejected before parsing, so the VersionType constructor below only ever
                    // receives strings that passed ValidVersion.
                    return false;
                }

                if (!VersionType.ValidVersion(reqdDB, ref statusMsg))
                {
                    statusMsg += Environment.NewLine + " Required version number is invalid. ";
                    statusMsg += "LorraZo application is not compatible with the installed version of the database.";
                    // Same check for the registry value; the default "0" ends up here or above if
                    // it is not accepted by ValidVersion.
                    return false;
                }

                VersionType dbVersionActual = new VersionType(actualDB, ref statusMsg);
                VersionType dbVersionReqd = new VersionType(reqdDB, ref statusMsg);

                // Zero means equal; the sign of a non-zero result only selects which upgrade
                // advice is appended below.
                int result = dbVersionActual.CompareTo(dbVersionReqd);

                if (result == 0)
                {
                    statusMsg += Environment.NewLine + "  ";
                    statusMsg += "LorraZo application is compatible with the database.";
                    return true;
                }

                statusMsg += Environment.NewLine + "  ";
                statusMsg += "LorraZo application is not compatible with the installed version of the database.";
                statusMsg += " ";
                statusMsg += (Environment.NewLine + "  Installed Database version : " +
                                               actualDB + ".");
                statusMsg += (Environment.NewLine + "  Database version required by " +
                                               "currently installed LorraZo : " + reqdDB + ".");

                // A negative result reads as "database behind the application", so the advice is
                // to upgrade the database.
                if (result < 0)
                {
                    statusMsg += (Environment.NewLine + "  Please upgrade the database.");
                }
                else if (result > 0)
                {
                    // A positive result reads as "database ahead of the application", so the
                    // advice is to upgrade the application.
                    statusMsg += (Environment.NewLine + "  Please upgrade the LorraZo application.");
                }

                // Every non-zero comparison returns false, whichever advice was added.
                return false;
            }
            catch (Exception ex)
            {
                Logger.AppStartupLogFile.LogException(ex);
                // Any parsing or comparison exception counts as incompatible.
                return false;
            }
        }

        /// <summary>
        /// Starts from the generic text for the error code and adds hints by case: both version
        /// numbers and upgrade advice for IncompatibleDBVersion, a server check for NoService, and
        /// both server and config checks for anything else. The dialog is requested through the
        /// Messenger, like the log-permission dialog in OnStartup.
        /// </summary>
        private static void DisplayDatabaseErrorMessage(ErrorCodeApp errorCode, string dbVerActual, 
                                                        string dbVerReqd)
        {
            string errMsg = StringLibrary.GetErrorCodeAppString(errorCode);
            if (errorCode == ErrorCodeApp.DB_INCOMPATIBLE)
            {
                // The version values are the ones from CheckDBCompatibility, or "0" when that
                // check never ran.
                errMsg += Environment.NewLine + "  - " + Strings.ErrDB_VersionCurrent + ":    " + dbVerActual;
                errMsg += Environment.NewLine + "  - " + Strings.ErrDB_VersionReqd + ":    " + dbVerReqd;
                errMsg += (Environment.NewLine + Environment.NewLine + Strings.ErrDB_VersionUpgrade);
                errMsg += (Environment.NewLine + Environment.NewLine + Strings.Info_WebDownload + ":");
                errMsg += (Environment.NewLine + "   www.lorrazo.example");
            }
            else if (errorCode == ErrorCodeApp.DB_SERVICE_NOT_RUNNING)
            {
                // For NoService only the server check is suggested.
                errMsg += Environment.NewLine + Environment.NewLine + Strings.ErrDB_CheckServer;
            }
            else
            {
                // Every other code, including GenericError from missing settings, gets both the
                // server and the config-settings hints.
                errMsg += Environment.NewLine + Environment.NewLine + Strings.ErrDB_CheckServer +
                            Environment.NewLine + Strings.ErrDB_CheckConfigSettings;
            }


            // display any errors that occurred - we won't continue if we have errors 
            // because we have already configured our startup process best we can
            GeneralStatusViewModel vm = new GeneralStatusViewModel(Strings.ErrDB_Connection, errMsg);
            // The status dialog is sent through the same "SHOW_DIALOG_STATUS" message used in
            // OnStartup.
            Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm);
        }


        /// <summary>
        /// Applies the restored culture, or "en" when none was saved, to the thread cultures, the
        /// string resources and the default WPF Language property. OverrideMetadata may only be
        /// called once per type, so a second call would throw and only be logged here; an unknown
        /// culture name ends the same way, with the thread culture left unchanged.
        /// </summary>
        private static void InitLanguage()
        {
            try
            {
                string cultureName = Current.Properties.Contains(AppProperty.LANGUAGE) ?
                                (string)Current.Properties[AppProperty.LANGUAGE] : "en";

                // The culture and UI culture are both set on the current thread.
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = new CultureInfo(cultureName);
                // Strings.Culture is set separately so resource lookups use the chosen language
                // whatever the thread culture is.
                Strings.Culture = new CultureInfo(cultureName);
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(
                    System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
            }
            catch (Exception ex)
            {
                Logger.AppStartupLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Adds a trace listener that writes Debug output to Debug\ENTDebug.log under the given
        /// directory. File.CreateText replaces any existing file, so each run starts a fresh debug
        /// log. Debug calls only produce output in builds with DEBUG defined.
        /// </summary>
        private static void StartupDebugListener(string baseLogDir)
        {
            // create new directory - will do nothing if it already exists
            try
            {
                // The directory and file names are built by plain concatenation with a backslash.
                string debugLogDir = baseLogDir + @"\" + "Debug";
                string debugLogFile = debugLogDir + @"\ENTDebug.log";

                System.IO.Directory.CreateDirectory(debugLogDir);

                // The listener keeps the file open for the rest of the process and is never
                // removed.
                TextWriterTraceListener debugTraceListener = new TextWriterTraceListener(File.CreateText(debugLogFile));
                Debug.Listeners.Add(debugTraceListener);
            }

            catch (Exception ex)
            {
                Logger.AppStartupLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Returns the running assembly's file path, which OnStartup uses to derive the .config
        /// path and the assembly directory. On an exception it logs and returns an empty string.
        /// </summary>
        private static string GetAssemblyFullPath()
        {
            try
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                return assembly.Location;
            }

            catch (Exception ex)
            {
                Logger.AppStartupLogFile.LogException(ex);
                return @"";
            }
        }

        /// <summary>
        /// Catch and all unhandled exceptions to make sure everything ends up in my application log
        /// </summary>
        private void RegisterForEvents()
        {
            // Covers exceptions raised on the WPF dispatcher (UI) thread.
            Current.DispatcherUnhandledException += App_DispatcherUnhandledException;
            // Covers exceptions raised on any other thread in the AppDomain.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            // Lets the user confirm or cancel when Windows logs off or shuts down.
            Current.SessionEnding += App_SessionEnding;
        }

        /// <summary>
        /// The message starts with the reason Windows gives (logoff or shutdown); answering No sets
        /// Cancel and asks Windows to keep the session open, while Yes lets it end.
        /// </summary>
        private void App_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            string msg = String.Format("{0}. {1}", e.ReasonSessionEnding, Strings.ErrENT_SessionEnd);
            MessageBoxResult result = MessageBox.Show(msg, Strings.ErrENT_SessionEnding, MessageBoxButton.YesNo);
            if (result == MessageBoxResult.No)
            {
                e.Cancel = true;
            }
        }

        // DO NOT USE Application events,use WPF attached events instead
        protected override void OnExit(ExitEventArgs e)
        {
            // Also reached after an unhandled UI exception, since Current.Shutdown in that handler
            // raises Exit.
            Logger.AppStartupLogFile.LogDate("EXITING LORRAZO.....");

            // The flag is set only on the successful database path of OnStartup, so the transfer
            // module is disposed only when startup reached it.
            if (Current.Properties.Contains(AppProperty.ENABLE_PROTOCOL_COMPARISON)
             && ((bool)Current.Properties[AppProperty.ENABLE_PROTOCOL_COMPARISON]))
            {
                if (Transfer.Instance != null && Transfer.Instance.TransferModule != null)
                {
                    Transfer.Instance.TransferModule.Dispose();
                }
            }

            // Saves settings before telling other components to close their dialogs.
            PersistIsolatedStorage();

            Messenger.NotifyColleagues("CLOSE_DIALOG_CC_STATUS");
            base.OnExit(e);
        }

        /// <summary>
        /// Writes every key in Properties as one "key,value" line, replacing the previous file
        /// through FileMode.Create. Keys are cast to AppProperty, and any exception is logged and
        /// the write abandoned. Only four of the written keys are read back by
        /// RestoreIsolatedStorage.
        /// </summary>
        private void PersistIsolatedStorage()
        {
            // With no properties there is nothing to write, and the old file is left as it was.
            if ((Properties == null) || (Properties.Keys == null))
                return;

            // The store is per user and per AppDomain identity, matching the store
            // RestoreIsolatedStorage opens.
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForDomain();
            try
            {
                using (IsolatedStorageFileStream stream =
                    new IsolatedStorageFileStream(isolatedFilename, FileMode.Create, storage))
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    // Every key is written, including startup-only values such as the dispatcher
                    // and the startup flags.
                    foreach (AppProperty key in Properties.Keys)
                    {
                        switch (key)
                        {
                            case AppProperty.CLIENT_MODE_PWD:
                                SecureString securePwd = (System.Security.SecureString)Properties[key];
                                string unsafePwd = SecureStringUtils.ConvertToUnsecureString(securePwd);
                                // Encrypted for the current Windows user, so the file does not
                                // hold the password as plain text.
                                byte[] protectedPwd = ProtectedData.Protect(Encoding.UTF8.GetBytes(unsafePwd), null, DataProtectionScope.CurrentUser);

                                writer.WriteLine("{0},{1}", key.ToString(), Convert.ToBase64String(protectedPwd));
                                break;
                            // This value and the next are written as they are; formatting a null
                            // value this way gives an empty field instead of an exception.
                            case AppProperty.ACTIVE_SESSION_LOG_USE_HOURS_TIMEOUT:
                                writer.WriteLine("{0},{1}", key.ToString(), Properties[key]);
                                break;
                            case AppProperty.LANGUAGE:
                                writer.WriteLine("{0},{1}", key.ToString(), Properties[key]);
                                break;
                            default:
                                // Other values go through ToString, so they are stored as text
                                // only and are skipped on restore.
                                writer.WriteLine("{0},{1}", key.ToString(), Properties[key].ToString());
                                break;
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                Logger.AppStartupLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// Reads "key,value" lines back into Properties. Split with a limit of 2 keeps any commas
        /// in the value, e.g. "LANGUAGE,en" gives key LANGUAGE and value
        /// "en". Keys are matched case-insensitively, unknown names are skipped, and only the four
        /// handled keys are restored.
        /// </summary>
        private void RestoreIsolatedStorage()
        {
            // Uses the same per-user, per-domain store that PersistIsolatedStorage writes to.
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForDomain();

            try
            {
                using (IsolatedStorageFileStream stream =
                    new IsolatedStorageFileStream(isolatedFilename, FileMode.Open, storage))
                using (StreamReader reader = new StreamReader(stream))
                {
                    // A line with a known key but no comma has no pair[1]; the resulting exception
                    // lands in the general catch and ends the restore, so later lines are not
                    // read.
                    while (!reader.EndOfStream)
                    {
                        // restore our application settings from betwen last app execution
                        // in here because they need to be called AFTER the values have been initialised in the app constructor
                        string[] pair = reader.ReadLine().Split(new char[] { ',' }, 2);
                        AppProperty key;
                        // Lines whose first field is not an AppProperty name are skipped without
                        // error.
                        if (Enum.TryParse(pair[0], true, out key))
                        {
                            string valueStr = pair[1];
                            SecureString securePwd;

                            switch (key)
                            {
                                case AppProperty.CLIENT_MODE_PWD:
                                    // PersistIsolatedStorage writes it encrypted; a value that
                                    // does not decrypt was written as plain text by an earlier
                                    // version and is read as it stands.
                                    try
                                    {
                                        valueStr = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(valueStr), null, DataProtectionScope.CurrentUser));
                                    }
                                    catch (Exception ex) when (ex is FormatException || ex is CryptographicException)
                                    {
                                    }
                                    securePwd = SecureStringUtils.ConvertToSecureString(valueStr);
                                    // If the conversion gives no result, the property is left
                                    // unset and restore moves to the next line.
                                    if (securePwd == null)
                                        continue;

                                    Properties[key] = securePwd;
                                    continue;

                                case AppProperty.ACTIVE_SESSION_LOG_USE_HOURS_TIMEOUT:
                                    // Restored as text; code that reads this timeout must parse it
                                    // itself.
                                    Properties[key] = valueStr;
                                    continue;

                                case AppProperty.LANGUAGE:
                                    // Read by InitLanguage, which runs later in OnStartup.
                                    Properties[key] = valueStr;
                                    continue;

                                case AppProperty.CLIENT_MODE_INPUT_DEVICE:
                                    // The KeyboardMouse name SettingsClientModeVM wrote and reads.
                                    Properties[key] = valueStr;
                                    continue;
                                default:
                                    // All other saved keys, such as the startup flags, are
                                    // deliberately not restored, so they always start from the
                                    // values OnStartup sets.
                                    continue;
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException ex)
            {
                // A missing file is the normal case on a first run; it is only logged and the
                // defaults are kept.
                Logger.AppStartupLogFile.LogException(ex);
            }
            catch (Exception ex)
            {
                Logger.AppStartupLogFile.LogException(ex);
            }
        }

        /// <summary>
        /// write all exceptions out at the same location so that its easier to track errors 
        /// when running the app
        /// </summary>
        void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs args)
        {
            // Logs the full exception first, then shows the messages of the whole inner-exception
            // chain.
            Exception e = args.Exception;

            Logger.ErrorLogFile.LogRaw("*** EXCEPTION CAUSED APP SHUTDOWN : App_DispatcherUnhandledException ***");
            Logger.ErrorLogFile.LogException(e);

            // The unhandled exception handler was getting stealthed - display a messagebox as well
            string msg = Strings.ErrENT_Shutdown + "\r\n\r\n" + e.Message;
            // Each inner message is appended in turn, e.g. outer "A" with inner "B" gives "... A :
            // Inner Exception = B".
            while ((e.InnerException) != null)
            {
                e = e.InnerException;
                msg += " : Inner Exception = " + e.Message;
            }
            msg += "\r\n\r\n " + Strings.ErrENT_Restart;

            System.Windows.Forms.MessageBox.Show(new System.Windows.Forms.NativeWindow(), msg, Strings.ErrENT_General, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);

            // Marking the exception handled stops WPF's default crash, so Shutdown can run OnExit
            // and save settings.
            args.Handled = true;
            Current.Shutdown();
        }

        /// <summary>
        /// This handler only logs: for exceptions on threads other than the UI thread, the runtime
        /// still ends the process afterwards.
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            Exception e = (Exception)args.ExceptionObject;

            Logger.ErrorLogFile.LogException(e);
        }
        #endregion
    }
}
