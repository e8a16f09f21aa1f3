/*
 * The training jobs (C1-C10, C12) and the physical-test jobs (D1-D6) through the lower-layer calls
 * their view models make, in the view models' order and with their arguments: repositories through
 * a UnitOfWork and SaveUow, DataAccessHelper and GlobalData, TrainingFormula, DB_Training,
 * TestCreation, TrainingCreation and PhysicalTestCreation. Where a view model turns its items into
 * model rows (TrainingItemCreation, CreateFavTrainingItem, CreateConceptTrainingItem) the rows are
 * built here with the same fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.Business;
using LorraZo.Business.DataPersistServices;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.DBHelper;
using LorraZo.Main.ViewModelHelper;
using LorraZo.Model;
using LorraZo.StringResource.StringHelpers;
using LorraZo.TransferInterface;
using MySql.Data.MySqlClient;
using Xunit;
using static LorraZo.Model.Enums;
using ActivityState = LorraZo.Model.Enums.ActivityState;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using TrainingClientAdjustment = LorraZo.Model.Enums.TrainingClientAdjustment;

namespace LorraZo.Tests
{
    [Collection("Database")]
    public class TrainingTestJobsTests
    {
        private const int LegPress = 1, ChestPress = 2, MillHr = 70, MotionHr = 80, BikePower = 336, BikeHr = 338;

        public TrainingTestJobsTests()
        {
            WpfStandIn.Install();
            DatabaseTests.Start();
        }

        [Fact]
        public void C1_EachToolboxSectionLoadsItsListFromTheDatabase()
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                // Favourites: the options' FavExists and TrainingGeneralFavsViewModel's list.
                Assert.Equal(ErrorCodeApp.NONE, uow.FavTrainings.GetTrainings(out List<IFavTraining> favs));
                Assert.Equal(favs.Count > 0, uow.FavTrainings.FavTrainingExists());
                // Quickstart: TrainingQuickstartViewModel.
                Assert.Equal(ErrorCodeApp.NONE, uow.QuickstartTrainings.GetQuickstartNames(out List<QuickstartName> quick));
                Assert.Contains(quick, q => q.ExerciseID == LegPress);
                // Equipment: TrainingEquipmentViewModel's strength and cardio groups.
                ILookup<bool, int> equipment = uow.Machines.GetMachineIDsInGym().Where(uow.Machines.ContainsExercisesInGym)
                                                  .ToLookup(id => uow.Machines.GetMachineType(id) == TypeDevice.STRENGTH);
                Assert.Subset(new HashSet<int>(equipment[true]), new HashSet<int> { 1, 2 });
                Assert.Subset(new HashSet<int>(equipment[false]), new HashSet<int> { 26, 50, 100, 130 });
                // Protocols: one group per ProtGroup, named through ProtocolStrings.
                Assert.Equal(ErrorCodeApp.NONE, uow.TrainingProtStrengths.GetProtStrengths(out List<ProtStrength> strength));
                Assert.Equal(ErrorCodeApp.NONE, uow.TrainingProtCardios.GetProtCardios(out List<ProtCardio> cardio));
                List<string> groups = strength.Select(p => p.ProtGroup).Concat(cardio.Select(p => p.ProtGroup)).Distinct().ToList();
                Assert.Equal(4, groups.Count);
                Assert.All(groups, g => Assert.NotEmpty(ProtocolStrings.GetName(g)));
            }
        }

        [Fact]
        public void C2_C6_C7_ConceptIsSavedUnderAFreeNameOverwrittenByNameAndDeleted()
        {
            string name = "Fav " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // C2: the name dialog asks again while FavTrainingNameExists.
            using (UnitOfWork uow = new UnitOfWork()) Assert.False(uow.FavTrainings.FavTrainingNameExists(name));
            // TrainingGeneralFavsViewModel's own unit of work serves its list, its saves and its deletes.
            using (UnitOfWork list = new UnitOfWork())
            {
                Assert.Equal(ErrorCodeApp.NONE, list.FavTrainings.GetTrainings(out List<IFavTraining> favs));
                int first = SaveFavourite(list, name, reps: 12, listed: false);
                using (UnitOfWork uow = new UnitOfWork()) Assert.True(uow.FavTrainings.FavTrainingNameExists(name));

                // C6: saving under a listed name deletes the old favourite and inserts the new one.
                int second = SaveFavourite(list, name, reps: 10, listed: true);
                using (UnitOfWork uow = new UnitOfWork())
                {
                    uow.FavTrainings.GetTrainings(out favs);
                    Assert.Equal(second, favs.Single(f => f.Name == name).TrainingID);
                    Assert.Null(uow.FavTrainings.GetTrainingItemListOrderedBySeqNr(first));
                    Assert.Equal("1 TRAIN_POWER 70/10 70/10", Describe(uow.FavTrainings.GetTrainingItemListOrderedBySeqNr(second).First()));
                }

                // C7: DB_DeleteTraining.
                Assert.True(list.FavTrainings.DeleteTraining(second));
                Assert.Equal(ErrorCodeApp.NONE, list.SaveUow(out int saved));
                Assert.Equal(8, saved);   // favourite, 3 items, 4 series
            }
            using (UnitOfWork uow = new UnitOfWork()) Assert.False(uow.FavTrainings.FavTrainingNameExists(name));
        }

        [Fact]
        public void C3_MachineDetailGivesEachSeriesTypeItsDefaultSeries()
        {
            // Strength: relative basis, STRENGTH_TARGET_PERC % and STRENGTH_REPS, STRENGTH_SERIES series.
            Assert.Equal("1 SERIES_STRENGTH TEST_RESULT 60s 70/12 70/12 70/12", MachineDetail(1));
            // Cardio: the bike's first pair is power/time: BIKE_POWER and CARDIO_TIME, CARDIO_STEPS steps.
            Assert.Equal("336 SERIES_CARDIO MACHINE_MAX 0s 100/600", MachineDetail(100));
            // Mill and motion: heart rate first, MILL_/MOTION_PERC_MAX_HR % of the machine's 220 bpm.
            Assert.Equal("70 SERIES_MILL MACHINE_MAX 0s 154/600", MachineDetail(26));
            Assert.Equal("80 SERIES_MOTION MACHINE_MAX 0s 154/600", MachineDetail(50));
        }

        [Fact]
        public void C4_C12_EditedConceptIsKeptAsThePatientsDraftAndAddedToTheTrainingProgram()
        {
            int patientID = NewPatient(out int indicationID);
            // C4 happens in the concept's lists: edits, deletes and moves change the items' stages and
            // SeqNrs, which reach the database when the concept is saved. Here the bike was edited from
            // cool-down into warm-up and the motion item (kept in its own set) moved up before the leg press.
            Func<ConceptTraining> draft = () =>
            {
                ConceptTraining concept = new ConceptTraining { Name = "", FixedOrder = 1, CreationDate = DateTime.Today };
                concept.AddTrainingItem(Item(new ConceptTrainItem(), 1, BikePower, TrainStage.WARMING_UP, new ConceptCardioSerie(), 100, 600));
                concept.AddTrainingItem(Item(new ConceptTrainItem(), 3, LegPress, TrainStage.TRAIN_POWER, new ConceptStrengthSerie(), 70, 12));
                concept.AddTrainingItem(Item(new ConceptMotionTrainItem { SpeedMax = 800 }, 2, MotionHr, TrainStage.TRAIN_POWER, new ConceptMotionSerie(), 154, 600));
                return concept;
            };
            // C12: PatientTrainingCreationViewModel.DB_SaveTrainingConcept, saved twice (overwrite).
            for (int i = 0; i < 2; i++)
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Assert.True(uow.Patients.OverwriteConceptTraining(patientID, draft()));
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }
            }
            // PatientTrainingConceptViewModel.InitConcept reads it back in SeqNr order with its series.
            List<ITrainingItem> items;
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(ErrorCodeApp.NONE, uow.Patients.GetConceptTraining(patientID, out ConceptTraining concept));
                Assert.Equal(ErrorCodeApp.NONE, uow.Patients.GetOrderedConceptTrainingItems(concept.ConceptTrainingID, out items));
                Assert.Single(uow.Patients.GetByPrimaryKey(patientID).concept_trainings);
            }
            Assert.Equal(new[] { "336 WARMING_UP 100/600", "80 TRAIN_POWER 154/600", "1 TRAIN_POWER 70/12" }, items.Select(Describe));

            // Add to the training program: CreateTrainingFromConcept(active indication) and DB_SaveNewTraining,
            // then the draft is deleted.
            int trainingID = SaveTraining(indicationID, items);
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.True(uow.Patients.DeleteConceptTraining(patientID));
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Patients.GetConceptTraining(patientID, out ConceptTraining none);
                Assert.Null(none);
                Assert.Equal(new[] { "336 WARMING_UP 100/600", "80 TRAIN_POWER 154/600", "1 TRAIN_POWER 70/12" },
                             uow.Trainings.GetOrderedTrainItems(trainingID).Select(Describe));
                Assert.Equal(1, uow.Trainings.GetLastTrainingSeqNr(indicationID));
                // SessionVM.Description: exercises per stage.
                Assert.True(uow.Trainings.GetExerciseCountPerStage(trainingID, out int warmup, out int main, out int cooldown));
                Assert.Equal(new[] { 1, 2, 0 }, new[] { warmup, main, cooldown });
            }
        }

        [Fact]
        public void C5_FavouriteLoadsItsItemsInOrderWithTheirSeriesForTheMerge()
        {
            int favID;
            using (UnitOfWork list = new UnitOfWork()) favID = SaveFavourite(list, "Merge " + Guid.NewGuid().ToString("N").Substring(0, 8), 12, false);
            // FavTrainingViewModel.InitialiseTrainingItems, then each item's series as
            // TrainItemViewModelBase loads them, and the in-gym check MergeTraining makes.
            List<ITrainingItem> items;
            using (UnitOfWork uow = new UnitOfWork()) items = uow.FavTrainings.GetTrainingItemListOrderedBySeqNr(favID);
            Assert.Equal(new[] { "1 TRAIN_POWER 70/12 70/12", "80 TRAIN_POWER 154/600", "336 COOLING_DOWN 100/600" }, items.Select(Describe));
            Assert.Equal(new[] { SeriesType.SERIES_STRENGTH, SeriesType.SERIES_MOTION, SeriesType.SERIES_CARDIO },
                         items.Select(i => GlobalData.ExerIDTestID_Series(i.ExerciseID)).ToArray());
            using (UnitOfWork uow = new UnitOfWork()) Assert.All(items, i => Assert.True(uow.Exercises.IsExerciseInGym(i.ExerciseID)));
        }

        [Fact]
        public void C8_QuickstartLoadsItsExerciseAndSeriesForTheConcept()
        {
            QuickstartName name;
            QuickstartTrainItem quickstart;
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.QuickstartTrainings.GetQuickstartNames(out List<QuickstartName> names);
                name = names.First(n => n.ExerciseID == LegPress);
                // QuickstartTrainPreviewVM
                Assert.Equal(ErrorCodeApp.NONE, uow.QuickstartTrainings.GetQuickstart(name.QuickstartID, out quickstart));
            }
            Assert.Equal(SeriesType.SERIES_STRENGTH, GlobalData.ExerIDTestID_Series(quickstart.ExerciseID));
            Assert.Equal(new object[] { name.Name, TrainingTargetBasis.TEST_RESULT, 60, "1 TRAIN_POWER 70/12 70/12 70/12" },
                         new object[] { quickstart.Name, quickstart.UseTestResultEnum, quickstart.Pause, Describe(quickstart) });
        }

        [Fact]
        public void C9_C10_ProtocolsGiveDefaultsLimitsAndTheirMachinesExercises()
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                // ProtocolStrengthDetailVM and ProtocolStrengthEquipVM.
                uow.TrainingProtStrengths.GetProtStrengthDefaults("MTT_3", out ProtStrengthDef strengthDef);
                uow.TrainingProtStrengths.GetProtStrengthLimits("MTT_3", out ProtStrengthLimit strengthLimit);
                Assert.Equal("60/12 x3 90s ONE_RM_PERC/REPS", strengthDef.Target1 + "/" + strengthDef.Target2 + " x" + strengthDef.Series + " " +
                             strengthDef.Pause + "s " + strengthLimit.Quan1 + "/" + strengthLimit.Quan2);
                Dictionary<int, int[]> strengthMachines = uow.Machines.GetStrengthProtocolMachinesInGym().ToDictionary(m => m.MachineID, m => m.ExerIDs.ToArray());
                Assert.Equal(new[] { LegPress }, strengthMachines[1]);
                Assert.Equal(new[] { ChestPress }, strengthMachines[2]);

                // ProtocolCardioDetailVM and ProtocolCardioEquipVM; AddProtCardioToConcept picks the
                // item class from GlobalData.
                uow.TrainingProtCardios.GetProtCardioDefaults("END_INT", out ProtCardioDef cardioDef);
                uow.TrainingProtCardios.GetProtCardioLimits("END_INT", out ProtCardioLimit cardioLimit);
                Assert.Equal("85/240 x4 120s HR_MAX_PERC/TIME_S", cardioDef.Target1 + "/" + cardioDef.Target2 + " x" + cardioDef.Series + " " +
                             cardioDef.Pause + "s " + cardioLimit.Quan1 + "/" + cardioLimit.Quan2);
                Dictionary<int, int[]> cardioMachines = uow.Machines.GetCardioHRProtocolMachinesInGym().ToDictionary(m => m.MachineID, m => m.ExerIDs.ToArray());
                Assert.Contains(BikeHr, cardioMachines[100]);
                Assert.Equal(new[] { SeriesType.SERIES_CARDIO, SeriesType.SERIES_MILL, SeriesType.SERIES_MOTION },
                             new[] { BikeHr, MillHr, MotionHr }.Select(id => GlobalData.ExerIDTestID_Series(id)).ToArray());
            }
        }

        [Fact]
        public void C12_SessionsAreAddedEditedCopiedAndDeleted()
        {
            NewPatient(out int indicationID);
            // TrainingProgramViewModel.AddNewTraining: an empty session after the last SeqNr, then
            // edited in SessionEditVM.
            int first = SaveTraining(indicationID, new List<ITrainingItem>());
            EditSession(first, Item(new TrainingItem { ActivityStateID = Initial }, 1, LegPress, TrainStage.TRAIN_POWER, new StrengthSerie(), 70, 12));
            // CopyLastTraining: the last session's in-gym targets as a new Initial session.
            Training copy;
            using (UnitOfWork uow = new UnitOfWork()) copy = uow.Trainings.CopyTrainingTargetsInGym(first);
            copy.SeqNr++;
            int second = DB_Training.DB_SaveNewTraining(copy, out ErrorCodeApp error);
            Assert.Equal(ErrorCodeApp.NONE, error);
            int copiedItem;
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(new[] { "1 TRAIN_POWER 70/12" }, uow.Trainings.GetOrderedTrainItems(second).Select(Describe));
                Assert.Equal(new[] { first, second }, uow.Trainings.GetOrderedSessionsByIndicationID(indicationID).Select(s => s.SessionID));
                // SessionEditVM loads the copy's in-gym items for the edit.
                copiedItem = uow.Trainings.GetOrderedTrainItemsInGym(second).Single().TrainingItemID;
            }
            // Editing the copy replaces its leg press, series included, by a bike.
            EditSession(second, Item(new TrainingItem { ActivityStateID = Initial }, 1, BikePower, TrainStage.TRAIN_POWER, new CardioSerie(), 100, 600));
            using (UnitOfWork uow = new UnitOfWork())
                Assert.Equal(new[] { "336 TRAIN_POWER 100/600" }, uow.Trainings.GetOrderedTrainItems(second).Select(Describe));
            Assert.Equal(0L, Count("strength_series WHERE TrainingItemID = " + copiedItem));
            // DB_DeleteSession: delete, save, renumber, save.
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.True(uow.Trainings.DeleteTraining(first));
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                uow.Trainings.ResetSeqNrForIndication(indicationID);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out saved));
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                Session left = uow.Trainings.GetOrderedSessionsByIndicationID(indicationID).Single();
                Assert.Equal(new[] { second, 1 }, new[] { left.SessionID, left.SeqNr });
            }
        }

        [Fact]
        public void D1_EachTestSourceLoadsItsList()
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(ErrorCodeApp.NONE, uow.FavTests.GetTests(out List<IPhysicalTest> favs));
                // PTStrengthEquipViewModel and PTCardioEquipViewModel: the testable exercises per machine.
                Dictionary<int, List<int>> strength = uow.Machines.GetMachineIDsInGym(TypeDevice.STRENGTH)
                                                         .ToDictionary(id => id, id => uow.Tests.GetTestableExerIDsForMachineInGym(id));
                Assert.Equal(new[] { LegPress }, strength[1]);
                Assert.Equal(new[] { ChestPress }, strength[2]);
                Dictionary<int, List<int>> cardio = uow.Machines.GetMachinesInGym(TypeDevice.CARDIO)
                                                       .ToDictionary(m => m.MachineID, m => uow.Tests.GetTestableExerIDsForMachineInGym(m.MachineID));
                Assert.Contains((int)CardioTestID.MILL_CONCONI, cardio[26]);
                // PTCreationViewModelBase: templates; PhysicalTestExtratestViewModel: extra tests.
                Assert.Equal(ErrorCodeApp.NONE, uow.TemplateTests.GetTests(out List<IPhysicalTest> templates));
                IPhysicalTest intake = templates.First(t => t.Name == "Intake test");
                uow.TemplateTests.GetExerciseIDList(intake.TestID, out List<int> exercises);
                Assert.Equal(new[] { 1, 2, 65 }, exercises.OrderBy(id => id));
                Assert.Equal(12, uow.ExtraTests.GetAllExtraTestsInGym().Count);
            }
        }

        [Fact]
        public void D2_D3_D4_FavouriteTestIsSavedOverwrittenUsedAndDeleted()
        {
            string name = "Test " + Guid.NewGuid().ToString("N").Substring(0, 8);
            // PhysicalTestGeneralFavsViewModel.DB_SaveConceptTest: a new name inserts...
            int testID;
            using (UnitOfWork uow = new UnitOfWork())
            {
                FavTest test = new FavTest { Name = name, CreationDate = DateTime.Today };
                uow.FavTests.Insert(test);
                test.AddExerciseID(LegPress);
                test.AddExerciseID((int)CardioTestID.MILL_CONCONI);
                test.AddExtraTestID(1);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                testID = test.TestID;
            }
            // ... a known name is found, cleared and refilled.
            using (UnitOfWork uow = new UnitOfWork())
            {
                FavTest test = uow.FavTests.Find(p => p.Name == name).FirstOrDefault();
                test.ClearAllExercises();
                test.ClearAllExtraTests();
                test.AddExerciseID(ChestPress);
                test.AddExerciseID((int)CardioTestID.MILL_CONCONI);
                test.AddExtraTestID(2);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            // D3: PhysicalTestViewModel.InitialiseTestItems groups the exercises by machine type.
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(ErrorCodeApp.NONE, uow.FavTests.GetExerciseIDList(testID, out List<int> exercises));
                Assert.Equal(ErrorCodeApp.NONE, uow.FavTests.GetExtraTestIDList(testID, out List<int> extras));
                Assert.Equal(new[] { "CARDIO 26:70", "STRENGTH 2:2" },
                             exercises.Select(id => GlobalData.ExerIDTestID_MachineID(id))
                                      .Zip(exercises, (machine, id) => uow.Machines.GetMachineType(machine) + " " + machine + ":" + id).OrderBy(s => s));
                Assert.Equal(new[] { 2 }, extras);
            }
            // D4: DB_DeletePhysicalTest.
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.FavTests.Delete(testID);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            using (UnitOfWork uow = new UnitOfWork()) Assert.Empty(uow.FavTests.Find(p => p.Name == name));
        }

        [Fact]
        public void D6_PatientsDraftTestIsOverwrittenAndReadBack()
        {
            int patientID = NewPatient(out int indicationID);
            // PatientPhysicalTestCreationViewModel: OverwriteConceptTest on save, GetConceptTest on open.
            foreach (var draft in new[] { new { Exers = new List<int> { LegPress, 65 }, Extras = new List<int> { 1 } },
                                          new { Exers = new List<int> { LegPress, ChestPress }, Extras = new List<int> { 1, 3 } } })
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    Assert.True(uow.Patients.OverwriteConceptTest(patientID, draft.Exers, draft.Extras));
                    Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                }
            }
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(ErrorCodeApp.NONE, uow.Patients.GetConceptTest(patientID, out List<int> exers, out List<int> extras));
                Assert.Equal(new[] { LegPress, ChestPress }, exers.OrderBy(id => id));
                Assert.Equal(new[] { 1, 3 }, extras.OrderBy(id => id));
                Assert.False(uow.Patients.OverwriteConceptTest(-1, exers, extras));
            }
        }

        // ---- helpers -----------------------------------------------------------------------

        private static int Initial { get { return LorraZo.Model.ActivityState.Convert(ActivityState.Initial); } }

        internal static int NewPatient(out int indicationID)
        {
            int patientID = DB_Patient.SaveNewPatient(PatientSettingsTests.NewPatient(""), out ErrorCodeApp error);
            Assert.Equal(ErrorCodeApp.NONE, error);
            using (UnitOfWork uow = new UnitOfWork())
            {
                Indication indication = new Indication { PatientID = patientID, CreationDate = DateTime.Today, Remarks = "" };
                uow.Indications.Insert(indication);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
                indicationID = indication.IndicationID;
            }
            return patientID;
        }

        /// <summary>
        /// Fills an item as the view models' item creation does, with one series per target pair;
        /// the leg press in the main stage has the strength defaults (60 s pause, relative to the test
        /// result), every other item no pause and absolute targets.
        /// </summary>
        private static T Item<T>(T item, int seqNr, int exerciseID, TrainStage stage, IFavSerie serie, params int[] targets) where T : ITrainingItem
        {
            item.SeqNr = seqNr;
            item.ExerciseID = exerciseID;
            item.TrainingStageIDEnum = stage;
            item.Pause = stage == TrainStage.TRAIN_POWER && exerciseID == LegPress ? 60 : 0;
            item.ClientCanAdjustEnum = TrainingClientAdjustment.UNLIMITED;
            item.UseTestResultEnum = exerciseID == LegPress ? TrainingTargetBasis.TEST_RESULT : TrainingTargetBasis.MACHINE_MAX;
            for (int i = 0; i < targets.Length; i += 2)
            {
                IFavSerie s = i == 0 ? serie : (IFavSerie)Activator.CreateInstance(serie.GetType());
                s.SeqNr = i / 2 + 1;
                s.Target1 = targets[i];
                s.Target2 = targets[i + 1];
                item.AddSeries(s);
            }
            return item;
        }

        /// <summary>
        /// TrainingGeneralFavsViewModel.DB_SaveConceptTraining on the list's own unit of work (a
        /// listed name is deleted first): a leg press (two series), a motion item and a bike in
        /// cool-down.
        /// </summary>
        private static int SaveFavourite(UnitOfWork uow, string name, int reps, bool listed)
        {
            if (listed)
                Assert.True(uow.FavTrainings.DeleteTrainingByName(name));
            FavTraining fav = new FavTraining { Name = name, FixedOrder = 0, CreationDate = DateTime.Today };
            uow.FavTrainings.Insert(fav);
            fav.AddTrainingItem(Item(new FavTrainingItem(), 1, LegPress, TrainStage.TRAIN_POWER, new FavStrengthSerie(), 70, reps, 70, reps));
            fav.AddTrainingItem(Item(new FavMotionTrainingItem { SpeedMax = 800 }, 2, MotionHr, TrainStage.TRAIN_POWER, new FavMotionSerie(), 154, 600));
            fav.AddTrainingItem(Item(new FavTrainingItem(), 3, BikePower, TrainStage.COOLING_DOWN, new FavCardioSerie(), 100, 600));
            Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            return fav.TrainingID;
        }

        /// <summary>SessionEditVM.DB_SaveTrainingInProgram: the session's items replaced in one unit of work.</summary>
        private static void EditSession(int trainingID, ITrainingItem item)
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.True(uow.Trainings.DeleteTrainingItems(trainingID));
                Training session = uow.Trainings.GetByPrimaryKey(trainingID);
                session.FixedOrder = 1;
                session.AddTrainingItem(item);
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
        }

        /// <summary>Rows of a table the repositories give no count of.</summary>
        private static long Count(string tableAndCondition)
        {
            DBSettings settings = DatabaseTests.Start();
            using (MySqlConnection connection = new MySqlConnection(MySqlHelpers.GenerateConnectionString(settings)))
            using (MySqlCommand command = new MySqlCommand("SELECT COUNT(*) FROM `" + settings.Database + "`." + tableAndCondition, connection))
            {
                connection.Open();
                return (long)command.ExecuteScalar();
            }
        }

        /// <summary>
        /// TrainingConceptViewModelBase.CreateTrainingFromConcept(indication) with
        /// TrainingItemCreation's rows, saved by DB_Training.DB_SaveNewTraining.
        /// </summary>
        private static int SaveTraining(int indicationID, List<ITrainingItem> conceptItems)
        {
            int lastSeqNr;
            using (UnitOfWork uow = new UnitOfWork()) lastSeqNr = uow.Trainings.GetLastTrainingSeqNr(indicationID);
            Training training = new Training { IndicationID = indicationID, SeqNr = lastSeqNr + 1, CreationDate = DateTime.Now, FixedOrder = 0,
                                               ActivityStateID = Initial, Name = "", Remarks = "", TestDone = 0 };
            foreach (ITrainingItem c in conceptItems)
            {
                List<IFavSerie> series = DataAccessHelper.GetOrderedSeriesList(c, GlobalData.ExerIDTestID_Series(c.ExerciseID));
                ITrainingItem item = c is IMotionTrainingItem ? (ITrainingItem)new MotionTrainingItem { ActivityStateID = Initial, SpeedMax = ((IMotionTrainingItem)c).SpeedMax }
                                                               : new TrainingItem { ActivityStateID = Initial };
                IFavSerie serie = GlobalData.ExerIDTestID_Series(c.ExerciseID) == SeriesType.SERIES_MOTION ? new MotionSerie()
                                : GlobalData.ExerIDTestID_Series(c.ExerciseID) == SeriesType.SERIES_CARDIO ? (IFavSerie)new CardioSerie() : new StrengthSerie();
                training.AddTrainingItem(Item(item, c.SeqNr, c.ExerciseID, c.TrainingStageIDEnum, serie,
                                              series.SelectMany(s => new[] { s.Target1, s.Target2 }).ToArray()));
            }
            int trainingID = DB_Training.DB_SaveNewTraining(training, out ErrorCodeApp error);
            Assert.Equal(ErrorCodeApp.NONE, error);
            return trainingID;
        }

        /// <summary>"exercise stage target1/target2 ..." with the series as DataAccessHelper orders them.</summary>
        private static string Describe(ITrainingItem item)
        {
            List<IFavSerie> series = DataAccessHelper.GetOrderedSeriesList(item, GlobalData.ExerIDTestID_Series(item.ExerciseID));
            return item.ExerciseID + " " + item.TrainingStageIDEnum + " " + string.Join(" ", series.Select(s => s.Target1 + "/" + s.Target2));
        }

        /// <summary>
        /// A new machine detail (MachineDetailViewModelBase.InitialiseNewMachine, InitialiseOptions,
        /// InitialiseNewTrainingItem, GenerateNewSeriesList with GetDefQuantity1/2 and GetDefNumSeries)
        /// for a new training: "exercise series-type basis pause q1/q2 ...".
        /// </summary>
        private static string MachineDetail(int machineID)
        {
            using (UnitOfWork uow = new UnitOfWork())
            {
                Machine machine = uow.Machines.GetMachine(machineID);
                bool strength = MachineLibrary.IsStrengthMachine(machine), cardio = MachineLibrary.IsCardioMachine(machine);
                Exercise exercise = uow.Machines.GetExercisesInGymForMachine(machineID).OrderBy(e => e.ExerciseID).First();
                QuantityID q1 = exercise.QuantityPrimaryEnum, q2 = exercise.QuantitySecondaryEnum;
                TrainingTargetBasis basis = strength ? uow.TrainingDefaults.GetDefaultStrengthTrainBaseValue() : uow.TrainingDefaults.GetDefaultHrTrainBaseValue();
                int pause = uow.TrainingDefaults.GetTrainingDefaultValue(strength ? TrainingDefaultEnum.STRENGTH_PAUSE : TrainingDefaultEnum.CARDIO_PAUSE);
                SeriesType type = uow.Machines.GetSeriesTypeFromMachine(machineID);
                int value1;
                if (strength || (cardio && q1 == QuantityID.HR_BPM))
                {
                    int relative = strength ? uow.TrainingDefaults.GetDefStrengthRelativeValue() : uow.TrainingDefaults.GetDefHRMaxRelativeValue(machineID);
                    MachineQuantity mq = uow.MachineQuantities.GetByPrimaryKey(machineID, QuantityIDConversion.Convert(q1));
                    value1 = basis == TrainingTargetBasis.TEST_RESULT ? relative : TrainingFormula.GetPercentOfAbsoluteValueForMachine(mq, relative, mq.MaxVal);
                }
                else
                    value1 = uow.TrainingDefaults.GetDefCardioAbsoluteValue(machineID, q1);
                int value2 = strength ? uow.TrainingDefaults.GetDefStrengthAbsoluteValue(q2) : uow.TrainingDefaults.GetDefCardioAbsoluteValue(machineID, q2);
                int count = uow.TrainingDefaults.GetTrainingDefaultValue(type == SeriesType.SERIES_STRENGTH ? TrainingDefaultEnum.STRENGTH_SERIES : TrainingDefaultEnum.CARDIO_STEPS);
                return exercise.ExerciseID + " " + type + " " + basis + " " + pause + "s " +
                       string.Join(" ", Enumerable.Repeat(value1 + "/" + value2, count));
            }
        }
    }

    /// <summary>The card-writing ends of C12 and D5, with the reader-and-card stand-in.</summary>
    [Collection("ChipCard")]
    public class TrainingTestCardJobsTests
    {
        private readonly ChipCardFixture card;

        public TrainingTestCardJobsTests(ChipCardFixture fixture)
        {
            WpfStandIn.Install();
            card = fixture;
            card.InsertBlankCard();
            DatabaseTests.Start();
        }

        [Fact]
        public void C12_NextSessionIsWrittenToThePatientsCardAndMarkedWritten()
        {
            int patientID = TrainingTestJobsTests.NewPatient(out int indicationID);
            int[] ids = new int[2];
            for (int i = 0; i < 2; i++)
            {
                Training session = new Training { IndicationID = indicationID, SeqNr = i + 1, CreationDate = DateTime.Now, Name = "", Remarks = "",
                                                  ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Initial) };
                // The first session's leg press is relative: 70 % of the patient's 1RM.
                TrainingItem item = new TrainingItem { SeqNr = 1, ExerciseID = 1, TrainingStageID = 2, Pause = 60, ActivityStateID = session.ActivityStateID,
                                                       UseTestResult = (sbyte)(i == 0 ? 1 : 0) };
                item.strength_serieses.Add(new StrengthSerie { SeqNr = 1, Target1 = 70 - i, Target2 = 12 });
                session.training_items.Add(item);
                ids[i] = DB_Training.DB_SaveNewTraining(session, out ErrorCodeApp error);
            }
            // TrainingProgramViewModel.GetNextSessionForCC: the Initial session with the lowest SeqNr.
            int next;
            using (UnitOfWork uow = new UnitOfWork())
                next = uow.Trainings.GetOrderedSessionsByIndicationID(indicationID)
                          .Where(s => s.ActivityStateID == LorraZo.Model.ActivityState.Convert(ActivityState.Initial)).OrderBy(s => s.SeqNr).First().SessionID;
            Assert.Equal(ids[0], next);
            // WriteCC: the card, then SetActivityState(Written) and the save.
            UserResultStatus status = new TrainingCreation().CreateTrainingCard(next, "", patientID, out bool removed);
            Assert.Equal(ResultStatusCode.SUCCESS, status.StatusCode);
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(ErrorCodeApp.NONE, uow.Trainings.SetActivityState(next, ActivityState.Written));
                Assert.Equal(ErrorCodeApp.NONE, uow.SaveUow(out int saved));
            }
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out ExportDataList read));
            // No test yet: the exercise's default 1RM, 100 kg for a woman in her forties, so 70 kg.
            Assert.Equal(new object[] { patientID, (uint)next, 70 },
                         new object[] { read.GetExportData<ExportPatient>().ClientID, read.GetExportData<ExportTraining>().UniqueID,
                                        ((ExportSeries)read.GetExportData<ExportExerciseList>().Exercises.Single().SeriesList.Single()).TargetLoad });
            using (UnitOfWork uow = new UnitOfWork())
                Assert.Equal(ids[1], uow.Trainings.GetOrderedSessionsByIndicationID(indicationID)
                                        .Where(s => s.ActivityStateID == LorraZo.Model.ActivityState.Convert(ActivityState.Initial)).Single().SessionID);
        }

        [Fact]
        public void D5_PatientsTestIsCreatedForTheIndicationAndWrittenToTheCard()
        {
            int patientID = TrainingTestJobsTests.NewPatient(out int indicationID);
            // PatientPhysicalTestCreationViewModel.CreateTestCardPatient: TestCreation, then the card.
            OngoingTest test = TestCreation.CreateOngoingTest(indicationID, new List<int> { 1, 1, (int)CardioTestID.MILL_CONCONI, 0 }, new List<int> { 1 });
            UserResultStatus status = new PhysicalTestCreation().CreatePhysicalTestCard(test, out bool waitForCard);

            Assert.Equal(ResultStatusCode.SUCCESS, status.StatusCode);
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.OngoingTests.GetExerciseIDList(test.OngoingTestID, out List<int> exercises);
                uow.OngoingTests.GetExtraTestIDList(test.OngoingTestID, out List<int> extras);
                uow.OngoingTests.GetIndicationIDByTestID(test.OngoingTestID, out int storedIndication);
                Assert.Equal(new object[] { "1 70", "1", indicationID },
                             new object[] { string.Join(" ", exercises.OrderBy(id => id)), string.Join(" ", extras), storedIndication });
            }
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out ExportDataList read));
            Assert.Equal(new object[] { patientID, (uint)test.OngoingTestID, CardType.INTAKE },
                         new object[] { read.GetExportData<ExportPatient>().ClientID, read.GetExportData<ExportTraining>().UniqueID,
                                        read.GetExportData<ExportTraining>().CardType });
            // ExportDataGatherer: a patient without a test starts at 75 % of the exercise's default
            // 1RM weighted for age and sex (100 kg x 1 for a woman in her forties).
            Assert.Equal(75, ((ExportSeries)read.GetExportData<ExportExerciseList>().Exercises.Single(e => e.ExerciseID == 1).SeriesList.First()).TargetLoad);
            Assert.Null(TestCreation.CreateOngoingTest(indicationID, new List<int> { 0 }, null));
        }
    }
}
