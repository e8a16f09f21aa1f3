using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorraZo.Common.Utilities;
using LorraZo.Controller;
using LorraZo.Controller.RegistryHelper;
using LorraZo.DataAccess.Repositories;
using LorraZo.DBHelper;
using LorraZo.Model;
using Microsoft.Win32;
using Xunit;
using ConnStringStatus = LorraZo.Model.DBLibrary.ConnStringStatus;

namespace LorraZo.Tests
{
    /// <summary>
    /// The database jobs against the MariaDB database that test.sh makes with the installer
    /// stand-in (stubs/installer/setup.sh).
    /// </summary>
    [Collection("Database")]
    public class DatabaseTests
    {
        /// <summary>The start's chain as App.OnStartup runs it; returns the working settings.</summary>
        internal static DBSettings Start()
        {
            ErrorCodeApp code;
            DBSettings settings = MySqlHelpers.GetWorkingDBSettings(ENT_CONSTANTS.DB_CONFIG_FULL_PATH, out code);
            Assert.NotNull(settings);
            UnitOfWork.InitDatabaseSettings(settings);
            UnitOfWorkLocal.InitLocalDBSettings(settings);
            return settings;
        }

        [Fact]
        public void StartChainConnectsAndFindsTheRegistryVersion()
        {
            DBSettings settings = Start();
            string msg = "";
            Assert.Equal(ConnStringStatus.SUCCESS, MySqlHelpers.VerifyConnection(MySqlHelpers.GenerateConnectionString(settings), ref msg));
            Assert.True(UnitOfWork.VerifyEFConnString(UnitOfWork.GenerateEFConnString(settings)));
            string actual;
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(ErrorCodeApp.NONE, uow.CheckDB.CheckConnection(ref msg));
                Assert.Equal(ErrorCodeApp.NONE, uow.CheckDB.CheckDataProvider(settings, ref msg));
                actual = uow.VersionDatas.GetDBVersion();
            }
            string required = RegistryMgr.GetLorrazoRegistryValue("DBVersion", ref msg);
            Assert.Equal(0, new VersionType(actual, ref msg).CompareTo(new VersionType(required, ref msg)));
        }

        [Fact]
        public void VersionMismatchAndWrongPasswordAreReported()
        {
            DBSettings settings = Start();
            string msg = "";
            // Opened as RegistryMgr opens it: under Mono each view and path spelling has its own cache.
            using (RegistryKey view = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
            using (RegistryKey key = view.OpenSubKey(@"SOFTWARE\ObnoVex\LorraZo\", true))
            {
                string saved = (string)key.GetValue("DBVersion");
                key.SetValue("DBVersion", "99.0.0.0");
                try
                {
                    string actual;
                    using (UnitOfWork uow = new UnitOfWork()) actual = uow.VersionDatas.GetDBVersion();
                    string required = RegistryMgr.GetLorrazoRegistryValue("DBVersion", ref msg);
                    Assert.True(new VersionType(actual, ref msg).CompareTo(new VersionType(required, ref msg)) < 0);
                }
                finally
                {
                    key.SetValue("DBVersion", saved);
                }
            }
            string wrong = MySqlHelpers.GenerateConnectionString(settings.Server, settings.Port, settings.Username, "wrong-password");
            Assert.Equal(ConnStringStatus.PWD_INVALID, MySqlHelpers.VerifyConnection(wrong, ref msg));
        }

        [Fact]
        public void RepositoryRowsAreSavedReadAndDeletedThroughTheUnitOfWork()
        {
            Start();
            int numSaved;
            string name = "Physio " + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Physios.Insert(new Physio { Name = name });
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out numSaved));
                Assert.Equal(1, numSaved);
            }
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
            Assert.Equal(ErrorCodeDBBackup.NONE, MySqlHelpers.BackupDatabase(settings, settings.Database, dumpFile, dir,
                ENT_CONSTANTS.DB_BACKUP_FILE_POSTFIX_MANUAL, out sqlFile, ref msg));
            Assert.True(ManageDBHelper.IsSqlBackupFileValid(sqlFile));

            int numSaved;
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Injuries.Insert(new Injury { Name = "Not in the backup" });
                uow.SaveUow(out numSaved);
            }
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
            Assert.Equal(ErrorCodeDBBackup.NO_MYSQL_DUMP_EXE, MySqlHelpers.BackupDatabase(settings, settings.Database, "", Path.GetTempPath(), "M", out sqlFile, ref msg));
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "CREATE DATABASE other;\nUSE `other`;\n");
            Assert.False(ManageDBHelper.IsSqlBackupFileValid(file));
            Assert.False(ManageDBHelper.IsSqlBackupFileValid(file + ".missing"));
        }

        [Fact]
        public void LanguageSwapCopiesMainRowsToTheLanguageTableAndBack()
        {
            Start();
            string original = Rename("Renamed machine");
            try
            {
                using (UnitOfWorkLocal uow = new UnitOfWorkLocal())
                {
                    Assert.True(uow.DBLangs.BackupMachineToLangTable(LanguageEnum.ENGLISH));
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int numSaved));
                }
                Rename(original);
                using (UnitOfWorkLocal uow = new UnitOfWorkLocal())
                {
                    Assert.True(uow.DBLangs.MoveLangTableToMachine(LanguageEnum.ENGLISH));
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int numSaved));
                }
                Assert.Equal("Renamed machine", Rename(null));
            }
            finally
            {
                Rename(original);
                using (UnitOfWorkLocal uow = new UnitOfWorkLocal())
                {
                    uow.DBLangs.BackupMachineToLangTable(LanguageEnum.ENGLISH);
                    uow.SaveUow(out int numSaved);
                }
            }
        }

        /// <summary>Gives the first machine a new name (none: keeps it) and returns the name it had.</summary>
        private static string Rename(string name)
        {
            using (UnitOfWork main = new UnitOfWork())
            {
                Machine machine = main.Machines.GetAll().OrderBy(m => m.MachineID).First();
                string old = machine.Name;
                if (name != null)
                {
                    machine.Name = name;
                    main.SaveUow(out int numSaved);
                }
                return old;
            }
        }
    }
}
