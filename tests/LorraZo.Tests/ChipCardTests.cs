/*
 * The chip card module end to end on the reader-and-card stand-in of stubs/chipcard: the tests go
 * through Transfer.Instance.TransferModule (a ChipcardModule) and its P/Invoke declarations, which
 * LorraZo.ChipCard.dll.config maps to libcardsim.so beside the assembly. The card is a 2048-byte
 * file named by LORRAZO_CARD_FILE; deleting it takes the card out of the reader. All card tests
 * share the one Transfer instance and the one card, so they run in one collection, one by one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using LorraZo.ChipCard.Business;
using LorraZo.Controller;
using LorraZo.TransferController;
using LorraZo.TransferInterface;
using Xunit;
using static LorraZo.Model.Enums;

namespace LorraZo.Tests
{
    /// <summary>
    /// Points the stand-in at a card file in a temporary folder before Transfer.Instance is first
    /// read, and gives the program the folder of its assemblies (where the driver is "loaded" from)
    /// and a log folder.
    /// </summary>
    public class ChipCardFixture : IDisposable
    {
        public const int CardSize = 2048;
        public const int ImageSize = 2046;
        public const string ReaderName = "LorraZo CardSim Reader 0";
        public const string StandInLibrary = "libcardsim.so";

        public string Folder { get; private set; }
        public string CardFile { get; private set; }

        public ChipCardFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "lorrazo-chipcard-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            CardFile = Path.Combine(Folder, "card.bin");
            InsertBlankCard();

            Environment.SetEnvironmentVariable("LORRAZO_CARD_FILE", CardFile);
            Environment.SetEnvironmentVariable("LORRAZO_READER_NAME", ReaderName);
            GlobalSettings.InitAssemblyDir(Path.GetDirectoryName(typeof(ChipcardModule).Assembly.Location));
            Logger.InitLogDirectory(Path.Combine(Folder, "log"));
            PlaceStandIn();
        }

        /// <summary>
        /// xunit runs a shadow copy of the assemblies, which takes LorraZo.ChipCard.dll.config along
        /// but not the native library the dllmap names, so the library is put beside the copy.
        /// </summary>
        private static void PlaceStandIn()
        {
            string runDir = Path.GetDirectoryName(typeof(ChipcardModule).Assembly.Location);
            string buildDir = Path.GetDirectoryName(new Uri(typeof(ChipcardModule).Assembly.CodeBase).LocalPath);
            string built = Path.Combine(buildDir, StandInLibrary);
            Assert.True(File.Exists(built), built + " is missing: run stubs/chipcard/build.sh before building.");
            string placed = Path.Combine(runDir, StandInLibrary);
            if (!string.Equals(built, placed, StringComparison.Ordinal))
                File.Copy(built, placed, true);
        }

        public ITransferModule Module
        {
            get { return Transfer.Instance.TransferModule; }
        }

        /// <summary>A new card: every byte 0xFF.</summary>
        public void InsertBlankCard()
        {
            File.WriteAllBytes(CardFile, Enumerable.Repeat((byte)0xFF, CardSize).ToArray());
        }

        public void RemoveCard()
        {
            File.Delete(CardFile);
        }

        public byte[] CardBytes()
        {
            return File.ReadAllBytes(CardFile);
        }

        /// <summary>Flips the bits of one card byte, as a damaged card would.</summary>
        public void CorruptByte(int offset)
        {
            byte[] bytes = CardBytes();
            bytes[offset] ^= 0x5A;
            File.WriteAllBytes(CardFile, bytes);
        }

        /// <summary>A card written by the program: the sample training on a fresh card.</summary>
        public void InsertWrittenCard()
        {
            InsertBlankCard();
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, Module.TransferData(SampleExport()));
        }

        /// <summary>
        /// A one-treatment training for a patient with a strength exercise (two series), a cycle
        /// exercise (one series) and one string of each kind, marked WRITTEN so that it reads back
        /// as data waiting to be collected.
        /// </summary>
        public static ExportDataList SampleExport()
        {
            ExportDataList export = new ExportDataList();
            export.Add(new ExportPatient(4711, "Anna Smit", 44, 170, Gender.FEMALE, 65));
            export.Add(new ExportTraining
            {
                UniqueID = 1234, TrainingNumber = 3, DayDone = false, OrderFixed = true, IncPercent = 5,
                Month = 6, Day = 17, Started = false, Done = false,
                CardType = CardType.ONE_TREAT, ReadonlyCard = false, CardDataState = CardDataState.WRITTEN
            });

            ExportExercise legPress = new ExportExercise
            {
                SeqNr = 1, ExerciseID = 101, ExerShortName = "LPRS", Min = -20, Max = 2000, Step = 25,
                Precision = ExercisePrecision.ONE, EquipID = 12, EquipShortName = "LEG",
                SeriesType = SeriesType.SERIES_STRENGTH, Pause = 60, ProgType = ProgressionType.LOAD, NumSeries = 2,
                TrainStage = TrainStage.TRAIN_POWER
            };
            legPress.AddSeries(new ExportSeries(1, false, 12, 400, 0, 0, 0));
            legPress.AddSeries(new ExportSeries(2, false, 10, 450, 0, 0, 0));

            ExportExercise bike = new ExportExercise
            {
                SeqNr = 2, ExerciseID = 202, ExerShortName = "BIKE", Min = 0, Max = 400, Step = 5,
                EquipID = 30, EquipShortName = "CYC", SeriesType = SeriesType.SERIES_CYCLE, NumSeries = 1,
                TrainStage = TrainStage.WARMING_UP
            };
            bike.AddSeries(new ExportSeriesCycle { SeqNr = 1, TargetLoad = 100, TargetDuration = 600, Torque = 20, HrMeasure = 30 });

            export.Add(new ExportExerciseList(new List<ExportExercise> { legPress, bike }));

            ExportStringList strings = new ExportStringList();
            strings.AddStringDynamic(new ExportStringDynamic(EndynStringID.TO_PC, "PC"));
            strings.AddStringMill(new ExportStringMill(MillStringID.GOTOPC, "Go to the PC"));
            export.Add(strings);
            return export;
        }

        /// <summary>
        /// Stops the card detection thread and releases the reader before the card folder goes.
        /// </summary>
        public void Dispose()
        {
            Module.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }

    [CollectionDefinition("ChipCard")]
    public class ChipCardCollection : ICollectionFixture<ChipCardFixture>
    {
    }

    [Collection("ChipCard")]
    public class ChipCardTests
    {
        private readonly ChipCardFixture card;

        public ChipCardTests(ChipCardFixture fixture)
        {
            card = fixture;
            card.InsertBlankCard();
        }

        [Fact]
        public void ListsTheReaderAndInitialises()
        {
            ErrorCodeTransferModule status;
            List<string> readers = card.Module.ListTransferModules(out status);

            Assert.Equal(ErrorCodeTransferModule.SUCCESS, status);
            Assert.Equal(new[] { ChipCardFixture.ReaderName }, readers);
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.InitialiseTransferModule());
        }

        [Fact]
        public void WrittenTrainingReadsBackTheSame()
        {
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.ValidateForTransfer());   // a blank card may be written
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.TransferData(ChipCardFixture.SampleExport()));
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.ValidateForRetrieval());

            ExportDataList read;
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out read));

            ExportPatient patient = read.GetExportData<ExportPatient>();
            Assert.Equal(new object[] { 4711, "Anna Smit", 44, 170, Gender.FEMALE, 65 },
                         new object[] { patient.ClientID, patient.Name, patient.Age, patient.Height, patient.Gender, patient.Weight });
            ExportTraining training = read.GetExportData<ExportTraining>();
            Assert.Equal(new object[] { 1234u, 3, true, 5, 6, 17, CardType.ONE_TREAT, CardDataState.WRITTEN },
                         new object[] { training.UniqueID, training.TrainingNumber, training.OrderFixed, training.IncPercent,
                                        training.Month, training.Day, training.CardType, training.CardDataState });

            List<ExportExercise> exercises = read.GetExportData<ExportExerciseList>().Exercises;
            Assert.Equal(new[] { "101 LPRS 12 LEG SERIES_STRENGTH -20 2000 25 ONE 60 LOAD TRAIN_POWER 2",
                                 "202 BIKE 30 CYC SERIES_CYCLE 0 400 5 ZERO 0 NONE WARMING_UP 1" },
                         exercises.Select(e => string.Join(" ", e.ExerciseID, e.ExerShortName, e.EquipID, e.EquipShortName, e.SeriesType,
                                                           e.Min, e.Max, e.Step, e.Precision, e.Pause, e.ProgType, e.TrainStage, e.NumSeries)));
            Assert.Equal(new[] { "1 12 400", "2 10 450" },
                         exercises[0].SeriesList.Cast<ExportSeries>().Select(s => s.SeqNr + " " + s.TargetReps + " " + s.TargetLoad));
            ExportSeriesCycle cycle = (ExportSeriesCycle)exercises[1].SeriesList.Single();
            Assert.Equal(new[] { 1, 100, 600, 20, 30 }, new[] { cycle.SeqNr, cycle.TargetLoad, cycle.TargetDuration, cycle.Torque, cycle.HrMeasure });

            ExportCardheader header = read.GetExportData<ExportCardheader>();
            Assert.InRange(header.CardCreationDate, DateTime.Now.AddMinutes(-10), DateTime.Now.AddSeconds(1));
        }

        [Fact]
        public void CardImageHasHeaderTatAndMarker()
        {
            card.InsertWrittenCard();
            ErrorCodeTransferModule valid = card.Module.ValidateForTransfer();   // reads the header, so sets the marker
            byte[] bytes = card.CardBytes();

            Assert.Equal(ErrorCodeTransferModule.E_DATA_NOT_YET_READ, valid);      // unread data: ask before overwriting
            Assert.Equal(new byte[] { 16, 32, 0, 13, 0, 16 }, bytes.Take(6));     // size, version, dim set, 13 tables, TAT at 16 (big-endian)
            Assert.Equal(0, bytes.Take(16).Aggregate(0, (lrc, b) => lrc ^ b));     // the header's last byte is its LRC
            Assert.Equal(0xBF, bytes[ChipCardFixture.ImageSize]);
        }

        [Fact]
        public void ForcedReadReturnsTheDataAndFlagsACorruptCard()
        {
            card.InsertWrittenCard();
            ExportDataList read;
            bool corrupt;

            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.ForceRetrieveData(out read, out corrupt));
            Assert.False(corrupt);
            Assert.Equal("Anna Smit", read.GetExportData<ExportPatient>().Name);

            card.CorruptByte(LastRecordByte());
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.ForceRetrieveData(out read, out corrupt));
            Assert.True(corrupt);
            Assert.NotNull(read.GetExportData<ExportExerciseList>());
        }

        [Fact]
        public void RawBytesGoToAFileAndBackOntoACard()
        {
            card.InsertWrittenCard();
            byte[] bytes;
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveCCByteData(out bytes));
            Assert.Equal(card.CardBytes().Take(ChipCardFixture.ImageSize), bytes);
            string dump = Path.Combine(card.Folder, "dump.bin");
            File.WriteAllBytes(dump, bytes);

            card.InsertBlankCard();
            byte[] fromFile = File.ReadAllBytes(dump);
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.WriteByteArrayToCard(fromFile, fromFile.Length));

            Assert.Equal(fromFile, card.CardBytes().Take(ChipCardFixture.ImageSize));
            ExportDataList read;
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.RetrieveData(out read));
            Assert.Equal(4711, read.GetExportData<ExportPatient>().ClientID);
        }

        [Fact]
        public void FormattedCardIsBlank()
        {
            card.InsertWrittenCard();
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.FormatCard());
            Assert.All(card.CardBytes().Take(ChipCardFixture.ImageSize), b => Assert.Equal(0xFF, b));

            // A blank card: empty for reading (E_READ_INVALID_DATA), free for writing.
            Assert.Equal(ErrorCodeTransferModule.E_READ_INVALID_DATA, card.Module.ValidateForRetrieval());
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.ValidateForTransfer());
            Assert.Equal(0xBF, card.CardBytes()[ChipCardFixture.ImageSize]);
        }

        [Fact]
        public void CorruptHeaderIsRejected()
        {
            card.InsertWrittenCard();
            card.CorruptByte(1);   // image version: the header no longer verifies, nor does its LRC

            ExportDataList read;
            Assert.Equal(ErrorCodeTransferModule.E_READ_INVALID_DATA, card.Module.ValidateForRetrieval());
            Assert.Equal(ErrorCodeTransferModule.E_READ_INVALID_DATA, card.Module.RetrieveData(out read));
            Assert.Null(read);
        }

        [Fact]
        public void WrongRecordLrcIsRejected()
        {
            card.InsertWrittenCard();
            card.CorruptByte(LastRecordByte());

            ExportDataList read;
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.ValidateForRetrieval());   // the header is fine
            Assert.Equal(ErrorCodeTransferModule.E_CARD_CORRUPT, card.Module.RetrieveData(out read));
            Assert.Null(read);
        }

        [Fact]
        public void RetrievedDataIsMarkedRead()
        {
            card.InsertWrittenCard();
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.SetDataRetrieved());
            Assert.Equal(ErrorCodeTransferModule.E_DATA_ALREADY_READ, card.Module.ValidateForRetrieval());
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.CancelDataRetrieved());
            Assert.Equal(ErrorCodeTransferModule.SUCCESS, card.Module.ValidateForRetrieval());
        }

        [Fact]
        public void RemovedAndInsertedCardAreReported()
        {
            CardEvents events = new CardEvents();
            Msg.Messenger.Register("MSG_TRANSFER_MODULE_REMOVED", events.OnRemoved);
            Msg.Messenger.Register("MSG_TRANSFER_MODULE_INSERTED", events.OnInserted);
            try
            {
                Assert.NotNull(card.Module);   // starts the detection thread, if no test did
                Thread.Sleep(500);             // which first takes the inserted card as its baseline

                card.RemoveCard();
                ExportDataList read;
                Assert.Equal(ErrorCodeTransferModule.E_NO_MCARD, card.Module.ValidateForTransfer());
                Assert.Equal(ErrorCodeTransferModule.E_NO_MCARD, card.Module.RetrieveData(out read));
                Assert.True(events.Removed.Wait(5000));

                card.InsertBlankCard();
                Assert.True(events.Inserted.Wait(5000));
            }
            finally
            {
                Msg.Messenger.Unregister(events);
            }
        }

        /// <summary>
        /// Offset of the last byte of the image: the LRC of the last record of the table that ends
        /// last, found through the TAT entries (8 bytes each, big-endian) that follow the header.
        /// </summary>
        private int LastRecordByte()
        {
            byte[] bytes = card.CardBytes();
            int end = 0;
            for (int i = 0; i < bytes[3]; i++)
            {
                int tat = 16 + i * 8;
                int start = (bytes[tat + 1] << 8) | bytes[tat + 2];
                int records = (bytes[tat + 3] << 8) | bytes[tat + 4];
                int size = (bytes[tat + 5] << 8) | bytes[tat + 6];
                end = Math.Max(end, start + records * size);
            }
            return end - 1;
        }

        private class CardEvents
        {
            public readonly ManualResetEventSlim Removed = new ManualResetEventSlim();
            public readonly ManualResetEventSlim Inserted = new ManualResetEventSlim();
            public void OnRemoved() { Removed.Set(); }
            public void OnInserted() { Inserted.Set(); }
        }
    }
}
