/*
 * Turns the record tables read from one card into an ExportDataList. Each public conversion method
 * first checks that the header, TAT list and table dictionary were supplied. It then pulls records
 * out of DataTables by table type and hands them to private Create helpers, each of which maps one
 * raw record to one export object and returns null when a record it needs is absent. Exercises are
 * joined to their RANGE and OEFTEKST records by usExerId and to their APPARAAT2 record by
 * position. They are joined to their series by exercise index, in the series table named by that
 * device's bTableType. Both public methods append to the same transferData list.
 */
using LorraZo.TransferInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.ChipCard.Model;
using LorraZo.Common;
using LorraZo.ChipCard.Helpers;

namespace LorraZo.ChipCard.Business
{
    /// <summary>
    /// Converts activities and equipment definitions from the ChipCard format to the Intermediate format
    /// Create one instance for each card read, then call the conversion method you want
    /// </summary>
    public class CCToExportConverter
    {
        /// <summary>
        /// Result list, created once in the constructor and shared by both conversion methods. Each
        /// call appends to it and returns this same instance, so a second call on the same object
        /// also returns everything the first call added.
        /// </summary>
        private ExportDataList transferData;

        private CARDHEADER CardHeader;
        private List<ICCRecord> TatRecords;
        /// <summary>
        /// Records grouped by table type. TAB_KLANT, TAB_KLANTINFO, TAB_KLANTINFO2, TAB_VERWIJZING
        /// and TAB_BEHANDELING are read only at index 0. TAB_APPARAAT2 is read by position,
        /// using an exercise's bAppIx. The other tables are scanned in full.
        /// </summary>
        private Dictionary<CCTableType, List<ICCRecord>> DataTables;

        /// <summary>
        /// Keeps the references it is given rather than copies, so changes made later to the
        /// dictionary or its lists are seen by the conversion methods.
        /// </summary>
        public CCToExportConverter(CARDHEADER header, List<ICCRecord> tat, Dictionary<CCTableType, List<ICCRecord>> data)
        {
            CardHeader = header;
            TatRecords = tat;
            DataTables = data;

            transferData = new ExportDataList();
        }


        /// <summary>
        /// convert the records from the ChipCard files into Intermediate format
        /// </summary>
        public ExportDataList ConvertActivitiesFromChipcardFormat()
        {
            // Any null input returns null before anything is added to transferData.
            if (CardHeader == null || TatRecords == null || DataTables == null)
                return null;

            KLANT ClientRecord = null;
            KLANTINFO ClientInfoRecord = null;
            KLANTINFO2 ClientInfo2Record = null;
            VERWIJZING IndicationRecord = null;
            BEHANDELING TrainingRecord = null;
            List<EXERCISE2> ExerciseRecords = new List<EXERCISE2>();
            List<ICCRecord> records;

            // Initialize the needed records which has to be at index 0
            if (DataTables.TryGetValue(CCTableType.TAB_KLANT, out records))
            {
                // A table that is present but empty leaves the record null. So does a first entry
                // of another type, through the as cast. Entries after index 0 are never read.
                if (records.Count > 0)
                    ClientRecord = records[0] as KLANT;
            }
            if (DataTables.TryGetValue(CCTableType.TAB_KLANTINFO, out records))
            {
                if (records.Count > 0)
                    ClientInfoRecord = records[0] as KLANTINFO;
            }
            if (DataTables.TryGetValue(CCTableType.TAB_KLANTINFO2, out records))
            {
                if (records.Count > 0)
                    ClientInfo2Record = records[0] as KLANTINFO2;
            }
            if (DataTables.TryGetValue(CCTableType.TAB_VERWIJZING, out records))
            {
                if (records.Count > 0)
                    IndicationRecord = records[0] as VERWIJZING;
            }
            if (DataTables.TryGetValue(CCTableType.TAB_BEHANDELING, out records))
            {
                if (records.Count > 0)
                    TrainingRecord = records[0] as BEHANDELING;
            }
            if (DataTables.TryGetValue(CCTableType.TAB_EXERCISE2, out records))
            {
                // Unlike the single-record tables, every EXERCISE2 entry is kept, in table order,
                // and entries of another type are skipped. A missing table leaves the list empty
                // rather than null.
                foreach (var item in records)
                {
                    EXERCISE2 e2 = item as EXERCISE2;
                    if ( e2 != null)
                        ExerciseRecords.Add(e2);
                }
            }

            // add the pat to the result
            ExportPatient Patient = CreatePatientExportData(ClientRecord, ClientInfoRecord, ClientInfo2Record, IndicationRecord);
            // CreatePatientExportData returns null unless all four records exist, and that null is
            // added as is. Readers of the result must therefore allow null entries.
            transferData.Add(Patient);

            // add the training
            ExportTraining training = CreateTrainingExportData(IndicationRecord, TrainingRecord, this.CardHeader);
            // This may also add null, when the VERWIJZING or BEHANDELING record is missing.
            transferData.Add(training);

            // add the exercises with series
            ExportExerciseList exerciseList = CreateExerciseListExportData(ExerciseRecords);
            // An empty exercise list still yields an ExportExerciseList, because
            // CreateExerciseListExportData returns null only for a null argument.
            transferData.Add(exerciseList);

            // add the cardheader
            ExportCardheader header = CreateCardheaderExportData(this.CardHeader);
            // The header entry always comes last, after patient, training and exercises.
            transferData.Add(header);

            return transferData;
        }

