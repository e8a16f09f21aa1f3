/*
 * The training jobs and the physical-test jobs through their view models, built as
 * the program builds them: TrainingCreationViewModel and PhysicalTestCreationViewModel as the home
 * page makes them, the patient's sheets through PatientDetailsViewModel. Their toolbox, list, detail
 * and concept commands run against MariaDB (and the card stand-in); the dialogs they open are
 * answered through their SHOW_* messages as the dialogs' buttons would. Mono's DependencyObject.Equals
 * throws, so a step that finds a view model in a list by Equals (IndexOf, Contains, Remove) cannot
 * run here: where a job ends in one, the test checks what was done before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using LorraZo.Business.DataPersistServices;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.Main.ViewModel;
using LorraZo.Model;
using LorraZo.StringResource;
using LorraZo.TransferInterface;
using Xunit;
using static LorraZo.Model.Enums;
using static LorraZo.Model.DialogEnums;
using ActivityState = LorraZo.Model.Enums.ActivityState;

namespace LorraZo.Tests
{
    /// <summary>
    /// Tests in the xUnit collection named Database run one after another rather than in parallel,
    /// so their writes to the shared database never interleave.
    /// </summary>
    [Collection("Database")]
    public class TrainingTestJobsTests
    {
        /// <summary>
        /// The assertions use LegPress and ChestPress both as machine IDs and as exercise IDs
        /// (strength[LegPress] holds LegPress, and AddMachine(LegPress) describes exercise 1), so
        /// each press's weight exercise carries its machine's number. MillConconi is a cardio
        /// TestId, not a device.
        /// </summary>
        private const int LegPress = 1, ChestPress = 2, Mill = 26, Motion = 50, Bike = 100, MillConconi = 70;

        /// <summary>
        /// xUnit builds a new instance for every [Fact], so both set-up calls run before each test,
        /// not once for the class.
        /// </summary>
        public TrainingTestJobsTests()
        {
            WpfStandIn.Install();
            DatabaseTests.Start();
        }

        /// <summary>
        /// Opening one toolbox section sets the others to null, and choosing the open one again
        /// closes it.
        /// </summary>
        [Fact]
        public void TrainingToolboxOpensOneSectionAtATimeWithItsList()
        {
            // Only the options object is used here, so no concept or name dialog is needed and no
            // Dialogs handler is registered.
            TrainingOptionsViewModel options = new TrainingCreationViewModel().TrainingOptions;
            options.SelectFavouriteCommand.Execute(null);
            Assert.True(((TrainingGeneralFavsViewModel)options.TrainingFavs).IsVMOk);
            options.SelectQuickstartCommand.Execute(null);
            // Opening the quickstarts closed the favourites section that the previous command
            // opened.
            Assert.Null(options.TrainingFavs);
            Assert.Contains(options.TrainingQuickstarts.DisplayQuickstarts, q => q.ExerciseID == LegPress);
            options.SelectCustomiseCommand.Execute(null);
            ILookup<string, int> equipment = options.TrainingCustomise.DisplayItems.ToLookup(i => i.GroupName, i => i.DeviceId);
            // xUnit's Subset takes the superset first, so this checks that both presses are among
            // the strength group's devices. Other devices may be listed too.
            Assert.Subset(new HashSet<int>(equipment[Strings.Label_Strength]), new HashSet<int> { LegPress, ChestPress });
            // Same check for the cardio group: these four device IDs must all be present, and more
            // may be.
            Assert.Subset(new HashSet<int>(equipment[Strings.Label_Cardio]), new HashSet<int> { Mill, Motion, Bike, 130 });
            options.SelectProtocolStrengthCommand.Execute(null);
            List<string> groups = options.TrainingProtStrength.ProtStrengthGroups.Select(g => g.ProtGroupName).ToList();
            options.SelectProtocolCardioCommand.Execute(null);
            groups.AddRange(options.TrainingProtCardio.ProtCardioGroups.Select(g => g.ProtGroupName));
            // The names of the strength and cardio protocol groups are collected together, and
            // four of them must be non-empty. Groups with an empty name are not counted.
            Assert.Equal(4, groups.Count(g => !string.IsNullOrEmpty(g)));
            // Choosing the open section again closes it.
            options.SelectProtocolCardioCommand.Execute(null);
            // The cardio section was open from the previous line, so choosing it again leaves it
            // null.
            Assert.Null(options.TrainingProtCardio);
        }

        /// <summary>
        /// One concept goes through a free name, a name clash, a save, an overwrite and a delete,
        /// with every dialog answered by the Dialogs handlers.
        /// </summary>
        [Fact]
        public void NewTrainingTakesAFreeNameAndIsSavedOverwrittenAndDeletedAsAFavourite()
        {
            // Fresh names on each run keep these favourites from clashing with rows left by
            // earlier runs in the shared database.
            string name = "Fav " + Tag(), other = "Fav " + Tag();
            // The using block unregisters the handlers at its end, so dialogs from later tests are
            // not answered by this instance.
            using (Dialogs dialogs = new Dialogs())
            {
                // The view model is built as the home page builds it. The concept stays null until
                // the name dialog returns a name.
                TrainingCreationViewModel vm = new TrainingCreationViewModel();
                // The text dialog handler dequeues a name while the command runs, so the name must
                // already be queued when CreateNewTraining executes.
                dialogs.Names.Enqueue(name);
                vm.TrainingOptions.CreateNewTrainingCommand.Execute(null);
                // Adds one leg press item with the strength detail's defaults (three series of
                // 70/12).
                AddMachine(vm, LegPress);
                // The save-as handler types FavName, so the favourite takes this name whatever
                // name the concept has.
                dialogs.FavName = name;
                ((TrainingConceptViewModel)vm.TrainingConcept).SaveAsAnonymousCommand.Execute(null);
                // Each stored item reads as "exercise stage target1/target2 …". Here it is leg
                // press exercise 1 with three series of 70/12.
                Assert.Equal(new[] { "1 TRAIN_POWER 70/12 70/12 70/12" }, FavouriteItems(name));
                Assert.Null(vm.TrainingConcept);   // cleared, so hidden until it has a name again
                // The favourites list's current item is the newly saved favourite.
                Assert.Equal(name, ((TrainingViewModelBase)vm.TrainingOptions.TrainingFavs.CollectionView.CurrentItem).Name);

                // A listed name is asked for again.
                dialogs.Names.Enqueue(name);
                // Trace: the first queued name is now listed and is refused, so the dialog opens
                // again and takes the second. With the first creation, that makes three text
                // dialogs in all.
                dialogs.Names.Enqueue(other);
                // The titles are recorded in order: the first creation's and the refused attempt's
                // carry the new-favourite label, and the retry carries the "exists, try again"
                // message.
                vm.TrainingOptions.CreateNewTrainingCommand.Execute(null);
                Assert.Equal(new[] { Strings.Label_NewFavourite, Strings.Label_NewFavourite, Strings.Info_FavExistsTryAgain }, dialogs.Titles);
                // The concept is named by the accepted second name, while FavName still holds the
                // first.
                Assert.Equal(other, vm.TrainingConcept.Name);

                // Saving under a listed name asks, then replaces the favourite's rows.
                AddMachine(vm, ChestPress);
                ((TrainingConceptViewModel)vm.TrainingConcept).SaveAsAnonymousCommand.Execute(null);
                // Single holds because the first save used a free name and asked nothing. This
                // save targets the listed name, so the overwrite question comes up and is answered
                // with BUTTON1.
                Assert.Equal(DialogQuestionType.OVERWRITE_FAV, dialogs.Asked.Single());
                // After the overwrite the favourite holds only the chest press item (exercise 2).
                // The leg press rows are gone.
                Assert.Equal(new[] { "2 TRAIN_POWER 70/12 70/12 70/12" }, FavouriteItems(name));

                // The list's delete, confirmed, in the list as the screen loads it again (the
                // overwrite's swap in the list did not run here).
                TrainingViewModelBase favourite = new TrainingCreationViewModel().TrainingFavs.Trainings.Single(t => t.Name == name);
                // The delete removes the database rows first and then removes the view model from
                // its list. DependencyObject.Equals throws in that last step, so the wrapper
                // swallows that exception only.
                UpToViewModelCompare(() => favourite.DeleteFavCommand.Execute(null));
                // Last is used because the overwrite question is still first in Asked.
                Assert.Equal(DialogQuestionType.DELETE_FAV, dialogs.Asked.Last());
                // The name check against the database shows that the delete went through, even
                // though the list update did not finish.
                using (UnitOfWork uow = new UnitOfWork()) Assert.False(uow.FavTrainings.FavTrainingNameExists(name));
            }
        }

        /// <summary>
        /// Covers each series type's default detail, cancelling an edit, and merging a saved
        /// favourite into another concept.
        /// </summary>
        [Fact]
        public void MachineDetailsAddTheirDefaultsAndAFavouriteIsMergedIntoTheConcept()
        {
            string name = "Merge " + Tag();
            using (Dialogs dialogs = new Dialogs())
            {
                // A fresh screen and a fresh unique name keep this concept apart from other tests'
                // favourites.
                TrainingCreationViewModel vm = new TrainingCreationViewModel();
                dialogs.Names.Enqueue(name);
                vm.TrainingOptions.CreateNewTrainingCommand.Execute(null);
                // Each series type's detail with its defaults (strength relative to the 1RM test,
                // cardio's first pair in absolute values, mill and motion at 70 % of 220 bpm).
                Assert.Equal(new[] { "StrengthMachineDetailViewModel TEST_RESULT 60s 1 TRAIN_POWER 70/12 70/12 70/12",
                                     "CardioMachineDetailViewModel MACHINE_MAX 0s 336 TRAIN_POWER 100/600",
                                     "MillMachineDetailViewModel MACHINE_MAX 0s 70 TRAIN_POWER 154/600",
                                     "MotionMachineDetailViewModel MACHINE_MAX 0s 80 TRAIN_POWER 154/600" },
                             new[] { LegPress, Bike, Mill, Motion }.Select(machine => AddMachine(vm, machine)));
                // The concept is held in a local because the later save clears vm.TrainingConcept.
                TrainingConceptViewModelBase concept = vm.TrainingConcept;
                // SeqNr follows the order of addition: leg press 1, bike 2, mill 3, motion 4.
                Assert.Equal(new[] { 1, 2, 3, 4 }, concept.TrainingItems.Select(i => i.SeqNr));
                // The selected tiles come back in the toolbox's display order, not in the order
                // they were added, so the bike comes last here.
                Assert.Equal(new[] { LegPress, Mill, Motion, Bike }, vm.TrainingCustomise.DisplayItems.Where(i => i.IsSelected).Select(i => i.DeviceId));

                // An item's edit opens its detail with the item's values; cancelling leaves the
                // concept as it was. Confirming an edit, moving and deleting find the item in its
                // list by Equals, which Mono cannot run.
                concept.TrainingItems[1].RequestEditCommand.Execute(null);
                // Index 1 is the bike, the second item added, and its detail reopens with the same
                // values it had when added.
                Assert.Equal("CardioMachineDetailViewModel MACHINE_MAX 0s 336 TRAIN_POWER 100/600", Describe(vm.MachineDetail));
                vm.MachineDetail.CancelTrainingItemCommand.Execute(null);
                // Cancelling closes the detail sub-sheet without changing any concept item.
                Assert.False(vm.SubSheetEnabled);

                // The concept saved as a favourite, then previewed and added to a new concept
                // after the chest press already in it.
                dialogs.FavName = name;
                ((TrainingConceptViewModel)concept).SaveAsAnonymousCommand.Execute(null);
                // The cleared concept needs a new name before machines can be added again, so a
                // name is queued for the next dialog.
                dialogs.Names.Enqueue("Merged " + Tag());
                vm.TrainingOptions.CreateNewTrainingCommand.Execute(null);
                AddMachine(vm, ChestPress);
                // AddMachine left the customise section open, and selecting favourites switches to
                // that list.
                vm.TrainingOptions.SelectFavouriteCommand.Execute(null);
                vm.TrainingFavs.Trainings.Single(t => t.Name == name).ShowPreviewCommand.Execute(null);
                // The preview shows all four items stored in the favourite.
                Assert.Equal(4, vm.FavPreview.TrainingItems.Count);
                // Adding the previewed favourite appends its items after those already in the
                // concept.
                vm.FavPreview.AddPreviewedTrainingCommand.Execute(null);
                // Ordered by SeqNr, the chest press comes first and is followed by the favourite's
                // four items in their saved order (leg press, bike exercise 336, mill 70, motion
                // 80).
                Assert.Equal(new[] { "2 TRAIN_POWER 70/12 70/12 70/12", "1 TRAIN_POWER 70/12 70/12 70/12", "336 TRAIN_POWER 100/600",
                                     "70 TRAIN_POWER 154/600", "80 TRAIN_POWER 154/600" },
                             vm.TrainingConcept.TrainingItems.OrderBy(i => i.SeqNr).Select(Describe));
                // Deletes the favourite by name directly in the database, because deleting it
                // through the list would hit the DependencyObject.Equals failure.
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.FavTrainings.DeleteTrainingByName(name);
                    // The saved count is ignored: the delete is cleanup only.
                    uow.SaveUow(out int saved);
                }
            }
        }

        /// <summary>
        /// A quickstart keeps its exercise's defaults but lets the user choose the stage it goes
        /// into.
        /// </summary>
        [Fact]
        public void QuickstartPreviewAddsItsExerciseInTheChosenStage()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                TrainingCreationViewModel vm = new TrainingCreationViewModel();
                dialogs.Names.Enqueue("Quick " + Tag());
                vm.TrainingOptions.CreateNewTrainingCommand.Execute(null);
                vm.TrainingOptions.SelectQuickstartCommand.Execute(null);
                // First is used because more than one quickstart may use the leg press exercise.
                vm.TrainingQuickstarts.DisplayQuickstarts.First(q => q.ExerciseID == LegPress).ShowQuickstartCommand.Execute(null);
                QuickstartTrainPreviewVM preview = vm.QuickstartPreview;
                // The quickstart detail opens with the same defaults as the leg press tile: three
                // series of 70/12 in the training stage.
                Assert.Equal("1 TRAIN_POWER 70/12 70/12 70/12", Describe(preview.QuickstartDetail));
                // The stage option is chosen by its enum value, and the concept list it lands in
                // follows that stage.
                preview.SelectedTrainingStage = preview.TrainingStageOptions.Single(o => o.Value == TrainStage.WARMING_UP);
                preview.OkQuickstartCommand.Execute(null);
                // With WARMING_UP the item goes into WarmupItems rather than TrainingItems, and
                // its series stay at 70/12.
                Assert.Equal(new[] { "1 WARMING_UP 70/12 70/12 70/12" }, vm.TrainingConcept.WarmupItems.Select(Describe));
                // The 60 s pause is the strength default, also seen on the leg press detail in the
                // merge test.
                Assert.Equal(60, vm.TrainingConcept.WarmupItems.Single().SelectedPause);
            }
        }

        /// <summary>
        /// A protocol's series replace the machine defaults on the exercise of each machine ticked
        /// in its equipment dialog.
        /// </summary>
        [Fact]
        public void ProtocolsAddTheirSeriesToEachChosenMachinesExercise()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                TrainingCreationViewModel vm = new TrainingCreationViewModel();
                dialogs.Names.Enqueue("Protocol " + Tag());
                vm.TrainingOptions.CreateNewTrainingCommand.Execute(null);
                // MTT_3 is three series of 12 at 60 % of the 1RM with 90 s pauses.
                vm.TrainingOptions.SelectProtocolStrengthCommand.Execute(null);
                // Single fails if no protocol in any group has this ID, or if more than one does.
                vm.TrainingProtStrength.ProtStrengthGroups.SelectMany(g => g.ProtStrengths).Single(p => p.ProtStrengthID == "MTT_3").ShowProtocolCommand.Execute(null);
                ProtocolStrengthDetailVM strength = vm.ProtStrengthPreview.ProtStrengthDetail;
                // The values are in the order target percentage, repetitions, series count, pause
                // in seconds.
                Assert.Equal(new[] { 60, 12, 3, 90 }, new[] { strength.Quantity1Value, strength.Quantity2Value, strength.NumSeriesValue, strength.PauseValue });
                // Every machine listed for the protocol is ticked, and OK then adds one item per
                // ticked machine.
                foreach (MachineDetailVM machine in vm.ProtStrengthEquip.ProtocolMachines) machine.IsSelected = true;
                // The stored result below shows two strength items: exercise 1 and exercise 2.
                vm.ProtStrengthEquip.DialogOkCommand.Execute(null);
                // END_INT is four 240 s series at 85 % of the maximum heart rate, 120 s pauses.
                vm.TrainingOptions.SelectProtocolCardioCommand.Execute(null);
                vm.TrainingProtCardio.ProtCardioGroups.SelectMany(g => g.ProtCardios).Single(p => p.ProtCardioID == "END_INT").ShowProtocolCommand.Execute(null);
                ProtocolCardioDetailVM cardio = vm.ProtCardioPreview.ProtCardioDetail;
                // Same order: percentage of maximum heart rate, seconds per series, series count,
                // pause.
                Assert.Equal(new[] { 85, 240, 4, 120 }, new[] { cardio.Quantity1Value, cardio.Quantity2Value, cardio.NumSeriesValue, cardio.PauseValue });
                // The exercise list dialog is answered while OK runs, so the exercise to tick must
                // be set before the OK command.
                dialogs.Exercises = new[] { 338 };   // the bike's heart-rate exercise, ticked in its exercise list
                vm.ProtCardioEquip.ProtocolMachines.Single(m => m.ShortName == "BIKE").IsSelected = true;
                // Only the bike is ticked, so only its exercise 338 gets the cardio protocol.
                vm.ProtCardioEquip.DialogOkCommand.Execute(null);

                // Confirming the equipment dialog also closes the protocol preview.
                Assert.Null(vm.ProtCardioPreview);
                // Each protocol is repeated for its series count: three series of 60/12 on each
                // press, and four of 85/240 on exercise 338.
                Assert.Equal(new[] { "1 TRAIN_POWER 60/12 60/12 60/12", "2 TRAIN_POWER 60/12 60/12 60/12", "338 TRAIN_POWER 85/240 85/240 85/240 85/240" },
                             vm.TrainingConcept.TrainingItems.Select(Describe));
                // Each item takes its protocol's pause: 90 s for the strength items and 120 s for
                // the cardio one.
                Assert.Equal(new[] { 90, 90, 120 }, vm.TrainingConcept.TrainingItems.Select(i => i.SelectedPause));
            }
        }

        /// <summary>
        /// Covers a patient's training draft from the training sheet through to stored program
        /// sessions.
        /// </summary>
        [Fact]
        public void PatientsDraftIsKeptAndAddedToTheProgramWhereSessionsAreAddedCopiedAndDeleted()
        {
            // NewPatient is shared with another test class. It returns the patient ID and reports
            // the new indication through its out parameter.
            int patientID = ResultsClientModeJobsTests.NewPatient("", new DateTime(1980, 5, 1), out int indicationID);
            using (Dialogs dialogs = new Dialogs())
            {
                // Opening the patient details with the Training sheet type makes CurrentSheet the
                // patient's training creation sheet.
                PatientDetailsViewModel patient = new PatientDetailsViewModel(PatientSheetType.Training, patientID);
                PatientTrainingCreationViewModel sheet = (PatientTrainingCreationViewModel)patient.CurrentSheet;
                AddMachine(sheet, LegPress);
                // SaveAsPatient stores the concept as the patient's draft. It needs no name
                // dialog.
                sheet.SaveAsPatientCommand.Execute(null);
                // Reopened, the patient's draft is there.
                patient = new PatientDetailsViewModel(PatientSheetType.Training, patientID);
                sheet = (PatientTrainingCreationViewModel)patient.CurrentSheet;
                Assert.Equal(new[] { "1 TRAIN_POWER 70/12 70/12 70/12" }, sheet.TrainingConcept.TrainingItems.Select(Describe));

                ((PatientTrainingConceptViewModel)sheet.TrainingConcept).AddToTrainingProgramCommand.Execute(null);
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.Patients.GetConceptTraining(patientID, out ConceptTraining draft);
                    // After the move the patient has no draft left in the database.
                    Assert.Null(draft);
                }
                TrainingProgramCreationViewModel programSheet = (TrainingProgramCreationViewModel)patient.CurrentSheet;
                TrainingProgramViewModel program = programSheet.TrainingProgram;
                // Copying the last training adds a session with the same items as the first one.
                program.CopyLastTrainingCommand.Execute(null);
                // A new session opens in SessionEditVM, which takes a bike from the toolbox.
                program.AddNewTrainingCommand.Execute(null);
                // AddMachine reads MachineDetail through the program sheet's own type, because
                // this sheet is not a TrainingCreationViewModelBase.
                AddMachine(programSheet, Bike);
                ((SessionEditVM)programSheet.SessionDetail).AddEditsCommand.Execute(null);
                program.Trainings.First().DeleteSessionCommand.Execute(null);
                // Single holds because no earlier step in this test asked a question. The delete
                // asks once and is confirmed.
                Assert.Equal(DialogQuestionType.DELETE_PERMANENTLY, dialogs.Asked.Single());
                using (UnitOfWork uow = new UnitOfWork())
                {
                    List<Session> sessions = uow.Trainings.GetOrderedSessionsByIndicationID(indicationID);
                    // After the delete two sessions remain, numbered 1 and 2. The leg press
                    // session comes first and the bike session second.
                    Assert.Equal(new[] { 1, 2 }, sessions.Select(s => s.SeqNr));
                    // Session 1 holds the leg press with its three 70/12 series.
                    Assert.Equal(new[] { "1 TRAIN_POWER 70/12 70/12 70/12" }, uow.Trainings.GetOrderedTrainItems(sessions[0].SessionID).Select(Describe));
                    // Session 2 holds the bike's exercise 336 with one 100/600 series.
                    Assert.Equal(new[] { "336 TRAIN_POWER 100/600" }, uow.Trainings.GetOrderedTrainItems(sessions[1].SessionID).Select(Describe));
                }
            }
        }

        /// <summary>
        /// Reads each source section of the physical-test toolbox from the database, with nothing
        /// added to a concept.
        /// </summary>
        [Fact]
        public void TestToolboxListsEachSource()
        {
            PTOptionsViewModel options = new PhysicalTestCreationViewModel().PhysicalTestOptions;
            options.SelectFavouriteCommand.Execute(null);
            Assert.True(((PhysicalTestGeneralFavsViewModel)options.PhysicalTestFavs).IsVMOk);
            options.SelectStrengthEquipCommand.Execute(null);
            // The tiles are keyed by device ID, and ToDictionary would throw if two tiles shared
            // one.
            Dictionary<int, List<int>> strength = options.PTStrengthEquip.DisplayItems.ToDictionary(i => i.DeviceId, i => i.SelectedExerciseIDs);
            // Each press tile preselects the one exercise with its own number.
            Assert.Equal(new[] { LegPress }, strength[LegPress]);
            Assert.Equal(new[] { ChestPress }, strength[ChestPress]);
            options.SelectCardioEquipCommand.Execute(null);
            // The mill appears among the cardio tiles with the Conconi test's ID.
            Assert.Contains(options.PTCardioEquip.DisplayItems, i => i.DeviceId == Mill && i.TestId == MillConconi);
            options.SelectQuickstartCommand.Execute(null);
            // Single fails unless exactly one quickstart test has this name.
            PhysicalTestViewModel intake = options.PhysicalTestQuickstarts.PhysicalTests.Single(t => t.Name == "Intake test");
            // Each template item reads as "type device:test". The intake template holds both
            // presses and test 65 on device 100.
            Assert.Equal(new[] { "STRENGTH 1:1", "STRENGTH 2:2", "CARDIO 100:65" },
                         intake.DisplayItems.Select(i => i.DeviceType + " " + i.DeviceId + ":" + i.TestId));
            options.SelectExtraTestsCommand.Execute(null);
            // Extra test 1 is listed with the quantity "Weight".
            Assert.Contains(options.PhysicalTestExtratest.ExtraTests, e => e.ExtraTestId == 1 && e.Quantity == "Weight");
        }

        /// <summary>
        /// Covers ticking and unticking strength, cardio and extra-test tiles and their effect on
        /// the concept's ID lists.
        /// </summary>
        [Fact]
        public void ToolboxClicksAddAndRemoveStrengthCardioAndExtraTests()
        {
            // The two-exercise machine is inserted for this test only. Its using block disposes
            // before the Dialogs block, which deletes the rows again.
            using (Dialogs dialogs = new Dialogs())
            using (TwoExerciseMachine row = new TwoExerciseMachine())
            {
                PhysicalTestCreationViewModel vm = new PhysicalTestCreationViewModel();
                PTOptionsViewModel options = vm.PhysicalTestOptions;
                options.SelectStrengthEquipCommand.Execute(null);
                // The leg press tile is kept in a local so it can be unticked later without
                // looking it up again.
                DisplayPTStrengthSelectVM legPress = options.PTStrengthEquip.DisplayItems.Single(i => i.DeviceId == LegPress);
                // A machine with one exercise adds it straight away, without opening the exercise
                // list dialog.
                Click(legPress, true);
                // Several exercises: the dialog asks which; the second is ticked.
                dialogs.Exercises = new[] { row.Exercises[1] };
                // The inserted row machine has two exercises, which brings up the exercise list
                // dialog.
                Click(options.PTStrengthEquip.DisplayItems.Single(i => i.DeviceId == row.MachineID), true);
                options.SelectCardioEquipCommand.Execute(null);
                DisplayPTCardioSelectVM conconi = options.PTCardioEquip.DisplayItems.Single(i => i.DeviceId == Mill && i.TestId == MillConconi);
                Click(conconi, true);
                options.SelectExtraTestsCommand.Execute(null);
                Click(options.PhysicalTestExtratest.ExtraTests.Single(e => e.ExtraTestId == 1), true);
                // ExerciseIDs follow click order: leg press 1, the row's second exercise, then the
                // Conconi test ID 70 from the cardio tile.
                Assert.Equal(new[] { LegPress, row.Exercises[1], MillConconi }, vm.PhysicalTestConcept.ExerciseIDs);
                // Extra tests are kept in their own list, apart from the exercise IDs.
                Assert.Equal(new[] { 1 }, vm.PhysicalTestConcept.ExtraTestIDs);
                // The four ticks produce three display items in the concept.
                Assert.Equal(3, vm.PhysicalTestConcept.DisplayItems.Count);

                // Unticking sets IsSelected to false and then runs the same command, which removes
                // the item.
                Click(legPress, false);
                Click(conconi, false);
                // Only the row exercise chosen through the dialog is left.
                Assert.Equal(new[] { row.Exercises[1] }, vm.PhysicalTestConcept.ExerciseIDs);
                // Unticking the extra test removes it from the concept's list by Equals, which Mono
                // cannot run.
            }
        }

        /// <summary>
        /// Covers merging quickstart templates into a test concept and saving, overwriting and
        /// deleting it as a favourite.
        /// </summary>
        [Fact]
        public void TemplatesAreMergedAndTheConceptSavedOverwrittenAndDeletedAsAFavourite()
        {
            string name = "Test " + Tag();
            using (Dialogs dialogs = new Dialogs())
            {
                PhysicalTestCreationViewModel vm = new PhysicalTestCreationViewModel();
                vm.PhysicalTestOptions.SelectQuickstartCommand.Execute(null);
                // Including a template into the empty concept also gives the concept the
                // template's name.
                Include(vm.PhysicalTestQuickstarts.PhysicalTests.Single(t => t.Name == "Intake test"));
                Assert.Equal("Intake test", vm.PhysicalTestConcept.Name);
                // The IDs are sorted because this assertion does not depend on the order in which
                // the template adds its exercises.
                Assert.Equal(new[] { 1, 2, 65 }, vm.PhysicalTestConcept.ExerciseIDs.OrderBy(id => id));
                dialogs.FavName = name;
                ((PhysicalTestConceptViewModel)vm.PhysicalTestConcept).SaveAsAnonymousCommand.Execute(null);
                // Format "exercises / extra tests", each sorted: the intake template stored
                // exercises 1, 2 and 65 with extra tests 1 and 2.
                Assert.Equal("1 2 65 / 1 2", FavouriteTest(name));
                // Saving as a favourite empties the concept.
                Assert.True(vm.PhysicalTestConcept.IsEmpty);

                // Saved again under the listed name: asked, then the favourite's rows are replaced.
                Include(vm.PhysicalTestQuickstarts.PhysicalTests.Single(t => t.Name == "Cardio test"));
                ((PhysicalTestConceptViewModel)vm.PhysicalTestConcept).SaveAsAnonymousCommand.Execute(null);
                // Single holds because the first save used a new name and asked nothing.
                Assert.Equal(DialogQuestionType.OVERWRITE_FAV, dialogs.Asked.Single());
                // The overwrite replaced both lists: exercise 70 with extra tests 5 and 6.
                Assert.Equal("70 / 5 6", FavouriteTest(name));

                // The favourite is taken from this screen's own list, which now shows the saved
                // name.
                PhysicalTestViewModel favourite = vm.PhysicalTestFavs.PhysicalTests.Single(t => t.Name == name);
                // The delete's database work is done before its list update reaches
                // DependencyObject.Equals.
                UpToViewModelCompare(() => favourite.DeleteFavCommand.Execute(null));
                Assert.Equal(DialogQuestionType.DELETE_FAV, dialogs.Asked.Last());
                // FavouriteTest returns null once no row has this name.
                Assert.Null(FavouriteTest(name));
            }
        }

        /// <summary>
        /// A patient's physical-test draft is stored on the patient and read back by a new screen.
        /// </summary>
        [Fact]
        public void PatientsDraftTestIsSavedAndReopened()
        {
            int patientID = ResultsClientModeJobsTests.NewPatient("", new DateTime(1980, 5, 1), out int indicationID);
            // No Dialogs handler is registered, because saving a patient draft opens no dialog.
            PatientDetailsViewModel patient = new PatientDetailsViewModel(PatientSheetType.PhysicalTest, patientID);
            PatientPhysicalTestCreationViewModel sheet = (PatientPhysicalTestCreationViewModel)patient.CurrentSheet;
            sheet.PhysicalTestOptions.SelectStrengthEquipCommand.Execute(null);
            // The chest press has one exercise, so the click adds it without a dialog.
            Click(sheet.PTStrengthEquip.DisplayItems.Single(i => i.DeviceId == ChestPress), true);
            sheet.PhysicalTestOptions.SelectExtraTestsCommand.Execute(null);
            // Extra test 3 is ticked as well, so both ID lists are stored.
            Click(sheet.PhysicalTestExtratest.ExtraTests.Single(e => e.ExtraTestId == 3), true);
            sheet.SaveAsPatientCommand.Execute(null);

            // The draft is read again through a new view model, so the assertions below check what
            // the database holds.
            PTConceptViewModelBase reopened = ((PatientPhysicalTestCreationViewModel)new PatientDetailsViewModel(PatientSheetType.PhysicalTest, patientID).CurrentSheet).PhysicalTestConcept;
            Assert.Equal(new[] { ChestPress }, reopened.ExerciseIDs);
            Assert.Equal(new[] { 3 }, reopened.ExtraTestIDs);
        }

        // ---- helpers -----------------------------------------------------------------------

        internal static string Tag()
        {
            // The GUID's "N" format is 32 hex digits without hyphens, and the first 8 give a short
            // tag that is unlikely to repeat between runs.
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        /// <summary>
        /// Runs a step that ends by finding a view model in a list (Collection.Remove): on WPF that is
        /// reference equality, under Mono DependencyObject.Equals throws. The step's database work
        /// is done before that.
        /// </summary>
        internal static void UpToViewModelCompare(Action step)
        {
            // Only the DependencyObject failure is swallowed: the filter requires a
            // NotImplementedException thrown by a DependencyObject member. Any other exception,
            // including a failed assertion inside the step, still propagates.
            try
            {
                step();
            }
            catch (NotImplementedException e) when (e.TargetSite.DeclaringType == typeof(DependencyObject))
            {
            }
        }

        /// <summary>The equipment tile clicked, its detail described, then confirmed with OK.</summary>
        internal static string AddMachine(ITrainingEditor editor, int machineID)
        {
            // An open section other than the customise one leaves TrainingCustomise null, so the
            // customise section is opened only when it is not already shown.
            if (editor.TrainingOptions.TrainingCustomise == null)   // the toolbox closes an open section
                editor.TrainingOptions.SelectCustomiseCommand.Execute(null);
            // Single fails if the device has no tile or more than one. Running the tile's command
            // opens that machine's detail.
            editor.TrainingOptions.TrainingCustomise.DisplayItems.Single(i => i.DeviceId == machineID).SelectItemCommand.Execute(null);
            // The program sheet keeps its MachineDetail on its own type. Any other editor is cast
            // to TrainingCreationViewModelBase, and a type that is neither throws
            // InvalidCastException.
            MachineDetailViewModelBase detail = editor is TrainingProgramCreationViewModel
                ? ((TrainingProgramCreationViewModel)editor).MachineDetail : ((TrainingCreationViewModelBase)editor).MachineDetail;
            // The detail is described before OK, so the string shows the values the detail opened
            // with.
            string described = Describe(detail);
            // OK adds the detailed item to the editor's concept or session.
            detail.OkTrainingItemCommand.Execute(null);
            return described;
        }

        /// <summary>A toolbox tile's CheckBox clicked: its two-way IsSelected binding, then its command.</summary>
        internal static void Click(DisplayPTStrengthSelectVM item, bool selected) { item.IsSelected = selected; item.SelectItemCommand.Execute(null); }
        /// <summary>
        /// IsSelected is set before the command, in the order the CheckBox's two-way binding and
        /// command would apply it, because the command acts on the new state.
        /// </summary>
        internal static void Click(DisplayPTCardioSelectVM item, bool selected) { item.IsSelected = selected; item.SelectItemCommand.Execute(null); }
        /// <summary>
        /// Extra tests follow the same order through their own command.
        /// </summary>
        internal static void Click(ExtraTestSelectableViewModel item, bool selected) { item.IsSelected = selected; item.SelectExtraTestCommand.Execute(null); }

        /// <summary>A listed test's CheckBox ticked.</summary>
        private static void Include(PhysicalTestViewModel test) { test.IsIncluded = true; test.SelectFavCommand.Execute(null); }

        /// <summary>
        /// Example: "StrengthMachineDetailViewModel TEST_RESULT 60s 1 TRAIN_POWER 70/12 70/12
        /// 70/12", which gives type, base value, pause, exercise, stage, then the series.
        /// </summary>
        private static string Describe(MachineDetailViewModelBase detail)
        {
            // GetSelectedExerciseID is the exercise the detail would add, which for the bike is
            // 336 rather than the device ID 100.
            return detail.GetType().Name + " " + detail.SelectedTrainingBaseValue + " " + detail.SelectedPause + "s " +
                   detail.GetSelectedExerciseID() + " " + detail.SelectedTrainingStageValue + " " + Series(detail.SeriesList);
        }

        /// <summary>
        /// Leaves out type, base value and pause, so a concept item compares directly with a stored
        /// item described by the overload for ITrainingItem.
        /// </summary>
        internal static string Describe(TrainItemViewModelBase item)
        {
            // Example: leg press in the training stage with three series reads "1 TRAIN_POWER
            // 70/12 70/12 70/12".
            return item.ExerciseID + " " + item.SelectedTrainingStageValue + " " + Series(item.SeriesList);
        }

        private static string Series(SeriesListViewModelBase series)
        {
            // The series are joined with single spaces. An empty list gives an empty string and
            // leaves a trailing space after the stage.
            return string.Join(" ", series.SeriesList.Select(s => s.Quantity1Value + "/" + s.Quantity2Value));
        }

        /// <summary>"exercise stage target1/target2 ..." of a stored item, its series in SeqNr order.</summary>
        internal static string Describe(ITrainingItem item)
        {
            // The stored series are fetched through the exercise's series table, looked up by
            // exercise ID, and come back ordered by SeqNr.
            List<IFavSerie> series = LorraZo.DataAccess.DataAccessHelper.GetOrderedSeriesList(item, LorraZo.DataAccess.GlobalData.ExerIDTestID_Series(item.ExerciseID));
            // Uses the same "exercise stage target1/target2" layout as the view-model overload, so
            // stored items and concept items compare with equal strings.
            return item.ExerciseID + " " + item.TrainingStageIDEnum + " " + string.Join(" ", series.Select(s => s.Target1 + "/" + s.Target2));
        }

        /// <summary>
        /// Returns the items of the favourite training with this name in SeqNr order. Single throws
        /// if the name is missing or appears twice.
        /// </summary>
        private static IEnumerable<string> FavouriteItems(string name)
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.FavTrainings.GetTrainings(out List<IFavTraining> favourites);
                // ToList runs the query inside the using block. A lazy Select would read the rows
                // only after the unit of work was disposed.
                return uow.FavTrainings.GetTrainingItemListOrderedBySeqNr(favourites.Single(f => f.Name == name).TrainingID).Select(Describe).ToList();
            }
        }

        /// <summary>"exercises / extra tests" of the favourite test of that name, or null.</summary>
        private static string FavouriteTest(string name)
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                // SingleOrDefault gives null when no favourite has the name and throws when two
                // do.
                FavTest test = uow.FavTests.Find(t => t.Name == name).SingleOrDefault();
                // A missing favourite returns null, which the delete tests assert on.
                if (test == null)
                    return null;
                uow.FavTests.GetExerciseIDList(test.TestID, out List<int> exercises);
                uow.FavTests.GetExtraTestIDList(test.TestID, out List<int> extras);
                // Both lists are sorted, so the stored row order does not matter. Example: "1 2 65
                // / 1 2".
                return string.Join(" ", exercises.OrderBy(id => id)) + " / " + string.Join(" ", extras.OrderBy(id => id));
            }
        }

        /// <summary>
        /// A strength machine in the gym with two weight exercises (no installed one has more than
        /// one), under IDs of its own; removed again when disposed.
        /// </summary>
        private sealed class TwoExerciseMachine : IDisposable
        {
            /// <summary>
            /// The field initializer runs before the constructor body, so the exercise IDs below
            /// can use the machine ID. The ID falls between 15000 and 15899.
            /// </summary>
            public readonly int MachineID = 15000 + new Random().Next(900);
            public readonly int[] Exercises;

            public TwoExerciseMachine()
            {
                // Example: machine 15042 gets exercises 150421 and 150422.
                Exercises = new[] { MachineID * 10 + 1, MachineID * 10 + 2 };
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // The machine is added to the strength category and marked as in the gym, and
                    // the toolbox test finds its tile by this ID.
                    uow.Machines.Insert(new Machine { MachineID = MachineID, Name = "Row " + MachineID, ShortName = "ROW", CategoryID = 1, Series = "Strength", Icon = "", InGym = 1 });
                    foreach (int id in Exercises)
                        uow.Exercises.Insert(new Exercise { ExerciseID = id, MachineID = MachineID, Name = "Row " + id, ShortName = "R" + id, Icon = "",
                                                            QuantityPrimary = "F_KG", QuantitySecondary = "REPS", InGym = 1 });
                    // The insert must save without error, or the test fails before any tile is
                    // clicked.
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }
            }

            /// <summary>
            /// Removes the rows inserted by the constructor, so the next run can pick a new random
            /// ID.
            /// </summary>
            public void Dispose()
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // The exercises are deleted first, then the machine they refer to through
                    // MachineID. The save result is ignored.
                    foreach (int id in Exercises)
                        uow.Exercises.Delete(id);
                    uow.Machines.Delete(MachineID);
                    uow.SaveUow(out int saved);
                }
            }
        }

        /// <summary>
        /// Answers the dialogs a screen opens through its SHOW_* messages as their OK (first) buttons
        /// do, and signals the end of a card write (its success or status dialog); registered for one
        /// test. The card's patient-data dialog is left unanswered: its defaults stand, as on OK.
        /// </summary>
        internal sealed class Dialogs : IDisposable
        {
            /// <summary>
            /// Dequeue throws when the queue is empty, so a text dialog that a test did not expect
            /// fails that test.
            /// </summary>
            public readonly Queue<string> Names = new Queue<string>();   // typed into the text input dialogs in turn
            /// <summary>
            /// Each text dialog's title, in the order the dialogs opened.
            /// </summary>
            public readonly List<string> Titles = new List<string>();
            public string FavName;                                        // typed into the save-as dialogs
            /// <summary>
            /// The type of each question asked, in order. Every question is answered with its first
            /// button.
            /// </summary>
            public readonly List<DialogQuestionType> Asked = new List<DialogQuestionType>();
            public int[] Exercises = new int[0];                          // ticked in the exercise list dialog
            /// <summary>
            /// Set by either a card status or a general status message, so the waiter wakes on
            /// success and on failure alike.
            /// </summary>
            private readonly ManualResetEventSlim cardWriteEnded = new ManualResetEventSlim();
            /// <summary>
            /// The texts of general status dialogs, used as the failure message when no card status
            /// arrived.
            /// </summary>
            private readonly List<string> statuses = new List<string>();
            /// <summary>
            /// Only the card status handler sets this flag, so a general status dialog alone counts
            /// as a failed write.
            /// </summary>
            private bool cardWritten;

            public Dialogs()
            {
                // Each registration is keyed by its SHOW_* token and message type. The tests set
                // Names, FavName and Exercises before running the command that opens the matching
                // dialog.
                Msg.Messenger.Register<TextInputDialogVM>("SHOW_DIALOG_TEXT_INPUT", OnTextInput);
                Msg.Messenger.Register<TrainingSaveAsViewModel>("SHOW_DIALOG_TRAINING_SAVEAS", OnTrainingSaveAs);
                Msg.Messenger.Register<PhysicalTestSaveAsViewModel>("SHOW_DIALOG_TEST_SAVEAS", OnTestSaveAs);
                Msg.Messenger.Register<DialogQuestion>("SHOW_DIALOG_QUESTION", OnQuestion);
                Msg.Messenger.Register<ExerciseDialogViewModel>("SHOW_DIALOG_TEST_EXERCISE_LIST", OnExerciseList);
                Msg.Messenger.Register<object>("SHOW_DIALOG_CC_STATUS", OnCardStatus);
                Msg.Messenger.Register<GeneralStatusViewModel>("SHOW_DIALOG_STATUS", OnStatus);
            }

            /// <summary>Waits for the card write's background worker to report, and checks it succeeded.</summary>
            public void AwaitCardWritten()
            {
                // Waits up to 30 s for either status message. Without one the wait returns false
                // and the assertion fails.
                Assert.True(cardWriteEnded.Wait(TimeSpan.FromSeconds(30)));
                // A status dialog without the card status fails the test, with the collected
                // status texts as the message.
                Assert.True(cardWritten, string.Join("; ", statuses));
            }

            private void OnTextInput(TextInputDialogVM dialog)
            {
                // The title is recorded before answering, so a refused name leaves two titles: the
                // first dialog's and the retry's.
                Titles.Add(dialog.TitleName);
                dialog.InputText = Names.Dequeue();
                // OK runs the dialog's own check. A refused name opens another dialog, which
                // dequeues the next name.
                dialog.DialogOkCommand.Execute(null);
            }

            private void OnTrainingSaveAs(TrainingSaveAsViewModel dialog)
            {
                dialog.FavName = FavName;
                // The save can end by updating a list through DependencyObject.Equals, so OK runs
                // inside the same wrapper as the tests' deletes.
                UpToViewModelCompare(() => dialog.DialogOkCommand.Execute(null));
            }

            private void OnTestSaveAs(PhysicalTestSaveAsViewModel dialog)
            {
                dialog.FavName = FavName;
                // Same as the training save-as, for favourite physical tests.
                UpToViewModelCompare(() => dialog.DialogOkCommand.Execute(null));
            }

            private void OnQuestion(DialogQuestion question)
            {
                Asked.Add(question.QuestionType);
                // BUTTON1 is the first button, which confirms every question this file raises.
                question.Result = DialogQuestionResult.BUTTON1;   // yes, overwrite, delete
            }

            private void OnExerciseList(ExerciseDialogViewModel dialog)
            {
                foreach (ExerciseViewModel exercise in dialog.Exercises)
                    exercise.IsSelected = Exercises.Contains(exercise.ExerciseID);
                dialog.DialogOkCommand.Execute(null);
            }

            private void OnCardStatus(object status)
            {
                // The flag is set before the event, so the thread waiting on the event reads it as
                // true once woken.
                cardWritten = true;
                cardWriteEnded.Set();
            }

            private void OnStatus(GeneralStatusViewModel status)
            {
                statuses.Add(status.StatusText);
                // Wakes the waiter without setting the flag, so AwaitCardWritten reports the
                // status texts as a failure.
                cardWriteEnded.Set();
            }

            public void Dispose()
            {
                // Removes every registration held by this instance, so dialogs in the next test
                // are not answered by it.
                Msg.Messenger.Unregister(this);
            }
        }
    }

    /// <summary>The card-writing jobs through their screens, with the reader-and-card stand-in.</summary>
    [Collection("ChipCard")]
    public class TrainingTestCardJobsTests
    {
        /// <summary>
        /// The fixture is shared across the ChipCard collection and gives access to the reader's
        /// module and the raw card bytes.
        /// </summary>
        private readonly ChipCardFixture card;

        /// <summary>
        /// xUnit passes in the collection fixture. Each test starts from a blank card inserted
        /// here.
        /// </summary>
        public TrainingTestCardJobsTests(ChipCardFixture fixture)
        {
            WpfStandIn.Install();
            card = fixture;
            // A blank card makes each test's checks depend only on what that test wrote.
            card.InsertBlankCard();
            DatabaseTests.Start();
        }

        [Fact]
        public void AnonymousTrainingIsSavedAndWrittenToTheCard()
        {
            using (TrainingTestJobsTests.Dialogs dialogs = new TrainingTestJobsTests.Dialogs())
            {
                TrainingCreationViewModel vm = new TrainingCreationViewModel();
                dialogs.Names.Enqueue("Card " + TrainingTestJobsTests.Tag());
                vm.TrainingOptions.CreateNewTrainingCommand.Execute(null);
                TrainingTestJobsTests.AddMachine(vm, 1);
                TrainingTestJobsTests.AddMachine(vm, 100);
                // With a named concept holding items, the anonymous card command becomes
                // executable.
                Assert.True(vm.CreateTrainingCardAnonymousCommand.CanExecute(null));
                vm.CreateTrainingCardAnonymousCommand.Execute(null);
                // The write runs on a background worker. This blocks until its status message
                // arrives.
                dialogs.AwaitCardWritten();
            }
            // A card the program wrote holds no results yet: not read as new data, rewritten without asking.
            Assert.Equal(new object[] { ErrorCodeTransferModule.E_NO_NEW_DATA, ErrorCodeTransferModule.SUCCESS },
                         new object[] { card.Module.ValidateForRetrieval(), card.Module.ValidateForTransfer() });
            // RetrieveData reads the written card back, so the checks below see exactly what was
            // stored on it.
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out ExportDataList read));
            // The card's UniqueID is the stored training's ID, so the program's rows can be
            // checked against the card.
            int trainingID = (int)read.GetExportData<ExportTraining>().UniqueID;
            // An anonymous card carries client ID 0 and the single-treatment card type.
            Assert.Equal(new object[] { 0, CardType.ONE_TREAT }, new object[] { read.GetExportData<ExportPatient>().ClientID, read.GetExportData<ExportTraining>().CardType });
            // The leg press at 70 % of its default 1RM weighted for the patient-data dialog's defaults
            // (a man of 50), left as they are.
            Assert.Equal(new[] { "1 SERIES_STRENGTH 46/12 46/12 46/12", "336 SERIES_CARDIO 100/600" },
                         read.GetExportData<ExportExerciseList>().Exercises.Select(e => e.ExerciseID + " " + e.SeriesType + " " + string.Join(" ", e.SeriesList.Select(x =>
                             x is ExportSeries ? ((ExportSeries)x).TargetLoad + "/" + ((ExportSeries)x).TargetReps
                                               : ((ExportSeriesCardio)x).TargetLoad + "/" + ((ExportSeriesCardio)x).TargetDuration))));
            // The stored items keep the relative value 70 and the duration 600, while the card
            // holds the absolute load 46.
            using (UnitOfWork uow = new UnitOfWork())
                Assert.Equal(new[] { "1 TRAIN_POWER 70/12 70/12 70/12", "336 TRAIN_POWER 100/600" },
                             uow.Trainings.GetOrderedTrainItems(trainingID).Select(TrainingTestJobsTests.Describe));
        }

        [Fact]
        public void NextSessionIsWrittenToThePatientsCardAndMarkedWritten()
        {
            // A new patient starts with no session and no test.
            int patientID = ResultsClientModeJobsTests.NewPatient("", new DateTime(1980, 5, 1), out int indicationID);
            using (TrainingTestJobsTests.Dialogs dialogs = new TrainingTestJobsTests.Dialogs())
            {
                PatientDetailsViewModel patient = new PatientDetailsViewModel(PatientSheetType.Training, patientID);
                PatientTrainingCreationViewModel sheet = (PatientTrainingCreationViewModel)patient.CurrentSheet;
                TrainingTestJobsTests.AddMachine(sheet, 1);
                ((PatientTrainingConceptViewModel)sheet.TrainingConcept).AddToTrainingProgramCommand.Execute(null);
                TrainingProgramCreationViewModel programSheet = (TrainingProgramCreationViewModel)patient.CurrentSheet;
                TrainingProgramViewModel program = programSheet.TrainingProgram;
                // The copy becomes session 2, so a next session exists after the one written.
                program.CopyLastTrainingCommand.Execute(null);
                // The current detail is captured, so the change to the next session can be
                // detected after the write.
                object shown = programSheet.SessionDetail;
                program.CreateTrainingCardCommand.Execute(null);
                dialogs.AwaitCardWritten();
                // Then the session after the written one is shown, as the next to write.
                Assert.True(SpinWait.SpinUntil(() => programSheet.SessionDetail != shown, TimeSpan.FromSeconds(10)));
                // IsType fails unless the detail is a session preview, and returns it cast, so its
                // SeqNr can be read.
                Assert.Equal(2, Assert.IsType<SessionPreviewVM>(programSheet.SessionDetail).SeqNr);
            }
            // The card is read back after the Dialogs block, once its handlers are unregistered.
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out ExportDataList read));
            using (UnitOfWork uow = new UnitOfWork())
            {
                List<Session> sessions = uow.Trainings.GetOrderedSessionsByIndicationID(indicationID);
                // Convert maps each enum value to its stored ActivityStateID. Session 1 is marked
                // written, and session 2 stays in its initial state.
                Assert.Equal(new[] { ActivityState.Written, ActivityState.Initial }.Select(LorraZo.Model.ActivityState.Convert), sessions.Select(s => s.ActivityStateID));
                // No test yet: the exercise's default 1RM, 100 kg for a woman in her forties, so 70 kg.
                Assert.Equal(new object[] { patientID, (uint)sessions[0].SessionID, 70 },
                             new object[] { read.GetExportData<ExportPatient>().ClientID, read.GetExportData<ExportTraining>().UniqueID,
                                            ((ExportSeries)read.GetExportData<ExportExerciseList>().Exercises.Single().SeriesList.First()).TargetLoad });
            }
        }

        [Fact]
        public void PatientsTestIsCreatedForTheIndicationAndWrittenToTheCard()
        {
            // A patient with no earlier test, so the card loads come from default values.
            int patientID = ResultsClientModeJobsTests.NewPatient("", new DateTime(1980, 5, 1), out int indicationID);
            using (TrainingTestJobsTests.Dialogs dialogs = new TrainingTestJobsTests.Dialogs())
            {
                PatientPhysicalTestCreationViewModel sheet = (PatientPhysicalTestCreationViewModel)new PatientDetailsViewModel(PatientSheetType.PhysicalTest, patientID).CurrentSheet;
                sheet.PhysicalTestOptions.SelectStrengthEquipCommand.Execute(null);
                TrainingTestJobsTests.Click(sheet.PTStrengthEquip.DisplayItems.Single(i => i.DeviceId == 1), true);
                sheet.PhysicalTestOptions.SelectCardioEquipCommand.Execute(null);
                // The Conconi test is picked by its TestId, with the enum cast to int to match the
                // tile's field.
                TrainingTestJobsTests.Click(sheet.PTCardioEquip.DisplayItems.Single(i => i.TestId == (int)CardioTestID.MILL_CONCONI), true);
                ((PatientPhysicalTestConceptViewModel)sheet.PhysicalTestConcept).CreateTestCardPatientCommand.Execute(null);
                dialogs.AwaitCardWritten();
            }
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out ExportDataList read));
            // On a test card, UniqueID is the ongoing test's ID in the database.
            int testID = (int)read.GetExportData<ExportTraining>().UniqueID;
            // The card carries the patient's ID and the intake card type.
            Assert.Equal(new object[] { patientID, CardType.INTAKE }, new object[] { read.GetExportData<ExportPatient>().ClientID, read.GetExportData<ExportTraining>().CardType });
            // Ordered by exercise ID: the leg press (1) carries strength series, and the Conconi
            // mill test (70) carries mill series.
            Assert.Equal(new object[] { SeriesType.SERIES_STRENGTH, SeriesType.SERIES_MILL },
                         read.GetExportData<ExportExerciseList>().Exercises.OrderBy(e => e.ExerciseID).Select(e => (object)e.SeriesType));
            // The card bytes are decoded as ASCII, and the test checks that the Conconi mill text
            // resource is among them.
            Assert.Contains(Strings.Mill_16char_Conconi, Encoding.ASCII.GetString(card.CardBytes()));   // the Conconi test's mill text
            // ExportDataGatherer: a patient without a test starts at 75 % of the exercise's default
            // 1RM weighted for age and sex (100 kg x 1 for a woman in her forties).
            Assert.Equal(75, ((ExportSeries)read.GetExportData<ExportExerciseList>().Exercises.Single(e => e.ExerciseID == 1).SeriesList.First()).TargetLoad);
            using (UnitOfWork uow = new UnitOfWork())
            {
                // The ongoing test stores the leg press exercise and the Conconi ID 70 as its
                // exercise list.
                uow.OngoingTests.GetExerciseIDList(testID, out List<int> exercises);
                // The ongoing test is tied to the patient's indication, read back by the test's
                // ID.
                uow.OngoingTests.GetIndicationIDByTestID(testID, out int storedIndication);
                Assert.Equal(new object[] { "1 70", indicationID }, new object[] { string.Join(" ", exercises.OrderBy(id => id)), storedIndication });
            }
            // An exercise list holding only 0, with null for the last argument, makes
            // CreateOngoingTest return null.
            Assert.Null(LorraZo.Main.ViewModelHelper.TestCreation.CreateOngoingTest(indicationID, new List<int> { 0 }, null));
        }
    }
}
