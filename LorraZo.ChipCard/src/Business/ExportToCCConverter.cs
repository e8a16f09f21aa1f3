/*
 * Builds the in-memory image of a chip card from an exported training plan. Patient, training,
 * exercises, series and strings become typed records grouped by table type, and a header and a
 * table directory (TAT) are then derived from those groups. ConvertToChipcardFormat runs every
 * step in a fixed order, and all the Fill methods append to the shared DataTables dictionary
 * through AddRecordToTable. The header and TAT must come last because they count and size the
 * tables already filled. The return value is the total byte length of header, directory and data
 * as laid out on the card.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LorraZo.TransferInterface;
using LorraZo.ChipCard.Model;
using LorraZo.ChipCard.Helpers;

namespace LorraZo.ChipCard.Business
{
    public class ExportToCCConverter
    {
        /// <summary>
        /// Export to convert; only read here, never modified.
        /// </summary>
        private ExportDataList transferData;
        /// <summary>
        /// Header produced by the last conversion; null until ConvertToChipcardFormat has run past
        /// its input checks.
        /// </summary>
        private CARDHEADER CardHeader;
        /// <summary>
        /// TAT directory entries, one per DataTables entry, built in the same enumeration order.
        /// </summary>
        private List<ICCRecord> TatRecords;
        /// <summary>
        /// Records grouped by card table, each list in insertion order. It is never cleared, so a
        /// second ConvertToChipcardFormat call on the same instance appends to the first call's
        /// records.
        /// </summary>
        private Dictionary<CCTableType, List<ICCRecord>> DataTables;

        public ExportToCCConverter(ExportDataList data)
        {
            transferData = data;
            CardHeader = null;
            TatRecords = null;
            DataTables = new Dictionary<CCTableType, List<ICCRecord>>();
        }

        /// <summary>
        /// Returns 0 and leaves all out values null when the export or any of its four parts is
        /// missing; otherwise returns the byte count from FillCCTatRecords. The out values hand
        /// over the instance's own header, list and dictionary objects.
        /// </summary>
        public int ConvertToChipcardFormat(out CARDHEADER convertedHeader, out List<ICCRecord> convertedTat, out Dictionary<CCTableType, List<ICCRecord>> convertedData)
        {
            convertedHeader = null;
            convertedTat = null;
            convertedData = null;

            int ccDataBytes = 0;

            if (transferData == null || transferData.ExportData == null)
            {
                return 0;
            }

            ExportPatient patientData = transferData.GetExportData<ExportPatient>();
            ExportTraining trainingData = transferData.GetExportData<ExportTraining>();
            ExportExerciseList exerciseList = transferData.GetExportData<ExportExerciseList>();
            ExportStringList stringList = transferData.GetExportData<ExportStringList>();

            // All four parts are required; a null in any of them ends the conversion with 0 before
            // any table is touched.
            if ( patientData == null || trainingData == null || exerciseList == null || stringList == null )
            {
                return 0;
            }

            // fill patient relevant tables, immediately to table dict
            FillCCPatientData(patientData);

            // fill training specific tables
            FillCCTrainingData(trainingData, patientData);

            // fill exercises and series data, order by sequence number
            var sortedExercises = exerciseList.Exercises.OrderBy(e => e.SeqNr).ToList();           
            // Exercises are numbered by their position after sorting, not by SeqNr itself: SeqNr
            // values 3, 7, 9 give exercise indexes 0, 1, 2, and that index links each EXERCISE2
            // record to its series records. EXERCISE2 keeps the index in 7 bits, so it ranges from
            // 0 to 127.
            for (int e = 0; e < sortedExercises.Count; e++)
            {
                ExportExercise actExercise = sortedExercises[e];
                int exerciseIndex = e;

                FillCCExerciseData(exerciseIndex, actExercise);

                // Only the first NumSeries entries of SeriesList are written, and each is
                // converted according to the exercise's SeriesType, not its own runtime type.
                for (int s = 0; s < actExercise.NumSeries; s++)
                {
                    IExportSeries actSeries = actExercise.SeriesList[s];          
                    FillCCSeriesData(exerciseIndex, actSeries, actExercise.SeriesType);
                }
            }

            // fill string tables
            FillCCStringData(stringList);

            // generate header, create tat records and add data size
            int numDataTables = this.DataTables.Count;
            // The header needs the final table count, so it must follow every Fill call; a table
            // added after this line would be missing from bNumTATRecords and the directory.
            CardHeader = FillCCHeader(trainingData, numDataTables);
            ushort startOfTatTable = this.CardHeader.usTATAddr;
            // The directory starts at usTATAddr, which FillCCHeader sets to the header size, so
            // the data follows header and directory directly.
            this.TatRecords = FillCCTatRecords(numDataTables, startOfTatTable, out ccDataBytes);

            convertedHeader = CardHeader;
            convertedTat = TatRecords;
            convertedData = DataTables;

            return ccDataBytes;
        }

        #region Fill CC Tables
        /// <summary>
        /// Adds exactly one record to each of the three patient tables, mapping gender through
        /// CCConvert.
        /// </summary>
        private void FillCCPatientData(ExportPatient patientData)
        {
            // table KLANT
            KLANT patient = new KLANT();
            patient.Age = patientData.Age;
            patient.Sex = CCConvert.ConvertClientSex(patientData.Gender);
            AddRecordToTable(this.DataTables, CCTableType.TAB_KLANT, patient);

            // table KLANTINFO
            KLANTINFO clientInfo = new KLANTINFO();
            // Height is narrowed to a byte, so a value above 255 wraps unless overflow checking is
            // on; for example, 260 becomes 4.
            clientInfo.bLength = (byte)patientData.Height;
            clientInfo.bDummy1 = 0;
            clientInfo.usDummy2 = 0;
            AddRecordToTable(this.DataTables, CCTableType.TAB_KLANTINFO, clientInfo);

            // table KLANTINFO2
            KLANTINFO2 clientInfo2 = new KLANTINFO2();
            clientInfo2.ClientName = patientData.Name;
            AddRecordToTable(this.DataTables, CCTableType.TAB_KLANTINFO2, clientInfo2);
        }

        /// <summary>
        /// Adds one VERWIJZING and one BEHANDELING record. The patient's ClientID and Weight go
        /// into VERWIJZING next to the training's ID and progress flags.
        /// </summary>
        private void FillCCTrainingData(ExportTraining trainingData, ExportPatient patientData)
        {
            // table VERWIJZING
            VERWIJZING reference = new VERWIJZING();
            reference.uiID = trainingData.UniqueID;
            // ClientID is reinterpreted as unsigned, so a negative ID turns into a large value
            // rather than an error.
            reference.uiCustId = (uint)patientData.ClientID;
            reference.Weight = patientData.Weight;
            reference.DayDone = trainingData.DayDone;
            reference.FixedOrder = trainingData.OrderFixed;
            AddRecordToTable(this.DataTables, CCTableType.TAB_VERWIJZING, reference);

            // table BEHANDELING
            BEHANDELING treatment = new BEHANDELING();
            // Month, day, training number and IncPercent are each narrowed to a single byte.
            treatment.bMonth = (byte)trainingData.Month;
            treatment.Day = (byte)trainingData.Day;
            treatment.Started = trainingData.Started;
            treatment.Done = trainingData.Done;
            treatment.bBehanNr = (byte)trainingData.TrainingNumber;
            treatment.bIncPerc = (byte)trainingData.IncPercent;
            AddRecordToTable(this.DataTables, CCTableType.TAB_BEHANDELING, treatment);
            
        }

        /// <summary>
        /// Adds the exercise's EXERCISE2, RANGE and OEFTEKST records, plus an APPARAAT2 record when
        /// its machine is not listed yet. Exercises sharing an EquipID share one APPARAAT2 entry:
        /// with EquipIDs 12, 40, 12, the third exercise reuses index 0.
        /// </summary>
        private void FillCCExerciseData(int exerciseIndex, ExportExercise exercise)
        {
            // table apparaat2
            int apparaatIndex = -1;
            apparaatIndex = GetMachineIndexInApparaatTable(exercise.EquipID);
            // A result of -1 (no table yet, or no match) short-circuits the test, so the indexer
            // only runs once the APPARAAT2 table exists.
            if ( apparaatIndex < 0 || apparaatIndex >= DataTables[CCTableType.TAB_APPARAAT2].Count )
            {
                APPARAAT2 apparaat = new APPARAAT2();
	            apparaat.usID = (ushort)exercise.EquipID;
	            apparaat.bTableType = CCConvert.ConvertSeriesType(exercise.SeriesType);
                apparaat.ShortName = exercise.EquipShortName;
                AddRecordToTable(this.DataTables, CCTableType.TAB_APPARAAT2, apparaat);
                // The new record was appended, so its index is the last position in the list.
                apparaatIndex = DataTables[CCTableType.TAB_APPARAAT2].Count - 1;
            }

            // table exercise2
            EXERCISE2 exer2 = new EXERCISE2();
            exer2.ExerciseIndex = exerciseIndex;
            exer2.Done = exercise.Done;
            // bAppIx holds the APPARAAT2 position in one byte, so only positions 0 to 255 can be
            // referenced.
            exer2.bAppIx = (byte)apparaatIndex;
            exer2.bLastBehanNr = (byte)exercise.LastTrainingNr;
            exer2.usExerId = (ushort)exercise.ExerciseID;
            // Pause is stored in units of five with integer division: 37 becomes 7, and any pause
            // above 1279 no longer fits the byte.
            exer2.bPause = (byte)(exercise.Pause / 5);
            // NumSeries occupies 4 bits in EXERCISE2, so only 0 to 15 series can be represented.
            exer2.NumSeries = exercise.NumSeries;
            exer2.ExerciseOnTime = exercise.ExerciseOnTime;
            exer2.Modify = exercise.Modify;
            exer2.ExerType = CCConvert.ConvertExerciseType(exercise.TrainStage);
            exer2.ProgType = CCConvert.ConvertProgressionType(exercise.ProgType);
            exer2.BlankLoad = exercise.BlankLoad;
            exer2.Precision = CCConvert.ConvertExercisePrecision(exercise.Precision);
            exer2.TopDetect = exercise.TopDetect;
            exer2.Started = exercise.Started;
            AddRecordToTable(this.DataTables, CCTableType.TAB_EXERCISE2, exer2);

            // table range
            RANGE range = new RANGE();
            range.usExerId = (ushort)exercise.ExerciseID;
            // Min, Max and Step are narrowed to signed 16-bit values.
            range.sMin = (short)exercise.Min;
            range.sMax = (short)exercise.Max;
            range.sStep = (short)exercise.Step;
            AddRecordToTable(this.DataTables, CCTableType.TAB_RANGE, range);

            // table oeftekst
            OEFTEKST exerText = new OEFTEKST();
            exerText.usExerId = (ushort)exercise.ExerciseID;
            exerText.ShortName = exercise.ExerShortName;
            AddRecordToTable(this.DataTables, CCTableType.TAB_OEFTEKST, exerText);
        }

        /// <summary>
        /// Dispatches on the exercise's series type to the matching overload. The as-cast chooses
        /// the overload at compile time, and a series type not listed here adds no record.
        /// </summary>
        private void FillCCSeriesData(int exerciseIndex, IExportSeries series, LorraZo.Model.Enums.SeriesType seriesType)
        {
            switch (seriesType)
            {
                case LorraZo.Model.Enums.SeriesType.SERIES_STRENGTH:
                    this.FillCCSeries(exerciseIndex, series as ExportSeries); 
                    break;
                case LorraZo.Model.Enums.SeriesType.SERIES_CARDIO:
                    this.FillCCSeries(exerciseIndex, series as ExportSeriesCardio); 
                    break;
                case LorraZo.Model.Enums.SeriesType.SERIES_CYCLE:
                    this.FillCCSeries(exerciseIndex, series as ExportSeriesCycle); 
                    break;
                case LorraZo.Model.Enums.SeriesType.SERIES_MILL:
                    this.FillCCSeries(exerciseIndex, series as ExportSeriesMill); 
                    break;
                case LorraZo.Model.Enums.SeriesType.SERIES_MOTION:
                    this.FillCCSeries(exerciseIndex, series as ExportSeriesMotion); 
                    break;
            }
        }

        /// <summary>
        /// Each overload writes one record to its own series table, tagged with the zero-based
        /// exercise index so that series can be matched to their exercise.
        /// </summary>
        private void FillCCSeries(int exerciseIndex, ExportSeries series)
        {

            SERIE cardSeries = new SERIE();
            cardSeries.ExerciseIndex = exerciseIndex;
            cardSeries.Done = series.Done;
            // SeqNr counts from one in the export and from zero on the card: SeqNr 1 becomes
            // bSerieNr 0.
            cardSeries.bSerieNr = (byte)(series.SeqNr - 1);
            cardSeries.usTargetReps = (ushort)series.TargetReps;
            cardSeries.usTargetLoad = (ushort)series.TargetLoad;
            cardSeries.bRepsDone = (byte)series.RepsDone;
            cardSeries.usDurationDone = (ushort)series.DurationDone;
            cardSeries.usLastLoad = (ushort)series.LastLoad;
            AddRecordToTable(DataTables, CCTableType.TAB_SERIE, cardSeries);
        }

        private void FillCCSeries(int exerciseIndex, ExportSeriesCardio series)
        {
            SERIECARDIO cardSeries = new SERIECARDIO();
            cardSeries.ExerciseIndex = exerciseIndex;
            cardSeries.Done = series.Done;
            cardSeries.bSerieNr = (byte)(series.SeqNr - 1);
            cardSeries.usTargetLoad = (ushort)series.TargetLoad;
            cardSeries.usTargetDuration = (ushort)series.TargetDuration;
            cardSeries.usPower = (ushort)series.Power;
            // Torque is stored in units of five with integer division, like the exercise pause: 42
            // becomes 8.
            cardSeries.bTorque = (byte)(series.Torque / 5);
            cardSeries.bHr = (byte)series.Hr;
            cardSeries.usDuration = (ushort)series.Duration;
            cardSeries.usWork = (ushort)series.Work;
            cardSeries.usDistance = (ushort)series.Distance;
            cardSeries.bHrMeasure = (byte)series.HrMeasure;
            cardSeries.bHrLimit = (byte)series.HrLimit;
            cardSeries.usSpeed1 = (ushort)series.Speed1;
            cardSeries.usSpeed2 = (ushort)series.Speed2;
            AddRecordToTable(DataTables, CCTableType.TAB_SERIECARDIO, cardSeries);
        }
        
        private void FillCCSeries(int exerciseIndex, ExportSeriesMill series)
        {
            SERIEMILL cardSeries = new SERIEMILL();
            cardSeries.ExerciseIndex = exerciseIndex;
            cardSeries.Done = series.Done;
            cardSeries.bSerieNr = (byte)(series.SeqNr - 1);
            cardSeries.bTargetAngle = (byte)series.TargetAngle;
            cardSeries.usTargetLoad = (ushort)series.TargetLoad;
            cardSeries.usTargetDuration = (ushort)series.TargetDuration;
            cardSeries.bAngle = (byte)series.Angle;
            cardSeries.usSpeed = (ushort)series.Speed;
            cardSeries.usDuration = (ushort)series.Duration;
            cardSeries.usWork = (ushort)series.Work;
            cardSeries.usDistance = (ushort)series.Distance;
            cardSeries.bHrMeasure = (byte)series.HrMeasure;
            AddRecordToTable(DataTables, CCTableType.TAB_SERIEMILL, cardSeries);
        }

        private void FillCCSeries(int exerciseIndex, ExportSeriesMotion series)
        {
            SERIEMOTION cardSeries = new SERIEMOTION();
            cardSeries.ExerciseIndex = exerciseIndex;
            cardSeries.Done = series.Done;
            cardSeries.bSerieNr = (byte)(series.SeqNr - 1);
            cardSeries.bTargetAngle = (byte)series.TargetAngle;
            cardSeries.usTargetLoad = (ushort)series.TargetLoad;
            cardSeries.usTargetDuration = (ushort)series.TargetDuration;
            cardSeries.usSpeedMax = (ushort)series.SpeedMax;
            cardSeries.bAutoSpeed = (byte)series.AutoSpeed;
            cardSeries.bAngle = (byte)series.Angle;
            cardSeries.usSpeed = (ushort)series.Speed;
            cardSeries.usDuration = (ushort)series.Duration;
            cardSeries.usWork = (ushort)series.Work;
            cardSeries.usDistance = (ushort)series.Distance;
            cardSeries.usMET = (ushort)series.MET;
            cardSeries.usPower = (ushort)series.Power;
            cardSeries.usVO2 = (ushort)series.VO2;
            cardSeries.bHrMeasure = (byte)series.HrMeasure;
            cardSeries.bHrMin = (byte)series.HrMin;
            cardSeries.bHrMax = (byte)series.HrMax;
            cardSeries.bHrAvg = (byte)series.HrAvg;
            AddRecordToTable(DataTables, CCTableType.TAB_SERIEMOTION, cardSeries);
        }

        private void FillCCSeries(int exerciseIndex, ExportSeriesCycle series)
        {
            SERIECYCLE cardSeries = new SERIECYCLE();
            cardSeries.ExerciseIndex = exerciseIndex;
            cardSeries.Done = series.Done;
            cardSeries.bSerieNr = (byte)(series.SeqNr - 1);
            cardSeries.usTargetLoad = (ushort)series.TargetLoad;
            cardSeries.usTargetDuration = (ushort)series.TargetDuration;
            cardSeries.bTorque = (byte)(series.Torque / 5);
            cardSeries.usPower = (ushort)series.Power;
            cardSeries.bHr = (byte)series.Hr;
            cardSeries.usDuration = (ushort)series.Duration;
            cardSeries.usWork = (ushort)series.Work;
            cardSeries.usDistance = (ushort)series.Distance;
            cardSeries.bHrMeasure = (byte)series.HrMeasure;
            AddRecordToTable(DataTables, CCTableType.TAB_SERIECYCLE, cardSeries);
        }

        /// <summary>
        /// Adds one record per string to ENDYN_STRING and MILL_STRING. A null or empty list creates
        /// no table, so that table also gets no TAT entry.
        /// </summary>
        private void FillCCStringData(ExportStringList stringList)
        {
            if (stringList == null)
            {
                return;
            }

            if (stringList.StringDynamic != null)
            {
                foreach (ExportStringDynamic endynString in stringList.StringDynamic)
                {
                    ENDYN_STRING s = new ENDYN_STRING();

                    s.bStringID = CCConvert.ConvertEndynStringID(endynString.ID);
                    s.StringText = endynString.Text;
                    AddRecordToTable(this.DataTables, CCTableType.TAB_ENDYN_STRING, s);
                }
            }

            if (stringList.StringMill != null)
            {
                foreach (ExportStringMill millString in stringList.StringMill)
                {
                    MILL_STRING s = new MILL_STRING();

                    s.bStringID = CCConvert.ConvertMillStringID(millString.ID);
                    s.StringText = millString.Text;
                    AddRecordToTable(this.DataTables, CCTableType.TAB_MILL_STRING, s);
                }
            }
        }
        #endregion

        /// <summary>
        /// The header depends on the conversion only through numTATRecords and the training's card
        /// settings.
        /// </summary>
        private CARDHEADER FillCCHeader(ExportTraining trainingData, int numTATRecords)
        {
            CARDHEADER header = new CARDHEADER();

            // The header size is the marshalled size of CARDHEADER, and the directory begins right
            // after it, which is why usTATAddr is set to the same value below.
            header.bHdrSize = (byte)System.Runtime.InteropServices.Marshal.SizeOf(typeof(CARDHEADER));
            header.bImgVersion = CCConstants.IMAGE_VERSION;
            header.bDimSet = CCConstants.DIMENSION_SET;
            header.bNumTATRecords = (byte)numTATRecords;
            header.usTATAddr = header.bHdrSize;
            header.CardType = CCConvert.ConvertCardType(trainingData.CardType);
            header.Readonly = trainingData.ReadonlyCard;

            // The header is stamped with local time at conversion, read once so that all six
            // fields come from the same instant.
            DateTime nowDate = DateTime.Now;
            header.usYear = (ushort)nowDate.Year;
            header.bMonth = (byte)nowDate.Month;
            header.bDay = (byte)nowDate.Day;
            header.bHour = (byte)nowDate.Hour;
            header.bMinutes = (byte)nowDate.Minute;
            header.bSeconds = (byte)nowDate.Second;

            header.bDataState = CCConvert.ConvertCardDataState(trainingData.CardDataState);

            return header;
        }

        /// <summary>
        /// Builds one TAT entry per table and computes where each table starts. Tables are placed
        /// back to back after the directory, in DataTables enumeration order. With a 20-byte
        /// header, 6-byte TAT entries and three tables, the first table starts at 20 + 3 × 6 = 38,
        /// and if it holds 4 records of 9 bytes, the next starts at 74.
        /// </summary>
        private List<ICCRecord> FillCCTatRecords(int numTATRecords, ushort startOfTatTable, out int CCDataByteCount)
        {
            CCDataByteCount = 0;

            List<ICCRecord> tatRecords = new List<ICCRecord>();

            // fill tat entries and adapt size
            int sot = startOfTatTable + numTATRecords * System.Runtime.InteropServices.Marshal.SizeOf(typeof(TAT));
            if (DataTables != null)
            {
                foreach (var tablePair in DataTables)
                {
                    TAT tableEntry = new TAT();
                    tableEntry.bTableType = tablePair.Key;
                    // Offsets are summed in int; the cast to usSOT wraps once a start passes
                    // 65535.
                    tableEntry.usSOT = (ushort)sot;
                    tableEntry.usNumRecords = (ushort)tablePair.Value.Count;
                    // The record size comes from the first record's marshalled type. Every list
                    // has a first record, because AddRecordToTable creates a list only together
                    // with the record being added.
                    int recordByteSize = System.Runtime.InteropServices.Marshal.SizeOf(tablePair.Value[0].GetType());
                    tableEntry.usRecordSize = (ushort)recordByteSize;

                    tatRecords.Add(tableEntry);
                    sot += tableEntry.usNumRecords * tableEntry.usRecordSize;
                }
            }
            // After the loop, sot points one past the last data byte, covering header, directory
            // and all tables; ConvertToChipcardFormat returns this value.
            CCDataByteCount = sot;

            return tatRecords;
        }

        #region Helper
        /// <summary>
        /// Appends a record to the list for its table type, creating the list with this record on
        /// first use. On later calls, a null record is skipped.
        /// </summary>
        private void AddRecordToTable(Dictionary<CCTableType, List<ICCRecord>> dict, CCTableType newTableType, ICCRecord newRecord)
        {
            if ( dict == null )
            {
                dict = new Dictionary<CCTableType, List<ICCRecord>>();
            }

            List<ICCRecord> dictList;
            if ( !dict.TryGetValue( newTableType, out dictList ) )
            {
                List<ICCRecord> newList = new List<ICCRecord>();
                newList.Add(newRecord);
                dict.Add(newTableType, newList);
            }
            else
            {
                if( newRecord != null && dictList != null )
                    dict[newTableType].Add(newRecord);
            }
        }

        /// <summary>
        /// Linear search for the APPARAAT2 record with this machine ID; returns its list position,
        /// or -1 when the table does not exist yet or nothing matches. usID is widened to int for
        /// the comparison, so an ID above 65535 never matches.
        /// </summary>
        private int GetMachineIndexInApparaatTable(int machineID)
        {
            List<ICCRecord> apparaatRecords;
            if (!DataTables.TryGetValue(CCTableType.TAB_APPARAAT2, out apparaatRecords))
            {
                return -1;
            }

            for (int idx = 0; idx < apparaatRecords.Count; idx++)
            {
                APPARAAT2 appEntry = apparaatRecords[idx] as APPARAAT2;
                if (appEntry != null && appEntry.usID == machineID)
                {
                    return idx;
                }
            }

            return -1;
        }
        #endregion
    }
}
