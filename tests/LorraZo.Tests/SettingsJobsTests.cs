/*
 * The settings jobs and the patient import through the sheets of
 * the settings screen as SettingsViewModel opens them, against the test database. Each test puts
 * back the settings rows it changes, since the database is shared by every test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using LorraZo.Business;
using LorraZo.Controller;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using LorraZo.StringResource;
using Xunit;
using static LorraZo.Model.DialogEnums;
using static LorraZo.Model.Enums;

namespace LorraZo.Tests
{
    /// <summary>
    /// The Database collection makes xUnit run these tests one after another, never in parallel
    /// with other tests in the collection, which the shared settings rows depend on.
    /// </summary>
    [Collection("Database")]
    public class SettingsJobsTests
    {
        /// <summary>
        /// Six hex characters from a fresh Guid, added to every name and custom ID a test creates,
        /// so the Single lookups below find only this run's rows.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// xUnit builds a new instance for each test method, so this constructor runs before every
        /// test.
        /// </summary>
        public SettingsJobsTests()
        {
            WpfStandIn.Install();
            DatabaseTests.Start();
        }

        [Fact]
        public void ExportFileUpdatesTheKnownPatientAndAddsTheNewAndTheIncompleteOnes()
        {
            // The patient inserted here has the custom ID of the first export line, so the import
            // counts that line as an existing patient.
            int knownID = Insert(PatientSettingsTests.NewPatient("B8a" + tag));
            string file = Path.Combine(Path.GetTempPath(), "lorrazo-export-" + tag + ".txt");
            // Each record has sixteen quoted fields, each followed by a semicolon. The second
            // record gives the date as yyyyMMdd, which the assertion below reads back as 15 March
            // 1965. The blank line and the third record, which is mostly empty, still leave counts
            // of one existing, one new and one incomplete patient.
            string[] lines = {
                "\"B8a" + tag + "\";\"Jansen\";\"\";\"\";\"Dorpsstraat\";\"12\";\"1234 AB\";\"Dorp\";\"\";\"0612\";\"19800501\";\"\";\"\";\"171\";\"0\";\"1\";",
                "\"B8b" + tag + "\";\"Berg\";\"van\";\"Bo\";\"\";\"\";\"\";\"\";\"0456\";\"\";\"19650315\";\"\";\"\";\"180\";\"80\";\"0\";",
                "",
                "\"B8c" + tag + "\";\"Cee\";\"\";\"Cy\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"1\";" };
            // The file is written before the screen opens and is overwritten twice inside the
            // block.
            File.WriteAllLines(file, lines);
            try
            {
                using (SettingsViewModel screen = new SettingsViewModel())
                {
                    // Only the sheet is selected here, with no group first, unlike the Sheet
                    // helper.
                    screen.OnLevel3SheetSelected(SettingsLevel3.IMPORT_PATIENTS);
                    // CurrentSheet holds the view model of the sheet just selected. The cast fails
                    // if another sheet type is open.
                    ManageImportPatientsVM import = (ManageImportPatientsVM)screen.CurrentSheet;
                    // SelectFile asks for the file in an OpenFileDialog, which Mono's WPF lacks: the
                    // two steps it runs on the chosen file run here, then the user's ticks and Import.
                    object[] check = { file, null };
                    // A file whose separator is | is checked with that separator, not with | read as an
                    // alternative that matches any line.
                    File.WriteAllLines(file, new[] { string.Join("|", Enumerable.Repeat("\"x\"", 16)) + "|", "not an export line" });
                    // The file now holds a pipe-separated line and a line that is not an export
                    // line, so the check must fail. Invoke writes an out or ref second parameter
                    // back into check[1], which the extract call uses after the valid file is
                    // restored.
                    Assert.False((bool)Call(import, "IsValidOldENTExportData", check));
                    // The real lines are put back before the positive check, so check[1] is filled
                    // from them.
                    File.WriteAllLines(file, lines);
                    Assert.True((bool)Call(import, "IsValidOldENTExportData", check));
                    import.ExtractSuccess = (bool)Call(import, "ExtractPatientsFromFile", file, check[1]);
                    // The counts are compared in one array, so a failure shows all three at once.
                    Assert.Equal(new[] { 1, 1, 1 }, new[] { import.CountExistingPatients, import.CountNewPatients, import.CountIncompletePatients });
                    import.ImportExistingPatients = import.ImportNewPatients = import.ImportIncompletePatients = true;
                    import.ImportCommand.Execute(null);
                    // ImportResult is compared with the localized success string, so this passes
                    // in whatever culture Strings uses.
                    Assert.Equal(Strings.Status_ImportSuccessful, import.ImportResult);
                }
                // The import is read back in a new unit of work after the screen has been
                // disposed.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Patient known = uow.Patients.GetByPrimaryKey(knownID);
                    // The street and the house number fields of the export line are joined into
                    // one Street value. Height is compared as a short, because Assert.Equal on
                    // object arrays needs the exact boxed type.
                    Assert.Equal(new object[] { "Jansen", "Dorpsstraat 12", "0612", (short)171 }, new object[] { known.Surname, known.Street, known.PhoneNo, known.Height });
                    Patient bo = uow.Patients.GetPatientWithCustomID("B8b" + tag);
                    Assert.Equal(new object[] { "Bo", new DateTime(1965, 3, 15), Gender.MALE, (short)180 },
                                 new object[] { bo.FirstName, bo.DateOfBirth, bo.GenderEnum, bo.Height });
                    // The incomplete record was imported too, because ImportIncompletePatients was
                    // ticked.
                    Assert.Equal("Cy", uow.Patients.GetPatientWithCustomID("B8c" + tag).FirstName);
                }
            }
            finally
            {
                // The temporary file is deleted whether or not an assertion failed.
                File.Delete(file);
            }
        }

        [Fact]
        public void ReferringClinicIsAddedRenamedAndDeletedWithItsIndicationLinks()
        {
            // The tag keeps the clinic name unique, which the Single lookups by name need.
            string name = "Clinic F2 " + tag;
            int clinicID, indicationID;
            using (SettingsViewModel screen = new SettingsViewModel())
            {
                ManageClinicVM clinics = Sheet<ManageClinicVM>(screen, SettingsLevel2.CLINICAL, SettingsLevel3.CLINICS);
                clinics.ClinicName = name;
                clinics.PhysicianName = "Dr. F";
                // Add only puts the clinic on the sheet's list. The Save on the next line is what
                // stores it, and the ID below is read from GlobalData only after that.
                clinics.AddClinicCommand.Execute(null);
                clinics.SaveClinicCommand.Execute(null);
                clinicID = GlobalData.AllReferClinics().Single(c => c.Clinic == name).ReferClinicID;
                // An indication that points at the clinic makes it in use, so deleting it later
                // asks a question.
                indicationID = NewIndication(new Indication { ReferClinicID = clinicID });

                // The sheet is opened again before each step, as a user coming back to it would,
                // and the row is found by its stored ID.
                clinics = Sheet<ManageClinicVM>(screen, SettingsLevel2.CLINICAL, SettingsLevel3.CLINICS);
                // Renaming means editing the Clinic property of the row view model and then saving
                // the sheet.
                clinics.ReferClinics.Single(c => c.ReferClinicID == clinicID).Clinic = name + " renamed";
                clinics.SaveClinicCommand.Execute(null);
                Assert.Equal(name + " renamed", GlobalData.ReferClinic(clinicID).Clinic);

                // In use: the user agrees to delete it. The delete then takes the item off the list
                // with ObservableCollection.Remove, which compares view models (DependencyObject.Equals,
                // not in Mono) and throws inside the sheet's catch after the row is marked deleted; so
                // the save button's state is not checked here.
                clinics = Sheet<ManageClinicVM>(screen, SettingsLevel2.CLINICAL, SettingsLevel3.CLINICS);
                // The answer scope covers only the delete command, so the save after it runs
                // without a prepared answer.
                using (new QuestionAnswers(DialogQuestionResult.BUTTON1))
                    clinics.ReferClinics.Single(c => c.ReferClinicID == clinicID).DeleteReferClinicCommand.Execute(null);
                clinics.SaveClinicCommand.Execute(null);
            }
            // After the screen is disposed, GlobalData no longer knows the clinic. The linked
            // indication still exists, but its ReferClinicID has been set to 0.
            Assert.Null(GlobalData.ReferClinic(clinicID));
            using (UnitOfWork uow = new UnitOfWork()) Assert.Equal(0, uow.Indications.GetByPrimaryKey(indicationID).ReferClinicID);
        }

        [Fact]
        public void InjuryIsAddedRenamedAndDeletedOnlyWhenNoIndicationUsesIt()
        {
            // StatusDialogs collects the status dialogs shown while it is alive. It is disposed
            // after the screen, because using blocks end in reverse order.
            using (StatusDialogs dialogs = new StatusDialogs())
            using (SettingsViewModel screen = new SettingsViewModel())
            {
                ManageInjuryVM injuries = Sheet<ManageInjuryVM>(screen, SettingsLevel2.CLINICAL, SettingsLevel3.INJURIES);
                // Both injuries are added before a single save, which stores them together.
                foreach (string name in new[] { "Knee F3 " + tag, "Hip F3 " + tag })
                {
                    injuries.InjuryName = name;
                    injuries.AddInjuryCommand.Execute(null);
                }
                injuries.SaveInjuryCommand.Execute(null);
                int usedID = GlobalData.AllInjuries().Single(i => i.Name == "Knee F3 " + tag).InjuryID;
                int unusedID = GlobalData.AllInjuries().Single(i => i.Name == "Hip F3 " + tag).InjuryID;
                // Only the Knee injury gets an indication, so it is the one in use.
                NewIndication(new Indication { InjuryID = usedID });

                // Deleting the unused one meets ObservableCollection.Remove as in the clinic test.
                injuries = Sheet<ManageInjuryVM>(screen, SettingsLevel2.CLINICAL, SettingsLevel3.INJURIES);
                InjuryViewModel used = injuries.Injuries.Single(i => i.InjuryID == usedID);
                // Deleting an injury that an indication uses is refused with a status dialog.
                // Assert.Single also proves no other dialog was shown up to this point.
                used.DeleteInjuryCommand.Execute(null);
                Assert.Equal(Strings.Info_CannotDeleteIndication, Assert.Single(dialogs.Shown).StatusText);
                // The refused row stays on the list, so it can still be renamed and saved in the
                // same pass as the other delete.
                used.Name = "Knee F3 renamed " + tag;
                injuries.Injuries.Single(i => i.InjuryID == unusedID).DeleteInjuryCommand.Execute(null);
                injuries.SaveInjuryCommand.Execute(null);
                // After the save, the used injury has its new name and the deleted one's lookup
                // gives an empty string.
                Assert.Equal(new[] { "Knee F3 renamed " + tag, "" }, new[] { GlobalData.Injury(usedID), GlobalData.Injury(unusedID) });
            }
        }

        [Fact]
        public void ExtraPatientFieldIsNamedAndDeletingItClearsThePatientsValues()
        {
            // The extra-field settings are captured first, so the finally can restore them
            // whatever the test changed.
            ExtraPatientFields before;
            using (UnitOfWork uow = new UnitOfWork()) before = uow.UserSettings.GetExtraPatientFields();
            // An empty custom ID is passed here, and only Extra1 is filled, with a value the field
            // delete must clear.
            Patient patient = PatientSettingsTests.NewPatient("");
            patient.Extra1 = "Policy 42";
            int patientID = Insert(patient);
            try
            {
                using (SettingsViewModel screen = new SettingsViewModel())
                {
                    // The new field name is added and saved, and the assertion reads the result
                    // back as slot 1, enabled, with that name.
                    ManagePatientFieldVM fields = Sheet<ManagePatientFieldVM>(screen, SettingsLevel2.CLINICAL, SettingsLevel3.PATIENT_FIELD);
                    fields.NewFieldName = "Insurer";
                    fields.AddFieldCommand.Execute(null);
                    fields.SaveFieldCommand.Execute(null);
                    using (UnitOfWork uow = new UnitOfWork())
                        Assert.Equal(new object[] { true, "Insurer" }, new object[] { uow.UserSettings.GetExtraPatientFields().Extra1Enable, uow.UserSettings.GetExtraPatientFields().Extra1Name });

                    // Deleting the field asks whether to delete the patients' data; yes deletes it on save.
                    fields = Sheet<ManagePatientFieldVM>(screen, SettingsLevel2.CLINICAL, SettingsLevel3.PATIENT_FIELD);
                    // The yes answer to the question about the patients' data makes the save also
                    // clear Extra1 on every patient.
                    using (new QuestionAnswers(DialogQuestionResult.BUTTON1))
                        fields.DeleteField1Command.Execute(null);
                    fields.SaveFieldCommand.Execute(null);
                }
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Assert.False(uow.UserSettings.GetExtraPatientFields().Extra1Enable);
                    // The patient's value becomes an empty string, not null.
                    Assert.Equal("", uow.Patients.GetByPrimaryKey(patientID).Extra1);
                }
            }
            finally
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // Only the field settings are put back. The inserted patient stays in the
                    // database.
                    uow.UserSettings.SetExtraPatientFields(before);
                    uow.SaveUow(out int saved);
                }
            }
        }

        [Fact]
        public void TrainingDefaultsTheSettingsScreenSavesAreWhatTheSeriesAndTheCardWriterRead()
        {
            // Six keys: bike power, step level and strength reps, cardio time, and the two
            // relative defaults. The finally restores exactly these.
            TrainingDefaultEnum[] keys = { TrainingDefaultEnum.BIKE_POWER, TrainingDefaultEnum.STEP_LEVEL, TrainingDefaultEnum.STRENGTH_REPS,
                                           TrainingDefaultEnum.CARDIO_TIME, TrainingDefaultEnum.BIKE_PERC_MAX_HR, TrainingDefaultEnum.STRENGTH_TARGET_PERC };
            Dictionary<TrainingDefaultEnum, int> before;
            // Each key's current value is read before the sheet changes it.
            using (UnitOfWork uow = new UnitOfWork()) before = keys.ToDictionary(k => k, k => uow.TrainingDefaults.GetTrainingDefaultValue(k));
            try
            {
                using (SettingsViewModel screen = new SettingsViewModel())
                {
                    ManageTrainDefaultVM defaults = Sheet<ManageTrainDefaultVM>(screen, SettingsLevel2.TRAINING, SettingsLevel3.TRAIN_DEFAULTS);
                    defaults.BikePower = 125;
                    defaults.StepLevel = 7;
                    defaults.StrengthReps = 15;
                    defaults.CardioTime = 900;
                    defaults.BikePercMaxHR = 65;
                    defaults.StrengthTargetPerc = 75;
                    // One save stores all six properties set on the sheet.
                    defaults.SaveTrainDefaultCommand.Execute(null);
                }
                // ExportDataGatherer (heart-rate series of a bike) and the series defaults of
                // MachineDetailViewModelBase.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // The expected values follow the order of the setters above. Each is read
                    // through a getter other than GetTrainingDefaultValue: for example, BikePower
                    // 125 comes back as the bike's absolute POWER_W default, and CardioTime 900 as
                    // the bike's TIME_S default.
                    Assert.Equal(new[] { 125, 7, 15, 900, 65, 75 }, new[] {
                        uow.TrainingDefaults.GetDefCardioAbsoluteValue((int)CardioMachineID.BIKE, QuantityID.POWER_W),
                        uow.TrainingDefaults.GetDefCardioAbsoluteValue((int)CardioMachineID.STEPPER, QuantityID.LEVEL),
                        uow.TrainingDefaults.GetDefStrengthAbsoluteValue(QuantityID.REPS),
                        uow.TrainingDefaults.GetDefCardioAbsoluteValue((int)CardioMachineID.BIKE, QuantityID.TIME_S),
                        uow.TrainingDefaults.GetDefHRMaxRelativeValue((int)CardioMachineID.BIKE),
                        uow.TrainingDefaults.GetDefStrengthRelativeValue() });
                }
            }
            finally
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // Every key is written back from the captured dictionary and saved in one unit
                    // of work.
                    foreach (var entry in before) uow.TrainingDefaults.SetTrainingDefaultValue(entry.Key, entry.Value);
                    uow.SaveUow(out int saved);
                }
            }
        }

        [Fact]
        public void MotionOptionLeftOutOfTestsIsExcludedFromTestResultsOnly()
        {
            try
            {
                // Turning heart rate off for tests should change only the list of quantities
                // excluded from test results.
                SetHeartRateInTests(false);
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // The excluded test list must hold HR_BPM and nothing else, and the training
                    // exclusions must stay empty.
                    Assert.Equal(new[] { QuantityID.HR_BPM }, uow.UserSettings.GetExcludedMotionTestQuanIDs().ToArray());
                    Assert.Empty(uow.UserSettings.GetExcludedMotionTrainingQuanIDs());
                }
            }
            finally
            {
                // Heart rate is turned back on for tests whether or not the assertions passed.
                SetHeartRateInTests(true);
            }
        }

        [Fact]
        public void CreatedExerciseIsKnownAfterSaveAndUnusedExerciseAndManualTestAreDeleted()
        {
            string name = "Single leg press " + tag, manual = "Plank " + tag;
            int exerciseID, extraTestID;
            // CreateDialog stands in for the create dialog and fills in this name when the command
            // shows it.
            CreateDialog create = new CreateDialog { Name = name };
            using (SettingsViewModel screen = new SettingsViewModel())
            {
                // The Create button of a strength exercise's row hands the command that row's machine.
                ManageExerciseVM exercises = Sheet<ManageExerciseVM>(screen, SettingsLevel2.GYM, SettingsLevel3.EXERCISE);
                // The handler receives the dialog view model sent under this message key. It is
                // unregistered in the finally, so later tests never reach it.
                Msg.Messenger.Register<CreateStrengthExerciseVM>("SHOW_DIALOG_CREATE_STRENGTH_EXERCISE", create.OnShow);
                try
                {
                    // This call passes no machine group. Because the name lookup below uses
                    // Single, it must not create an exercise with this name.
                    exercises.AddExerciseCommand.Execute(null);   // the row of an exercise whose machine is not in the gym
                    // The row with MachineID 1 supplies the group, so the created exercise belongs
                    // to machine 1, as the assertion below checks.
                    exercises.AddExerciseCommand.Execute(exercises.ExercisesStrength.First(e => e.MachineID == 1).MachineGroup);
                }
                finally
                {
                    Msg.Messenger.Unregister(create);
                }
                // The exercise sheet is saved before the manual-test sheet is opened, since
                // opening another sheet replaces CurrentSheet.
                exercises.SaveExerciseCommand.Execute(null);
                ManageExtraTestVM tests = Sheet<ManageExtraTestVM>(screen, SettingsLevel2.GYM, SettingsLevel3.MANUAL_TEST);
                tests.ExtraTestName = manual;
                tests.ExtraTestUnit = "s";
                tests.AddManualCommand.Execute(null);
                tests.SaveManualCommand.Execute(null);
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // The new IDs are read from a fresh unit of work after both saves. Single
                    // fails if the names matched none or more than one row.
                    exerciseID = uow.Exercises.GetAll().Single(e => e.Name == name).ExerciseID;
                    extraTestID = uow.ExtraTests.GetAllExtraTests().Single(e => e.Name == manual).ExtraTestID;
                }
                // GlobalData sees the saved exercise as a strength series on machine 1, with no
                // restart in between.
                Assert.Equal(new object[] { SeriesType.SERIES_STRENGTH, 1 },
                             new object[] { GlobalData.ExerIDTestID_Series(exerciseID), GlobalData.ExerIDTestID_MachineID(exerciseID) });

                // Nothing refers to them, so they are deleted. Each delete then meets
                // ObservableCollection.Contains/Remove as in the clinic test, before it enables the
                // save button.
                exercises = Sheet<ManageExerciseVM>(screen, SettingsLevel2.GYM, SettingsLevel3.EXERCISE);
                // Both deletes are followed by their sheet's save, and only then are the rows
                // checked for absence.
                exercises.ExercisesStrength.Single(e => e.ExerciseID == exerciseID).DeleteExerciseCommand.Execute(null);
                exercises.SaveExerciseCommand.Execute(null);
                tests = Sheet<ManageExtraTestVM>(screen, SettingsLevel2.GYM, SettingsLevel3.MANUAL_TEST);
                tests.ExtraTests.Single(e => e.ExtraTestID == extraTestID).DeleteExtraCommand.Execute(null);
                tests.SaveManualCommand.Execute(null);
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                // GetByPrimaryKey gives null for the deleted exercise. The manual test is checked
                // by scanning the full list instead.
                Assert.Null(uow.Exercises.GetByPrimaryKey(exerciseID));
                Assert.DoesNotContain(uow.ExtraTests.GetAllExtraTests(), e => e.ExtraTestID == extraTestID);
            }
        }

        [Fact]
        public void ChosenLanguageSwapsTheNamesOfMachinesAndExercisesInTheDatabase()
        {
            // Start returns the connection settings that the raw SQL calls need.
            DBSettings settings = DatabaseTests.Start();
            LanguageEnum installed;
            string machine, exercise;
            using (UnitOfWork uow = new UnitOfWork())
            {
                installed = uow.UserSettings.GetLanguage();
                machine = uow.Machines.GetByPrimaryKey(1).Name;
                exercise = uow.Exercises.GetByPrimaryKey(1).Name;
            }
            // The German names of machine 1 and exercise 1, as a German language table holds them.
            DatabaseTests.Sql(settings, "REPLACE INTO `" + settings.Database + "`.de_machine (MachineID, Name) VALUES (1, 'Beinpresse'); " +
                                        "REPLACE INTO `" + settings.Database + "`.de_exercise (ExerciseID, Name) VALUES (1, 'Beinpresse Uebung')");
            // The thread cultures, the Strings culture and the stored language property are
            // captured so the finally can put them back after the language saves.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture, uiCulture = Thread.CurrentThread.CurrentUICulture, strings = Strings.Culture;
            IDictionary properties = Application.Current.Properties;
            object language = properties[AppProperty.LANGUAGE];
            try
            {
                // The language is saved through the settings sheet, so the database names are
                // swapped the way the screen swaps them.
                SaveLanguage(LanguageEnum.GERMAN);
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // After the save, machine 1 and exercise 1 carry the names written into the
                    // German tables.
                    Assert.Equal(new object[] { "Beinpresse", "Beinpresse Uebung", LanguageEnum.GERMAN },
                                 new object[] { uow.Machines.GetByPrimaryKey(1).Name, uow.Exercises.GetByPrimaryKey(1).Name, uow.UserSettings.GetLanguage() });
                }
            }
            finally
            {
                // The installed language is saved back before anything else in the finally, so the
                // names revert before the German rows are deleted.
                SaveLanguage(installed);
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
                Strings.Culture = strings;
                // A property that was absent before is removed, not stored as null.
                if (language == null) properties.Remove(AppProperty.LANGUAGE); else properties[AppProperty.LANGUAGE] = language;
                // The delete matches both the ID and the inserted name, so it removes only the
                // rows this test wrote.
                DatabaseTests.Sql(settings, "DELETE FROM `" + settings.Database + "`.de_machine WHERE MachineID = 1 AND Name = 'Beinpresse'; " +
                                            "DELETE FROM `" + settings.Database + "`.de_exercise WHERE ExerciseID = 1 AND Name = 'Beinpresse Uebung'");
                DatabaseTests.Start();
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                // The check after the finally shows the names and the language are back to the
                // values read at the start.
                Assert.Equal(new object[] { machine, exercise, installed },
                             new object[] { uow.Machines.GetByPrimaryKey(1).Name, uow.Exercises.GetByPrimaryKey(1).Name, uow.UserSettings.GetLanguage() });
            }
        }

        [Fact]
        public void EnergyUnitChosenInSettingsIsTheOneResultsAreShownIn()
        {
            try
            {
                // Choosing kJ for energy also switches the work unit to WORK_KJ, as the next
                // assertion expects.
                SetEnergyUnit(QuantityID.ENERGY_KJ);
                using (UnitOfWork uow = new UnitOfWork())
                    Assert.Equal(new[] { QuantityID.ENERGY_KJ, QuantityID.WORK_KJ }, new[] { uow.UserSettings.GetUnitEnergy(), uow.UserSettings.GetUnitWork() });
                // 100.0 kcal recorded by a machine, shown in kJ.
                Assert.Equal("419", ConvertToDisplay.kJOrKcalToString(1000, 1));
            }
            finally
            {
                // kcal is set back whether or not the assertions passed.
                SetEnergyUnit(QuantityID.ENERGY_KCAL);
            }
            // The comma is replaced because the current culture may format the decimal separator
            // as a comma.
            Assert.Equal("100.0", ConvertToDisplay.kJOrKcalToString(1000, 1).Replace(',', '.'));
        }

        [Fact]
        public void ReportFolderIsDeletedAndTheLogFolderStoredWhereTheReportsAndTheLogReadThem()
        {
            string log;
            using (UnitOfWork uow = new UnitOfWork())
            {
                // The log path is read before the test changes it, so the finally can restore it.
                log = uow.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
                // Folders are added through a FolderBrowserDialog, which needs a display: these two
                // are stored as AddTestReportLocation and AddTrainingReportLocation store them.
                uow.FileLocations.Insert(new FileLocation { Name = "/tmp/tests-" + tag, DirType = (int)FileLocationType.TEST_REPORT });
                uow.FileLocations.Insert(new FileLocation { Name = "/tmp/trainings-" + tag, DirType = (int)FileLocationType.TRAINING_REPORT });
                // Both folders must be saved before the screen opens, so the sheet lists them.
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            try
            {
                using (SettingsViewModel screen = new SettingsViewModel())
                {
                    // The log folder as EditLogFileLocation sets it from the dialog; the delete meets
                    // ObservableCollection.Remove as in the clinic test.
                    ManageFileLocationVM locations = Sheet<ManageFileLocationVM>(screen, SettingsLevel2.SYSTEM, SettingsLevel3.FILE_LOCATION);
                    // Setting LogFileDir directly does what EditLogFileLocation does after its
                    // dialog.
                    locations.LogFileDir = "/tmp/log-" + tag;
                    // The test-report folder is deleted by its tag-suffixed name. The
                    // training-report folder is kept, and the assertions check both.
                    locations.TestReportDirs.Single(f => f.Name == "/tmp/tests-" + tag).DeleteFileLocationCommand.Execute(null);
                    locations.SaveFileLocationCommand.Execute(null);
                }
                // TestPDFOptionsViewModel, TrainingPDFOptionsViewModel (type 2) and App.OnStartup.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Assert.DoesNotContain("/tmp/tests-" + tag, uow.FileLocations.GetFileLocationStringsOfType((int)FileLocationType.TEST_REPORT));
                    Assert.Contains("/tmp/trainings-" + tag, uow.FileLocations.GetFileLocationStringsOfType(2));
                    Assert.Equal("/tmp/log-" + tag, uow.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH));
                }
            }
            finally
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.SystemSettings.SetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH, log);
                    // The kept training-report folders with this run's tag are removed. The
                    // test-report one was deleted by the test itself.
                    uow.FileLocations.GetFileLocationsOfType((int)FileLocationType.TRAINING_REPORT).Where(f => f.Name.EndsWith(tag)).ToList()
                       .ForEach(f => uow.FileLocations.Delete(f));
                    uow.SaveUow(out int saved);
                }
                // The stored log folder is handed back to Logger after the setting is restored.
                Logger.InitLogDirectory(log);
            }
        }

        /// <summary>Opens a sheet as the settings screen's buttons do: its group, then the sheet.</summary>
        private static T Sheet<T>(SettingsViewModel screen, SettingsLevel2 group, SettingsLevel3 sheet)
        {
            // The group must be selected before the sheet, as the screen's buttons do. The cast
            // fails if the sheet is of another type.
            screen.OnLevel2SheetSelected(group);
            screen.OnLevel3SheetSelected(sheet);
            return (T)screen.CurrentSheet;
        }

        private static void SaveLanguage(LanguageEnum language)
        {
            // Each helper uses its own screen, which is disposed after the save.
            using (SettingsViewModel screen = new SettingsViewModel())
            {
                ManageLanguageVM sheet = Sheet<ManageLanguageVM>(screen, SettingsLevel2.SYSTEM, SettingsLevel3.LANG);
                // Single fails if the options do not hold exactly one entry for the language.
                sheet.SelectedLanguage = sheet.LanguageOptions.Single(o => o.Value == language);
                sheet.SaveLanguageCommand.Execute(null);
            }
        }

        private static void SetHeartRateInTests(bool include)
        {
            using (SettingsViewModel screen = new SettingsViewModel())
            {
                ManageDisplayResultsVM sheet = Sheet<ManageDisplayResultsVM>(screen, SettingsLevel2.TRAINING, SettingsLevel3.DISPLAY_RESULT);
                // Only the heart-rate option's test flag is changed. Its training flag is left as
                // it is.
                sheet.MotionOptions.Single(o => o.DBMotionOption.NameEnum == QuantityID.HR_BPM).IncludeTest = include;
                sheet.SaveDisplayResultsCommand.Execute(null);
            }
        }

        private static void SetEnergyUnit(QuantityID unit)
        {
            using (SettingsViewModel screen = new SettingsViewModel())
            {
                ManageUnitsVM sheet = Sheet<ManageUnitsVM>(screen, SettingsLevel2.SYSTEM, SettingsLevel3.UNITS);
                // The chosen energy option is saved through the sheet. The work unit read in the
                // test follows from this.
                sheet.SelectedUnitEnergy = sheet.UnitEnergyOptions.Single(o => o.Value == unit);
                sheet.SaveUnitsCommand.Execute(null);
            }
        }

        private static object Call(object vm, string name, params object[] args)
        {
            // GetMethod returns null when no non-public instance method has this name, and Invoke
            // wraps any exception the method throws in a TargetInvocationException. Out or ref
            // values are copied back into args.
            return vm.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, args);
        }

        private static int Insert(Patient patient)
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Patients.Insert(patient);
                // The save must report NONE. The PatientID read after it is the key the tests look
                // the patient up by.
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            return patient.PatientID;
        }

        private static int NewIndication(Indication indication)
        {
            // Every indication goes on patient 1, with a creation date and empty remarks; callers
            // set only the clinic or injury link.
            indication.PatientID = 1;
            indication.CreationDate = DateTime.Now;
            indication.Remarks = "";
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Indications.Insert(indication);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            // The ID read after the save is what the tests later look the indication up by.
            return indication.IndicationID;
        }

        /// <summary>Does what the create-exercise dialog's OK does after the user named the exercise.</summary>
        private class CreateDialog
        {
            public string Name;
            /// <summary>
            /// Called through the messenger with the dialog's view model, before the create command
            /// continues.
            /// </summary>
            public void OnShow(CreateStrengthExerciseVM dialog)
            {
                dialog.NewExercise.Name = Name;
                // Besides the name, a short name is filled in before the create command runs.
                dialog.NewExercise.ShortName = "SLP";
                dialog.DialogCreateStrengthCommand.Execute(null);
            }
        }
    }
}
