/*
 * The results jobs (E2 to E5, E7, E9) and the client-mode jobs (G1 to G6, with the date format of
 * F10 that the client screen reads) through the calls their view models make, in their order and
 * with their arguments, against MariaDB and the reader-and-card stand-in. The view models
 * themselves name WPF types and cannot run under Mono.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security;
using LorraZo.Business;
using LorraZo.Business.DataPersistServices;
using LorraZo.Common.Utilities;
using LorraZo.Controller;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Model;
using LorraZo.TransferInterface;
using Xunit;
using static LorraZo.Model.Enums;
using ActivityState = LorraZo.Model.Enums.ActivityState;

namespace LorraZo.Tests
{
    [Collection("ChipCard")]
    public class ResultsClientModeJobsTests
    {
        private const int LegPress = 1;       // exercises row: machine 1, strength
        private const int BikePower = 336;    // exercises row: machine 100, cardio
        private const int Weight = 1;         // extratest row "Weight", unit kg

        private readonly ChipCardFixture card;

        public ResultsClientModeJobsTests(ChipCardFixture fixture)
        {
            WpfStandIn.Install();
            card = fixture;
            card.InsertBlankCard();
            DatabaseTests.Start();
        }

        [Fact]
        public void PatientsTestResultsAreListedOldestFirstWithTheirNamedItems()
        {
            int patientID = NewPatient("", new DateTime(1971, 2, 3), out int indicationID);
            int older = SaveTestResult(indicationID, DateTime.Today.AddDays(-7), 70);
            int newer = SaveTestResult(indicationID, DateTime.Today, 80);

            // ResultTestsViewModel's unit of work, handed to ResultTestDetailViewModel and each
            // ResultSingleTestViewModel, whose items load through it.
            using (UnitOfWork uow = new UnitOfWork())
            {
                List<TestResult> results;
                Assert.Equal(ErrorCodeApp.NONE, uow.TestResults.GetDateOrderedTestResultsByIndID(indicationID, out results));
                Assert.Equal(new[] { older, newer }, results.Select(r => r.TestResultID));
                Assert.Equal(patientID, uow.Patients.GetByPrimaryKey(patientID).PatientID);
                Assert.Equal(patientID, uow.Indications.GetByPrimaryKey(indicationID).PatientID);

                StrengthtestResult strength = uow.TestResults.GetOrderedStrengthTestResults(newer).Single();
                ExtratestResult extra = uow.TestResults.GetOrderedExtraTestResults(newer).Single();
                Assert.Empty(uow.TestResults.GetOrderedCardioTestResults(newer));
                Assert.Empty(uow.TestResults.GetOrderedMillTestResults(newer));
                Assert.Empty(uow.TestResults.GetOrderedMotionTestResults(newer));
                Assert.Equal(new object[] { 80, "LP Leg Press", "Weight (kg)" },
                             new object[] { strength.OneRM, uow.Tests.GetStrengthTestDisplayName(strength.ExerciseID),
                                            uow.ExtraTests.GetExtraTestDisplayName(extra.ExtraTestID) });
            }
        }

        [Fact]
        public void EditedStrengthAndManualResultsAreSavedAndTheNew1RMIsUsed()
        {
            int patientID = NewPatient("", new DateTime(1972, 3, 4), out int indicationID);
            int testResultID = SaveTestResult(indicationID, DateTime.Today, 80);
            int strengthID, manualID;
            using (UnitOfWork uow = new UnitOfWork())
            {
                strengthID = uow.TestResults.GetOrderedStrengthTestResults(testResultID).Single().StrengthTestResultID;
                manualID = uow.TestResults.GetOrderedExtraTestResults(testResultID).Single().ExtraTestResultID;
            }

            // EditStrengthResultViewModel(strengthResultID): OneRMResult, then DialogSave.
            using (UnitOfWork uow = new UnitOfWork())
            {
                StrengthtestResult strength = uow.StrengthtestResults.GetByPrimaryKey(strengthID);
                Assert.NotNull(GlobalData.ExerIDTestID_Quantity(strength.ExerciseID));   // the limits of the 1RM box
                strength.OneRM = 95;
                strength.Manual = 1;
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            // EditManualResultViewModel(manualResultID): ResultString "74", then DialogSave.
            using (UnitOfWork uow = new UnitOfWork())
            {
                ExtratestResult manual = uow.ExtratestResults.GetByPrimaryKey(manualID);
                Assert.Equal("kg", uow.ExtraTests.GetUnitByID(manual.ExtraTestID));
                manual.Result = int.Parse("74");
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }

            using (UnitOfWork uow = new UnitOfWork())
            {
                StrengthtestResult strength = uow.StrengthtestResults.GetByPrimaryKey(strengthID);
                Assert.Equal(new[] { 95, 1, 74 }, new[] { strength.OneRM, strength.Manual, uow.ExtratestResults.GetByPrimaryKey(manualID).Result });
            }
            Assert.Equal(95, TrainingFormula.Get1RM(patientID, LegPress, out OneRMType type, out DateTime date));
            Assert.Equal(OneRMType.TEST, type);
        }

        [Fact]
        public void RepeatedTestIsWrittenToThePatientsCardWithTheSameExercisesAndExtraTests()
        {
            int patientID = NewPatient("", new DateTime(1973, 4, 5), out int indicationID);
            int testResultID = SaveTestResult(indicationID, DateTime.Today, 80);

            // ResultSingleTestViewModel.RepeatTest, then WriteCC on its worker.
            List<int> exerciseIDs, extraTestIDs;
            using (UnitOfWork uow = new UnitOfWork()) uow.TestResults.GetExerciseIDList(testResultID, out exerciseIDs);
            using (UnitOfWork uow = new UnitOfWork()) uow.TestResults.GetExtraTestIDList(testResultID, out extraTestIDs);
            OngoingTest test = TestCreation.CreateOngoingTest(indicationID, exerciseIDs, extraTestIDs);
            UserResultStatus status = new PhysicalTestCreation().CreatePhysicalTestCard(test, out bool isWriteError);

            Assert.Equal(new object[] { ResultStatusCode.SUCCESS, false }, new object[] { status.StatusCode, isWriteError });
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.OngoingTests.GetExerciseIDList(test.OngoingTestID, out List<int> ongoingExercises);
                uow.OngoingTests.GetExtraTestIDList(test.OngoingTestID, out List<int> ongoingExtras);
                Assert.Equal(new[] { new[] { LegPress }, new[] { Weight } }, new[] { ongoingExercises.ToArray(), ongoingExtras.ToArray() });
                Assert.Equal(indicationID, uow.OngoingTests.GetByPrimaryKey(test.OngoingTestID).IndicationID);
            }
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out ExportDataList read));
            Assert.Equal(new object[] { patientID, (uint)test.OngoingTestID, CardType.INTAKE },
                         new object[] { read.GetExportData<ExportPatient>().ClientID, read.GetExportData<ExportTraining>().UniqueID,
                                        read.GetExportData<ExportTraining>().CardType });
        }

        [Fact]
        public void GraphsGetTheNamesQuantitiesAndItemsOfTheResultsTheFilterKeeps()
        {
            NewPatient("", new DateTime(1974, 5, 6), out int indicationID);
            int older = SaveTestResult(indicationID, DateTime.Today.AddDays(-30), 70);
            int newer = SaveTestResult(indicationID, DateTime.Today, 80);

            // ResultTestFilterViewModel with the unit of work of ResultTestsViewModel.
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.TestResults.GetDateOrderedTestResultsByIndID(indicationID, out List<TestResult> results);
                Dictionary<int, string> exerciseNames = uow.Tests.GetMapping_ExerID_TestName();
                Dictionary<int, string> extraNames = uow.ExtraTests.GetMapping_ExtraID_TestName();
                Dictionary<QuantityID, string> quantityNames = uow.Quantities.GetMapping_QuantityID_DisplayName();

                // The unique items of the sessions (read through the results' collections) and
                // the names and quantity the filter items and the strength graph show.
                Assert.Equal(new[] { LegPress }, results.SelectMany(r => r.strengthtest_results).Select(r => r.ExerciseID).Distinct());
                Assert.Equal(new[] { Weight }, results.SelectMany(r => r.extratest_results).Select(r => r.ExtraTestID).Distinct());
                Assert.Equal(new[] { "LP Leg Press", "Weight (kg)" }, new[] { exerciseNames[LegPress], extraNames[Weight] });
                Assert.True(quantityNames.ContainsKey(QuantityID.ONE_RM_PERC));
                Assert.Equal(0, ConvertToDisplay.GetStrengthTestPrecision(LegPress));

                // A start date a week back keeps only the newer session.
                List<int> kept = results.Where(r => FilterTestResults.DataPassesFilter(r, new List<int> { indicationID }, true, false,
                                                                                        DateTime.Today.AddDays(-7), DateTime.Today))
                                        .Select(r => r.TestResultID).ToList();
                Assert.Equal(new[] { newer }, kept);
                Assert.DoesNotContain(older, kept);
            }
        }

        [Fact]
        public void TrainingSummaryReadsTheDoneTrainingsTheirTrainStageSeriesAndThe1RM()
        {
            int patientID = NewPatient("", new DateTime(1975, 6, 7), out int indicationID);
            SaveTestResult(indicationID, DateTime.Today.AddDays(-30), 80);
            int first = SaveTraining(indicationID, 1, DateTime.Today.AddDays(-14), ActivityState.Done, 50, 10);
            int second = SaveTraining(indicationID, 2, DateTime.Today.AddDays(-1), ActivityState.Done, 60, 12);
            SaveTraining(indicationID, 3, DateTime.Today, ActivityState.Initial, 0, 0);

            // SummaryTrainingsVM, SummaryStrengthVM and SummaryCardioVM on one unit of work.
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(ErrorCodeApp.NONE, uow.Trainings.GetDateOrderedTrainingsDoneForInd(indicationID, out List<Training> trainings));
                List<int> trainingIDs = trainings.Select(t => t.TrainingID).ToList();
                Assert.Equal(new[] { first, second }, trainingIDs);
                Assert.Equal(new[] { LegPress, BikePower }, uow.Trainings.GetTrainStageExerIDsForTrainings(trainingIDs).OrderBy(id => id));
                Assert.Equal(new[] { SeriesType.SERIES_STRENGTH, SeriesType.SERIES_CARDIO },
                             new[] { GlobalData.ExerIDTestID_Series(LegPress), GlobalData.ExerIDTestID_Series(BikePower) });

                Assert.Equal(new[] { "50/10", "50/10", "60/12", "60/12" },
                             trainingIDs.SelectMany(id => uow.Trainings.GetTrainStageResultSeries(LegPress, id).Cast<ResultSerieStrength>())
                                        .Select(s => s.Load + "/" + s.Reps));
                Assert.Equal(new[] { "50/600/300", "60/600/360" },
                             trainingIDs.SelectMany(id => uow.Trainings.GetTrainStageResultSeries(BikePower, id).Cast<ResultSerieCardio>())
                                        .Select(s => s.Distance + "/" + s.Duration + "/" + s.Work));
                Assert.Equal(new object[] { QuantityID.DIST_KM, 1 },
                             new object[] { uow.Exercises.GetDistQuanIDForExer(BikePower), uow.Exercises.GetDistPrecisionForExer(BikePower) });
                Assert.Equal("Leg Press", uow.Exercises.GetExerciseDisplayName(LegPress));
                Assert.Equal("kg", uow.Quantities.GetUnit(QuantityID.ONE_RM));
            }
            Assert.Equal(80, TrainingFormula.Get1RM(patientID, LegPress, out OneRMType type, out DateTime date));
            Assert.Equal(OneRMType.TEST, type);
        }

        [Fact]
        public void OneSessionsResultsAreReadPerItemWithTheirSeries()
        {
            NewPatient("", new DateTime(1976, 7, 8), out int indicationID);
            int trainingID = SaveTraining(indicationID, 1, DateTime.Today, ActivityState.Done, 60, 12);

            // SessionResultVM(trainingID), then ResultSingleTrainingViewModel and its item details.
            Training session;
            using (UnitOfWork uow = new UnitOfWork()) session = uow.Trainings.GetByPrimaryKey(trainingID);
            Assert.Equal(ActivityState.Done, LorraZo.Model.ActivityState.Convert(session.ActivityStateID));
            using (UnitOfWork uow = new UnitOfWork())
            {
                List<ITrainingItem> items = uow.Trainings.GetOrderedTrainItems(trainingID);
                Assert.Equal(new[] { SeriesType.SERIES_STRENGTH, SeriesType.SERIES_CARDIO },
                             items.Select(i => uow.Machines.GetSeriesTypeFromExercise(i.ExerciseID)).ToArray());
                Assert.All(items, i => Assert.Equal(TrainStage.TRAIN_POWER, i.TrainingStageIDEnum));

                Assert.Equal(ErrorCodeApp.NONE, uow.Trainings.GetOrderedSeriesList(items[0].TrainingItemID, SeriesType.SERIES_STRENGTH, out List<IFavSerie> strength));
                Assert.Equal(ErrorCodeApp.NONE, uow.Trainings.GetOrderedSeriesList(items[1].TrainingItemID, SeriesType.SERIES_CARDIO, out List<IFavSerie> cardio));
                Assert.Equal(new[] { "1 60 12", "2 60 12" }, strength.Cast<StrengthSerie>().Select(s => s.SeqNr + " " + s.Resistance + " " + s.Reps));
                Assert.Equal(new[] { 360 }, cardio.Cast<CardioSerie>().Select(s => s.Work));
            }
        }

        [Fact]
        public void ClientModePasswordAndInputDeviceComeBackFromTheirStoredLines()
        {
            // ChangePwdViewModel keeps the PasswordBox's SecureString under CLIENT_MODE_PWD and
            // SettingsClientModeVM the device's enum name under CLIENT_MODE_INPUT_DEVICE;
            // App.PersistIsolatedStorage writes "key,value" lines and RestoreIsolatedStorage splits
            // each at its first comma and parses the key.
            SecureString typed = new SecureString();
            foreach (char c in "kiosk,7") typed.AppendChar(c);
            string[] lines = { AppProperty.CLIENT_MODE_PWD + "," + SecureStringUtils.ConvertToUnsecureString(typed),
                               AppProperty.CLIENT_MODE_INPUT_DEVICE + "," + KeyboardMouse.KEYBOARD };
            Dictionary<AppProperty, object> restored = new Dictionary<AppProperty, object>();
            foreach (string line in lines)
            {
                string[] pair = line.Split(new[] { ',' }, 2);
                Assert.True(Enum.TryParse(pair[0], true, out AppProperty key));
                restored[key] = key == AppProperty.CLIENT_MODE_PWD ? (object)SecureStringUtils.ConvertToSecureString(pair[1]) : pair[1];
            }

            // VerifyPwdViewModel.DialogOk compares the plain texts; SettingsClientModeVM matches
            // the stored name against its options' enum names.
            Assert.Equal("kiosk,7", SecureStringUtils.ConvertToUnsecureString((SecureString)restored[AppProperty.CLIENT_MODE_PWD]));
            OptionKeyboardMouse[] options = { new OptionKeyboardMouse("Mouse", KeyboardMouse.MOUSE), new OptionKeyboardMouse("Keypad", KeyboardMouse.KEYBOARD) };
            Assert.Equal(KeyboardMouse.KEYBOARD, options.Single(o => o.Value.ToString() == (string)restored[AppProperty.CLIENT_MODE_INPUT_DEVICE]).Value);
        }

        [Fact]
        public void ClientScreenFindsThePatientByDateOfBirthInTheSavedDateFormat()
        {
            DateTime dob = new DateTime(1957, 11, 23);
            int patientID = NewPatient("", dob, out int indicationID);
            try
            {
                // ManageDateTimeVM.SaveDateTime, then App.OnStartup's read at the next start.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.UserSettings.SetDTFormat(DateAndTimeFormat.MDY);
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }
                using (UnitOfWork uow = new UnitOfWork()) GlobalSettings.InitDTFormat(uow.UserSettings.GetDTFormat());
                Assert.Equal(dob.ToString("MM/dd/yyyy"), ConvertToDisplay.GetDateFormattedString(dob));

                // CMHomeScreenVM.SearchPatients: the entry's digits read in the letters of the
                // program's date format, then the patients born that day.
                string format = new string(ConvertToDisplay.GetDateFormat_DMY().Where(char.IsLetter).ToArray());
                DateTime entered = DateTime.ParseExact(new string("11/23/1957".Where(char.IsDigit).ToArray()), format, CultureInfo.InvariantCulture);
                List<PatientName> names;
                using (UnitOfWork uow = new UnitOfWork()) Assert.Equal(ErrorCodeApp.NONE, uow.Patients.GetPatientNamesWithDOB(entered, out names));
                Assert.Contains(names, n => n.PatientID == patientID);
            }
            finally
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.UserSettings.SetDTFormat(DateAndTimeFormat.DMY);
                    uow.SaveUow(out int saved);
                }
                GlobalSettings.InitDTFormat(DateAndTimeFormat.DMY);
            }
        }

        [Fact]
        public void ClientScreenWritesThePatientsNextTrainingToTheCardAndMarksItWritten()
        {
            int patientID = NewPatient("", new DateTime(1958, 1, 2), out int indicationID);
            int next = SaveTraining(indicationID, 1, DateTime.Today, ActivityState.Initial, 0, 0);
            int later = SaveTraining(indicationID, 2, DateTime.Today, ActivityState.Initial, 0, 0);

            // CMPatientScreenVM(parent, patient): the active indication and its next training.
            Indication indication;
            Training training;
            using (UnitOfWork uow = new UnitOfWork()) uow.Indications.GetActiveIndicationForPatient(patientID, out indication);
            using (UnitOfWork uow = new UnitOfWork()) training = uow.Trainings.GetNextInitialTraining(indication.IndicationID);
            Assert.Equal(next, training.TrainingID);

            // CreateCMTrainingCardCommand → WriteCC(trainingID, patientID) on the worker.
            UserResultStatus status = new TrainingCreation().CreateTrainingCard(training.TrainingID, "", patientID, out bool showStatusMessageError);
            Assert.Equal(new object[] { ResultStatusCode.SUCCESS, false }, new object[] { status.StatusCode, showStatusMessageError });
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Trainings.GetByPrimaryKey(training.TrainingID).ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Written);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }

            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out ExportDataList read));
            Assert.Equal(new object[] { patientID, (uint)next }, new object[] { read.GetExportData<ExportPatient>().ClientID, read.GetExportData<ExportTraining>().UniqueID });
            using (UnitOfWork uow = new UnitOfWork()) Assert.Equal(later, uow.Trainings.GetNextInitialTraining(indicationID).TrainingID);
        }

        [Fact]
        public void TestCardReadInClientModeFindsThePatientByItsIDAndCountsTheDaysAttempts()
        {
            string pid = "G6-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            int patientID = NewPatient(pid, new DateTime(1959, 2, 3), out int indicationID);
            SaveTestResult(indicationID, DateTime.Now, 80);
            SaveTestResult(indicationID, DateTime.Now, 82);
            OngoingTest test = TestCreation.CreateOngoingTest(indicationID, new List<int> { LegPress }, null);
            Assert.Equal(ResultStatusCode.SUCCESS, new PhysicalTestCreation().CreatePhysicalTestCard(test, out bool isWriteError).StatusCode);
            BusinessCardTests.MachineUsesCard(card, reps: 8, seconds: 40, load: 900);

            // ApplicationController.On_MSG_TRANSFER_MODULE_INSERTED, client-mode branch.
            UserResultStatus status = new IncomingDataHandler().HandleNewBackgroundData(out ErrorCodeTransferModule error, out CCDataInfo info);
            Assert.Equal(new object[] { ResultStatusCode.SUCCESS, CCDataType.TEST, pid },
                         new object[] { status.StatusCode, info.TypeOfData, info.PatientIdentification.PID });
            Assert.Equal(ErrorCodePatientService.NONE, PatientService.GetPatientData(info.PatientIdentification.PID, out PatientData patient));
            Assert.Equal(patientID, patient.PatientId);
            MaxTestAttemptResult attempts = PatientService.GetMaxTestAttempt(info.TestDateTime, patient.PatientId);
            Assert.Equal(new object[] { ErrorCodeApp.NONE, 3 }, new object[] { attempts.ErrorCode, attempts.MaxTestAttempt });
            Assert.True(attempts.MaxTestAttempt >= PrintCode.MAX_TEST_ATTEMPT);   // the test goes to the excluded list

            // A PID nobody has: the attempt look-up gets patient 0 and the test is queued as it is.
            Assert.Equal(ErrorCodePatientService.PATIENT_NOT_FOUND, PatientService.GetPatientData(pid + "x", out patient));
            Assert.Equal(ErrorCodeApp.DB_NO_DATA_FOUND, PatientService.GetMaxTestAttempt(DateTime.Now, 0).ErrorCode);
        }

        /// <summary>A patient with an open indication, as B1 and B5 make them.</summary>
        internal static int NewPatient(string customID, DateTime dateOfBirth, out int indicationID)
        {
            Patient patient = PatientSettingsTests.NewPatient(customID);
            patient.DateOfBirth = dateOfBirth;
            int patientID = DB_Patient.SaveNewPatient(patient, out ErrorCodeApp error);
            Assert.Equal(ErrorCodeApp.NONE, error);
            using (UnitOfWork uow = new UnitOfWork())
            {
                Indication indication = new Indication { PatientID = patientID, CreationDate = DateTime.Now, InjuryID = 1, Remarks = "" };
                uow.Indications.Insert(indication);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                indicationID = indication.IndicationID;
            }
            return patientID;
        }

        /// <summary>A test session as a card read stores it: a leg press result and a weight.</summary>
        private static int SaveTestResult(int indicationID, DateTime done, int oneRM)
        {
            TestResult result = new TestResult { Name = "Test", IndicationID = indicationID, DoneDate = done };
            result.strengthtest_results.Add(new StrengthtestResult { ExerciseID = LegPress, Reps = 8, Duration = 40, Resistance = 60, OneRM = oneRM });
            result.extratest_results.Add(new ExtratestResult { ExtraTestID = Weight, Result = 72 });
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.TestResults.Insert(result);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            return result.TestResultID;
        }

        /// <summary>
        /// A session of the training program: two leg press series and one bike series in the
        /// train stage, with the results a card read stores when it is done.
        /// </summary>
        private static int SaveTraining(int indicationID, int seqNr, DateTime created, ActivityState state, int load, int reps)
        {
            int stateID = LorraZo.Model.ActivityState.Convert(state);
            Training training = new Training { IndicationID = indicationID, SeqNr = seqNr, CreationDate = created, Name = "Session " + seqNr,
                                               Remarks = "", ActivityStateID = stateID };
            TrainingItem legPress = new TrainingItem { SeqNr = 1, ExerciseID = LegPress, TrainingStageID = 2, Pause = 60, ActivityStateID = stateID };
            legPress.strength_serieses.Add(new StrengthSerie { SeqNr = 1, Target1 = 20, Target2 = 12, Resistance = load, Reps = reps, Duration = 40 });
            legPress.strength_serieses.Add(new StrengthSerie { SeqNr = 2, Target1 = 20, Target2 = 12, Resistance = load, Reps = reps, Duration = 40 });
            TrainingItem bike = new TrainingItem { SeqNr = 2, ExerciseID = BikePower, TrainingStageID = 2, Pause = 0, ActivityStateID = stateID };
            bike.cardio_serieses.Add(new CardioSerie { SeqNr = 1, Target1 = 100, Target2 = 600, Distance = load, Duration = 600, Work = load * 6 });
            training.training_items.Add(legPress);
            training.training_items.Add(bike);
            int trainingID = DB_Training.DB_SaveNewTraining(training, out ErrorCodeApp error);
            Assert.Equal(ErrorCodeApp.NONE, error);
            return trainingID;
        }
    }
}
