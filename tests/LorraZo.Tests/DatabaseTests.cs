/*
 * Runs App's private start steps by reflection, and the data layer's repository and backup jobs,
 * against a live MariaDB database named by the configured settings file. Start reads the working
 * settings and hands them to both units of work; each database test calls it first. The version
 * test calls Start again at the end, because its start step points the data layer at a temporary
 * database. StatusDialogs and QuestionAnswers catch dialogs sent through Msg.Messenger while they
 * are open, and disposing them unregisters their handlers. The Database collection keeps these
 * tests from running in parallel with the other tests in that collection, which share this state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LorraZo.Controller;
using LorraZo.Controller.RegistryHelper;
using LorraZo.DataAccess.Repositories;
using LorraZo.DBHelper;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using MySql.Data.MySqlClient;
using Xunit;
using static LorraZo.Model.DialogEnums;

namespace LorraZo.Tests
{
    /// <summary>
    /// The start through App's own start steps, and the database jobs of the libraries,
    /// against the MariaDB database that test.sh makes with the installer stand-in
    /// (stubs/installer/setup.sh).
    /// </summary>
    [Collection("Database")]
    public class DatabaseTests
    {
        /// <summary>
        /// The shared start of every test class: the working settings as App.OnStartup reads them,
        /// given to the data layer as StartupLorraZoDB does; returns them.
        /// </summary>
        internal static DBSettings Start()
        {
            ErrorCodeApp code;
            DBSettings settings = MySqlHelpers.GetWorkingDBSettings(ENT_CONSTANTS.DB_CONFIG_FULL_PATH, out code);
            Assert.NotNull(settings);
            // Both units of work are given the same settings before any of them is created.
            UnitOfWork.InitDatabaseSettings(settings);
            UnitOfWorkLocal.InitLocalDBSettings(settings);
            return settings;
        }

        [Fact]
        public void StartStepsOfTheAppConnectAndAcceptTheInstalledDatabase()
        {
            WpfStandIn.Install();
            DBSettings settings = MySqlHelpers.GetWorkingDBSettings(ENT_CONSTANTS.DB_CONFIG_FULL_PATH, out ErrorCodeApp code);
            // The step returns an ErrorCodeApp, which is NONE for the installed database.
            Assert.Equal(ErrorCodeApp.NONE, AppStep("StartupLorraZoDB", settings));
            // One slot for each parameter of CheckDBCompatibility; after the call, the out values
            // are read from this array.
            object[] versions = { null, null, "" };
            Assert.Equal(ErrorCodeApp.NONE, AppStep("CheckDBCompatibility", versions));
        }

        [Fact]
        public void DatabaseOfAnotherVersionIsRefusedAndBothVersionsAreShown()
        {
            WpfStandIn.Install();
            DBSettings installed = Start();
            // A new name on each run, lorrazo_a1_ followed by eight hex digits, so an earlier
            // run's database does not get in the way.
            string database = "lorrazo_a1_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The settings file names the other database and a stale password: the start tries the
            // application account first, so it still reaches the version check.
            string file = Path.Combine(Path.GetTempPath(), database + ".DBconfig");
            File.WriteAllText(file, File.ReadAllText(ENT_CONSTANTS.DB_CONFIG_FULL_PATH)
                .Replace("database=\"" + installed.Database + "\"", "database=\"" + database + "\"")
                .Replace("password=\"", "password=\"stale"));
            Sql(installed, "CREATE DATABASE `" + database + "`; CREATE TABLE `" + database + "`.versiondata LIKE `" + installed.Database + "`.versiondata; " +
                           "INSERT INTO `" + database + "`.versiondata (Name, Value) VALUES ('VERSION', '0.9.0.0')");
            StatusDialogs dialogs = new StatusDialogs();
            try
            {
                // The copied file names the new database, and the returned settings keep that name
                // even though the password in the file was changed.
                DBSettings settings = MySqlHelpers.GetWorkingDBSettings(file, out ErrorCodeApp code);
                Assert.Equal(database, settings.Database);
                Assert.Equal(ErrorCodeApp.NONE, AppStep("StartupLorraZoDB", settings));
                object[] versions = { null, null, "" };
                Assert.Equal(ErrorCodeApp.DB_INCOMPATIBLE, AppStep("CheckDBCompatibility", versions));
                string msg = "";
                // CheckDBCompatibility writes the database's version into versions[0] and the
                // program's version, read from the registry value DBVersion, into versions[1].
                Assert.Equal(new[] { "0.9.0.0", RegistryMgr.GetLorrazoRegistryValue("DBVersion", ref msg) }, new[] { versions[0], versions[1] });

                // The error display sends exactly one status dialog, and its text holds both
                // versions.
                AppStep("DisplayDatabaseErrorMessage", ErrorCodeApp.DB_INCOMPATIBLE, versions[0], versions[1]);
                Assert.Contains("0.9.0.0", Assert.Single(dialogs.Shown).StatusText);
                Assert.Contains((string)versions[1], dialogs.Shown[0].StatusText);
            }
            finally
            {
                // Dispose unregisters the catcher so later dialogs are not added to its list. The
                // closing Start call points the data layer back at the installed database, because
                // StartupLorraZoDB pointed it at the one dropped here.
                dialogs.Dispose();
                Sql(installed, "DROP DATABASE IF EXISTS `" + database + "`");
                File.Delete(file);
                Start();
            }
        }

        [Fact]
        public void RepositoryRowsAreSavedReadAndDeletedThroughTheUnitOfWork()
        {
            Start();
            int numSaved;
            // The random suffix lets this row be found by name among others already in the table.
            string name = "Physio " + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Physios.Insert(new Physio { Name = name });
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out numSaved));
                // SaveUow reports the number of rows saved, which is one for the single insert.
                Assert.Equal(1, numSaved);
            }
            // Each UnitOfWork is disposed after its save, so the read and the delete go through
            // new instances and work on what reached the database.
            using (UnitOfWork uow = new UnitOfWork())
            {
                List<Physio> physios;
                Assert.Equal(ErrorCodeApp.NONE, uow.Physios.GetPhysios(out physios));
                Physio saved = physios.Single(p => p.Name == name);
                uow.Physios.Delete(saved);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out numSaved));
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                List<Physio> physios;
                uow.Physios.GetPhysios(out physios);
                Assert.DoesNotContain(physios, p => p.Name == name);
            }
        }

        [Fact]
        public void BackupIsWrittenByMysqldumpAndRestoredByTheScriptRunner()
        {
            DBSettings settings = Start();
            string msg = "";
            string dumpFile = ManageDBHelper.GetMySqlDumpFile();
            string dir = Path.Combine(Path.GetTempPath(), "lorrazo-backup-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string sqlFile;
            // BackupDatabase runs the dump program, writes the backup file into dir and returns
            // its path in sqlFile.
            Assert.Equal(ErrorCodeDBBackup.NONE, MySqlHelpers.BackupDatabase(settings, settings.Database, dumpFile, dir,
                ENT_CONSTANTS.DB_BACKUP_FILE_POSTFIX_MANUAL, out sqlFile, ref msg));
            Assert.True(ManageDBHelper.IsSqlBackupFileValid(sqlFile));

            int numSaved;
            using (UnitOfWork uow = new UnitOfWork())
            {
                // This row is added after the backup, so its absence after the restore shows that
                // the script replaced the table's contents.
                uow.Injuries.Insert(new Injury { Name = "Not in the backup" });
                uow.SaveUow(out numSaved);
            }
            // msg becomes the assertion message, so a failed run shows the script runner's text.
            Assert.True(ManageDBHelper.ExecuteScript(sqlFile, Path.GetFileName(sqlFile), MySqlHelpers.GenerateConnectionString(settings), ref msg), msg);
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.DoesNotContain(uow.Injuries.GetAll(), i => i.Name == "Not in the backup");
            }
        }

        [Fact]
        public void BackupWithoutDumpProgramAndInvalidBackupFilesAreRefused()
        {
            DBSettings settings = Start();
            string msg = "", sqlFile;
            // An empty dump program path is refused with its own code before any backup runs.
            Assert.Equal(ErrorCodeDBBackup.NO_MYSQL_DUMP_EXE, MySqlHelpers.BackupDatabase(settings, settings.Database, "", Path.GetTempPath(), "M", out sqlFile, ref msg));
            // mysqldump fails on a database that does not exist, and that backup is not reported as made.
            Assert.Equal(ErrorCodeDBBackup.FAIL_BACKUP_DB, MySqlHelpers.BackupDatabase(settings, settings.Database + "_missing", ManageDBHelper.GetMySqlDumpFile(), Path.GetTempPath(), "M", out sqlFile, ref msg));
            string file = Path.GetTempFileName();
            // A file that creates another database is not accepted as a backup, and neither is a
            // path to a file that does not exist.
            File.WriteAllText(file, "CREATE DATABASE other;\nUSE `other`;\n");
            Assert.False(ManageDBHelper.IsSqlBackupFileValid(file));
            Assert.False(ManageDBHelper.IsSqlBackupFileValid(file + ".missing"));
        }

        /// <summary>Runs one of App's private start steps as OnStartup calls it; out values land in args.</summary>
        private static object AppStep(string name, params object[] args)
        {
            // GetMethod searches only the non-public static methods of App. Reflection writes out
            // and ref results back into args, which is how the version test reads them.
            return typeof(LorraZo.Main.App).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        internal static void Sql(DBSettings settings, string sql)
        {
            using (MySqlConnection connection = new MySqlConnection(MySqlHelpers.GenerateConnectionString(settings)))
            {
                connection.Open();
                // The command text may hold several statements separated by semicolons, as the
                // version test sends; the connection is closed when the using block ends.
                new MySqlCommand(sql, connection).ExecuteNonQuery();
            }
        }
    }

    /// <summary>Catches the status dialogs (SHOW_DIALOG_STATUS) sent while it is open.</summary>
    internal sealed class StatusDialogs : IDisposable
    {
        public readonly List<GeneralStatusViewModel> Shown = new List<GeneralStatusViewModel>();
        /// <summary>
        /// The handler is the list's own Add method, so the delegate belongs to Shown, and Dispose
        /// unregisters by that object.
        /// </summary>
        public StatusDialogs() { Msg.Messenger.Register<GeneralStatusViewModel>("SHOW_DIALOG_STATUS", Shown.Add); }
        public void Dispose() { Msg.Messenger.Unregister(Shown); }
    }

    /// <summary>Answers the question dialogs (SHOW_DIALOG_QUESTION) asked while it is open with Result.</summary>
    internal sealed class QuestionAnswers : IDisposable
    {
        public DialogQuestionResult Result;
        public DialogQuestion Asked;
        /// <summary>
        /// The handler is OnQuestion, an instance method, so Unregister(this) in Dispose removes
        /// it.
        /// </summary>
        public QuestionAnswers(DialogQuestionResult result) { Result = result; Msg.Messenger.Register<DialogQuestion>("SHOW_DIALOG_QUESTION", OnQuestion); }
        /// <summary>
        /// Keeps the last question asked and writes the chosen answer into that question object
        /// itself.
        /// </summary>
        private void OnQuestion(DialogQuestion question) { Asked = question; question.Result = Result; }
        public void Dispose() { Msg.Messenger.Unregister(this); }
    }
}
