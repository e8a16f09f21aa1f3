/*
 * The settings jobs F2, F3, F5 to F8, F11 and F12 and the patient import B8 through the calls
 * their view models make, against the test database. Each test puts back the settings rows it
 * changes, since the database is shared by every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using LorraZo.Business;
using LorraZo.Common.ImportUtils;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using Xunit;
using static LorraZo.Model.Enums;

namespace LorraZo.Tests
{
    [Collection("Database")]
    public class SettingsJobsTests
    {
        public SettingsJobsTests()
        {
            DatabaseTests.Start();
        }

        [Fact]
        public void ExportFileUpdatesTheKnownPatientAndAddsTheNewAndTheIncompleteOnes()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            int knownID;
            using (UnitOfWork uow = new UnitOfWork())
            {
                Patient known = PatientSettingsTests.NewPatient("B8a" + tag);
                uow.Patients.Insert(known);
                uow.SaveUow(out int saved);
                knownID = known.PatientID;
            }
            string file = Path.Combine(Path.GetTempPath(), "lorrazo-export-" + tag + ".txt");
            File.WriteAllLines(file, new[] {
                "\"B8a" + tag + "\";\"Jansen\";\"\";\"\";\"Dorpsstraat\";\"12\";\"1234 AB\";\"Dorp\";\"\";\"0612\";\"19800501\";\"\";\"\";\"171\";\"0\";\"1\";",
                "\"B8b" + tag + "\";\"Berg\";\"van\";\"Bo\";\"\";\"\";\"\";\"\";\"0456\";\"\";\"19650315\";\"\";\"\";\"180\";\"80\";\"0\";",
                "",
                "\"B8c" + tag + "\";\"Cee\";\"\";\"Cy\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"\";\"1\";" });
            try
            {
                // ManageImportPatientsVM.IsValidOldENTExportData: the separator after the first
                // quoted field, and 15 quoted fields each followed by it on every line.
                string field = "\"[^\"]*\"";
                string separator = PatientFileImport.GetFirstFieldSeparator(file, field, "[^\"]+", out int count);
                Assert.Equal(new object[] { ";", 16 }, new object[] { separator, count });
                Assert.True(PatientFileImport.IsFileValid(file, "^(" + field + separator + "){15}", validateAll: true, concat: false));

                // ExtractPatientsFromFile / ExtractPatient: the known custom ID is updated in the
                // import's own unit of work, the others become new or, without a birth date,
                // incomplete patients; Import saves the three groups.
                string[] names = { "CustomID", "Surname", "MiddleName", "FirstName", "Street", "StreetNr", "Postcode", "City",
                                   "PhoneNo", "PhoneNo2", "DateOfBirth", "xxx1", "xxx2", "Height", "Weight", "Gender" };
                Regex pattern = new Regex("^" + string.Join("[^\"]+", names.Select(n => "\"(?<_" + n + ">[^\"]*)\"")));
                List<Patient> added = new List<Patient>();
                using (UnitOfWork existing = new UnitOfWork())
                {
                    foreach (Match m in File.ReadAllLines(file).Select(l => pattern.Match(l)).Where(m => m.Success))
                    {
                        DateTime? dob = PatientFileImport.GetDateFromStringYYYYMMDD(m.Groups["_DateOfBirth"].Value);
                        string street = m.Groups["_Street"].Value + (m.Groups["_StreetNr"].Value != "" ? " " + m.Groups["_StreetNr"].Value : "");
                        Patient patient = existing.Patients.GetPatientWithCustomID(m.Groups["_CustomID"].Value);
                        if (patient != null)
                        {
                            patient.Surname = m.Groups["_Surname"].Value;
                            patient.Street = street;
                            patient.PhoneNo = m.Groups["_PhoneNo2"].Value;
                            patient.UpdateDate = DateTime.Today;
                            continue;
                        }
                        patient = new Patient { CustomID = m.Groups["_CustomID"].Value, Surname = m.Groups["_Surname"].Value,
                                                MiddleName = m.Groups["_MiddleName"].Value, FirstName = m.Groups["_FirstName"].Value,
                                                Street = street, Postcode = "", City = "", PhoneNo = m.Groups["_PhoneNo"].Value,
                                                DateOfBirth = dob ?? TrainingFormula.DEFAULT_DOB(), Height = short.Parse("0" + m.Groups["_Height"].Value),
                                                Weight = short.Parse("0" + m.Groups["_Weight"].Value),
                                                GenderEnum = m.Groups["_Gender"].Value == "0" ? Gender.MALE : Gender.FEMALE,
                                                CreationDate = DateTime.Today, UpdateDate = DateTime.Today, Country = "", Email = "", Extra1 = "", Extra2 = "" };
                        if (!(dob != null && patient.IsModelValid))
                            patient.MakePatientSaveable();
                        added.Add(patient);
                    }
                    Assert.Equal(ErrorCodeApp.NONE, existing.SaveUow(out int saved));
                }
                using (UnitOfWork uow = new UnitOfWork())
                {
                    added.ForEach(p => uow.Patients.Insert(p));
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }

                using (UnitOfWork uow = new UnitOfWork())
                {
                    Patient known = uow.Patients.GetByPrimaryKey(knownID);
                    Assert.Equal(new[] { "Jansen", "Dorpsstraat 12", "0612" }, new[] { known.Surname, known.Street, known.PhoneNo });
                    Patient bo = uow.Patients.GetPatientWithCustomID("B8b" + tag);
                    Assert.Equal(new object[] { "Bo", new DateTime(1965, 3, 15), Gender.MALE, (short)180 },
                                 new object[] { bo.FirstName, bo.DateOfBirth, bo.GenderEnum, bo.Height });
                    Assert.Equal("Cy", uow.Patients.GetPatientWithCustomID("B8c" + tag).FirstName);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReferringClinicIsAddedRenamedAndDeletedWithItsIndicationLinks()
        {
            int clinicID, indicationID;
            int saved;
            // ManageClinicVM: AddClinic, then SaveClinic.
            using (UnitOfWork uow = new UnitOfWork())
            {
                ReferClinic clinic = new ReferClinic { Clinic = "Clinic F2", Physician = "Dr. F", PhoneNo = "" };
                uow.ReferClinics.Insert(clinic);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out saved));
                clinicID = clinic.ReferClinicID;
                Indication indication = new Indication { PatientID = 1, CreationDate = DateTime.Now, ReferClinicID = clinicID, Remarks = "" };
                uow.Indications.Insert(indication);
                uow.SaveUow(out saved);
                indicationID = indication.IndicationID;
            }
            // ReferClinicViewModel.Clinic, then SaveClinic, which invalidates the cached clinics.
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.ReferClinics.GetReferClinics(out List<ReferClinic> clinics);
                clinics.Single(c => c.ReferClinicID == clinicID).Clinic = "Clinic F2 renamed";
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out saved));
            }
            GlobalData.InvalidateReferClinics();
            Assert.Equal("Clinic F2 renamed", GlobalData.ReferClinic(clinicID).Clinic);

            // OnReferClinicDeleteRequest on a clinic in use (the user agrees), then SaveClinic.
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.True(uow.Indications.ReferClinicIDInUse(clinicID));
                uow.ReferClinics.Delete(uow.ReferClinics.GetByPrimaryKey(clinicID));
                uow.Indications.DeleteReferClinicIDsFromIndications(new List<int> { clinicID });
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out saved));
            }
            GlobalData.InvalidateReferClinics();
            Assert.Null(GlobalData.ReferClinic(clinicID));
            using (UnitOfWork uow = new UnitOfWork()) Assert.Equal(0, uow.Indications.GetByPrimaryKey(indicationID).ReferClinicID);
        }

        [Fact]
        public void InjuryIsAddedRenamedAndDeletedOnlyWhenNoIndicationUsesIt()
        {
            int usedID, unusedID, saved;
            // ManageInjuryVM: AddInjury twice, one taken up by an indication (B5), SaveInjury.
            using (UnitOfWork uow = new UnitOfWork())
            {
                Injury used = new Injury { Name = "Knee F3" };
                Injury unused = new Injury { Name = "Hip F3" };
                uow.Injuries.Insert(used);
                uow.Injuries.Insert(unused);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out saved));
                usedID = used.InjuryID;
                unusedID = unused.InjuryID;
                uow.Indications.Insert(new Indication { PatientID = 1, CreationDate = DateTime.Now, InjuryID = usedID, Remarks = "" });
                uow.SaveUow(out saved);
            }
            // InjuryViewModel.Name and OnInjuryDeleteRequest, then SaveInjury.
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Injuries.GetInjuries(out List<Injury> injuries);
                injuries.Single(i => i.InjuryID == usedID).Name = "Knee F3 renamed";
                Assert.True(uow.Indications.InjuryIDInUse(usedID));
                Assert.False(uow.Indications.InjuryIDInUse(unusedID));
                uow.Injuries.Delete(injuries.Single(i => i.InjuryID == unusedID));
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out saved));
            }
            GlobalData.InvalidateInjuries();
            Assert.Equal(new[] { "Knee F3 renamed", "" }, new[] { GlobalData.Injury(usedID), GlobalData.Injury(unusedID) });
        }

        [Fact]
        public void ExtraPatientFieldIsNamedAndTurningItOffClearsThePatientsValues()
        {
            ExtraPatientFields before;
            using (UnitOfWork uow = new UnitOfWork()) before = uow.UserSettings.GetExtraPatientFields();
            int patientID = NewPatientWithExtra1("Policy 42");
            try
            {
                // ManagePatientFieldVM: name and enable field 1, SavePatientField.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    ExtraPatientFields fields = uow.UserSettings.GetExtraPatientFields();
                    fields.Extra1Enable = true;
                    fields.Extra1Name = "Insurer";
                    uow.UserSettings.SetExtraPatientFields(fields);
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }
                using (UnitOfWork uow = new UnitOfWork())
                {
                    ExtraPatientFields fields = uow.UserSettings.GetExtraPatientFields();
                    Assert.Equal(new object[] { true, "Insurer" }, new object[] { fields.Extra1Enable, fields.Extra1Name });
                    // Turning it off asks whether to delete the data; yes deletes it on save.
                    fields.Extra1Enable = false;
                    uow.UserSettings.SetExtraPatientFields(fields);
                    uow.Patients.DeleteAllExtra1Data();
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Assert.False(uow.UserSettings.GetExtraPatientFields().Extra1Enable);
                    Assert.Equal("", uow.Patients.GetByPrimaryKey(patientID).Extra1);
                }
            }
            finally
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.UserSettings.SetExtraPatientFields(before);
                    uow.SaveUow(out int saved);
                }
            }
        }

        [Fact]
        public void TrainingDefaultsTheSettingsScreenSavesAreWhatTheSeriesAndTheCardWriterRead()
        {
            TrainingDefaultEnum[] keys = { TrainingDefaultEnum.BIKE_POWER, TrainingDefaultEnum.BIKE_TORQUE, TrainingDefaultEnum.STEP_LEVEL,
                                           TrainingDefaultEnum.STRENGTH_REPS, TrainingDefaultEnum.CARDIO_TIME, TrainingDefaultEnum.MILL_SPEED,
                                           TrainingDefaultEnum.BIKE_PERC_MAX_HR, TrainingDefaultEnum.STRENGTH_TARGET_PERC };
            int[] values = { 125, 25, 7, 15, 900, 55, 65, 75 };
            Dictionary<TrainingDefaultEnum, int> before;
            using (UnitOfWork uow = new UnitOfWork()) before = keys.ToDictionary(k => k, k => uow.TrainingDefaults.GetTrainingDefaultValue(k));
            try
            {
                // ManageTrainDefaultVM: the rows it loads by key, their DefaultVal, SaveTrainDefault.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    for (int i = 0; i < keys.Length; i++) uow.TrainingDefaults.GetTrainingDefaultSetting(keys[i]).DefaultVal = values[i];
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }
                // ExportDataGatherer (heart-rate series of a bike and a stepper) and the series
                // defaults of MachineDetailViewModelBase.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Assert.Equal(values, new[] {
                        uow.TrainingDefaults.GetDefCardioAbsoluteValue((int)CardioMachineID.BIKE, QuantityID.POWER_W),
                        uow.TrainingDefaults.GetDefCardioAbsoluteValue((int)CardioMachineID.BIKE, QuantityID.TORQUE_NM),
                        uow.TrainingDefaults.GetDefCardioAbsoluteValue((int)CardioMachineID.STEPPER, QuantityID.LEVEL),
                        uow.TrainingDefaults.GetDefStrengthAbsoluteValue(QuantityID.REPS),
                        uow.TrainingDefaults.GetDefCardioAbsoluteValue((int)CardioMachineID.BIKE, QuantityID.TIME_S),
                        uow.TrainingDefaults.GetDefCardioAbsoluteValue((int)CardioMachineID.MILL, QuantityID.V_KMH),
                        uow.TrainingDefaults.GetDefHRMaxRelativeValue((int)CardioMachineID.BIKE),
                        uow.TrainingDefaults.GetDefStrengthRelativeValue() });
                }
            }
            finally
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    foreach (var entry in before) uow.TrainingDefaults.SetTrainingDefaultValue(entry.Key, entry.Value);
                    uow.SaveUow(out int saved);
                }
            }
        }

        [Fact]
        public void MotionOptionLeftOutOfTestsIsExcludedFromTestResultsOnly()
        {
            int saved;
            try
            {
                // ManageDisplayResultsVM: MotionOptionViewModel.IncludeTest = false, SaveDisplayResults.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.UserSettings.GetAllMotionOptions().Single(o => o.NameEnum == QuantityID.HR_BPM).InTest = 0;
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out saved));
                }
                // FilterTestItemViewModel / MotionResultTestItemDetail and the training converter.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Assert.Equal(new[] { QuantityID.HR_BPM }, uow.UserSettings.GetExcludedMotionTestQuanIDs().ToArray());
                    Assert.Empty(uow.UserSettings.GetExcludedMotionTrainingQuanIDs());
                }
            }
            finally
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.UserSettings.GetAllMotionOptions().Single(o => o.NameEnum == QuantityID.HR_BPM).InTest = 1;
                    uow.SaveUow(out saved);
                }
            }
        }

        [Fact]
        public void CreatedExerciseIsKnownAfterSaveAndUnusedExerciseAndManualTestAreDeleted()
        {
            int exerciseID, extraTestID, saved;
            // ManageExerciseVM.CreateStrengthExercise (CreateStrengthExerciseVM), SaveExercise.
            using (UnitOfWork uow = new UnitOfWork())
            {
                exerciseID = uow.Exercises.GetNextAvailableExerciseID();
                Assert.True(exerciseID >= 16000);
                uow.Exercises.Insert(new Exercise { ExerciseID = exerciseID, MachineID = 1, Name = "Single leg press", ShortName = "SLP",
                                                    QuantityPrimary = QuantityIDConversion.Convert(QuantityID.F_KG),
                                                    QuantitySecondary = QuantityIDConversion.Convert(QuantityID.NONE),
                                                    DefaultTestResult = uow.Machines.PreselectDef1RM(1), Icon = "", InGym = 1, CanDelete = 1 });
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out saved));
            }
            GlobalData.InvalidateExerTestSeries();
            GlobalData.InvalidateExerTestMachine();
            GlobalData.InvalidateExerTestQuantity();
            Assert.Equal(new object[] { SeriesType.SERIES_STRENGTH, 1 },
                         new object[] { GlobalData.ExerIDTestID_Series(exerciseID), GlobalData.ExerIDTestID_MachineID(exerciseID) });

            // ManageExtraTestVM.AddExtraTest and SaveExtraTest.
            using (UnitOfWork uow = new UnitOfWork())
            {
                ExtraTest extra = new ExtraTest { Name = "Plank", Unit = "s", InGym = 1, CanDelete = 1 };
                uow.ExtraTests.Insert(extra);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out saved));
                extraTestID = extra.ExtraTestID;
            }
            // OnExerciseDeleteRequest / OnExtraTestDeleteRequest: nothing refers to them, so they
            // are deleted, then SaveExercise / SaveExtraTest.
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(new[] { false, false }, new[] { uow.Exercises.ExerciseIDInUse(exerciseID), uow.ExtraTests.ExtraTestIDInUse(extraTestID) });
                uow.Exercises.Delete(uow.Exercises.GetByPrimaryKey(exerciseID));
                uow.ExtraTests.Delete(uow.ExtraTests.GetExtraTestByID(extraTestID));
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out saved));
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Null(uow.Exercises.GetByPrimaryKey(exerciseID));
                Assert.DoesNotContain(uow.ExtraTests.GetAllExtraTests(), e => e.ExtraTestID == extraTestID);
            }
        }

        [Fact]
        public void EnergyUnitChosenInSettingsIsTheOneResultsAreShownIn()
        {
            try
            {
                // ManageUnitsVM.SelectedUnitEnergy (kJ), then SaveUnits.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.UserSettings.SetUnitEnergyWork(QuantityID.ENERGY_KJ);
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }
                using (UnitOfWork uow = new UnitOfWork())
                    Assert.Equal(new[] { QuantityID.ENERGY_KJ, QuantityID.WORK_KJ }, new[] { uow.UserSettings.GetUnitEnergy(), uow.UserSettings.GetUnitWork() });
                // 100.0 kcal recorded by a machine, shown in kJ.
                Assert.Equal("419", ConvertToDisplay.kJOrKcalToString(1000, 1));
            }
            finally
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.UserSettings.SetUnitEnergyWork(QuantityID.ENERGY_KCAL);
                    uow.SaveUow(out int saved);
                }
            }
            Assert.Equal("100.0", ConvertToDisplay.kJOrKcalToString(1000, 1).Replace(',', '.'));
        }

        [Fact]
        public void ReportFoldersAndLogFolderAreStoredWhereTheReportsAndTheLogReadThem()
        {
            string log;
            using (UnitOfWork uow = new UnitOfWork()) log = uow.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH);
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            try
            {
                // ManageFileLocationVM: AddTestReportLocation, AddTrainingReportLocation, the log
                // folder, SaveFileLocation.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.FileLocations.Insert(new FileLocation { Name = "/tmp/tests-" + tag, DirType = (int)FileLocationType.TEST_REPORT });
                    uow.FileLocations.Insert(new FileLocation { Name = "/tmp/trainings-" + tag, DirType = (int)FileLocationType.TRAINING_REPORT });
                    uow.SystemSettings.SetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH, "/tmp/log-" + tag);
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }
                // TestPDFOptionsViewModel, TrainingPDFOptionsViewModel (type 2) and App.OnStartup.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Assert.Contains("/tmp/tests-" + tag, uow.FileLocations.GetFileLocationStringsOfType((int)FileLocationType.TEST_REPORT));
                    Assert.Contains("/tmp/trainings-" + tag, uow.FileLocations.GetFileLocationStringsOfType(2));
                    Assert.DoesNotContain("/tmp/trainings-" + tag, uow.FileLocations.GetFileLocationStringsOfType((int)FileLocationType.TEST_REPORT));
                    Assert.Equal("/tmp/log-" + tag, uow.SystemSettings.GetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH));

                    // OnFileLocationDeleteRequest, then SaveFileLocation.
                    uow.FileLocations.GetFileLocationsOfType((int)FileLocationType.TEST_REPORT).Where(f => f.Name.EndsWith(tag)).ToList()
                       .ForEach(f => uow.FileLocations.Delete(f));
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }
                using (UnitOfWork uow = new UnitOfWork())
                    Assert.DoesNotContain("/tmp/tests-" + tag, uow.FileLocations.GetFileLocationStringsOfType((int)FileLocationType.TEST_REPORT));
            }
            finally
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.SystemSettings.SetSystemSettingValue(SystemSettingEnum.LOG_FILE_PATH, log);
                    uow.SaveUow(out int saved);
                }
            }
        }

        private static int NewPatientWithExtra1(string extra1)
        {
            Patient patient = PatientSettingsTests.NewPatient("");
            patient.Extra1 = extra1;
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Patients.Insert(patient);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            return patient.PatientID;
        }
    }
}
