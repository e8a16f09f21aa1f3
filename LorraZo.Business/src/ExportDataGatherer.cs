/*
 * Builds the data set written to a machine card for one client: a patient block, a training
 * header, a list of exercises with per-set target values, and the display texts the machines show.
 * GatherTrainingData reads a stored training's ordered items, while GatherPhysicalTestData takes
 * test IDs from the caller. Both copy their arguments into instance fields that every builder
 * below reads, so the patient block must exist before any exercise is built. Missing details are
 * requested from staff by sending a user-input group through the messenger and reading the values
 * back from that same group. A missing part makes either gather method return null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorraZo.Model;
using LorraZo.DataAccess;
using LorraZo.DataAccess.Repositories;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using LorraZo.TransferInterface;
using LorraZo.TransferController;
using LorraZo.StringResource;
using LorraZo.Business.DataPersistServices;

namespace LorraZo.Business
{
    /// <summary>
    /// Per-call state lives in fields rather than parameters, so one instance handles one gather at
    /// a time, and the builder methods depend on the gather method having set those fields first.
    /// </summary>
    public class ExportDataGatherer
    {
        /// <summary>
        /// Returned list to which both gather methods append the four parts, always in the order
        /// patient, training, exercise list, strings.
        /// </summary>
        private ExportDataList _exportData;
        /// <summary>
        /// The constructor fills these part fields with empty objects, and each gather overwrites
        /// them. The exercise builders read age, gender and weight from _patientExportData.
        /// </summary>
        private IExportData _patientExportData;
        private IExportData _trainingExportData;
        private IExportData _exerciseListExportData;
        private ExportStringList _stringListExportData;
        
        /// <summary>
        /// Call context copied from the gather arguments. A _patientID of 0 means a client without
        /// a stored record, _exerciseIDs decides which mill texts are added, and _name becomes the
        /// patient name for an unrecorded client.
        /// </summary>
        private CardType _cardType;
        private List<int> _exerciseIDs;
        private int _patientID;
        private string _name;
        private int _uniqueID;

        /// <summary>
        /// Registers for the dialog's confirmation message. The handler only closes the dialog, and
        /// the entered values stay in the group that the builder sent.
        /// </summary>
        public ExportDataGatherer()
        {
            _exportData = new ExportDataList();
            _patientExportData = new ExportPatient();
            _trainingExportData = new ExportTraining();
            _exerciseListExportData = new ExportExerciseList();
            _stringListExportData = new ExportStringList();

            Msg.Messenger.Register<UserInputGroup>("PhysicalTestConfirmUserInput", (param) => { this.OnPhysicalTestConfirmUserInput(param); });
        }

        /// <summary>
        /// Returns null for a unique ID of 0 before any field is touched. Otherwise it stores the
        /// arguments, builds the patient and training parts, then one exercise per stored training
        /// item in repository order, and finally the strings.
        /// </summary>
        public ExportDataList GatherTrainingData(CardType cardType, int patientID, string trainingName, int uniqueTrainingID)
        {
            if (uniqueTrainingID == 0)
                return null;

            _cardType = cardType;
            _exerciseIDs = new List<int>();
            _patientID = patientID;
            _name = trainingName;
            _uniqueID = uniqueTrainingID;
            _exportData = new ExportDataList();

            // The patient part comes first because the exercise builders read age and gender from
            // it. For an unrecorded client, the maximum heart rate and the default one-repetition
            // maximum are also derived from its age.
            _patientExportData = CreatePatientExportData();
            _trainingExportData = CreateTrainingExportData();

            List<ExportExercise> exportExercises = new List<ExportExercise>();
            List<ITrainingItem> trainItems;
            using (UnitOfWork uow = new UnitOfWork())
	        {
                // Items are loaded in their stored order and the unit of work is closed before the
                // loop. Each item builder opens its own units of work.
                trainItems = uow.Trainings.GetOrderedTrainItems(uniqueTrainingID);
	        }
            
            if (trainItems != null)
            {
                foreach (ITrainingItem titem in trainItems)
	            {
                    if (titem == null)
                        continue;
                    // The ID is recorded before the exercise is built, so it still reaches the
                    // string list when the builder returns null for that item.
                    _exerciseIDs.Add(titem.ExerciseID);
                    
                    var export = CreateExerciseExportData_Training (titem);
                    if (export != null)
                        exportExercises.Add(export);
	            }
            }
            // With no exportable exercise the list is null, which makes the whole gather return
            // null below. For example, with a card type other than training or test every item
            // builder returns null, so the count is 0.
            _exerciseListExportData = (exportExercises.Count > 0) ? new ExportExerciseList(exportExercises) : null;
            // Strings are built after the loop because they depend on the exercise IDs collected
            // in it.
            CreateStringExportData(cardType);

            // All four parts are required. A single null part, such as the patient part for an
            // unknown patient ID, discards the whole set.
            if (_patientExportData == null || 
                _trainingExportData == null || 
                _exerciseListExportData == null ||
                _stringListExportData == null)
                return null;

            _exportData.Add(_patientExportData);
            _exportData.Add(_trainingExportData);
            _exportData.Add(_exerciseListExportData);
            _exportData.Add(_stringListExportData);

            return _exportData;
        }

        /// <summary>
        /// Same flow as GatherTrainingData, with three differences. Exercises come from the
        /// caller's test IDs instead of a stored training, there is no guard for an ID of 0, and
        /// each test's series are built from formulas, earlier results and staff input rather than
        /// stored series. The ID list is kept by reference in _exerciseIDs.
        /// </summary>
        public ExportDataList GatherPhysicalTestData(CardType cardType, List<int> exerciseIDs, int patientID, string testName, int uniqueTestID)
        {
            _cardType = cardType;
            _exerciseIDs = exerciseIDs ?? new List<int>();
            _patientID = patientID;
            _name = testName;
            _uniqueID = uniqueTestID;
            _exportData = new ExportDataList();

            _patientExportData = CreatePatientExportData();
            _trainingExportData = CreateTrainingExportData();

            List<ExportExercise> exportExercises = new List<ExportExercise>();
            if (_exerciseIDs != null)
            {
                foreach (int exID in _exerciseIDs)
                {
                    // Each ID goes through the physical test builder, which returns null unless
                    // the card type is PhysicalTest.
                    var export = CreateExerciseExportData_PT (exID);
                    if (export != null)
                        exportExercises.Add(export);
                }
            }
            _exerciseListExportData = (exportExercises.Count > 0) ? new ExportExerciseList(exportExercises) : null;
            CreateStringExportData(cardType);

            if (_patientExportData == null || 
                _trainingExportData == null || 
                _exerciseListExportData == null ||
                _stringListExportData == null)
                return null;

            _exportData.Add(_patientExportData);
            _exportData.Add(_trainingExportData);
            _exportData.Add(_exerciseListExportData);
            _exportData.Add(_stringListExportData);

            return _exportData;
        }

        /// <summary>
        /// There are two paths. ID 0 asks staff for all details; any other ID loads the stored
        /// patient and asks only for age, height or weight that are stored as 0. Returns null when
        /// the stored patient is not found.
        /// </summary>
        private IExportData CreatePatientExportData()
        {
            IExportData export = null;
            if (_patientID == 0)
            {
                // Starting values shown to staff are height 0, weight 0, male and age 50.
                UserInputGroup inputGroup = new UserInputGroup();
                inputGroup.GroupName = Strings.Label_PatientData;
                inputGroup.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.Height, Value = 0 });
                inputGroup.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.Weight, Value = 0 });
                inputGroup.Items.Add(new UserInputItem<Gender> { ItemType = UserInputItemName.Gender, Value = Gender.MALE });
                inputGroup.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.Age, Value = 50 });
                // The values are read back right after the notification, so the dialog must have
                // written them into inputGroup before this call returns.
                Msg.Messenger.NotifyColleagues("SHOW_DIALOG_TEST_USER_INPUT", inputGroup);

                // An unrecorded client has no name of their own, so the training or test name
                // given to the gather method is used and ClientID stays 0. MaxHR is then set from
                // the age-based default formula using the entered age.
                string patientName = _name;
                export = new ExportPatient()
                {
                    ClientID = _patientID,
                    Name = patientName,
                    Height = UserInputGroup.GetUserInput<int>(inputGroup, UserInputItemName.Height),
                    Weight = UserInputGroup.GetUserInput<int>(inputGroup, UserInputItemName.Weight),
					Gender = UserInputGroup.GetUserInput<Gender>(inputGroup, UserInputItemName.Gender),
					Age = UserInputGroup.GetUserInput<int>(inputGroup, UserInputItemName.Age),
                };
				(export as ExportPatient).MaxHR = TrainingFormula.GetDefaultHRMaxWithAge((export as ExportPatient).Age);
            }
            else
            {
                Patient patient;
                using (UnitOfWork uow = new UnitOfWork())
                {
                    // Only the lookup runs inside the unit of work; the patient object is used
                    // after it is disposed.
                    patient = uow.Patients.GetByPrimaryKey(_patientID);
                }
                if (patient == null)
                    return null;

				int age = patient.Age;
                int height = patient.Height;
                int weight = patient.Weight;
                // Only values stored as 0 are asked for, and gender is never asked for a stored
                // patient. For example, age 0, height 180 and weight 0 produce a dialog with age
                // (starting at 50) and weight.
                if ((age == 0) || (height == 0) || (weight == 0))
                {
                    UserInputGroup inputGroup = new UserInputGroup();
                    inputGroup.GroupName = Strings.Label_PatientData;

                    if (age == 0)
                        inputGroup.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.Age, Value = 50 });
                    if (height == 0)
                        inputGroup.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.Height, Value = 0 });
                    if (weight == 0)
                        inputGroup.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.Weight, Value = 0 });

                    Msg.Messenger.NotifyColleagues("SHOW_DIALOG_TEST_USER_INPUT", inputGroup);

                    if (inputGroup.Items != null)
                    {
                        // Only items that were added to the group are read back, so stored nonzero
                        // values are kept unchanged.
                        foreach (IUserInputItem item in inputGroup.Items)
                        {
                            switch (item.ItemType)
                            {
                                case UserInputItemName.Age:
                                    age = UserInputGroup.GetUserInput<int>(inputGroup, UserInputItemName.Age);
                                    break;
                                case UserInputItemName.Height:
                                    height = UserInputGroup.GetUserInput<int>(inputGroup, UserInputItemName.Height);
                                    break;
                                case UserInputItemName.Weight:
                                    weight = UserInputGroup.GetUserInput<int>(inputGroup, UserInputItemName.Weight);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
                {
                    MaxHrType baseMaxHrType;
                    // The maximum heart rate comes from TrainingFormula for this patient with
                    // exercise ID 0, and the returned type is not used. The name is built as first
                    // name, a space, then surname.
                    int maxHr = TrainingFormula.GetMaxHr(_patientID, 0, out baseMaxHrType);
                    export = new ExportPatient()
                    {
                        ClientID = _patientID,
                        Name = patient.FirstName + " " + patient.Surname,
                        Age = age,
                        MaxHR = maxHr,
                        Height = height,
                        Weight = weight,
                        Gender = patient.GenderEnum
                    };
                }
            }
            return export;
        }
        private IExportData CreateTrainingExportData()
        {
            // This method never returns null. UniqueID is the gather's unique ID cast to uint.
            IExportData trainExport = new ExportTraining()
            {
                CardType = _cardType,
            };
            if (_patientID == 0)
                (trainExport as ExportTraining).UniqueID = (uint)_uniqueID;
            else
                (trainExport as ExportTraining).UniqueID = (uint)_uniqueID;

            // Physical test cards skip the fixed-order lookup, so OrderFixed keeps its
            // ExportTraining default. Other cards read whether the stored training's order is
            // fixed.
            switch (_cardType)
            {
                case CardType.INTAKE:
                    break;
                default:
                    using (UnitOfWork uow = new UnitOfWork())
                    {
                        (trainExport as ExportTraining).OrderFixed = uow.Trainings.IsFixedOrder(_uniqueID);
                    }
                    break;
            }

            return trainExport;
        }
        /// <summary>
        /// Returns null for a null item, for card types other than training and test, and when no
        /// machine quantity is known for the exercise. The gather loop then leaves that exercise
        /// out.
        /// </summary>
        private ExportExercise CreateExerciseExportData_Training(ITrainingItem item)
        {
            if (item == null)
                return null;

            if (_cardType != CardType.ONE_TREAT &&
                _cardType != CardType.MULTI_TREAT)
                return null;

            // The primary quantity supplies the machine ID and the value range. Its quantity kind
            // also decides whether targets become percentages of maximum heart rate or of
            // one-repetition maximum.
            MachineQuantity primQuantity = GlobalData.ExerIDTestID_Quantity(item.ExerciseID);
            if (primQuantity == null)
                return null;

            ExportExercise export = FillGeneralExerciseData(item.ExerciseID, primQuantity);
            if (export == null)
                return null;

            switch (_cardType)
            {
                case CardType.INTAKE:
                    break;
                default:
                    // Per-item settings: SeqNr and Pause come from the item, TopDetect is always
                    // false, and any nonzero ClientCanAdjust allows changes. The series count is
                    // read for this item and the machine's series type.
                    export.SeqNr = item.SeqNr;
                    export.Pause = item.Pause;
                    export.TopDetect = false;
                    export.Modify = (item.ClientCanAdjust == 0) ? false : true;
                    using (UnitOfWork uow = new UnitOfWork())
                    {
                        export.NumSeries = uow.Trainings.SeriesCount(item.TrainingItemID, export.SeriesType);

                        QuantityID secondQuantityID = uow.Exercises.GetSecondaryQuantityForExercise(item.ExerciseID);
                        // The exercise counts as time-based when its secondary quantity is time.
                        export.ExerciseOnTime = (secondQuantityID == QuantityID.TIME_S) ? true : false;
                    }
                    export.TrainStage = item.TrainingStageIDEnum;
                    break;
            }

            // Maximum heart rate is computed for every item because cardio and motion series carry
            // it as a limit, even when their targets are absolute.
            int exerMaxHr = CalcMaxHrForExercise(item.ExerciseID);
            int base1RM = 0;
            // Only items based on a test result get a base value. It is written back to the
            // training item and saved before the series are built, so the stored item records the
            // value its targets were derived from. For other items base1RM stays 0, and the series
            // builders use the stored targets as absolute values.
            if (item.UseTestResultEnum == TrainingTargetBasis.TEST_RESULT)
            {
                base1RM = CalcBaseAbsoluteValueForExercise(item.ExerciseID, primQuantity, exerMaxHr);
                using (UnitOfWork uoW = new UnitOfWork())
                {
                    uoW.Trainings.SetTestResultForTrainingItem(item.TrainingItemID, export.SeriesType, base1RM);
                    int rowCount;
                    uoW.SaveUow(out rowCount);
                }
            }
            // Age 50 and male are used when the patient part is not an ExportPatient.
            int patientAge = 50;
            Gender patientGender = Gender.MALE;
            if (_patientExportData is ExportPatient)
            {
                patientAge = (_patientExportData as ExportPatient).Age;
                patientGender = (_patientExportData as ExportPatient).Gender;
            }

            // A null series list still returns the exercise, only without series.
            List<IFavSerie> list = DataAccessHelper.GetOrderedSeriesList(item, export.SeriesType);
            if (list == null)
                return export;

            // Each stored series is cast to the class matching the machine's series type. A series
            // type outside these four adds no series.
            switch (export.SeriesType)
	        {
                case Model.Enums.SeriesType.SERIES_STRENGTH:
                    foreach (IFavSerie serie in list)
                    {
                        StrengthSerie newSerie = (StrengthSerie)serie;
                        var expSerie = CreateExportSeriesStrength_Training(newSerie, base1RM, primQuantity);
                        export.AddSeries(expSerie);
                    }
                    break;
                case Model.Enums.SeriesType.SERIES_CARDIO:
                    foreach (IFavSerie serie in list)
                    {
                        CardioSerie newSerie = (CardioSerie)serie;
                        var expSerie = CreateExportSeriesCardio_Training(newSerie, base1RM, primQuantity, exerMaxHr);
                        export.AddSeries(expSerie);
                    }
                    break;
                case Model.Enums.SeriesType.SERIES_MILL:
                    foreach (IFavSerie serie in list)
                    {
                        MillSerie newSerie = (MillSerie)serie;
                        var expSerie = CreateExportSeriesMill_Training(newSerie, base1RM, primQuantity, patientAge, patientGender);
                        export.AddSeries(expSerie);
                    }
                    break;
                case Model.Enums.SeriesType.SERIES_MOTION:
                    // Speed limits come from the item only when it is a MotionTrainingItem;
                    // otherwise both are sent as 0.
                    int speedMax = 0;
                    int autoSpeed = 0;
                    if (item is MotionTrainingItem)
                    {
                        speedMax = (item as MotionTrainingItem).SpeedMax;
                        autoSpeed = (item as MotionTrainingItem).Autospeed;
                    }
                    foreach (IFavSerie serie in list)
                    {
                        MotionSerie newSerie = (MotionSerie)serie;
                        var expSerie = CreateExportSeriesMotion_Training(newSerie, base1RM, primQuantity, exerMaxHr, speedMax, autoSpeed);
                        export.AddSeries(expSerie);
                    }
                    break;
                default:
                    break;
            }

            return export;
        }
        /// <summary>
        /// Returns null unless the card is a physical test, when no machine quantity exists, or
        /// when the patient part is not an ExportPatient. Series are numbered from 1 to NumSeries
        /// of the general exercise data, so a count of 0 or less yields an exercise without series.
        /// </summary>
        private ExportExercise CreateExerciseExportData_PT(int exerciseID)
        {
            if (_cardType != CardType.INTAKE)
                return null;

            MachineQuantity primQuantity = GlobalData.ExerIDTestID_Quantity(exerciseID);
            if (primQuantity == null)
                return null;

            ExportExercise export = FillGeneralExerciseData(exerciseID, primQuantity);

            if (!(_patientExportData is ExportPatient))
                return null;

            int patientAge = (_patientExportData as ExportPatient).Age;
            Gender patientGender = (_patientExportData as ExportPatient).Gender;
            int numSeries = export.NumSeries;

            switch (export.SeriesType)
            {
                case Model.Enums.SeriesType.SERIES_STRENGTH:
                    for (int i = 1; i <= numSeries; i++)
                    {
                        var expSerie = CreateExportSeriesStrength_PT(i, exerciseID, patientAge, patientGender);
                        export.AddSeries(expSerie);
                    }
                    break;
                case Model.Enums.SeriesType.SERIES_CARDIO:
                    for (int i = 1; i <= numSeries; i++)
                    {
                        var expSerie = CreateExportSeriesCardio_PT(i, exerciseID, patientAge, patientGender);
                        export.AddSeries(expSerie);
                    }
                    break;
                case Model.Enums.SeriesType.SERIES_MILL:
                    for (int i = 1; i <= numSeries; i++)
                    {
                        var expSerie = CreateExportSeriesMill_PT(i, exerciseID, patientAge, patientGender);
                        export.AddSeries(expSerie);
                    }
                    break;
                case Model.Enums.SeriesType.SERIES_MOTION:
                    for (int i = 1; i <= numSeries; i++)
                    {
                        var expSerie = CreateExportSeriesMotion_PT(i, exerciseID, patientAge, patientGender);
                        export.AddSeries(expSerie);
                    }
                    break;
                default:
                    break;
            }

            return export;
        }
        /// <summary>
        /// Builds the fields shared by training and test exercises from the primary quantity and
        /// four repository lookups in one unit of work. The short name comes from the test table on
        /// physical test cards and from the exercise table otherwise.
        /// </summary>
        private ExportExercise FillGeneralExerciseData(int exerciseID, MachineQuantity primQuantity)
        {
            if (primQuantity == null)
                return null;

            int machineID = primQuantity.MachineID;
            string equipShortName, exerShortName;
            SeriesType sType;
            int ccMachineID;
            using (UnitOfWork uow = new UnitOfWork())
            {
                equipShortName = uow.Machines.GetMachineShortName(machineID);
                if (_cardType == CardType.INTAKE)
                    exerShortName = uow.Tests.GetTestShortName(exerciseID);
                else
                    exerShortName = uow.Exercises.GetExerciseShortName(exerciseID);

                // The series type is taken from the machine, not the exercise, and it decides
                // which series class is built later.
                sType = uow.Machines.GetSeriesTypeFromMachine(machineID);

                ccMachineID = uow.Exercises.GetCCMachineID(exerciseID, machineID);
            }

            // Min, Max, Step and Precision copy the quantity's range, and Prec is cast directly to
            // ExercisePrecision. EquipID holds the ID returned by GetCCMachineID for this exercise
            // and machine, not primQuantity.MachineID.
            ExportExercise export = new ExportExercise()
            {
                ExerciseID = exerciseID,
                ExerShortName = exerShortName,

                Min = primQuantity.MinVal,
                Max = primQuantity.MaxVal,
                Step = primQuantity.Step,
                Precision = (ExercisePrecision)primQuantity.Prec,

                EquipID = ccMachineID,
                EquipShortName = equipShortName,
                SeriesType = sType
            };

            return export;
        }
        /// <summary>
        /// A stored patient gets an exercise-specific maximum heart rate from TrainingFormula. An
        /// unrecorded client gets the age-based default from the entered age; the cast holds there
        /// because, for ID 0, CreatePatientExportData always builds an ExportPatient.
        /// </summary>
        private int CalcMaxHrForExercise(int exerID)
        {
            int maxHr;
            if (_patientID > 0)
            {
                MaxHrType baseMaxHrType;
                maxHr = TrainingFormula.GetMaxHr(_patientID, exerID, out baseMaxHrType);
            }
            else
            {
                int age = (_patientExportData as ExportPatient).Age;
                maxHr = TrainingFormula.GetDefaultHRMaxWithAge(age);
            }

            return maxHr;
        }
        /// <summary>
        /// Chooses the base for percentage targets from the primary quantity. Heart rate uses
        /// maxHr, while load uses the patient's one-repetition maximum or, for an unrecorded
        /// client, a default weighted by age and gender. Any other quantity returns 0, which makes
        /// the series builders treat targets as absolute. For example, a heart-rate quantity with
        /// maxHr 170 returns 170.
        /// </summary>
        private int CalcBaseAbsoluteValueForExercise(int exerID, MachineQuantity primQuantity, int maxHr)
        {
            int baseAbsoluteValue = 0;
            if (primQuantity.QuantityIDEnum == QuantityID.HR_BPM)
            {
                baseAbsoluteValue = maxHr;
            }
            if (primQuantity.QuantityIDEnum == QuantityID.F_KG)
            {
                if (_patientID > 0)
                {
                    OneRMType oneRMType;
                    DateTime oneRMDate;
                    baseAbsoluteValue = TrainingFormula.Get1RM(_patientID, exerID, out oneRMType, out oneRMDate);
                }
                else
                {
                    int patientAge = (_patientExportData as ExportPatient).Age;
                    Gender gender = (_patientExportData as ExportPatient).Gender;
                    baseAbsoluteValue = TrainingFormula.GetWeightedDefault1RM(exerID, patientAge, gender);
                }
            }

            return baseAbsoluteValue;
        }
        /// <summary>
        /// Replaces the string list on every call. Five base texts are always added. Further mill
        /// texts are added only when a Conconi or UKK ID is among _exerciseIDs, with different sets
        /// for physical test cards and for training or test cards.
        /// </summary>
        private void CreateStringExportData(CardType cardType)
        {
            _stringListExportData = new ExportStringList();
            
            //ADD even if not display the dynamic feedback
            _stringListExportData.AddStringDynamic(new ExportStringDynamic(EndynStringID.TO_PC, Strings.EnDyn_4char_ToPC));
            _stringListExportData.AddStringDynamic(new ExportStringDynamic(EndynStringID.STOP, Strings.EnDyn_4char_Stop));
            _stringListExportData.AddStringDynamic(new ExportStringDynamic(EndynStringID.DAY, Strings.EnDyn_4char_Day));

            _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.GOTOPC, Strings.Mill_16char_GoToPC));
            _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.CARDERROR, Strings.Mill_16char_CardError));

            // Physical test cards get result texts. Conconi adds its main and reversed texts, and
            // UKK adds a rating text for each fitness level plus its main and reversed texts.
            if (cardType == CardType.INTAKE)
            {
                if (_exerciseIDs.Contains((int)MillMotionID.ConconiMill12h))
                {
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.EXER_HR_CONCONI, Strings.Mill_16char_Conconi));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.HR_FLIKKER, Strings.Mill_16char_Conconi_Reverse));
                }
                if (_exerciseIDs.Contains((int)MillMotionID.UKKFitnessTest))
                {
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.UKK_RES_LEVEL, Strings.Mill_16char_LevelIs));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.UKK_RES_ZEER_SLECHT, Strings.Mill_16char_Worst));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.UKK_RES_SLECHT, Strings.Mill_16char_Bad));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.UKK_RES_GEMIDDELD, Strings.Mill_16char_Moderate));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.UKK_RES_GOED, Strings.Mill_16char_Perfect));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.UKK_RES_ZEER_GOED, Strings.Mill_16char_Excelent));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.EXER_V_UKK, Strings.Mill_16char_UKK));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.V_FLIKKER, Strings.Mill_16char_UKK_Reverse));
                }
            }
            else if (_cardType == CardType.ONE_TREAT || _cardType == CardType.MULTI_TREAT)
            {
                // Training and test cards containing these test IDs instead get pause, end-of-day
                // and exercise value texts with their reversed forms.
                if (_exerciseIDs.Contains((int)MillMotionID.ConconiMill12h))
                {
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.V_PAUSE, Strings.Mill_16char_Pause));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.EOD, Strings.Mill_16char_EOD));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.EXER_HR_CONCONI, Strings.Mill_16char_ExerHR));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.HR_FLIKKER, Strings.Mill_16char_ExerHR_Reverse));
                }
                if (_exerciseIDs.Contains((int)MillMotionID.UKKFitnessTest))
                {
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.V_PAUSE, Strings.Mill_16char_Pause));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.EOD, Strings.Mill_16char_EOD));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.EXER_V_UKK, Strings.Mill_16char_ExerSpeed));
                    _stringListExportData.AddStringMill(new ExportStringMill(MillStringID.V_FLIKKER, Strings.Mill_16char_ExerSpeed_Reverse));
                }
            }
        }
        /// <summary>
        /// Target1 is read as a percentage of baseOneRM when a base is known, and is otherwise
        /// passed to CalculateMachineTargetLoad as stored. Target2 is sent as the repetition count.
        /// For example, Target1 80 with base 100 asks GetPercentOfAbsoluteValueForMachine for 80
        /// percent of 100 for this quantity.
        /// </summary>
        private ExportSeries CreateExportSeriesStrength_Training(
            StrengthSerie oldSerie,
            int baseOneRM,
            MachineQuantity primQuantity)
        {
            //Strength Serie
            if (_cardType != CardType.ONE_TREAT &&
                _cardType != CardType.MULTI_TREAT)
                return null;

            ExportSeries expSerie = null;
            switch (_cardType)
            {
                case CardType.ONE_TREAT:
                case CardType.MULTI_TREAT:
                    int targetWeight;
                    if (baseOneRM > 0)
                    {
                        int targetPercent = oldSerie.Target1;
                        targetWeight = TrainingFormula.GetPercentOfAbsoluteValueForMachine(primQuantity, targetPercent, baseOneRM);
                    }
                    else
                    {
                        targetWeight = TrainingFormula.CalculateMachineTargetLoad(oldSerie.Target1, primQuantity);
                    }

                    expSerie = new ExportSeries
                    {
                        SeqNr = oldSerie.SeqNr,
                        TargetReps = oldSerie.Target2,
                        TargetLoad = targetWeight
                    };
                    break;
                default:
                    break;
            }
            return expSerie;
        }
        /// <summary>
        /// The one-repetition maximum comes from the stored patient's test resistance. It falls
        /// back to the age and sex formula when that value is 0 or the client is unrecorded. The
        /// load is then derived with the exercise-ID overload of CalculateMachineTargetLoad, and no
        /// repetitions are set.
        /// </summary>
        private ExportSeries CreateExportSeriesStrength_PT(int seqNr, int exerciseID, int age, Gender gender)
        {
            //Strength Serie
            if (_cardType != CardType.INTAKE)
                return null;

            ExportSeries expSerie = null;
            switch (_cardType)
            {
                case CardType.INTAKE:
                    int targetWeight;
                    int oneRM;
                    if (_patientID != 0)
                    {
                        oneRM = TrainingFormula.Get1RMTestResistanceBasedOnPatient(_patientID, exerciseID);
                        if (oneRM == 0)
                            oneRM = TrainingFormula.Calculate1RMTestResistanceBasedOnAgeSex(exerciseID, age, gender);
                    }
                    else
                    {
                        oneRM = TrainingFormula.Calculate1RMTestResistanceBasedOnAgeSex(exerciseID, age, gender);
                    }
                    targetWeight = TrainingFormula.CalculateMachineTargetLoad(oneRM, exerciseID);

                    expSerie = new ExportSeries
                    {
                        SeqNr = seqNr,
                        TargetLoad = targetWeight
                    };
                    break;
                default:
                    break;
            }
            return expSerie;
        }
        /// <summary>
        /// baseMaxHr receives the caller's base1RM, which holds the maximum heart rate only for
        /// test-result items with a heart-rate quantity. A positive base turns Target1 into a
        /// percentage, while 0 keeps Target1 as the absolute target. maxHr is always sent as
        /// HrLimit.
        /// </summary>
        private ExportSeriesCardio CreateExportSeriesCardio_Training(
            CardioSerie oldSerie, 
            int baseMaxHr, 
            MachineQuantity primQuantity, 
            int maxHr)
        {
            //Cardio Serie
            if (_cardType != CardType.ONE_TREAT &&
                _cardType != CardType.MULTI_TREAT)
                return null;

            ExportSeriesCardio expSerie = null;
            switch (_cardType)
            {
                case CardType.ONE_TREAT:
                case CardType.MULTI_TREAT:
                    int targetValue;
                    if (baseMaxHr > 0)
                    {
                        int targetPercent = oldSerie.Target1;
                        targetValue = TrainingFormula.GetPercentOfAbsoluteValueForMachine(primQuantity, targetPercent, baseMaxHr);
                    }
                    else
                    {
                        targetValue = oldSerie.Target1;
                    }

                    int power = 0;
                    int torque = 0;
                    // Heart-rate controlled sessions also carry the machine's default resistance.
                    // Ergo bikes get default power and torque, steppers get their default level in
                    // Power, and other groups keep both at 0.
                    if ((primQuantity != null) && (primQuantity.QuantityIDEnum == QuantityID.HR_BPM))
                    {
                        using (UnitOfWork uow = new UnitOfWork())
                        {
                            if (MachineLibrary.GetJalroRoMachineGroup(primQuantity.MachineID) == JalroRoMachineGroup.FIETSGROUP)
                            {
                                power = uow.TrainingDefaults.GetDefCardioAbsoluteValue(primQuantity.MachineID, QuantityID.POWER_W);
                                torque = uow.TrainingDefaults.GetDefCardioAbsoluteValue(primQuantity.MachineID, QuantityID.TORQUE_NM);
                            }
                            else if (MachineLibrary.GetJalroRoMachineGroup(primQuantity.MachineID) == JalroRoMachineGroup.STAPGROUP)
                            {
                                power = uow.TrainingDefaults.GetDefCardioAbsoluteValue(primQuantity.MachineID, QuantityID.LEVEL);
                            }
                        }
                    }

                    expSerie = new ExportSeriesCardio
                    {
                        SeqNr = oldSerie.SeqNr,
                        TargetLoad = targetValue,
                        TargetDuration = oldSerie.Target2,

                        Power = power,
                        Torque = torque,
                        HrLimit = maxHr
                    };
                    break;
                default:
                    break;
            }
            return expSerie;
        }
        /// <summary>
        /// Targets are fixed per test ID. Rockpot3 uses the client's weight with duration 3*60 =
        /// 180, and Step6in13 uses the GetCB12Hr value with 12*60 = 720. KneePress uses 170 minus
        /// age, so age 50 gives 120, plus a heart-rate limit and no duration. BubaBike and unknown
        /// IDs send zeros. The weight cast holds because the caller has already checked for an
        /// ExportPatient.
        /// </summary>
        private ExportSeriesCardio CreateExportSeriesCardio_PT(int seqNr, int exerciseID, int age, Gender gender)
        {
            //Cardio Serie
            if (_cardType != CardType.INTAKE)
                return null;

            int loadVal = 0;
            int duration = 0;
            int hrLimit = 0;
            switch (exerciseID)
            {
                case (int)MillMotionID.Rockpot3:
                    loadVal = (_patientExportData as ExportPatient).Weight;
                    duration = 3*60;
                    break;
                case (int)MillMotionID.Step6in13:
                    loadVal = MachineFormula.GetCB12Hr(age, gender);
                    duration = 12*60;
                    break;
                case (int)MillMotionID.KneePress:
                    loadVal = (170 - age);
                    hrLimit = MachineFormula.GetHrLimitForTest(age);
                    break;
                case (int)MillMotionID.BubaBike:
                    break;

                default:
                    break;
            }

            ExportSeriesCardio expSerie = new ExportSeriesCardio
            {
                SeqNr = seqNr,
                TargetLoad = loadVal,
                TargetDuration = duration,
                HrLimit = hrLimit
            };
            return expSerie;
        }
        /// <summary>
        /// A positive base makes Target1 a percentage, as in the cardio builder. For a heart-rate
        /// quantity the target is then lowered by 5 and a start speed from age and gender is set;
        /// otherwise Speed is 0. For example, a computed target of 140 is sent as 135.
        /// </summary>
        private ExportSeriesMill CreateExportSeriesMill_Training(
            MillSerie oldSerie, 
            int baseMaxHr, 
            MachineQuantity primQuantity,
            int age,
            Gender gender)
        {
            //Mill Serie
            if (_cardType != CardType.ONE_TREAT &&
                _cardType != CardType.MULTI_TREAT)
                return null;

            ExportSeriesMill expSerie = null;
            switch (_cardType)
            {
                case CardType.ONE_TREAT:
                case CardType.MULTI_TREAT:
                    int targetValue;
                    if (baseMaxHr > 0)
                    {
                        int targetPercent = oldSerie.Target1;
                        targetValue = TrainingFormula.GetPercentOfAbsoluteValueForMachine(primQuantity, targetPercent, baseMaxHr);
                    }
                    else
                    {
                        targetValue = oldSerie.Target1;
                    }

                    int speed = 0;
                    if ((primQuantity != null) && (primQuantity.QuantityIDEnum == QuantityID.HR_BPM))
                    {
                        targetValue -= 5;	//decrease 5 per
                        speed = MachineFormula.GetENMillStartSpeed(age, gender);
                    }
                    
                    expSerie = new ExportSeriesMill
                    {
                        SeqNr = oldSerie.SeqNr,
                        TargetAngle = oldSerie.TargetAngle,
                        TargetLoad = targetValue,
                        TargetDuration = oldSerie.Target2,
                        Speed = speed
                    };
                    break;
                default:
                    break;
            }
            return expSerie;
        }
        /// <summary>
        /// For a stored patient, the last mill result for this test seeds speed, duration and heart
        /// rate. Its work value (Conconi) or fitness index (UKK) is sent in TargetDuration. An
        /// unrecorded client or a missing result leaves all of these at 0.
        /// </summary>
        private ExportSeriesMill CreateExportSeriesMill_PT(int seqNr, int exerciseID, int age, Gender gender)
        {
            //Mill Serie
            if (_cardType != CardType.INTAKE)
                return null;

            int speed = 0;
            int duration = 0;
            int hrMeasure = 0;
            int testResult = 0;
            MilltestResult resultData = null;
            if (_patientID != 0)
            {
                using (UnitOfWork uow = new UnitOfWork())
                {
                    resultData = uow.TestResults.GetPatientLastMillTestResult(_patientID, exerciseID);
                }
            }
            if (resultData != null)
            {
                speed = resultData.Speed;
                duration = resultData.Duration;
                hrMeasure = resultData.Hr;
                switch (exerciseID)
                {
                    case (int)MillMotionID.ConconiMill12h:
                        testResult = resultData.Work;
                        break;

                    case (int)MillMotionID.UKKFitnessTest:
                        testResult = resultData.FitnessIndex;
                        break;

                    default:
                        break;
                }
            }
            // Conconi always restarts at the age and gender start speed, whatever the previous
            // result held. UKK keeps the previous speed, or uses 40 when it is not positive.
            switch (exerciseID)
            {
                case (int)MillMotionID.ConconiMill12h:
                    speed = MachineFormula.GetENMillStartSpeed(age, gender);
                    break;

                case (int)MillMotionID.UKKFitnessTest:
                    if (speed <= 0)
                        speed = 40;
                    break;

                default:
                    break;
            }
            // Staff confirm or change the speed in a dialog titled with the test's display name.
            // The value read back replaces the computed speed.
            UserInputGroup inputGroup = new UserInputGroup();
            using (UnitOfWork uow = new UnitOfWork())
            {
                inputGroup.GroupName = uow.Tests.GetCardioTestDisplayName(exerciseID);
            }
            inputGroup.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.MillSpeed, Value = speed });
            Msg.Messenger.NotifyColleagues("SHOW_DIALOG_TEST_USER_INPUT", inputGroup);
            speed = UserInputGroup.GetUserInput<int>(inputGroup, UserInputItemName.MillSpeed);

            ExportSeriesMill expSerie = new ExportSeriesMill
            {
                SeqNr = seqNr,
                TargetDuration = testResult,
                Speed = speed,
                Duration = duration,
                HrMeasure = hrMeasure
            };
            return expSerie;
        }
        /// <summary>
        /// Targets follow the same percentage rule as the cardio builder. TargetAngle is sent as
        /// the stored angle plus 100, so 30 becomes 130. Speed is 200 for heart-rate quantities and
        /// 0 otherwise, and SpeedMax and AutoSpeed pass through from the item.
        /// </summary>
        private ExportSeriesMotion CreateExportSeriesMotion_Training(
            MotionSerie oldSerie,
            int baseMaxHr,
            MachineQuantity primQuantity,
            int maxHr,
            int speedMax,
            int autoSpeed)
        {
            //Motion Serie
            if (_cardType != CardType.ONE_TREAT &&
                _cardType != CardType.MULTI_TREAT)
                return null;

            ExportSeriesMotion expSerie = null;
            switch (_cardType)
            {
                case CardType.ONE_TREAT:
                case CardType.MULTI_TREAT:
                    int targetValue;
                    if (baseMaxHr > 0)
                    {
                        int targetPercent = oldSerie.Target1;
                        targetValue = TrainingFormula.GetPercentOfAbsoluteValueForMachine(primQuantity, targetPercent, baseMaxHr);
                    }
                    else
                    {
                        targetValue = oldSerie.Target1;
                    }

                    expSerie = new ExportSeriesMotion
                    {
                        SeqNr = oldSerie.SeqNr,
                        TargetAngle = oldSerie.TargetAngle + 100,
                        TargetLoad = targetValue,
                        TargetDuration = oldSerie.Target2,
						
						SpeedMax = speedMax,
						AutoSpeed = autoSpeed,
                        Speed = ((primQuantity != null) && (primQuantity.QuantityIDEnum == QuantityID.HR_BPM)) ? 200 : 0,
                        HrMax = maxHr
                    };
                    break;
                default:
                    break;
            }
            return expSerie;
        }
        /// <summary>
        /// Speed starts at the age and gender value. Oshawa tests let staff set auto speed
        /// (starting from value 0) and speed, the step test lets staff change speed, and the air
        /// bike test fixes speed at 320. Other tests keep the start value. The chosen auto speed
        /// travels in speedMax and is sent as AutoSpeed, and HrMax is the age-based test limit.
        /// </summary>
        private ExportSeriesMotion CreateExportSeriesMotion_PT(int seqNr, int exerciseID, int age, Gender gender)
        {
            //Motion Serie
            if (_cardType != CardType.INTAKE)
                return null;

            int speedMax = 0;
            int speed = MachineFormula.GetQualaFenStartSpeed(age, gender);
            switch (exerciseID)
            {
                case (int)MillMotionID.OshawaFitnessTest1:
                case (int)MillMotionID.OshawaFitnessTest2:
                case (int)MillMotionID.OshawaFitnessTest3:
                    UserInputGroup inputGroup1 = new UserInputGroup();
                    using (UnitOfWork uow = new UnitOfWork())
                    {
                        inputGroup1.GroupName = uow.Tests.GetCardioTestDisplayName(exerciseID);
                    }
                    inputGroup1.Items.Add(new UserInputItem<QualaFenAutospeed> { ItemType = UserInputItemName.Autospeed, Value = (QualaFenAutospeed)speedMax });
                    inputGroup1.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.MotionSpeed, Value = speed });
                    Msg.Messenger.NotifyColleagues("SHOW_DIALOG_TEST_USER_INPUT", inputGroup1);
                    speedMax = (int)(UserInputGroup.GetUserInput<QualaFenAutospeed>(inputGroup1, UserInputItemName.Autospeed));
                    speed = UserInputGroup.GetUserInput<int>(inputGroup1, UserInputItemName.MotionSpeed);
                    break;

                case (int)MillMotionID.StepTest:
                    UserInputGroup inputGroup2 = new UserInputGroup();
                    using (UnitOfWork uow = new UnitOfWork())
                    {
                        inputGroup2.GroupName = uow.Tests.GetCardioTestDisplayName(exerciseID);
                    }
                    inputGroup2.Items.Add(new UserInputItem<int> { ItemType = UserInputItemName.MotionSpeed, Value = speed });
                    Msg.Messenger.NotifyColleagues("SHOW_DIALOG_TEST_USER_INPUT", inputGroup2);
                    speed = UserInputGroup.GetUserInput<int>(inputGroup2, UserInputItemName.MotionSpeed);
                    break;

                case (int)MillMotionID.AirBikeAnaTest:
                    speed = 320;
                    break;

                default:
                    break;
            }
            int hrValue = MachineFormula.GetHrLimitForTest(age);

            ExportSeriesMotion expSerie = new ExportSeriesMotion
            {
                SeqNr = seqNr,
                AutoSpeed = speedMax,
                Speed = speed,
                HrMax = hrValue
            };
            return expSerie;
        }
        /// <summary>
        /// Ignores the entered values, which the builders read from their own group, and only asks
        /// the dialog to close.
        /// </summary>
        private void OnPhysicalTestConfirmUserInput(UserInputGroup inputGroup)
        {
            Msg.Messenger.NotifyColleagues("CLOSE_DIALOG_TEST_USER_INPUT");
        }

        private void GetAgeAndSex(int patientID, out int age, out Gender gender)
        {
            age = 0;
            gender = Gender.MALE;
            if (patientID != 0)
            {
                //patient exists
                Patient patient = DB_Patient.GetPatient(patientID);
                age = 50;
                gender = Gender.MALE;
            }
            else
            {
                age = 50;
                gender = Gender.MALE;
            }
        }

        private bool IsPatientDataRequired()
        {
            return true;
        }
        private bool IsPatientDataAvailable()
        {
            return false;
        }
    }
}
