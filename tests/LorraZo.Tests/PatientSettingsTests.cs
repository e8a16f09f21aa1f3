using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.Business.DataPersistServices;
using LorraZo.Common.Utilities;
using LorraZo.Controller;
using LorraZo.Controller.AppConfiguration;
using LorraZo.Controller.RegistryHelper;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using Xunit;

namespace LorraZo.Tests
{
    /// <summary>
    /// The patient and settings jobs (B, F) through the calls their view models make, against the
    /// test database.
    /// </summary>
    [Collection("Database")]
    public class PatientSettingsTests
    {
        internal static Patient NewPatient(string customID)
        {
            return new Patient
            {
                CustomID = customID, FirstName = "Anna", MiddleName = "", Surname = "Smit", Email = "",
                DateOfBirth = new DateTime(1980, 5, 1), CreationDate = DateTime.Today, UpdateDate = DateTime.Today,
                Height = 170, Weight = 65, MaxHR = 180, RestHR = 60, Gender = 1,
                Street = "", Postcode = "", City = "", Country = "", PhoneNo = "", Extra1 = "", Extra2 = ""
            };
        }

        [Fact]
        public void CreatedPatientIsListedAndItsCustomIDIsTaken()
        {
            DatabaseTests.Start();
            string customID = "B1-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            ErrorCodeApp error;
            using (UnitOfWork uow = new UnitOfWork()) Assert.False(uow.Patients.DoesCustomIDExist(customID));
            int patientID = DB_Patient.SaveNewPatient(NewPatient(customID), out error);
            Assert.True(patientID > 0, error.ToString());

            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.True(uow.Patients.DoesCustomIDExist(customID));
                Assert.True(uow.Patients.IsCustomIDUniqueForPatient(customID, patientID));
                Assert.False(uow.Patients.IsCustomIDUniqueForPatient(customID, patientID + 1));
                List<PatientName> names;
                Assert.Equal(ErrorCodeApp.NONE, uow.Patients.GetPatientNames(out names));
                Assert.Contains(names, n => n.PatientID == patientID);
            }
        }

        [Fact]
        public void IndicationMakesThePatientLinkableAndKeepsItsPhysioInUse()
        {
            DatabaseTests.Start();
            ErrorCodeApp error;
            int patientID = DB_Patient.SaveNewPatient(NewPatient(""), out error);
            int numSaved;
            int physioID;
            using (UnitOfWork uow = new UnitOfWork())
            {
                Physio physio = new Physio { Name = "Physio of B5" };
                uow.Physios.Insert(physio);
                uow.SaveUow(out numSaved);
                physioID = physio.PhysioID;
                Assert.False(uow.Indications.PhysioIDInUse(physioID));
                uow.Indications.Insert(new Indication { PatientID = patientID, CreationDate = DateTime.Today, InjuryID = 1, PhysioID = physioID, Remarks = "" });
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out numSaved));
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                int indicationID;
                Assert.Equal(ErrorCodeApp.NONE, uow.Indications.GetActiveIndicationIDForPatient(patientID, out indicationID));
                Assert.True(indicationID > 0);
                Assert.True(uow.Indications.PhysioIDInUse(physioID));
                List<PatientName> linkable;
                Assert.Equal(ErrorCodeApp.NONE, uow.Patients.GetPatientNamesWithActiveIndication(out linkable));
                Assert.Contains(linkable, n => n.PatientID == patientID);

                Indication indication = uow.Indications.GetIndicationByID(indicationID);
                indication.EndDate = DateTime.Today;
                uow.SaveUow(out numSaved);
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                int indicationID;
                uow.Indications.GetActiveIndicationIDForPatient(patientID, out indicationID);
                Assert.True(indicationID <= 0);
            }
        }

        [Fact]
        public void CompanyDetailsAndBackupFolderAreStoredAsUserSettings()
        {
            DatabaseTests.Start();
            int numSaved;
            using (UnitOfWork uow = new UnitOfWork())
            {
                CompanyInfo info = uow.UserSettings.GetCompanyInfo();
                info.CompanyName = "Clinic " + Guid.NewGuid().ToString("N").Substring(0, 4);
                uow.UserSettings.SetCompanyInfo(info);
                uow.UserSettings.SetDBBackupDir("/tmp/lorrazo-backups");
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out numSaved));
                using (UnitOfWork again = new UnitOfWork())
                {
                    Assert.Equal(info.CompanyName, again.UserSettings.GetCompanyInfo().CompanyName);
                    Assert.Equal("/tmp/lorrazo-backups", again.UserSettings.GetDBBackupDir());
                }
            }
        }

        [Fact]
        public void ServiceInformationShowsTheVersionsFromRegistryAndDatabaseAndTheConfiguredServer()
        {
            DatabaseTests.Start();
            GlobalSettings.InitDbConfigFilePath(ENT_CONSTANTS.DB_CONFIG_FULL_PATH);
            string msg = "";
            LorrazoSettings settings = RegistryMgr.GetLorrazoSettings(ref msg);
            Assert.NotNull(settings);
            string dbVersion;
            using (UnitOfWork uow = new UnitOfWork()) dbVersion = uow.VersionDatas.GetDBVersion();
            Assert.Equal(VersionType.MajorMinor(settings.DBVersion), VersionType.MajorMinor(dbVersion));
            Assert.Equal("1.0", VersionType.MajorMinor("1.0.0.0"));
            ErrorCodeApp code;
            Assert.Equal("127.0.0.1", ConfigMgr.GetDatabaseSettings(GlobalSettings.DbConfigFilePath, out code, ref msg).Server);
        }
    }
}
