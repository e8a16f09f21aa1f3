/*
 * The results jobs and the client-mode jobs through the view models
 * the program builds for them (a patient's sheets from PatientDetailsViewModel, client mode from the
 * settings page), their commands and their dialogs answered as the user would, against MariaDB and
 * the reader-and-card stand-in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using LorraZo.Business;
using LorraZo.Business.DataPersistServices;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main;
using LorraZo.Main.ViewModel;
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
        /// <summary>
        /// These IDs must match rows that already exist in the test database; SaveTestResult and
        /// SaveTraining use them directly.
        /// </summary>
        private const int LegPress = 1;       // exercises row: machine 1, strength
        private const int BikePower = 336;    // exercises row: machine 100, cardio
        private const int Weight = 1;         // extratest row "Weight", unit kg

        private readonly ChipCardFixture card;

        public ResultsClientModeJobsTests(ChipCardFixture fixture)
        {
            WpfStandIn.Install();
            card = fixture;
            // Inserts a blank card before every test, so that a later RetrieveData returns only
            // what the current test wrote.
            card.InsertBlankCard();
            DatabaseTests.Start();
        }

        [Fact]
        public void PatientsTestResultsAreListedOldestFirstWithTheLatestOpen()
        {
            int patientID = NewPatient("", new DateTime(1971, 2, 3), out int indicationID);
            // Two results a week apart; TestNr numbers them 1 and 2 starting from the oldest, and
            // the newest one is selected.
            int older = SaveTestResult(indicationID, DateTime.Today.AddDays(-7), 70);
            int newer = SaveTestResult(indicationID, DateTime.Today, 80);

            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.TestResult, patientID))
            {
                ResultTestDetailViewModel overview = Sheet<ResultTestsViewModel>(details).TestDetail;
                Assert.Equal(new[] { "1 " + older, "2 " + newer }, overview.TestResults.Select(t => t.TestNr + " " + t.TestResultID));
                Assert.Equal(newer, overview.SelectedTestResult.TestResultID);
                // Each item's first display value is the 1RM passed in (80) for the leg press and
                // the stored 72 for the weight, whose name carries its unit.
                Assert.Equal(new[] { "LP Leg Press 80", "Weight (kg) 72" },
                             overview.SelectedTestResult.ResultTestItems.Select(i => i.ResultTestItemName + " " + i.ResultTestItemDetail.ResultDisplayItems[0].Result));
            }
        }

        [Fact]
        public void EditedStrengthAndManualResultsAreSavedAndTheNew1RMIsUsed()
        {
            int patientID = NewPatient("", new DateTime(1972, 3, 4), out int indicationID);
            int testResultID = SaveTestResult(indicationID, DateTime.Today, 80);

            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.TestResult, patientID))
            {
                List<ResultTestItemViewModel> items = Sheet<ResultTestsViewModel>(details).TestDetail.SelectedTestResult.ResultTestItems;
                // items[0] is the leg press and items[1] the weight, in the order the previous
                // test shows; each edit dialog is answered with a new value and saved.
                Answering<EditStrengthResultViewModel>("SHOW_DIALOG_EDIT_STRENGTH_RESULT", edit => { edit.OneRMResult = 95; edit.DialogSaveCommand.Execute(null); },
                                                       () => items[0].EditResultTestItemCommand.Execute(null));
                Answering<EditManualResultViewModel>("SHOW_DIALOG_EDIT_MANUAL_RESULT", edit => { edit.ResultString = "74"; edit.DialogSaveCommand.Execute(null); },
                                                     () => items[1].EditResultTestItemCommand.Execute(null));
            }

            using (UnitOfWork uow = new UnitOfWork())
            {
                StrengthtestResult strength = uow.TestResults.GetOrderedStrengthTestResults(testResultID).Single();
                // Entering the 1RM by hand stores 95 and sets Manual to 1, and the weight is
                // stored as 74.
                Assert.Equal(new[] { 95, 1, 74 }, new[] { strength.OneRM, strength.Manual, uow.TestResults.GetOrderedExtraTestResults(testResultID).Single().Result });
            }
            // Get1RM now returns the edited 95 for this patient's leg press.
            Assert.Equal(95, TrainingFormula.Get1RM(patientID, LegPress, out OneRMType type, out DateTime date));
        }

        [Fact]
        public void RepeatedTestIsWrittenToThePatientsCardWithTheSameExercisesAndExtraTests()
        {
            int patientID = NewPatient("", new DateTime(1973, 4, 5), out int indicationID);
            SaveTestResult(indicationID, DateTime.Today, 80);

            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.TestResult, patientID))
                Assert.IsType<CCStatusViewModel>(RunToStatusDialog(Sheet<ResultTestsViewModel>(details).TestDetail.SelectedTestResult.RepeatTestCommand));

            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out ExportDataList read));
            ExportTraining test = read.GetExportData<ExportTraining>();
            Assert.Equal(new object[] { patientID, CardType.INTAKE }, new object[] { read.GetExportData<ExportPatient>().ClientID, test.CardType });
            using (UnitOfWork uow = new UnitOfWork())
            {
                // The ongoing test lists the same single exercise and the same single extra test
                // as the repeated result, and belongs to the same indication.
                uow.OngoingTests.GetExerciseIDList((int)test.UniqueID, out List<int> exercises);
                uow.OngoingTests.GetExtraTestIDList((int)test.UniqueID, out List<int> extras);
                Assert.Equal(new[] { new[] { LegPress }, new[] { Weight } }, new[] { exercises.ToArray(), extras.ToArray() });
                Assert.Equal(indicationID, uow.OngoingTests.GetByPrimaryKey((int)test.UniqueID).IndicationID);
            }
        }

        [Fact]
        public void GraphsShowTheSelectedItemForTheSelectedSessionsOnly()
        {
            int patientID = NewPatient("", new DateTime(1974, 5, 6), out int indicationID);
            SaveTestResult(indicationID, DateTime.Today.AddDays(-30), 70);
            int newer = SaveTestResult(indicationID, DateTime.Today, 80);

            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.TestResult, patientID))
            {
                ResultTestsViewModel results = Sheet<ResultTestsViewModel>(details);
                results.TestDetail.ShowFilterCommand.Execute(null);
                ResultTestFilterViewModel filter = results.TestGraphs;
                // Until a session is selected, no items are offered.
                Assert.Empty(filter.DisplayTestItems);

                // Selecting the newer session offers the items it contains: the leg press and the
                // weight with its unit.
                filter.TestResults.Single(t => t.TestResultID == newer).IsSelected = true;
                Assert.Equal(new[] { "LP Leg Press", "Weight (kg)" }, filter.DisplayTestItems.Select(i => i.Name));
                filter.DisplayTestItems[0].IsSelected = true;

                // The leg press graph charts the load as a share of the 1RM: 60 of 80 in session 2.
                SeriesData series = filter.GraphTestResultsVM.StrengthGraphCollection.Single().SeriesDataCollection.Single();
                // Only the selected session gives a point, with sequence number 2; the weight item
                // is not selected, so the manual graph collection stays empty.
                Assert.Equal(new[] { "LP Leg Press 2 75" }, series.SeriesPoints.Cast<SeriesPointDate>().Select(p => series.SeriesTitle + " " + p.SeqNr + " " + p.YValue));
                Assert.Empty(filter.GraphTestResultsVM.ManualGraphCollection);
            }
        }

        [Fact]
        public void TrainingSummaryCountsTheDoneSessionsAndGraphsTheirTrainStageExercises()
        {
            int patientID = NewPatient("", new DateTime(1975, 6, 7), out int indicationID);
            // Two done sessions 13 days apart, plus a later session still in its initial state.
            SaveTraining(indicationID, 1, DateTime.Today.AddDays(-14), ActivityState.Done, 50, 10);
            SaveTraining(indicationID, 2, DateTime.Today.AddDays(-1), ActivityState.Done, 60, 12);
            SaveTraining(indicationID, 3, DateTime.Today, ActivityState.Initial, 0, 0);

            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.TrainingResult, patientID))
            {
                SummaryTrainingsVM summary = Sheet<ResultTrainingsViewModel>(details).SummaryTrainings;
                // Only the two done sessions count; the summary counts 2 weeks for them, and 2
                // sessions over 2 weeks gives 1.0 per week, shown as a string with one decimal.
                Assert.Equal(new object[] { 2, 2, "1.0" }, new object[] { summary.TrainingCount, summary.DurationWeeks, summary.AvgTrainingPerWk });
                // The per-exercise summaries stay empty until GenGraphsCommand fills them.
                Assert.Empty(summary.SummaryStrength);
                summary.GenGraphsCommand.Execute(null);
                Assert.Equal(new[] { LegPress }, summary.SummaryStrength.Select(s => s.ExerciseID));
                Assert.Equal(new[] { BikePower }, summary.SummaryCardio.Select(s => s.ExerciseID));
                // The leg press, whose load went from 50 to 60, is listed among the exercises with
                // progress.
                Assert.Contains(summary.SummaryStrength.Single().ExerciseTitle, summary.ExercisesWithProgress);
            }
        }

        [Fact]
        public void ADoneSessionOfTheProgramShowsItsResultsPerItem()
        {
            int patientID = NewPatient("", new DateTime(1976, 7, 8), out int indicationID);
            int trainingID = SaveTraining(indicationID, 1, DateTime.Today, ActivityState.Done, 60, 12);

            using (PatientDetailsViewModel details = new PatientDetailsViewModel(PatientSheetType.TrainingProgram, patientID))
            {
                TrainingProgramCreationViewModel program = Sheet<TrainingProgramCreationViewModel>(details);
                // The done session is opened from the program's session list by its ID.
                program.TrainingProgram.Trainings.Single(s => s.SessionID == trainingID).ShowSessionCommand.Execute(null);

                ResultSingleTrainingViewModel result = Assert.IsType<SessionResultVM>(program.SessionDetail).SessionResult;
                // One detail per item, in session order: a strength detail for the leg press and a
                // cardio detail for the bike.
                Assert.Equal(new[] { typeof(StrengthResultTrainingItemDetail), typeof(CardioResultTrainingItemDetail) }, result.TrainingItems.Select(i => i.GetType()));
                // Both strength series show the saved load of 60 and 12 reps.
                Assert.Equal(new[] { "1 60 12", "2 60 12" },
                             ((StrengthResultTrainingItemDetail)result.TrainingItems[0]).ResultSeriesItems.Select(s => s.SeqNr + " " + s.Value1 + " " + s.Reps));
            }
        }

        [Fact]
        public void ClientModeStartsWithThePasswordAndDeviceTheSettingsStoredAndAppKeeps()
        {
            // Runs inside KeepingAppState because it changes the application properties and the
            // isolated storage file.
            KeepingAppState(() =>
            {
                SettingsClientModeVM settings = ClientModeSettings();
                // The keyboard choice is what the last check sees as IsInputDeviceKeypad being
                // true.
                settings.SelectedInputDevice = settings.InputDeviceOptions.Single(o => o.Value == KeyboardMouse.KEYBOARD);
                // The new password is typed into the dialog's SecureString one character at a time
                // and then confirmed.
                Answering<ChangePwdViewModel>("SHOW_DIALOG_CHANGE_PWD", change => { Type(change.NewPasswordSecure, "kiosk,7"); change.DialogOkCommand.Execute(null); },
                                              () => settings.SelectChangePwdCommand.Execute(null));

                // App.OnExit writes the properties to isolated storage and the next start reads them back.
                App app = new App();
                // Both methods are private to App and are invoked by reflection; clearing the
                // properties between the write and the read leaves the restored file as the only
                // source for what follows.
                typeof(App).GetMethod("PersistIsolatedStorage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, null);
                using (StreamReader stored = new StreamReader(AppStore().OpenFile("LorraZoStorage.txt", FileMode.Open)))
                    Assert.DoesNotContain("kiosk,7", stored.ReadToEnd());   // the password is not kept as plain text
                app.Properties.Clear();
                typeof(App).GetMethod("RestoreIsolatedStorage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(app, null);

                // A password missing its last characters opens no window; the full one does.
                Assert.Null(StartClientMode(ClientModeSettings(), "kiosk"));
                using (WindowClientModeViewModel window = StartClientMode(ClientModeSettings(), "kiosk,7"))
                    Assert.True(window?.IsInputDeviceKeypad, "client mode did not start with the keypad");
            });
        }

        [Fact]
        public void ClientHomeScreenFindsThePatientByTheDateOfBirthInTheProgramsFormat()
        {
            DateTime dob = new DateTime(1957, 11, 23);
            int patientID = NewPatient("", dob, out int indicationID);
            DateAndTimeFormat format = GlobalSettings.DtFormat;
            // Month, day, year, the order in which the dates below are typed.
            GlobalSettings.InitDTFormat(DateAndTimeFormat.MDY);   // as App.OnStartup sets the saved format
            try
            {
                KeepingAppState(() =>
                {
                    using (WindowClientModeViewModel window = StartClientMode(ClientModeSettings(), null))
                    {
                        CMHomeScreenVM home = Assert.IsType<CMHomeScreenVM>(window.CurrentScreen);
                        // 30 February does not exist, so the status dialog shows the invalid-date
                        // message, the field is cleared and the home screen stays.
                        home.DateOfBirth = "02/30/1957";
                        GeneralStatusViewModel status = null;
                        Answering<GeneralStatusViewModel>("SHOW_DIALOG_STATUS", shown => status = shown, () => home.OkCommand.Execute(null));
                        Assert.Equal(new[] { StringLibrary.GetErrorCodeAppString(ErrorCodeApp.INVALID_DATE), "" }, new[] { status.StatusText, home.DateOfBirth });
                        Assert.Same(home, window.CurrentScreen);

                        // A valid date leads to the patient list, where the test picks its own
                        // patient by ID in case other patients share this date.
                        home.DateOfBirth = "11/23/1957";
                        home.OkCommand.Execute(null);
                        CMPatientListScreenVM list = Assert.IsType<CMPatientListScreenVM>(window.CurrentScreen);
                        list.SelectedPatient = list.PatientNames.Single(p => p.Patient.PatientID == patientID);
                        list.OkCommand.Execute(null);
                        Assert.Equal("Anna Smit", Assert.IsType<CMPatientScreenVM>(window.CurrentScreen).PatientName);
                    }
                });
            }
            finally
            {
                // Puts back the date format read at the start, even when the test fails.
                GlobalSettings.InitDTFormat(format);
            }
        }

        [Fact]
        public void ClientScreenWritesThePatientsNextTrainingToTheCardAndMarksItWritten()
        {
            int patientID = NewPatient("", new DateTime(1958, 1, 2), out int indicationID);
            // Two initial sessions: the first is the one the client screen selects and writes, and
            // the second becomes the next one afterwards.
            int next = SaveTraining(indicationID, 1, DateTime.Today, ActivityState.Initial, 0, 0);
            int later = SaveTraining(indicationID, 2, DateTime.Today, ActivityState.Initial, 0, 0);

            KeepingAppState(() =>
            {
                using (WindowClientModeViewModel window = StartClientMode(ClientModeSettings(), null))
                {
                    CMPatientScreenVM screen = OpenPatientScreen(window, patientID);
                    Assert.Equal(next, screen.SelectedTraining.TrainingID);
                    // Once the card is written, the patient screen gives way to the home screen.
                    Assert.IsType<CCStatusViewModel>(RunToStatusDialog(screen.CreateCMTrainingCardCommand));
                    Assert.IsType<CMHomeScreenVM>(window.CurrentScreen);
                }
            });

            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out ExportDataList read));
            // The card carries the patient ID and the written training's ID as UniqueID; the cast
            // to uint is needed because boxed values only compare equal when their types match.
            Assert.Equal(new object[] { patientID, (uint)next }, new object[] { read.GetExportData<ExportPatient>().ClientID, read.GetExportData<ExportTraining>().UniqueID });
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Trainings.GetActivityState(next, out ActivityState state);
                // The written session is now marked Written, so the next initial training is the
                // later one.
                Assert.Equal(ActivityState.Written, state);
                Assert.Equal(later, uow.Trainings.GetNextInitialTraining(indicationID).TrainingID);
            }
        }

        [Fact]
        public void TrainingCardReadInClientModeOpensThePatientWithTheNextSession()
        {
            int patientID = NewPatient("", new DateTime(1959, 2, 3), out int indicationID);
            int done = SaveTraining(indicationID, 1, DateTime.Today, ActivityState.Initial, 0, 0);
            int next = SaveTraining(indicationID, 2, DateTime.Today, ActivityState.Initial, 0, 0);
            // A training card for the first session, written outside client mode; the wait flag is
            // not used.
            Assert.Equal(ResultStatusCode.SUCCESS, new TrainingCreation().CreateTrainingCard(done, "", patientID, out bool waitForCard).StatusCode);
            // Passes the card through BusinessCardTests.MachineUsesCard with 11 reps, 50 seconds
            // and load 200 before client mode reads it.
            BusinessCardTests.MachineUsesCard(card, reps: 11, seconds: 50, load: 200);
            Assert.NotNull(ApplicationController.Instance);   // as MainWindow makes it: it reads the card on MSG_READ_CC

            KeepingAppState(() =>
            {
                using (WindowClientModeViewModel window = StartClientMode(ClientModeSettings(), null))
                {
                    CCDataInfo data = null;
                    // The data arrives on another thread; the event lets the test wait up to 60
                    // seconds for it.
                    ManualResetEventSlim read = new ManualResetEventSlim();
                    Answering<CCDataInfo>("CM_NEW_DATA_FROM_CC", info => { data = info; read.Set(); }, () =>
                    {
                        ((CMHomeScreenVM)window.CurrentScreen).ReadCCCommand.Execute(null);
                        Assert.True(read.Wait(TimeSpan.FromSeconds(60)), "the card was not read");
                    });
                    // The window hands the data to the UI thread's dispatcher, which Mono can't run: the step it invokes.
                    typeof(WindowClientModeViewModel).GetMethod("UI_OnNewDataFromCC", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(window, new object[] { data });

                    CMPatientScreenVM screen = Assert.IsType<CMPatientScreenVM>(window.CurrentScreen);
                    Assert.Equal(new object[] { "Anna Smit", next }, new object[] { screen.PatientName, screen.SelectedTraining.TrainingID });
                }
            });
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Trainings.GetActivityState(done, out ActivityState state);
                // Reading the card marked the first session Done, which is why the patient screen
                // above offers the second session.
                Assert.Equal(ActivityState.Done, state);
            }
        }

        /// <summary>A patient with an open indication on an injury, so the training and test sheets are offered.</summary>
        internal static int NewPatient(string customID, DateTime dateOfBirth, out int indicationID)
        {
            // Built from PatientSettingsTests.NewPatient with the given date of birth, which the
            // client-mode tests use to find the patient.
            Patient patient = PatientSettingsTests.NewPatient(customID);
            patient.DateOfBirth = dateOfBirth;
            int patientID = DB_Patient.SaveNewPatient(patient, out ErrorCodeApp error);
            Assert.Equal(ErrorCodeApp.NONE, error);
            using (UnitOfWork uow = new UnitOfWork())
            {
                // Injury 1 must already exist in the test database.
                Indication indication = new Indication { PatientID = patientID, CreationDate = DateTime.Now, InjuryID = 1, Remarks = "" };
                uow.Indications.Insert(indication);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                indicationID = indication.IndicationID;
            }
            return patientID;
        }

        /// <summary>A test session as a card read stores it: a leg press result (load 60) and a weight of 72.</summary>
        internal static int SaveTestResult(int indicationID, DateTime done, int oneRM)
        {
            TestResult result = new TestResult { Name = "Test", IndicationID = indicationID, DoneDate = done };
            // Load 60 against the given 1RM sets the share the graphs show, for example 60 of 80
            // gives 75 %.
            result.strengthtest_results.Add(new StrengthtestResult { ExerciseID = LegPress, Reps = 8, Duration = 40, Resistance = 60, OneRM = oneRM });
            result.extratest_results.Add(new ExtratestResult { ExtraTestID = Weight, Result = 72 });
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.TestResults.Insert(result);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            // The save sets the ID on the entity.
            return result.TestResultID;
        }

        /// <summary>
        /// A session of the training program: two leg press series and one bike series in the
        /// train stage, with the results a card read stores when it is done.
        /// </summary>
        internal static int SaveTraining(int indicationID, int seqNr, DateTime created, ActivityState state, int load, int reps)
        {
            // Converts the enum to the stored state ID, which the training and both of its items
            // share.
            int stateID = LorraZo.Model.ActivityState.Convert(state);
            Training training = new Training { IndicationID = indicationID, SeqNr = seqNr, CreationDate = created, Name = "Session " + seqNr,
                                               Remarks = "", ActivityStateID = stateID };
            // Stage 2 is the train stage; both series use the same load and reps, so per-session
            // totals are twice those of one series.
            TrainingItem legPress = new TrainingItem { SeqNr = 1, ExerciseID = LegPress, TrainingStageID = 2, Pause = 60, ActivityStateID = stateID };
            legPress.strength_serieses.Add(new StrengthSerie { SeqNr = 1, Target1 = 20, Target2 = 12, Resistance = load, Reps = reps, Duration = 40 });
            legPress.strength_serieses.Add(new StrengthSerie { SeqNr = 2, Target1 = 20, Target2 = 12, Resistance = load, Reps = reps, Duration = 40 });
            TrainingItem bike = new TrainingItem { SeqNr = 2, ExerciseID = BikePower, TrainingStageID = 2, Pause = 0, ActivityStateID = stateID };
            // Distance and work scale with the load, so an initial session with load 0 records
            // none.
            bike.cardio_serieses.Add(new CardioSerie { SeqNr = 1, Target1 = 100, Target2 = 600, Distance = load, Duration = 600, Work = load * 6 });
            training.training_items.Add(legPress);
            training.training_items.Add(bike);
            int trainingID = DB_Training.DB_SaveNewTraining(training, out ErrorCodeApp error);
            Assert.Equal(ErrorCodeApp.NONE, error);
            return trainingID;
        }

        /// <summary>The patient's sheet the program opens for the preference it was built with.</summary>
        internal static T Sheet<T>(PatientDetailsViewModel details)
        {
            // The message shows the view model's last error when building the page failed.
            Assert.True(details.IsVMOk, details.LastVMError.ToString());
            return Assert.IsType<T>(details.CurrentSheet);
        }

        /// <summary>Runs the action while the handler answers the dialog of the key as the user would.</summary>
        internal static void Answering<T>(string key, Action<T> answer, Action action)
        {
            Msg.Messenger.Register(key, answer);
            try
            {
                action();
            }
            finally
            {
                // Unregistering in finally by the handler's target means that a failing action
                // does not leave the handler answering dialogs in later tests.
                Msg.Messenger.Unregister(answer.Target);
            }
        }

        /// <summary>
        /// Runs a command that writes a card on a BackgroundWorker and returns the status dialog its
        /// completion shows. With no synchronization context the worker's completion runs on a pool
        /// thread (on WPF, the UI thread's), not through xunit's test context.
        /// </summary>
        private static ViewModelBase RunToStatusDialog(ICommand command)
        {
            ViewModelBase shown = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            Action<ViewModelBase> show = dialog => { shown = dialog; done.Set(); };
            // The current context is saved and cleared so the worker's completion is not posted to
            // it, then restored in finally.
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            // Either a card status dialog or a general status dialog ends the wait; the caller
            // checks which one was shown.
            Msg.Messenger.Register<CCStatusViewModel>("SHOW_DIALOG_CC_STATUS", dialog => show(dialog));
            Msg.Messenger.Register<GeneralStatusViewModel>("SHOW_DIALOG_STATUS", dialog => show(dialog));
            try
            {
                command.Execute(null);
                // The wait blocks the test thread, so the completion has to run on another thread,
                // which is why the context is cleared.
                Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "no status dialog");
            }
            finally
            {
                Msg.Messenger.Unregister(show.Target);
                SynchronizationContext.SetSynchronizationContext(context);
            }
            return shown;
        }

        /// <summary>The client-mode page of a new settings window, as its level 1 button opens it.</summary>
        private static SettingsClientModeVM ClientModeSettings()
        {
            // The settings window is disposed on return, and the client-mode page it opened is
            // used after that.
            using (SettingsViewModel settings = new SettingsViewModel())
            {
                ((SettingsLevel1VM)settings.CurrentSheet).SelectClientModeCommand.Execute(null);
                return (SettingsClientModeVM)settings.CurrentSheet;
            }
        }

        /// <summary>
        /// The page's start button with the password typed into the password dialog (null: the one
        /// stored); returns the client-mode window it opens, or null.
        /// </summary>
        private static WindowClientModeViewModel StartClientMode(SettingsClientModeVM settings, string password)
        {
            // Null means the password stored in the application properties, turned from its
            // SecureString back into text, or an empty string when none is stored.
            if (password == null)
                password = Application.Current.Properties.Contains(AppProperty.CLIENT_MODE_PWD)
                           ? LorraZo.Common.Utilities.SecureStringUtils.ConvertToUnsecureString((System.Security.SecureString)Application.Current.Properties[AppProperty.CLIENT_MODE_PWD]) : "";
            WindowClientModeViewModel window = null;
            // Three nested handlers: the verify dialog is answered with the password, the opened
            // window is captured, and any status dialog is answered with nothing.
            Answering<VerifyPwdViewModel>("SHOW_DIALOG_VERIFY_PWD", verify => { Type(verify.NewPasswordSecure, password); verify.DialogOkCommand.Execute(null); }, () =>
                Answering<WindowClientModeViewModel>("SHOW_WINDOW_CLIENT_MODE", shown => window = shown, () =>
                    Answering<GeneralStatusViewModel>("SHOW_DIALOG_STATUS", status => { }, () => settings.SelectStartClientModeCommand.Execute(null))));
            return window;
        }

        /// <summary>The patient's screen reached from the home screen by the date of birth and the list.</summary>
        private static CMPatientScreenVM OpenPatientScreen(WindowClientModeViewModel window, int patientID)
        {
            DateTime dob;
            using (UnitOfWork uow = new UnitOfWork()) dob = uow.Patients.GetByPrimaryKey(patientID).DateOfBirth;
            CMHomeScreenVM home = (CMHomeScreenVM)window.CurrentScreen;
            // The date is typed in the program's current display format, as a user would type it.
            home.DateOfBirth = ConvertToDisplay.GetDateFormattedString(dob);
            home.OkCommand.Execute(null);
            CMPatientListScreenVM list = (CMPatientListScreenVM)window.CurrentScreen;
            // Picks this patient by ID among those that share its date of birth.
            list.SelectedPatient = list.PatientNames.Single(p => p.Patient.PatientID == patientID);
            list.OkCommand.Execute(null);
            return (CMPatientScreenVM)window.CurrentScreen;
        }

        private static void Type(System.Security.SecureString box, string text)
        {
            // A SecureString takes its characters one at a time.
            foreach (char c in text) box.AppendChar(c);
        }

        /// <summary>
        /// Runs the action and then puts back the application properties and App's isolated
        /// storage file (the store of LorraZo.Main in this application domain) as they were.
        /// </summary>
        private static void KeepingAppState(Action action)
        {
            // A copy of the table, because the action may change or clear the live properties.
            Hashtable properties = new Hashtable(Application.Current.Properties);
            IsolatedStorageFile store = AppStore();
            const string file = "LorraZoStorage.txt";
            byte[] saved = null;
            // The file's bytes, or null when there is no file, so the finally block knows whether
            // to restore the file or delete it.
            if (store.FileExists(file))
                using (Stream stream = store.OpenFile(file, FileMode.Open)) { saved = new byte[stream.Length]; stream.Read(saved, 0, saved.Length); }
            try
            {
                action();
            }
            finally
            {
                // Clearing first removes any property the action added.
                Application.Current.Properties.Clear();
                foreach (DictionaryEntry entry in properties) Application.Current.Properties[entry.Key] = entry.Value;
                // With no file before the action, any file it created is deleted; otherwise the
                // saved bytes overwrite the file.
                if (saved == null)
                {
                    if (store.FileExists(file)) store.DeleteFile(file);
                }
                else
                    using (Stream stream = store.OpenFile(file, FileMode.Create)) stream.Write(saved, 0, saved.Length);
            }
        }

        /// <summary>The isolated store App's storage file is kept in.</summary>
        private static IsolatedStorageFile AppStore()
        {
            // The Url evidence of the current domain and of App's assembly selects the user,
            // domain and assembly scoped store that App uses, even though this code runs from the
            // test assembly.
            Url domain = AppDomain.CurrentDomain.Evidence.Cast<object>().OfType<Url>().First();
            Url assembly = typeof(App).Assembly.Evidence.Cast<object>().OfType<Url>().First();
            return IsolatedStorageFile.GetStore(IsolatedStorageScope.User | IsolatedStorageScope.Domain | IsolatedStorageScope.Assembly, domain, assembly);
        }
    }
}
