using System;
using System.Linq;
using System.Reflection;
using LorraZo.Business.DataPersistServices;
using LorraZo.Common.Utilities;
using LorraZo.Controller;
using LorraZo.Controller.RegistryHelper;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using LorraZo.StringResource;
using Xunit;
using static LorraZo.Model.DialogEnums;

namespace LorraZo.Tests
{
    /// <summary>
    /// The patient jobs through the view models of the new-patient screen and the
    /// patient details page, and the company details, backup folder and service
    /// information of the settings screen, against the test database.
    /// </summary>
    [Collection("Database")]
    public class PatientSettingsTests
    {
        public PatientSettingsTests()
        {
            WpfStandIn.Install();
            DatabaseTests.Start();
        }

        /// <summary>
        /// A complete, valid patient with the given custom ID, also used by
        /// ResultsClientModeJobsTests; an empty custom ID is passed wherever a test finds the
        /// patient only by the returned PatientID.
        /// </summary>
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
        public void NewPatientScreenStoresThePatientAndOpensItsIndicationSheet()
        {
            // Six hex characters of a GUID make the custom ID unique to this run, so
            // GetPatientWithCustomID and DoesCustomIDExist see only this test's patient.
            string customID = "B1-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (CreatePatientViewModel create = new CreatePatientViewModel())
            {
                // With a weight filled in, every required field is set and the save command
                // becomes executable.
                PatientViewModel sheet = Fill(create, customID, weight: "65");
                Assert.True(create.SaveNewPatientCommand.CanExecute(null));
                // SaveNewPatient ends in ApplicationController.SetViewModel, whose List.Contains calls
                // DependencyObject.Equals, which Mono does not implement: its two steps run here.
                Assert.True((bool)typeof(CreatePatientViewModel).GetMethod("SavePersonalData", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(create, null));
                // Opening the details page on the indication sheet for that PatientID repeats the
                // step that comes after the save, and checks that the page is built without error.
                using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.Indication, sheet.PatientID))
                {
                    Assert.True(details.IsVMOk);
                    Assert.IsType<PatientIndicationsViewModel>(details.CurrentSheet);
                }
                // After the successful save the save command is no longer executable.
                Assert.False(create.SaveNewPatientCommand.CanExecute(null));
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                Patient stored = uow.Patients.GetPatientWithCustomID(customID);
                // The arrays compare every field in a single assertion; the casts to short are
                // needed because a boxed int never equals a boxed short.
                Assert.Equal(new object[] { "Anna", "Smit", new DateTime(1980, 5, 1), Enums.Gender.FEMALE, (short)170, (short)65 },
                             new object[] { stored.FirstName, stored.Surname, stored.DateOfBirth, stored.GenderEnum, stored.Height, stored.Weight });
            }
        }

        [Fact]
        public void NewPatientWithoutWeightIsNotStoredAndTheUserIsToldToFillItIn()
        {
            string customID = "B1-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (StatusDialogs dialogs = new StatusDialogs())
            using (new QuestionAnswers(DialogQuestionResult.BUTTON2))
            using (CreatePatientViewModel create = new CreatePatientViewModel())
            {
                // An empty weight leaves a required field unfilled, so the save command stays
                // disabled.
                Fill(create, customID, weight: "");
                Assert.False(create.SaveNewPatientCommand.CanExecute(null));
                // The save button is disabled; Back, answered with No to the save question, saves.
                create.BackCommand.Execute(null);
                // Exactly one status dialog is shown, the one asking to fill in the required
                // information, and the check after the using block confirms that nothing was
                // stored.
                Assert.Equal(Strings.Info_FillInReqdInfo, Assert.Single(dialogs.Shown).StatusText);
            }
            using (UnitOfWork uow = new UnitOfWork()) Assert.False(uow.Patients.DoesCustomIDExist(customID));
        }