        /// <summary>
        /// Convert the records from the ChipCard files to the Intermediate format
        /// </summary>
        public ExportDataList ConvertLocDefineFromChipcardFormat()
        {
            // Same guard as the activity conversion: a null input returns null and adds nothing.
            if (CardHeader == null || TatRecords == null || DataTables == null)
                return null;

            //APPARAATDEF record
            List<APPARAATDEF> ApparaatDefRecords = new List<APPARAATDEF>();
            List<ICCRecord> records;

            // Collects every APPARAATDEF record in table order. A missing table gives an empty
            // machine list, not null.
            if (DataTables.TryGetValue(CCTableType.TAB_APPARAATDEF, out records))
            {
                foreach (var item in records)
                {
                    APPARAATDEF apparaatDef = item as APPARAATDEF;
                    if (apparaatDef != null)
                        ApparaatDefRecords.Add(apparaatDef);
                }
            }

            // add the machine definitions
            ExportMachineDefList machineDefList = CreateMachineDefListExportData(ApparaatDefRecords);
            // Machine definitions go in before the header, the same order the activity conversion
            // uses for its data.
            transferData.Add(machineDefList);

            // add the cardheader
            ExportCardheader header = CreateCardheaderExportData(this.CardHeader);
            transferData.Add(header);

            return transferData;
       }


        #region Helper functions

        /// <summary>
        /// Convert the raw Client/Pat Records into an ExportPatient object with the corrected data
        /// </summary>
        private ExportPatient CreatePatientExportData(KLANT ClientRecord, KLANTINFO ClientInfoRecord, KLANTINFO2 ClientInfo2Record, VERWIJZING IndicationRecord)
        {

            // Every value set below reads one of these four records, so a patient is produced only
            // when all are present. ClientID and Weight come from the VERWIJZING record, not from
            // KLANT.
            if (IndicationRecord == null || ClientRecord == null)
                return null;

            if (ClientInfoRecord == null || ClientInfo2Record == null )
                return null;                // no patient info 

            ExportPatient Patient = new ExportPatient()
            {
                ClientID = (int)IndicationRecord.uiCustId,
                Weight = IndicationRecord.Weight,
                Age = ClientRecord.Age,
                Gender = CCConvert.ConvertClientSex(ClientRecord.Sex),
                Height = (int)ClientInfoRecord.bLength,
                Name = ClientInfo2Record.ClientName
            };
            
            return Patient;
        }


        /// <summary>
        /// Convert the raw Indication/Training Records into an ExportTraining object with the corrected data
        /// </summary>
        private ExportTraining CreateTrainingExportData(VERWIJZING IndicationRecord, BEHANDELING TrainingRecord, CARDHEADER CardHeader )
        {
            // This CardHeader is the parameter, which hides the field of the same name; the caller
            // passes this.CardHeader.
            if (IndicationRecord == null || TrainingRecord == null || CardHeader == null )
                return null;

            // Combines uiID, DayDone and FixedOrder from the VERWIJZING record with the month, the
            // bit-packed day, started and done values and the counters of the BEHANDELING record.
            // It also repeats the card type, read-only flag and data state that
            // CreateCardheaderExportData exports separately.
            ExportTraining Training = new ExportTraining()
            {
                UniqueID = IndicationRecord.uiID,
                DayDone = IndicationRecord.DayDone,
                OrderFixed = IndicationRecord.FixedOrder,
                Month = TrainingRecord.bMonth,
                Day = TrainingRecord.Day,
                Started = TrainingRecord.Started,
                Done = TrainingRecord.Done,
                TrainingNumber = TrainingRecord.bBehanNr,
                IncPercent = TrainingRecord.bIncPerc,
                CardType = CCConvert.ConvertCardType(CardHeader.CardType),
                ReadonlyCard = CardHeader.Readonly,
                CardDataState =  CCConvert.ConvertCardDataState(CardHeader.bDataState)
            };

            return Training;
        }


