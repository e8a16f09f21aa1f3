/*
 * Unit tests of Patient validation and save preparation, and of reading and writing the database
 * settings of a .DBconfig file. The patient tests start from a fully filled Patient, break one
 * field, then check IsModelValid and the indexer by property name, which gives a message for a
 * failing field and null for a passing one. The settings tests write an XML configuration to a
 * uniquely named temp file, change it through XMLConfigMgr.SetDBSettings, read it back through
 * ConfigMgr.GetDatabaseSettings, and delete the file in a finally block. They also check the error
 * codes for a missing file and for a file without the databaseSettings section.
 */
using System;
using System.IO;
using LorraZo.Controller.AppConfiguration;
using LorraZo.Model;
using Xunit;

namespace LorraZo.Tests
{
    public class PatientTests
    {
        /// <summary>
        /// Every string field is set, empty where unused, so the starting patient passes validation
        /// and each test can change exactly one field from here.
        /// </summary>
        private static Patient ValidPatient()
        {
            return new Patient
            {
                FirstName = "Anna", MiddleName = "", Surname = "Smit", CustomID = "P-1", Email = "anna@example.org",
                DateOfBirth = new DateTime(1980, 5, 1), CreationDate = DateTime.Today, UpdateDate = DateTime.Today,
                Height = 170, Weight = 65, MaxHR = 180, RestHR = 60,
                Street = "", Postcode = "", City = "", Country = "", PhoneNo = "", Extra1 = "", Extra2 = ""
            };
        }

        [Fact]
        public void ValidationNamesTheFieldThatFails()
        {
            Patient patient = ValidPatient();
            Assert.True(patient.IsModelValid);

            // Both whitespace only and null fail: the indexer then gives a message for these two
            // fields and null for the untouched Surname and Height.
            patient.FirstName = "  ";
            patient.MiddleName = null;
            Assert.False(patient.IsModelValid);
            Assert.NotNull(patient["FirstName"]);
            Assert.NotNull(patient["MiddleName"]);
            Assert.Null(patient["Surname"]);
            Assert.Null(patient["Height"]);
        }

        [Fact]
        public void MakePatientSaveableCutsTooLongTextAndFillsNulls()
        {
            Patient patient = ValidPatient();
            // Sixty characters are too long for the surname; MakePatientSaveable cuts it to the
            // first 40 and turns the null middle name into an empty string, after which the
            // patient validates again.
            patient.Surname = new string('x', 60);
            patient.MiddleName = null;
            Assert.False(patient.IsModelValid);

            patient.MakePatientSaveable();

            Assert.Equal(40, patient.Surname.Length);
            Assert.Equal("", patient.MiddleName);
            Assert.True(patient.IsModelValid);
        }
    }

    public class DatabaseSettingsFileTests
    {
        /// <summary>
        /// A minimal application configuration that registers the databaseSettings section and
        /// holds one mysqlDatabase element, whose attributes the settings are read from and written
        /// to.
        /// </summary>
        private const string File =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n  <configSections>\n" +
            "    <section name=\"databaseSettings\" type=\"LorraZo.Controller.AppConfiguration.DatabaseConfigSection, LorraZo.Controller\" />\n" +
            "  </configSections>\n  <databaseSettings>\n" +
            "    <mysqlDatabase server=\"localhost\" port=\"3306\" username=\"lorrazouser\" password=\"pw\" database=\"lorrazo\" />\n" +
            "  </databaseSettings>\n</configuration>\n";

        [Fact]
        public void WrittenSettingsAreReadBack()
        {
            // A GUID in the name gives each run its own file, so repeated or parallel runs never
            // share it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".DBconfig");
            System.IO.File.WriteAllText(path, File);
            try
            {
                string status = "";
                // Every value differs from the one in the file, so reading these values back
                // proves that the write reached the file.
                DBSettings settings = new DBSettings { Server = "127.0.0.1", Port = "3307", Username = "u", Password = "p", Database = "db2" };
                Assert.Equal(ErrorCodeApp.NONE, XMLConfigMgr.SetDBSettings(path, settings, ref status));

                ErrorCodeApp code;
                DBSettings read = ConfigMgr.GetDatabaseSettings(path, out code, ref status);
                Assert.Equal(ErrorCodeApp.NONE, code);
                Assert.Equal("127.0.0.1", read.Server);
                Assert.Equal("3307", read.Port);
                Assert.Equal("db2", read.Database);
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void MissingFileOrSectionIsReported()
        {
            string status = "";
            ErrorCodeApp code;
            // A path that does not exist gives null settings and CONFIG_FILE_NOT_FOUND instead of
            // throwing.
            Assert.Null(ConfigMgr.GetDatabaseSettings("/nonexistent/LorraZo.exe.DBconfig", out code, ref status));
            Assert.Equal(ErrorCodeApp.CONFIG_FILE_NOT_FOUND, code);

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".DBconfig");
            // A valid configuration without a databaseSettings section: both reading and writing
            // report CONFIG_FILE_EXTRACT_DB_FAIL.
            System.IO.File.WriteAllText(path, "<?xml version=\"1.0\"?><configuration></configuration>");
            try
            {
                Assert.Null(ConfigMgr.GetDatabaseSettings(path, out code, ref status));
                Assert.Equal(ErrorCodeApp.CONFIG_FILE_EXTRACT_DB_FAIL, code);
                Assert.Equal(ErrorCodeApp.CONFIG_FILE_EXTRACT_DB_FAIL, XMLConfigMgr.SetDBSettings(path, new DBSettings(), ref status));
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }
    }
}