        [Fact]
        public void PersonalDataIsSavedFromTheDetailsPageUnlessItsCustomIDIsTaken()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            // The first patient only occupies a custom ID; the second patient is the one edited on
            // the details page.
            DB_Patient.SaveNewPatient(NewPatient("B4a" + tag), out ErrorCodeApp error);
            int patientID = DB_Patient.SaveNewPatient(NewPatient("B4b" + tag), out error);
            using (StatusDialogs dialogs = new StatusDialogs())
            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.Patient, patientID))
            {
                PatientViewModel sheet = (PatientViewModel)details.CurrentSheet;
                sheet.Surname = "Smit-Jansen";
                // Taking the first patient's custom ID makes the save fail with the must-be-unique
                // message, and the stored surname stays Smit even though the surname was edited
                // first.
                sheet.CustomID = "B4a" + tag;
                sheet.SavePersonalDataCommand.Execute(null);
                Assert.Equal(Strings.Label_CustomID + " " + Strings.Info_mustBeUnique + ".", Assert.Single(dialogs.Shown).StatusText);
                using (UnitOfWork uow = new UnitOfWork()) Assert.Equal("Smit", uow.Patients.GetByPrimaryKey(patientID).Surname);

                // With a free custom ID the same pending edits save, the page clears its pending
                // flag, and the display name is rebuilt as surname, comma, first name.
                sheet.CustomID = "B4c" + tag;
                Assert.True(sheet.SavePersonalDataCommand.CanExecute(null));
                sheet.SavePersonalDataCommand.Execute(null);
                Assert.False(details.PatientDetailsSavePending);
                Assert.Equal("Smit-Jansen, Anna", details.DisplayName);
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                Patient stored = uow.Patients.GetByPrimaryKey(patientID);
                Assert.Equal(new[] { "Smit-Jansen", "B4c" + tag }, new[] { stored.Surname, stored.CustomID });
            }
        }

        [Fact]
        public void IndicationIsSavedClosedAndReopenedFromThePatientsIndicationSheet()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            // An empty custom ID, since this patient is only looked up by the returned ID.
            int patientID = DB_Patient.SaveNewPatient(NewPatient(""), out ErrorCodeApp error);
            int injuryID, physioID;
            using (UnitOfWork uow = new UnitOfWork())
            {
                // A new injury and a new physio with unique names, saved in one unit of work;
                // their generated IDs can only be read after SaveUow.
                Injury injury = new Injury { Name = "Knee B5 " + tag };
                Physio physio = new Physio { Name = "Physio B5 " + tag };
                uow.Injuries.Insert(injury);
                uow.Physios.Insert(physio);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                injuryID = injury.InjuryID;
                physioID = physio.PhysioID;
            }
            // Drops the cached injury and physio lists, so the indication sheet built next loads
            // the rows that were just added.
            GlobalData.InvalidateInjuries();
            GlobalData.InvalidatePhysios();
            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.Indication, patientID))
            {
                PatientIndicationsViewModel sheet = (PatientIndicationsViewModel)details.CurrentSheet;
                PatientIndicationViewModel indication = sheet.SelectedIndication;
                indication.SelectedInjury = indication.Injuries.Single(i => i.InjuryID == injuryID);
                indication.SelectedPhysio = indication.Physios.Single(p => p.PhysioID == physioID);
                indication.Remarks = "Left knee";
                sheet.SaveIndicationCommand.Execute(null);
                // After the save, both the active indication in the database and the page's
                // ActiveIndicationID equal the new indication's ID.
                Assert.Equal(new[] { indication.IndicationID, indication.IndicationID }, new[] { Active(patientID), details.ActiveIndicationID });
                Assert.True(indication.IndicationID > 0);
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Indication stored = uow.Indications.GetIndicationByID(indication.IndicationID);
                    Assert.Equal(new object[] { injuryID, physioID, "Left knee" }, new object[] { stored.InjuryID, stored.PhysioID, stored.Remarks });
                    // Once the stored indication refers to the physio, PhysioIDInUse reports it as
                    // in use.
                    Assert.True(uow.Indications.PhysioIDInUse(physioID));
                }

                // Close and reopen are each followed by a save; Active then reads 0 while the
                // indication is closed and the same ID again after it is reopened.
                indication.CloseIndicationCommand.Execute(null);
                sheet.SaveIndicationCommand.Execute(null);
                Assert.Equal(0, Active(patientID));
                Assert.True(indication.CanReopenIndication);

                indication.ReopenIndicationCommand.Execute(null);
                sheet.SaveIndicationCommand.Execute(null);
                Assert.Equal(indication.IndicationID, Active(patientID));
            }
        }

        [Fact]
        public void IndicationIsSavedAfterTheTestResultsSheetWasOpened()
        {
            // The patient, its indication and one test result come from the helpers in
            // ResultsClientModeJobsTests.
            int patientID = ResultsClientModeJobsTests.NewPatient("", new DateTime(1975, 6, 7), out int indicationID);
            ResultsClientModeJobsTests.SaveTestResult(indicationID, DateTime.Today, 80);
            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.Indication, patientID))
            {
                PatientIndicationsViewModel sheet = ResultsClientModeJobsTests.Sheet<PatientIndicationsViewModel>(details);
                // Opening the test results sheet by its button and then going back to the
                // indication sheet leaves a results sheet built, which the save later drops.
                details.SelectableButtons.Single(b => b.SheetType == PatientSheetType.TestResult).Command.Execute(null);
                Assert.IsType<ResultTestsViewModel>(details.CurrentSheet);
                details.SelectableButtons.Single(b => b.SheetType == PatientSheetType.Indication).Command.Execute(null);
                // The edit gives OnSaveRequest a change to store; afterwards no save is pending.
                sheet.SelectedIndication.Remarks = "Right knee";
                // The saved indication drops the cached results sheet; the save goes on past it.
                Assert.True(details.OnSaveRequest());
                Assert.False(details.PatientDetailsSavePending);
            }
        }

        [Fact]
        public void CompanyDetailsAndBackupFolderAreStoredAsUserSettings()
        {
            CompanyInfo company;
            string folder;
            using (UnitOfWork uow = new UnitOfWork())
            {
                // The current values are read first so that the finally block can put them back.
                company = uow.UserSettings.GetCompanyInfo();
                folder = uow.UserSettings.GetDBBackupDir();
            }
            string name = "Clinic " + Guid.NewGuid().ToString("N").Substring(0, 4);
            try
            {
                using (SettingsViewModel screen = new SettingsViewModel())
                {
                    // The company sheet is reached the way the user reaches it: the Clinical level
                    // 2 selection, then the Company level 3 selection.
                    screen.OnLevel2SheetSelected(SettingsLevel2.CLINICAL);
                    screen.OnLevel3SheetSelected(SettingsLevel3.COMPANY);
                    ManageCompanyVM details = (ManageCompanyVM)screen.CurrentSheet;
                    details.CompanyName = name;
                    details.SaveCompanyCommand.Execute(null);
                    // The folder as SelectFolder sets it from its FolderBrowserDialog, which needs a display.
                    screen.OnLevel2SheetSelected(SettingsLevel2.DATABASE);
                    screen.OnLevel3SheetSelected(SettingsLevel3.DB_LOCATION);
                    ManageDBLocationVM location = (ManageDBLocationVM)screen.CurrentSheet;
                    // The folder includes the unique name, so it always differs from whatever was
                    // stored before.
                    location.BackupFolder = "/tmp/lorrazo-backups-" + name;
                    location.SaveDBLocationCommand.Execute(null);
                }
                using (UnitOfWork uow = new UnitOfWork())
                    Assert.Equal(new[] { name, "/tmp/lorrazo-backups-" + name }, new[] { uow.UserSettings.GetCompanyInfo().CompanyName, uow.UserSettings.GetDBBackupDir() });
            }
            finally
            {
                // Copies only the saved company name onto the company info as it is now stored,
                // and restores the backup folder; the result of SaveUow is not asserted here.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    CompanyInfo info = uow.UserSettings.GetCompanyInfo();
                    info.CompanyName = company.CompanyName;
                    uow.UserSettings.SetCompanyInfo(info);
                    uow.UserSettings.SetDBBackupDir(folder);
                    uow.SaveUow(out int saved);
                }
            }
        }

        [Fact]
        public void ServiceInformationShowsTheDatabaseVersionTheProgramRequiresAndTheServerItRunsOn()
        {
            // Start returns the settings the test database runs with, and the service page must
            // show their server and port.
            DBSettings settings = DatabaseTests.Start();
            // Points the global settings at the database configuration file before the settings
            // screen is built.
            GlobalSettings.InitDbConfigFilePath(ENT_CONSTANTS.DB_CONFIG_FULL_PATH);
            using (SettingsViewModel screen = new SettingsViewModel())
            {
                screen.OnLevel2SheetSelected(SettingsLevel2.SERVICE);
                SettingsServiceVM service = (SettingsServiceVM)screen.CurrentSheet;
                string msg = "";
                // The page shows the DBVersion from the registry, reduced to major and minor by
                // VersionType.MajorMinor.
                Assert.Equal(VersionType.MajorMinor(RegistryMgr.GetLorrazoRegistryValue("DBVersion", ref msg)), service.DBVersion);
                Assert.Equal(new[] { settings.Server, settings.Port }, new[] { service.DBMachineName, service.DBPortNumber });
            }
        }

        /// <summary>Fills the new-patient sheet as the user does.</summary>
        private static PatientViewModel Fill(CreatePatientViewModel create, string customID, string weight)
        {
            // The personal data sheet of the new-patient screen is a PatientViewModel, and it is
            // returned so the caller can read the PatientID it receives.
            PatientViewModel sheet = (PatientViewModel)create.PatientPersonalDataSheet;
            sheet.CustomID = customID;
            sheet.FirstName = "Anna";
            sheet.Surname = "Smit";
            // Year, month and day are set as the zero-padded strings the date pickers offer, and
            // gender as the option whose value is FEMALE.
            sheet.SelectedYear = "1980";
            sheet.SelectedMonth = "05";
            sheet.SelectedDay = "01";
            sheet.SelectedGender = sheet.GenderOptions.Single(o => o.Value == Enums.Gender.FEMALE);
            sheet.BodyHeight = "170";
            // The weight is set as typed text; an empty string leaves the sheet incomplete.
            sheet.BodyWeight = weight;
            return sheet;
        }

        /// <summary>
        /// The patient's active indication ID as the database holds it, or 0 when none is active;
        /// the lookup itself must succeed.
        /// </summary>
        private static int Active(int patientID)
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(ErrorCodeApp.NONE, uow.Indications.GetActiveIndicationIDForPatient(patientID, out int indicationID));
                return indicationID;
            }
        }
    }
}