        /// <summary>
        /// Convert the raw Exercise and Series Records into an ExportExerciseList object with the corrected data
        /// </summary>
        private ExportExerciseList CreateExerciseListExportData(List<EXERCISE2> ExerciseRecords)
        {
            if (ExerciseRecords == null)
                return null;

            List<ExportExercise> ExerciseList = new List<ExportExercise>();

            // Each exercise is converted first. The device record at its bAppIx then decides which
            // series table to search, and every matching series from that table is attached in
            // table order.
            foreach (var ExerciseItem in ExerciseRecords)
            {
                ExportExercise Exercise = CreateExerciseExportData(ExerciseItem);
                if (Exercise == null)
                    continue;

                // The device's bTableType selects one of the series tables, so exercises on
                // different machine types draw their series from different tables.
                CCTableType tableType = this.GetDeviceRecordAtIndex(ExerciseItem.bAppIx).bTableType;
                // Matching uses the exercise's position index, not usExerId. For example, an
                // exercise with ExerciseIndex 2 whose device has bTableType TAB_SERIECARDIO
                // collects every SERIECARDIO record whose bOefIx has 2 in its low seven bits.
                List<ISeries> series = this.GetSeriesRecordsWithExerciseIndex(ExerciseItem.ExerciseIndex, tableType);
                if (series != null)
                {
                    foreach (var SeriesItem in series)
                    {
                        // The same tableType is passed on so that each record is cast to the
                        // matching concrete series class.
                        IExportSeries ExportSeries = CreateSeriesExportData(SeriesItem, tableType);
                        Exercise.AddSeries(ExportSeries);
                    }
                }

                ExerciseList.Add(Exercise);
            }

            ExportExerciseList ExerciseOut = new ExportExerciseList(ExerciseList);

            return ExerciseOut;
        }

        /// <summary>
        /// convert raw Exercise record to export format
        /// </summary>
        private ExportExercise CreateExerciseExportData(EXERCISE2 ExerciseRecord)
        {
            if (ExerciseRecord == null)
                return null;

            // RANGE and OEFTEKST are found by usExerId and the device by the position bAppIx. If
            // any of the three is missing, the whole exercise becomes null.
            RANGE Range = GetRangeRecordWithExerciseID(ExerciseRecord.usExerId);
            OEFTEKST Text = GetExerTextRecordWithExerciseID(ExerciseRecord.usExerId);
            APPARAAT2 DeviceRecord = GetDeviceRecordAtIndex(ExerciseRecord.bAppIx);

            if (Range == null || Text == null || DeviceRecord == null)
                return null;

            // SeqNr turns the zero-based ExerciseIndex into a one-based number, so index 0 gives
            // 1. Pause multiplies the stored byte by five, so bPause 12 gives 60. Min, Max and
            // Step are widened from the RANGE record unchanged.
            ExportExercise Exercise = new ExportExercise()
            {
                SeqNr = ExerciseRecord.ExerciseIndex + 1,
                ExerciseID = ExerciseRecord.usExerId,
                LastTrainingNr = ExerciseRecord.bLastBehanNr,
                Pause = ExerciseRecord.bPause * 5,
                ProgType = CCConvert.ConvertProgressionType(ExerciseRecord.ProgType),
                BlankLoad = ExerciseRecord.BlankLoad,
                Precision = CCConvert.ConvertExercisePrecision(ExerciseRecord.Precision),
                TopDetect = ExerciseRecord.TopDetect,
                NumSeries = ExerciseRecord.NumSeries,
                TrainStage = CCConvert.ConvertExerciseType(ExerciseRecord.ExerType),
                ExerciseOnTime = ExerciseRecord.ExerciseOnTime,
                Modify = ExerciseRecord.Modify,
                Started = ExerciseRecord.Started,
                Done = ExerciseRecord.Done,

                Min = (int)Range.sMin,
                Max = (int)Range.sMax,
                Step = (int)Range.sStep,

                ExerShortName = Text.ShortName,

                EquipID = (int)DeviceRecord.usID,
                EquipShortName = DeviceRecord.ShortName,
                SeriesType = CCConvert.ConvertSeriesType(DeviceRecord.bTableType)
            };

            return Exercise;
        }


