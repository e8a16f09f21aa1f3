/*
 * The card jobs of the Business layer against MariaDB and the reader-and-card stand-in: the rules of
 * writing a card (a card with unread data, no card; the writes themselves are tested through their
 * screens in TrainingTestJobsTests), reading a card a machine has used, and the technical
 * analysis helpers. A machine's use of a card is imitated in the card image: result
 * values and done flags in the records, the header's data state, and each changed record's LRC.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LorraZo.Business;
using LorraZo.Business.DataPersistServices;
using LorraZo.Common.ByteManipulation;
using LorraZo.Controller;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using LorraZo.StringResource;
using LorraZo.TransferInterface;
using Xunit;
using static LorraZo.Model.Enums;
using static LorraZo.Model.DialogEnums;
using ActivityState = LorraZo.Model.Enums.ActivityState;

// These tests need the database as well as the card, and the Database collection restores the
// whole database from a backup, so collections run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LorraZo.Tests
{
    /// <summary>
    /// Sharing the ChipCard collection with ChipCardTests gives these tests the same
    /// ChipCardFixture instance, and so the same card file and the same Transfer module. Together
    /// with the assembly attribute, this means no two card tests ever touch the card at once.
    /// </summary>
    [Collection("ChipCard")]
    public class BusinessCardTests
    {
        private const int LegPress = 1;       // exercises row: machine 1, F_KG / REPS
        private const int BikePower = 336;    // exercises row: machine 100, POWER_W / TIME_S

        private readonly ChipCardFixture card;

        /// <summary>
        /// xunit builds a new instance for each test, so every test begins with a blank card in the
        /// reader, whatever the previous test left behind.
        /// </summary>
        public BusinessCardTests(ChipCardFixture fixture)
        {
            WpfStandIn.Install();
            card = fixture;
            card.InsertBlankCard();
            DatabaseTests.Start();
        }

        [Fact]
        public void CardWithUnreadDataIsOverwrittenOnlyWhenTheUserAgreesAndAMissingCardIsAwaited()
        {
            // Indication 0 means no patient. The name "Quick" and patient ID 0 below go with that.
            int trainingID = SaveTraining(0);
            // The sample export on this card is marked WRITTEN, so the card holds data not yet
            // read. Writing over it must first ask the user.
            card.InsertWrittenCard();
            byte[] before = card.CardBytes();
            // The answer object replies BUTTON2 to the question the code raises and records that
            // question in Asked. The first assertion shows that BUTTON2 cancels the write.
            QuestionAnswers answer = new QuestionAnswers(DialogQuestionResult.BUTTON2);
            try
            {
                bool waitForCard;
                UserResultStatus status = new TrainingCreation().CreateTrainingCard(trainingID, "Quick", 0, out waitForCard);
                // A refused overwrite is an error carrying the cancel message. waitForCard stays
                // false because a card is present, and the question asked was the overwrite
                // question.
                Assert.Equal(new object[] { ResultStatusCode.ERROR, Strings.ErrApp_Cancel, false, DialogQuestionType.CC_OVERWRITE },
                             new object[] { status.StatusCode, status.StatusMsg, waitForCard, answer.Asked.QuestionType });
                // Only the first ImageSize (2046) bytes are compared. The byte at ImageSize is the
                // marker the module sets when it reads the header (0xBF in ChipCardTests), so it
                // can change even when no data is written.
                Assert.Equal(before.Take(ChipCardFixture.ImageSize), card.CardBytes().Take(ChipCardFixture.ImageSize));

                // BUTTON1 agrees to the overwrite, so the same call now succeeds.
                answer.Result = DialogQuestionResult.BUTTON1;
                Assert.Equal(ResultStatusCode.SUCCESS, new TrainingCreation().CreateTrainingCard(trainingID, "Quick", 0, out waitForCard).StatusCode);

                // Deleting the card file takes the card out. The write then fails with the no-card
                // message and sets waitForCard, telling the caller to wait for a card.
                card.RemoveCard();
                status = new TrainingCreation().CreateTrainingCard(trainingID, "Quick", 0, out waitForCard);
                Assert.Equal(new object[] { ResultStatusCode.ERROR, Strings.ErrCC_NoCard, true },
                             new object[] { status.StatusCode, status.StatusMsg, waitForCard });
            }
            finally
            {
                // The finally block puts a blank card back even when an assertion fails.
                answer.Dispose();
                card.InsertBlankCard();
            }
        }

        [Fact]
        public void MachineResultsOnATestCardBecomeATestResultAndTheCardIsFormatted()
        {
            ResultsClientModeJobsTests.NewPatient("", new DateTime(1980, 3, 1), out int indicationID);
            // NewTest holds only the leg press, which is why strengthtest_results.Single() below
            // finds exactly one result.
            OngoingTest test = NewTest(indicationID);
            Assert.Equal(ResultStatusCode.SUCCESS, new PhysicalTestCreation().CreatePhysicalTestCard(test, out bool waitForCard).StatusCode);
            // The values 8, 40 and 900 come back as Reps, Duration and Resistance of that one
            // strength result.
            MachineUsesCard(reps: 8, seconds: 40, load: 900);

            ErrorCodeTransferModule error;
            CCDataInfo info;
            // A successful read of a test card creates a new test result. info.NewDataID is that
            // result's ID and TypeOfData is TEST.
            UserResultStatus status = new IncomingDataHandler().HandleNewBackgroundData(out error, out info);

            Assert.Equal(new object[] { ResultStatusCode.SUCCESS, ErrorCodeTransferModule.SUCCESS, CCDataType.TEST },
                         new object[] { status.StatusCode, error, info.TypeOfData });
            using (UnitOfWork uow = new UnitOfWork())
            {
                TestResult result = uow.TestResults.GetAll().Single(t => t.TestResultID == info.NewDataID);
                StrengthtestResult strength = result.strengthtest_results.Single();
                Assert.Equal(new object[] { indicationID, LegPress, 8, 40, 900 },
                             new object[] { result.IndicationID, strength.ExerciseID, strength.Reps, strength.Duration, strength.Resistance });
                // Once its results are stored, the ongoing test the card was written from no
                // longer exists.
                uow.OngoingTests.OngoingTestExists(test.OngoingTestID, out bool exists);
                Assert.False(exists);
            }
            // After a successful read the card is formatted, so every image byte is 0xFF again.
            Assert.All(card.CardBytes().Take(ChipCardFixture.ImageSize), b => Assert.Equal(0xFF, b));
        }

        [Fact]
        public void ResultsOfAnAnonymousTestAreLinkedToThePatientTheUserPicks()
        {
            int patientID = ResultsClientModeJobsTests.NewPatient("", new DateTime(1980, 3, 1), out int indicationID);
            // NewTest(0) writes a test with no indication, so the read must ask which patient the
            // results belong to.
            Assert.Equal(ResultStatusCode.SUCCESS, new PhysicalTestCreation().CreatePhysicalTestCard(NewTest(0), out bool waitForCard).StatusCode);
            MachineUsesCard(reps: 6, seconds: 30, load: 700);
            // When the handler sends the link dialog message, Link.OnLink fills in the patient,
            // much as a user picking one would.
            Link link = new Link { PatientID = patientID };
            Msg.Messenger.Register<UserInputGroup>("SHOW_DIALOG_RESULTS_LINK_TO_PATIENT", link.OnLink);
            ErrorCodeTransferModule error;
            CCDataInfo info;
            try
            {
                Assert.Equal(ResultStatusCode.SUCCESS, new IncomingDataHandler().HandleNewBackgroundData(out error, out info).StatusCode);
            }
            finally
            {
                // The handler is unregistered in finally so it does not stay on the shared
                // Messenger and answer dialogs in later tests.
                Msg.Messenger.Unregister(link);
            }

            Assert.Equal(patientID, info.PatientID);
            using (UnitOfWork uow = new UnitOfWork())
            {
                Assert.Equal(indicationID, uow.TestResults.GetAll().Single(t => t.TestResultID == info.NewDataID).IndicationID);
            }
        }

        [Fact]
        public void MachineResultsOnATrainingCardAreStoredOnThePatientsTraining()
        {
            int patientID = ResultsClientModeJobsTests.NewPatient("", new DateTime(1980, 3, 1), out int indicationID);
            int trainingID = SaveTraining(indicationID);
            Assert.Equal(ResultStatusCode.SUCCESS, new TrainingCreation().CreateTrainingCard(trainingID, "", patientID, out bool waitForCard).StatusCode);
            MachineUsesCard(reps: 11, seconds: 50, load: 200);

            ErrorCodeTransferModule error;
            CCDataInfo info;
            UserResultStatus status = new IncomingDataHandler().HandleNewBackgroundData(out error, out info);

            // For a training card, NewDataID is the ID of the existing training the results are
            // stored on, not of a new record.
            Assert.Equal(new object[] { ResultStatusCode.SUCCESS, ErrorCodeTransferModule.SUCCESS, CCDataType.TRAINING, trainingID, patientID },
                         new object[] { status.StatusCode, error, info.TypeOfData, info.NewDataID, info.PatientID });
            using (UnitOfWork uow = new UnitOfWork())
            {
                Training training;
                uow.Trainings.GetByPrimaryKey(trainingID, out training);
                Assert.Equal(LorraZo.Model.ActivityState.Convert(ActivityState.Done), training.ActivityStateID);
                // MachineUsesCard writes the same reps, time and load into every series record. So
                // both leg press series read "SeqNr 11 50 200". The bike has cardio series and is
                // not checked here.
                Assert.Equal(new[] { "1 11 50 200", "2 11 50 200" },
                             training.training_items.Single(i => i.ExerciseID == LegPress).strength_serieses.OrderBy(s => s.SeqNr)
                                     .Select(s => s.SeqNr + " " + s.Reps + " " + s.Duration + " " + s.Resistance));
            }
            Assert.All(card.CardBytes().Take(ChipCardFixture.ImageSize), b => Assert.Equal(0xFF, b));
        }

        [Fact]
        public void CardsWithoutNewDataOfAnUnknownPatientOrCorruptAreNotStored()
        {
            int patientID = ResultsClientModeJobsTests.NewPatient("", new DateTime(1980, 3, 1), out int indicationID);
            int trainingID = SaveTraining(indicationID);
            ErrorCodeTransferModule error;
            CCDataInfo info;

            // The result is not checked, because this write only prepares the card for the three
            // cases below.
            new TrainingCreation().CreateTrainingCard(trainingID, "", patientID, out bool waitForCard);
            MachineUsesCard(reps: 11, seconds: 50, load: 200, state: 3);   // INITIAL: nothing new
            byte[] unread = card.CardBytes();
            UserResultStatus status = new IncomingDataHandler().HandleNewBackgroundData(out error, out info);
            // With no new data the read stops with E_NO_NEW_DATA and gives no info, and the card
            // stays untouched.
            Assert.Equal(new object[] { ResultStatusCode.ERROR, ErrorCodeTransferModule.E_NO_NEW_DATA, null },
                         new object[] { status.StatusCode, error, info });
            Assert.Equal(unread.Take(ChipCardFixture.ImageSize), card.CardBytes().Take(ChipCardFixture.ImageSize));

            // Setting the state back to WRITTEN and recomputing every LRC makes the card valid
            // again. Flipping the last record's LRC byte then leaves the header sound, so the read
            // gets past it and fails on the record with E_CARD_CORRUPT.
            MachineUsesCard(reps: 11, seconds: 50, load: 200);
            card.CorruptByte(LastRecordByte(card.CardBytes()));
            status = new IncomingDataHandler().HandleNewBackgroundData(out error, out info);
            Assert.Equal(new object[] { ResultStatusCode.ERROR, ErrorCodeTransferModule.E_CARD_CORRUPT },
                         new object[] { status.StatusCode, error });

            // A freshly written card replaces the corrupt one. Deleting the patient then makes the
            // card name a patient the database lacks, which gives CARD_DB_MISMATCH.
            new TrainingCreation().CreateTrainingCard(trainingID, "", patientID, out waitForCard);
            MachineUsesCard(reps: 11, seconds: 50, load: 200);
            using (UnitOfWork uow = new UnitOfWork())
            {
                uow.Patients.Delete(uow.Patients.GetByPrimaryKey(patientID));
                uow.SaveUow(out int saved);
            }
            status = new IncomingDataHandler().HandleNewBackgroundData(out error, out info);
            Assert.Equal(new object[] { ResultStatusCode.ERROR, StringLibrary.GetErrorCodeAppString(ErrorCodeApp.CARD_DB_MISMATCH) },
                         new object[] { status.StatusCode, status.StatusMsg });
            using (UnitOfWork uow = new UnitOfWork())
            {
                // The training is still Initial, so nothing from the mismatched card was stored on
                // it.
                uow.Trainings.GetActivityState(trainingID, out ActivityState state);
                Assert.Equal(ActivityState.Initial, state);
            }
        }

        [Fact]
        public void TechnicalAnalysisFormatsSavesRestoresAndForceReadsTheCard()
        {
            int trainingID = SaveTraining(0);
            new TrainingCreation().CreateTrainingCard(trainingID, "Quick", 0, out bool waitForCard);
            card.Module.SetDataRetrieved();                  // already read: a passive read would refuse it
            // The image is taken after SetDataRetrieved, so it already holds the read flag that
            // the restore below must bring back.
            byte[] written = card.CardBytes().Take(ChipCardFixture.ImageSize).ToArray();

            IncomingDataHandler handler = new IncomingDataHandler();
            Assert.Equal(ResultStatusCode.SUCCESS, handler.ForceReadCC(false).StatusCode);
            string hex;
            Assert.Equal(ResultStatusCode.SUCCESS, handler.ForceReadCCByteArray(ByteArrayConversion.BaseType.Hex, out hex).StatusCode);
            // The hex text of a forced byte read matches the formatted first ImageSize bytes, so
            // the read covers exactly the image.
            Assert.Equal(ByteArrayConversion.ByteArrayToFormattedString(written, 8, ByteArrayConversion.BaseType.Hex), hex);

            string file = Path.Combine(card.Folder, "saved.bin");
            // The image is saved before formatting wipes the card, so it can be restored
            // afterwards.
            Assert.Equal(ResultStatusCode.SUCCESS, ChipcardHelper.WriteCCBytesToFile(ref file).StatusCode);
            Assert.Equal(ResultStatusCode.SUCCESS, ChipcardHelper.FormatChipcard().StatusCode);
            Assert.All(card.CardBytes().Take(ChipCardFixture.ImageSize), b => Assert.Equal(0xFF, b));

            byte[] fromFile;
            Assert.Equal(ResultStatusCode.SUCCESS, ChipcardHelper.WriteFileBytesToCC(file, out fromFile).StatusCode);
            // Writing the saved file back restores the image byte for byte, read flag included.
            Assert.Equal(written, card.CardBytes().Take(ChipCardFixture.ImageSize));
        }

        /// <summary>A leg press with two series and a bike exercise with one, for the indication (0: none).</summary>
        private static int SaveTraining(int indicationID)
        {
            // The training and its items start Initial. A successful read turns the training to
            // Done, as the training card test checks.
            Training training = new Training { IndicationID = indicationID, CreationDate = DateTime.Now, Name = "Card test",
                                               ActivityStateID = LorraZo.Model.ActivityState.Convert(ActivityState.Initial) };
            TrainingItem legPress = new TrainingItem { SeqNr = 1, ExerciseID = LegPress, TrainingStageID = 2, Pause = 60,
                                                       ActivityStateID = training.ActivityStateID };
            legPress.strength_serieses.Add(new StrengthSerie { SeqNr = 1, Target1 = 20, Target2 = 12 });
            legPress.strength_serieses.Add(new StrengthSerie { SeqNr = 2, Target1 = 20, Target2 = 10 });
            TrainingItem bike = new TrainingItem { SeqNr = 2, ExerciseID = BikePower, TrainingStageID = 1, Pause = 0,
                                                   ActivityStateID = training.ActivityStateID };
            bike.cardio_serieses.Add(new CardioSerie { SeqNr = 1, Target1 = 100, Target2 = 600 });
            training.training_items.Add(legPress);
            training.training_items.Add(bike);

            ErrorCodeApp error;
            int trainingID = DB_Training.DB_SaveNewTraining(training, out error);
            // Any error other than NONE fails the test here, before a card is written.
            Assert.Equal(ErrorCodeApp.NONE, error);
            return trainingID;
        }

        private static OngoingTest NewTest(int indicationID)
        {
            OngoingTest test = new OngoingTest { Name = "Intake", IndicationID = indicationID, WrittenDate = DateTime.Now };
            test.AddExerciseID(LegPress);
            return test;
        }

        /// <summary>
        /// Does to the card image what a machine does: marks the treatment started and done, every
        /// exercise and strength series done with the given reps, time and last load, sets the
        /// header's data state (2: WRITTEN, new data) and recomputes the LRC of each changed record.
        /// </summary>
        private void MachineUsesCard(int reps, int seconds, int load, byte state = 2)
        {
            MachineUsesCard(card, reps, seconds, load, state);
        }

        /// <summary>
        /// This walks the table allocation table after the 16-byte header. There are bytes[3]
        /// entries of 8 bytes each: the table type, then big-endian start offset, record count and
        /// record size. Example: an entry of 2, 0x01, 0x20, 0, 3, 0, 12 gives TAB_SERIE records at
        /// 288, 300 and 312, with their LRC bytes at 299, 311 and 323.
        /// </summary>
        internal static void MachineUsesCard(ChipCardFixture card, int reps, int seconds, int load, byte state = 2)
        {
            byte[] bytes = card.CardBytes();
            for (int i = 0; i < bytes[3]; i++)
            {
                int tat = 16 + i * 8;
                int start = (bytes[tat + 1] << 8) | bytes[tat + 2];
                int records = (bytes[tat + 3] << 8) | bytes[tat + 4];
                int size = (bytes[tat + 5] << 8) | bytes[tat + 6];
                for (int r = start; r < start + records * size; r += size)
                {
                    switch (bytes[tat])
                    {
                        case 0:   // TAB_BEHANDELING: day byte bit 6 started, bit 7 done
                            bytes[r + 1] |= 0xC0;
                            break;
                        case 2:   // TAB_SERIE: done bit, reps done, duration done, last load
                            bytes[r] |= 0x80;
                            bytes[r + 6] = (byte)reps;
                            // Time and load are stored big-endian in two bytes each, so load 900
                            // becomes 0x03, 0x84. Reps take one byte, so the cast keeps only the
                            // low 8 bits of values above 255.
                            bytes[r + 7] = (byte)(seconds >> 8); bytes[r + 8] = (byte)seconds;
                            bytes[r + 9] = (byte)(load >> 8); bytes[r + 10] = (byte)load;
                            break;
                        case 3:   // TAB_EXERCISE2: done bit
                            bytes[r] |= 0x80;
                            break;
                        default:
                            // continue skips the LRC step for tables the machine does not change,
                            // leaving their records as written.
                            continue;
                    }
                    // The last byte of each record holds the LRC of its other size-1 bytes.
                    // Without recomputing it, the changed records would be rejected as corrupt
                    // (E_CARD_CORRUPT).
                    bytes[r + size - 1] = Checksum.CalculateLRC(bytes.Skip(r).ToArray(), size - 1);
                }
            }
            // Byte 14 of the header holds the data state. Byte 15 is the header's LRC, recomputed
            // because the state changed; ChipCardTests checks that the XOR of all 16 header bytes
            // is 0.
            bytes[14] = state;
            bytes[15] = Checksum.CalculateLRC(bytes, 15);
            // The whole card is written back, including the two bytes after the image as they were
            // read.
            File.WriteAllBytes(card.CardFile, bytes);
        }

        /// <summary>The LRC byte of the record that ends last (see ChipCardTests).</summary>
        private static int LastRecordByte(byte[] bytes)
        {
            int end = 0;
            for (int i = 0; i < bytes[3]; i++)
            {
                int tat = 16 + i * 8;
                // A table ends at start plus records times size. For example, start 1900 with 10
                // records of 12 bytes ends at 2020, so the method returns 2019, the LRC byte of
                // that table's last record.
                end = Math.Max(end, ((bytes[tat + 1] << 8) | bytes[tat + 2]) + ((bytes[tat + 3] << 8) | bytes[tat + 4]) * ((bytes[tat + 5] << 8) | bytes[tat + 6]));
            }
            return end - 1;
        }

        private class Link
        {
            public int PatientID;
            /// <summary>
            /// Single throws, and so fails the test, unless the dialog has exactly one int item for
            /// the patient ID.
            /// </summary>
            public void OnLink(UserInputGroup group) { group.Items.OfType<UserInputItem<int>>().Single(i => i.ItemType == UserInputItemName.PatientID).Value = PatientID; }
        }
    }
}