        /// <summary>
        /// Dispatches on the table type rather than on the record's runtime type. In each case the
        /// as cast yields null when the record is not that table's class, and the overload then
        /// returns null. A table type not listed here also returns null. The overload that runs is
        /// picked at compile time from the static type of the cast.
        /// </summary>
        private IExportSeries CreateSeriesExportData(ISeries SeriesRecord, CCTableType tableType)
        {
            IExportSeries outSeries = null;
            switch (tableType)
            {
                case CCTableType.TAB_SERIE:
                    outSeries = CreateExportSeries(SeriesRecord as SERIE);
                    break;
                case CCTableType.TAB_SERIECARDIO:
                    outSeries = CreateExportSeries(SeriesRecord as SERIECARDIO);
                    break;
                case CCTableType.TAB_SERIECYCLE:
                    outSeries = CreateExportSeries(SeriesRecord as SERIECYCLE);
                    break;
                case CCTableType.TAB_SERIEMILL:
                    outSeries = CreateExportSeries(SeriesRecord as SERIEMILL);
                    break;
                case CCTableType.TAB_SERIEMOTION:
                    outSeries = CreateExportSeries(SeriesRecord as SERIEMOTION);
                    break;
                default:
                    break;
            }

            return outSeries;
        }


        /// <summary>
        /// Every series overload adds one to bSerieNr to make SeqNr one-based (bSerieNr 0 becomes
        /// SeqNr 1). Each one returns null for a null record, which is what a failed cast in
        /// CreateSeriesExportData passes in.
        /// </summary>
        private ExportSeries CreateExportSeries(SERIE SeriesRecord)
        {
            if (SeriesRecord == null)
                return null;

            ExportSeries Series = new ExportSeries()
            {
                SeqNr = SeriesRecord.bSerieNr + 1,
                Done = SeriesRecord.Done,
                TargetReps = (int)SeriesRecord.usTargetReps,
                TargetLoad = (int)SeriesRecord.usTargetLoad,
                RepsDone = (int)SeriesRecord.bRepsDone,
                DurationDone = (int)SeriesRecord.usDurationDone,
                LastLoad = (int)SeriesRecord.usLastLoad
            };

            return Series;
        }

        /// <summary>
        /// Torque is bTorque times five, so a stored 4 becomes 20. The other values are widened to
        /// int unchanged.
        /// </summary>
        private ExportSeriesCardio CreateExportSeries(SERIECARDIO SeriesRecord)
        {
            if (SeriesRecord == null)
                return null;

            ExportSeriesCardio Series = new ExportSeriesCardio()
            {
                SeqNr = SeriesRecord.bSerieNr + 1,
                Done = SeriesRecord.Done,
                TargetLoad = (int)SeriesRecord.usTargetLoad,
                TargetDuration = (int)SeriesRecord.usTargetDuration,
                Power = (int)SeriesRecord.usPower,
                Torque = SeriesRecord.bTorque * 5,
                Hr = (int)SeriesRecord.bHr,
                Duration = (int)SeriesRecord.usDuration,
                Work = (int)SeriesRecord.usWork,
                Distance = (int)SeriesRecord.usDistance,
                HrMeasure = (int)SeriesRecord.bHrMeasure,
                HrLimit = (int)SeriesRecord.bHrLimit,
                Speed1 = (int)SeriesRecord.usSpeed1,
                Speed2 = (int)SeriesRecord.usSpeed2
            };

            return Series;
        }

        /// <summary>
        /// TargetAngle and Angle are copied as stored here, unlike the motion series, which offsets
        /// them.
        /// </summary>
        private ExportSeriesMill CreateExportSeries(SERIEMILL SeriesRecord)
        {
            if (SeriesRecord == null)
                return null;

            ExportSeriesMill Series = new ExportSeriesMill()
            {
                SeqNr = SeriesRecord.bSerieNr + 1,
                Done = SeriesRecord.Done,
                TargetAngle = SeriesRecord.bTargetAngle,
                TargetLoad = (int)SeriesRecord.usTargetLoad,
                TargetDuration = (int)SeriesRecord.usTargetDuration,
                Angle = SeriesRecord.bAngle,
                Speed = (int)SeriesRecord.usSpeed,
                Duration = (int)SeriesRecord.usDuration,
                Work = (int)SeriesRecord.usWork,
                Distance = (int)SeriesRecord.usDistance,
                HrMeasure = (int)SeriesRecord.bHrMeasure
            };

            return Series;
        }

        /// <summary>
        /// TargetAngle and Angle subtract 100 from the stored byte, mapping 0 to 255 onto -100 to
        /// 155; a stored 85 gives -15 and 100 gives 0. The subtraction is done in int, so negative
        /// results are kept.
        /// </summary>
        private ExportSeriesMotion CreateExportSeries(SERIEMOTION SeriesRecord)
        {
            if (SeriesRecord == null)
                return null;

            ExportSeriesMotion Series = new ExportSeriesMotion()
            {
                SeqNr = SeriesRecord.bSerieNr + 1,
                Done = SeriesRecord.Done,
                TargetAngle = SeriesRecord.bTargetAngle - 100,
                TargetLoad = (int)SeriesRecord.usTargetLoad,
                TargetDuration = (int)SeriesRecord.usTargetDuration,
                SpeedMax = (int)SeriesRecord.usSpeedMax,
                AutoSpeed = (int)SeriesRecord.bAutoSpeed,
                Angle = SeriesRecord.bAngle - 100,
                Speed = (int)SeriesRecord.usSpeed,
                Duration = (int)SeriesRecord.usDuration,
                Work = (int)SeriesRecord.usWork,
                Distance = (int)SeriesRecord.usDistance,
                MET = (int)SeriesRecord.usMET,
                Power = (int)SeriesRecord.usPower,
                VO2 = (int)SeriesRecord.usVO2,
                HrMeasure = (int)SeriesRecord.bHrMeasure,
                HrMin = (int)SeriesRecord.bHrMin,
                HrMax = (int)SeriesRecord.bHrMax,
                HrAvg = (int)SeriesRecord.bHrAvg
            };

            return Series;
        }

        /// <summary>
        /// Applies the same five-times torque scaling as the cardio series, here for SERIECYCLE
        /// records.
        /// </summary>
        private ExportSeriesCycle CreateExportSeries(SERIECYCLE SeriesRecord)
        {
            if (SeriesRecord == null)
                return null;

            ExportSeriesCycle Series = new ExportSeriesCycle()
            {
                SeqNr = SeriesRecord.bSerieNr + 1,
                Done = SeriesRecord.Done,
                TargetLoad = (int)SeriesRecord.usTargetLoad,
                TargetDuration = (int)SeriesRecord.usTargetDuration,
                Torque = SeriesRecord.bTorque * 5,
                Power = (int)SeriesRecord.usPower,
                Hr = (int)SeriesRecord.bHr,
                Duration = (int)SeriesRecord.usDuration,
                Work = (int)SeriesRecord.usWork,
                Distance = (int)SeriesRecord.usDistance,
                HrMeasure = (int)SeriesRecord.bHrMeasure
            };

            return Series;
        }


        /// <summary>
        /// convert cardheader record
        /// </summary>
        private ExportCardheader CreateCardheaderExportData(CARDHEADER CardHeader)
        {
            if (CardHeader == null)
                return null;

            // The creation date is built from separate header fields. DateTime throws
            // ArgumentOutOfRangeException when any part is out of range, for example bMonth 0, or
            // bDay 31 in a 30-day month. Such a header therefore stops the whole conversion
            // instead of yielding null.
            ExportCardheader header = new ExportCardheader()
            {
                CardType = CCConvert.ConvertCardType(CardHeader.CardType),
                ReadonlyCard = CardHeader.Readonly,
                CardDataState = CCConvert.ConvertCardDataState(CardHeader.bDataState),
                CardCreationDate = new DateTime((int)CardHeader.usYear, 
                                                (int)CardHeader.bMonth, 
                                                (int)CardHeader.bDay, 
                                                (int)CardHeader.bHour, 
                                                (int)CardHeader.bMinutes, 
                                                (int)CardHeader.bSeconds)
            };

            return header;
        }

        /// <summary>
        /// convert APPARAATDEF record to export format
        /// </summary>
        private ExportMachineDefList CreateMachineDefListExportData(List<APPARAATDEF> ApparaatDefRecords)
        {
            if (ApparaatDefRecords == null)
                return null;

            List<ExportMachine> MachineList = new List<ExportMachine>();

            // One machine entry per APPARAATDEF record, in table order. The caller has already
            // dropped entries of other types, so none of the entries added here is null.
            foreach (var machineDefItem in ApparaatDefRecords)
            {
                ExportMachine machineDef = CreateMachineDefExportData(machineDefItem);

                MachineList.Add(machineDef);
            }

            ExportMachineDefList machineDefListOut = new ExportMachineDefList(MachineList);

            return machineDefListOut;
        }

        /// <summary>
        /// convert single APPARAATDEF record to export format
        /// </summary>
        private ExportMachine CreateMachineDefExportData(APPARAATDEF ApparaatDefRecord)
        {
            if (ApparaatDefRecord == null)
                return null;

            ExportMachine ApparaatDef = new ExportMachine()
            {
                EquipID = (int)ApparaatDefRecord.usID,
                SeriesType = CCConvert.ConvertSeriesType(ApparaatDefRecord.bTableType),
                EquipShortName = ApparaatDefRecord.ShortName,
                EquipLongName = ApparaatDefRecord.LongName
            };

            return ApparaatDef;
        }


        /// <summary>
        /// APPARAAT2 (DeviceRecord)
        /// </summary>
        private APPARAAT2 GetDeviceRecordAtIndex(int index)
        {
            List<ICCRecord> records;
            // Looks the device up by its position in the TAB_APPARAAT2 table, not by device ID.
            // An index at or past the end, a missing table or an entry of another type returns
            // null.
            if (DataTables.TryGetValue(CCTableType.TAB_APPARAAT2, out records))
            {
                if (index < records.Count)
                {
                    APPARAAT2 app = records[index] as APPARAAT2;
                    return app;
                }
            }

            return null;
        }


        /// <summary>
        /// Scans the whole table for tableType and keeps every ISeries whose ExerciseIndex equals
        /// exerciseIndex, in table order. It always returns a list, which is empty when the table
        /// is missing or nothing matches.
        /// </summary>
        private List<ISeries> GetSeriesRecordsWithExerciseIndex(int exerciseIndex, CCTableType tableType)
        {
            List<ISeries> seriesList = new List<ISeries>() ;

            List<ICCRecord> records;
            if (DataTables.TryGetValue(tableType, out records))
            {
                if (records != null)
                {
                    foreach (var SeriesRecord in records)
                    {
                        ISeries sr = SeriesRecord as ISeries;
                        if ( sr != null )
                            if (sr.ExerciseIndex == exerciseIndex)
                                seriesList.Add(sr);
                    }
                }
            }

            return seriesList;
        }



        /// <summary>
        /// RANGE (RangeRecord)
        /// </summary>
        private RANGE GetRangeRecordWithExerciseID(int exerciseID)
        {
            // Linear scan that returns the first RANGE with a matching usExerId. Later records
            // with the same ID are never reached, and null means no match.
            List<ICCRecord> records;
            if (DataTables.TryGetValue(CCTableType.TAB_RANGE, out records))
            {
                if (records != null)
                {
                    foreach (var rangeItem in records)
                    {
                        RANGE rg = rangeItem as RANGE;
                        if (rg != null)
                            if (rg.usExerId == exerciseID)
                                return rg;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// OEFTEKST (ExerTextRecord)
        /// </summary>
        private OEFTEKST GetExerTextRecordWithExerciseID(int exerciseID)
        {
            List<ICCRecord> records;
            // Uses the same first-match scan as the range lookup, over the TAB_OEFTEKST table.
            if (DataTables.TryGetValue(CCTableType.TAB_OEFTEKST, out records))
            {
                if (records != null)
                {
                    foreach (var exerTextItem in records)
                    {
                        OEFTEKST et = exerTextItem as OEFTEKST;
                        if (et != null)
                            if (et.usExerId == exerciseID)
                                return et;
                    }
                }
            }

            return null;
        }

        #endregion  // Helper functions

    }
}
