/*
 * Turns one of several sources into a machine, an exercise, two quantities, display settings and a
 * typed series list: a stored entry, another entry, a machine detail view, or a strength or cardio
 * protocol. Every constructor first chains to the parent-only constructor. It then either
 * initialises from the source or returns early. Only items that get past the early return
 * subscribe to the patient-data message. The steps must run in order: machine and exercise first,
 * then quantities, then the lookups that read MachineID and the quantity IDs, and finally the
 * series list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LorraZo.Common.HelperFunctions;
using System.Windows.Input;
using LorraZo.Model;
using LorraZo.DataAccess.Repositories;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using TrainingClientAdjustment = LorraZo.Model.Enums.TrainingClientAdjustment;
using LorraZo.Business;
using LorraZo.StringResource;
using LorraZo.DataAccess;
using System.Windows;
using static LorraZo.Controller.Logger;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    public abstract class TrainItemViewModelBase : ViewModelBase, IContainerSeries
    {
        #region Data
        /// <summary>
        /// Position of the entry within its plan, kept in a field so the SeqNr setter can skip the
        /// change notice when the value is the same.
        /// </summary>
        protected int _seqNr;
        /// <summary>
        /// Concrete strength, cardio, mill or motion list chosen from the machine's series type. It
        /// stays null when no case matches or initialisation stopped early, and the series members
        /// below read through it.
        /// </summary>
        protected SeriesListViewModelBase _seriesList = null;
        /// <summary>
        /// Container that owns this entry. Delete and edit requests reach it only when it is a
        /// TrainingConceptViewModelBase.
        /// </summary>
        protected IContainerTrainingItem _parent = null;

        bool _isTrainingItemSelected = false;

        private RelayCommand _deleteCommand = null;
        private RelayCommand _requestEditCommand = null;
        /// <summary>
        /// Set after a successful unregistration, so later Dispose calls skip the work; if
        /// unregistration throws it stays false.
        /// </summary>
        bool disposed = false;
        #endregion //Data

        #region Constructors
        /// <summary>
        /// Builds from a stored entry with patient ID 0, so the 1RM and maximum heart-rate texts
        /// are left empty.
        /// </summary>
        public TrainItemViewModelBase(IContainerTrainingItem parent,
            ITrainingItem favExercise)
            : this(parent, favExercise, 0)
        {
        }
        public TrainItemViewModelBase(IContainerTrainingItem parent,
            ITrainingItem favExercise, int patientID)
            : this(parent)
        {
            // A null entry leaves an item holding only its parent, with no message registration.
            if (favExercise == null)
                return;

            // Registration follows even when InitialiseTrainingItem stopped early because the
            // machine or exercise was not found.
            InitialiseTrainingItem(favExercise, patientID);
            RegisterForMessages();
        }
        /// <summary>
        /// Duplicates an existing entry into a concept. A null source leaves the item empty and
        /// unregistered.
        /// </summary>
        public TrainItemViewModelBase(TrainingConceptViewModelBase parent,
            int seqNr, TrainItemViewModelBase item)
            : this(parent)
        {
            if (item == null)
                return;

            // Copy item data
            CopyTrainItemValues(item);

            //override seqNr because old number may already exist in new protocol!
            SeqNr = seqNr;

            RegisterForMessages();
        }
        /// <summary>
        /// Builds an entry from a machine detail view, reloading machine and exercise from the
        /// database by the view's IDs rather than taking the view's objects.
        /// </summary>
        public TrainItemViewModelBase(TrainingConceptViewModelBase parent,
            int seqNr, MachineDetailViewModelBase item)
            : this(parent)
        {
            if (item == null)
                return;

            // Copy item data
            CopyTrainingItemValues(item);

            //override seqNr because old number may already exist in new protocol!
            SeqNr = seqNr;

            RegisterForMessages();
        }
        /// <summary>
        /// Creates a strength entry from a protocol for exercise exerID. A null protocol or an ID
        /// of 0 or less leaves the item empty and unregistered.
        /// </summary>
        public TrainItemViewModelBase(TrainingConceptViewModelBase parent,
            int seqNr, ProtocolStrengthDetailVM protocol, int exerID, TrainStage trainingStage, int patientID)
            : this(parent)
        {
            if (protocol == null || exerID <= 0)
                return;

            InitialiseProtocolItem(protocol, exerID, seqNr, patientID, trainingStage);
            RegisterForMessages();
        }
        /// <summary>
        /// Cardio counterpart of the protocol constructor above, with the same early return.
        /// </summary>
        public TrainItemViewModelBase(TrainingConceptViewModelBase parent,
            int seqNr, ProtocolCardioDetailVM protocol, int exerID, TrainStage trainingStage, int patientID)
            : this(parent)
        {
            if (protocol == null || exerID <= 0)
                return;

            InitialiseProtocolItem(protocol, exerID, seqNr, patientID, trainingStage);
            RegisterForMessages();
        }
        /// <summary>
        /// Every other constructor chains to this one; it only stores the container and does no
        /// loading or registration.
        /// </summary>
        public TrainItemViewModelBase(IContainerTrainingItem parent)
        {
            _parent = parent;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Loads machine and exercise by the entry's exercise ID and copies the entry's pause,
        /// target basis, client adjustment and stage. If either lookup fails it returns with
        /// quantities and series list unset. In that case SelectedQuantity1_ID reports Empty and
        /// SeriesCount reports 0.
        /// </summary>
        private void InitialiseTrainingItem(ITrainingItem favExercise, int patientID)
        {
            if (favExercise == null)
                return;

            PatientID = patientID;

            // create machine and exercise objects
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                // Both lookups use the same exercise ID: the machine is found through its
                // exercise, the exercise by primary key.
                _Machine = unitOfWork.Machines.GetByExerciseID(favExercise.ExerciseID);
                _Exercise = unitOfWork.Exercises.GetByPrimaryKey(favExercise.ExerciseID);
            }
            if (_Machine == null || _Exercise == null)
                return;

            // These flags later choose between the 1RM path and the maximum heart-rate path. A
            // machine matching neither gets no reference value and no training-base string.
            IsStrengthMachine = MachineLibrary.IsStrengthMachine(_Machine);
            IsCardioMachine = MachineLibrary.IsCardioMachine(_Machine);

            _isTrainingItemSelected = false;

            SeqNr = favExercise.SeqNr;

            // Check if exercise is in gym and therefore cannot be selected
            InGym = false;
            // The gym query runs only when the machine flag equals 1; any other value leaves InGym
            // false without a lookup.
            if (_Machine.InGym == 1)
            {
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    InGym = unitOfWork.Exercises.IsExerciseInGym(ExerciseID);
                }
            }

            // initialise quantities
            Q1 = new QuantityViewModel(_Exercise.QuantityPrimaryEnum);
            Q2 = new QuantityViewModel(_Exercise.QuantitySecondaryEnum);

            // is extra option visible
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                // Must run after _Machine, Q1 and Q2 are set, because it passes MachineID and both
                // selected quantity IDs to the lookup.
                ExtraOptionVisible = unitOfWork.Machines.MultipleExersWithQuantities(MachineID, SelectedQuantity1_ID, SelectedQuantity2_ID);
            }

            // An exercise whose name is null or empty shows the general label instead.
            SelectedExtraOption = (_Exercise.Name == null || _Exercise.Name == string.Empty) ? Strings.Label_General : _Exercise.Name;
            SelectedPause = favExercise.Pause;

            // The stored enum drives the localized label chosen below from the machine type.
            SelectedTrainingBaseValue = favExercise.UseTestResultEnum;

            // Set the string based on the TrainingBase
            if (IsStrengthMachine)
            {
                // strength machine
                SelectedTrainingBaseString = StringLibrary.GetStrengthTrainingTargetBasis(SelectedTrainingBaseValue);
            }
            else if (IsCardioMachine)
            {
                // cardio machine
                SelectedTrainingBaseString = StringLibrary.GetHrTrainingTargetBasis(SelectedTrainingBaseValue);
            }

            SelectedClientCanAdjustValue = favExercise.ClientCanAdjustEnum;
            SelectedClientCanAdjustString = StringLibrary.GetTrainingClientAdjustment(SelectedClientCanAdjustValue);

            SelectedTrainingStageValue = favExercise.TrainingStageIDEnum;

            // 1RM or MaxHR depending on machine type
            if (IsStrengthMachine)
                Initialise1RM(patientID, ExerciseID);
            else if (IsCardioMachine)
                InitialiseMaxHR(patientID, ExerciseID);

            // Initialise series list
            SeriesType series;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                // The series type stored for the machine decides which list class is built below.
                series = unitOfWork.Machines.GetSeriesTypeFromMachine(MachineID);
            }

            TrainingExerciseViewModel teVm =
                new TrainingExerciseViewModel(_Exercise);
            // The entry's series are handed over in the order GetOrderedSeriesList returns for
            // this series type. Each list class builds its rows from them with this item as owner.
            List<IFavSerie> serieList = DataAccessHelper.GetOrderedSeriesList(favExercise, series);

            switch (series)
            {
                case SeriesType.SERIES_STRENGTH:
                    _seriesList = new StrengthSeriesListViewModel(this,
                        MachineID, teVm, serieList);
                    break;
                case SeriesType.SERIES_CARDIO:
                    _seriesList = new CardioSeriesListViewModel(this,
                        MachineID, teVm, serieList);
                    break;
                case SeriesType.SERIES_MILL:
                    _seriesList = new MillSeriesListViewModel(this,
                        MachineID, teVm, serieList);
                    break;
                case SeriesType.SERIES_MOTION:
                    _seriesList = new MotionSeriesListViewModel(this,
                        MachineID, teVm, serieList);
                    break;
                default:
                    // An unmatched series type leaves no list, so SeriesCount reports 0.
                    _seriesList = null;
                    break;
            }
        }
        /// <summary>
        /// Builds the 1RM text from TrainingFormula.Get1RM. The value is formatted with the
        /// machine's precision for the primary quantity, followed by the 1RM unit and a note on its
        /// source. It reads MachineID and SelectedQuantity1_ID, so the machine and Q1 must be set
        /// before it is called.
        /// </summary>
        private void Initialise1RM(int patientID, int exerciseID)
        {
            if (patientID > 0)
            {
                OneRMType oneRmType;
                DateTime date;

                int oneRM = 0;
                oneRM = TrainingFormula.Get1RM(patientID, exerciseID, out oneRmType, out date);

                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    int decNr = 0;
                    // Without a machine record for the primary quantity, decNr stays 0 and the
                    // value is formatted with no decimals.
                    MachineQuantity mq = unitOfWork.MachineQuantities.GetByPrimaryKey(MachineID,
                        QuantityIDConversion.Convert(SelectedQuantity1_ID));
                    if (mq != null)
                        decNr = mq.Prec;

                    OneRMString = ConvertToDisplay.IntWithPrecisionToString(oneRM, decNr);
                    OneRMString += " " + unitOfWork.Quantities.GetUnit(QuantityID.ONE_RM);

                    OneRMName = Strings.Quantity_1RM;
                }

                // For a test result the text ends with two spaces, "(", the test label, a space,
                // the short date and ")". For a maximum estimation the default 1RM note goes in
                // parentheses. Any other type adds nothing.
                switch (oneRmType)
                {
                    case OneRMType.TEST:
                        OneRMString += "  (" + Strings.Label_Test;
                        OneRMString += " " + ConvertToDisplay.GetShortDateFormattedString(date);
                        OneRMString += ")";
                        break;
                    case OneRMType.DEFAULT:
                        OneRMString += "  (" + StringLibrary.Get1RMDefaultString() + ")";
                        break;
                }

                // Change notices are raised only on this branch; the reset branch below sets the
                // values without notifying.
                OneRM = oneRM;
                OnPropertyChanged("OneRM");
                OnPropertyChanged("OneRMString");
                OnPropertyChanged("OneRMName");
            }
            else
            {
                // With a patient ID of 0 or less there is no reference value, and IsOneRMVisible
                // is false as well.
                OneRM = 0;
                OneRMString = "";
                OneRMName = "";
            }
        }
        /// <summary>
        /// Builds the maximum heart-rate text: plain integer, heart-rate unit, then a note for each
        /// of the three known formula types. For example, 180 from the custom option gives "180", a
        /// space, the unit and the custom note in parentheses. Other types add no note.
        /// </summary>
        private void InitialiseMaxHR(int patientID, int exerciseID)
        {
            if (patientID > 0)
            {
                MaxHrType maxType;

                int maxHR = 0;
                maxHR = TrainingFormula.GetMaxHr(patientID, exerciseID, out maxType);
                // Unlike the 1RM, no precision lookup is done; the value is written as a plain
                // integer.
                MaxHrString = maxHR.ToString();

                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    MaxHrString += " " + unitOfWork.Quantities.GetUnit(QuantityID.HR_BPM);
                }

                switch (maxType)
                {
                    case MaxHrType.CONCONI:
                        MaxHrString += " (" + StringLibrary.GetHrMaxConconiString() + ")";
                        break;
                    case MaxHrType.FORMULA:
                        MaxHrString += " (" + StringLibrary.GetHrMaxFormulaString() + ")";
                        break;
                    case MaxHrType.MANUAL:
                        MaxHrString += " (" + StringLibrary.GetHrMaxCustomString() + ")";
                        break;
                }

                MaxHR = maxHR;
                OnPropertyChanged("MaxHR");
                OnPropertyChanged("MaxHrString");
            }
            else
            {
                MaxHR = 0;
                MaxHrString = "";
            }
        }
        /// <summary>
        /// Takes over another entry's state without recomputing anything. Machine, exercise, both
        /// quantity objects and the display strings are assigned from the source, selection state
        /// included. Only the series list is built anew, through the copy constructor of the
        /// matching list class with this item as owner.
        /// </summary>
        protected void CopyTrainItemValues(TrainItemViewModelBase item)
        {
            if (item == null)
                return;

            PatientID = item.PatientID;

            _Machine = item._Machine;
            IsStrengthMachine = item.IsStrengthMachine;
            IsCardioMachine = item.IsCardioMachine;
            IsTrainingItemSelected = item.IsTrainingItemSelected;

            _Exercise = item._Exercise;

            SeqNr = item.SeqNr;
            InGym = item.InGym;

            Q1 = item.Q1;
            Q2 = item.Q2;
            ExtraOptionVisible = item.ExtraOptionVisible;
            SelectedExtraOption = item.SelectedExtraOption;

            SelectedPause = item.SelectedPause;

            SelectedTrainingBaseValue = item.SelectedTrainingBaseValue;
            SelectedTrainingBaseString = item.SelectedTrainingBaseString;

            SelectedClientCanAdjustValue = item.SelectedClientCanAdjustValue;
            SelectedClientCanAdjustString = item.SelectedClientCanAdjustString;

            SelectedTrainingStageValue = item.SelectedTrainingStageValue;

            OneRM = item.OneRM;
            OneRMString = item.OneRMString;
            OneRMName = item.OneRMName;

            MaxHR = item.MaxHR;
            MaxHrString = item.MaxHrString;

            // Series list
            SeriesType series;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                // The type comes from the source's machine. If the source's list is not of the
                // matching class, the cast yields null and that null is what the list constructor
                // receives.
                series = unitOfWork.Machines.GetSeriesTypeFromMachine(item.MachineID);
            }

            switch (series)
            {
                case SeriesType.SERIES_STRENGTH:
                    _seriesList = new StrengthSeriesListViewModel(this,
                        (item.SeriesList as StrengthSeriesListViewModel));
                    break;
                case SeriesType.SERIES_CARDIO:
                    _seriesList = new CardioSeriesListViewModel(this,
                        (item.SeriesList as CardioSeriesListViewModel));
                    break;
                case SeriesType.SERIES_MILL:
                    _seriesList = new MillSeriesListViewModel(this,
                        (item.SeriesList as MillSeriesListViewModel));
                    break;
                case SeriesType.SERIES_MOTION:
                    _seriesList = new MotionSeriesListViewModel(this,
                        (item.SeriesList as MotionSeriesListViewModel));
                    break;
                default:
                    _seriesList = null;
                    break;
            }
        }
        /// <summary>
        /// Unlike CopyTrainItemValues, machine and exercise are reloaded by ID and Q1/Q2 are
        /// rebuilt from the exercise's quantity IDs. Reference values and display strings are taken
        /// from the detail view as they are, not recomputed for PatientID.
        /// </summary>
        protected void CopyTrainingItemValues(MachineDetailViewModelBase item)
        {
            if (item == null)
                return;

            PatientID = item.PatientID;

            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                _Machine = unitOfWork.Machines.GetByPrimaryKey(item.MachineID);
                _Exercise = unitOfWork.Exercises.GetByPrimaryKey(item.GetSelectedExerciseID());
            }
            IsStrengthMachine = item.IsStrengthMachine;
            IsCardioMachine = item.IsCardioMachine;
            IsTrainingItemSelected = item.IsTrainingItemSelected;

            SeqNr = item.SeqNr;
            InGym = item.InGym;

            Q1 = new QuantityViewModel(_Exercise.QuantityPrimaryEnum);
            Q2 = new QuantityViewModel(_Exercise.QuantitySecondaryEnum);

            ExtraOptionVisible = item.ExtraOptionVisible;
            SelectedExtraOption = item.SelectedExtraOption;

            SelectedPause = item.SelectedPause;

            SelectedTrainingBaseValue = item.SelectedTrainingBaseValue;
            SelectedTrainingBaseString = item.SelectedTrainingBaseString;

            SelectedClientCanAdjustValue = item.SelectedClientCanAdjustValue;
            SelectedClientCanAdjustString = item.SelectedClientCanAdjustString;

            SelectedTrainingStageValue = item.SelectedTrainingStageValue;

            OneRM = item.OneRM;
            OneRMString = item.OneRMString;
            OneRMName = item.OneRMName;

            MaxHR = item.MaxHR;
            MaxHrString = item.MaxHrString;

            // Series list
            SeriesType series;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                series = unitOfWork.Machines.GetSeriesTypeFromMachine(item.MachineID);
            }

            switch (series)
            {
                case SeriesType.SERIES_STRENGTH:
                    _seriesList = new StrengthSeriesListViewModel(this,
                        (item.SeriesList as StrengthSeriesListViewModel));
                    break;
                case SeriesType.SERIES_CARDIO:
                    _seriesList = new CardioSeriesListViewModel(this,
                        (item.SeriesList as CardioSeriesListViewModel));
                    break;
                case SeriesType.SERIES_MILL:
                    _seriesList = new MillSeriesListViewModel(this,
                        (item.SeriesList as MillSeriesListViewModel));
                    break;
                case SeriesType.SERIES_MOTION:
                    _seriesList = new MotionSeriesListViewModel(this,
                        (item.SeriesList as MotionSeriesListViewModel));
                    break;
                default:
                    _seriesList = null;
                    break;
            }
        }
        /// <summary>
        /// Follows the same loading order as InitialiseTrainingItem but fixes the plan settings.
        /// The target basis is always relative to 1RM, client adjustment is not allowed, the stage
        /// comes from the caller and the pause from the protocol.
        /// </summary>
        private void InitialiseProtocolItem(ProtocolStrengthDetailVM protocol, int exerID, int seqNr,
            int patientID, TrainStage trainingStage)
        {
            if (protocol == null || exerID <= 0)
                return;

            PatientID = patientID;

            // create machine and exercise objects
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                _Machine = unitOfWork.Machines.GetByExerciseID(exerID);
                _Exercise = unitOfWork.Exercises.GetByPrimaryKey(exerID);
            }
            if (_Machine == null || _Exercise == null)
                return;

            IsStrengthMachine = MachineLibrary.IsStrengthMachine(_Machine);
            IsCardioMachine = MachineLibrary.IsCardioMachine(_Machine);

            _isTrainingItemSelected = false;

            // The caller's sequence number is used because the protocol carries none for this
            // exercise.
            SeqNr = seqNr;

            // Check if exercise is in gym and therefore cannot be selected
            InGym = false;
            if (_Machine.InGym == 1)
            {
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    InGym = unitOfWork.Exercises.IsExerciseInGym(ExerciseID);
                }
            }

            // initialise quantities
            Q1 = new QuantityViewModel(_Exercise.QuantityPrimaryEnum);
            Q2 = new QuantityViewModel(_Exercise.QuantitySecondaryEnum);

            // is extra option visible
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                ExtraOptionVisible = unitOfWork.Machines.MultipleExersWithQuantities(MachineID, SelectedQuantity1_ID, SelectedQuantity2_ID);
            }

            SelectedExtraOption = (_Exercise.Name == null || _Exercise.Name == string.Empty) ? Strings.Label_General : _Exercise.Name;
            SelectedPause = protocol.PauseValue;

            SelectedTrainingBaseValue = TrainingTargetBasis.TEST_RESULT;
            SelectedTrainingBaseString = StringLibrary.GetStrengthTrainingTargetBasis(SelectedTrainingBaseValue);

            SelectedClientCanAdjustValue = TrainingClientAdjustment.LIMITED;
            SelectedClientCanAdjustString = StringLibrary.GetTrainingClientAdjustment(SelectedClientCanAdjustValue);

            SelectedTrainingStageValue = trainingStage;

            // 1RM or MaxHR depending on machine type
            Initialise1RM(patientID, ExerciseID);

            // Initialise series list
            TrainingExerciseViewModel teVm =
                new TrainingExerciseViewModel(_Exercise);

            // This is always a strength list filled from the protocol's two quantity values and
            // series count, whatever series type the machine reports.
            _seriesList = new StrengthSeriesListViewModel(this,
                MachineID, protocol.Quantity1Value, protocol.Quantity2Value, protocol.NumSeriesValue, teVm);
        }
        /// <summary>
        /// Same loading order as the strength variant, but it computes the maximum heart rate
        /// whether or not IsCardioMachine is set, and picks the list class from the machine.
        /// </summary>
        private void InitialiseProtocolItem(ProtocolCardioDetailVM protocol, int exerID, int seqNr,
            int patientID, TrainStage trainingStage)
        {
            if (protocol == null || exerID <= 0)
                return;

            PatientID = patientID;

            // create machine and exercise objects
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                _Machine = unitOfWork.Machines.GetByExerciseID(exerID);
                _Exercise = unitOfWork.Exercises.GetByPrimaryKey(exerID);
            }
            if (_Machine == null || _Exercise == null)
                return;

            IsStrengthMachine = MachineLibrary.IsStrengthMachine(_Machine);
            IsCardioMachine = MachineLibrary.IsCardioMachine(_Machine);

            _isTrainingItemSelected = false;

            SeqNr = seqNr;

            // Check if exercise is in gym and therefore cannot be selected
            InGym = false;
            if (_Machine.InGym == 1)
            {
                using (UnitOfWork unitOfWork = new UnitOfWork())
                {
                    InGym = unitOfWork.Exercises.IsExerciseInGym(ExerciseID);
                }
            }

            // initialise quantities
            Q1 = new QuantityViewModel(_Exercise.QuantityPrimaryEnum);
            Q2 = new QuantityViewModel(_Exercise.QuantitySecondaryEnum);

            // is extra option visible
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                ExtraOptionVisible = unitOfWork.Machines.MultipleExersWithQuantities(MachineID, SelectedQuantity1_ID, SelectedQuantity2_ID);
            }

            SelectedExtraOption = (_Exercise.Name == null || _Exercise.Name == string.Empty) ? Strings.Label_General : _Exercise.Name;
            SelectedPause = protocol.PauseValue;

            // A heart-rate primary quantity is planned relative to the reference value; any other
            // is absolute. For example, primary quantity Hr gives TEST_RESULT, labelled through
            // the heart-rate wording below.
            if (_Exercise.QuantityPrimaryEnum == QuantityID.HR_BPM)
                SelectedTrainingBaseValue = TrainingTargetBasis.TEST_RESULT;
            else
                SelectedTrainingBaseValue = TrainingTargetBasis.MACHINE_MAX;

            SelectedTrainingBaseString = StringLibrary.GetHrTrainingTargetBasis(SelectedTrainingBaseValue);

            SelectedClientCanAdjustValue = TrainingClientAdjustment.LIMITED;
            SelectedClientCanAdjustString = StringLibrary.GetTrainingClientAdjustment(SelectedClientCanAdjustValue);

            SelectedTrainingStageValue = trainingStage;

            // 1RM or MaxHR depending on machine type
            InitialiseMaxHR(patientID, ExerciseID);

            // Initialise series list
            SeriesType series;
            using (UnitOfWork unitOfWork = new UnitOfWork())
            {
                series = unitOfWork.Machines.GetSeriesTypeFromMachine(MachineID);
            }

            TrainingExerciseViewModel teVm =
                new TrainingExerciseViewModel(_Exercise);
            // Only cardio, mill and motion types get a list here. Any other type, strength
            // included, falls to the default and leaves it null.
            switch (series)
            {
                case SeriesType.SERIES_CARDIO:
                    _seriesList = new CardioSeriesListViewModel(this,
                        MachineID, protocol.Quantity1Value, protocol.Quantity2Value, protocol.NumSeriesValue, teVm);
                    break;
                case SeriesType.SERIES_MILL:
                    _seriesList = new MillSeriesListViewModel(this,
                        MachineID, protocol.Quantity1Value, protocol.Quantity2Value, protocol.NumSeriesValue, teVm);
                    break;
                case SeriesType.SERIES_MOTION:
                    _seriesList = new MotionSeriesListViewModel(this,
                        MachineID, protocol.Quantity1Value, protocol.Quantity2Value, protocol.NumSeriesValue, teVm);
                    break;
                default:
                    _seriesList = null;
                    break;
            }
        }
        #endregion

        #region Message Center
        private void RegisterForMessages()
        {
            // The key string must match the one the sender publishes, or OnPatientDataUpdated is
            // never called.
            LorraZo.Controller.Msg.Messenger.Register("MSG_PATIENT_DATA_UPDATED", new Action(OnPatientDataUpdated));
        }
        /// <summary>
        /// Asks the Messenger to drop what was registered for this instance. Dispose calls it, and
        /// ReregisterForMessages can subscribe again afterwards.
        /// </summary>
        public void UnregisterMessages()
        {
            LorraZo.Controller.Msg.Messenger.Unregister(this);
        }
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Recomputes only the reference value for a new patient: 1RM for strength, maximum heart
        /// rate for cardio. Series and settings stay as they are. PatientID changes even for other
        /// machines, so the visibility flags follow the new ID.
        /// </summary>
        public virtual void ConvertForPatient(int patientID)
        {
            PatientID = patientID;

            if (IsStrengthMachine)
                Initialise1RM(patientID, ExerciseID);
            else if (IsCardioMachine)
                InitialiseMaxHR(patientID, ExerciseID);
        }
        /// <summary>
        /// Delegates directly to the series list; the numbering of seriesNr is defined by that
        /// list.
        /// </summary>
        public SeriesViewModelBase GetSeries(int seriesNr)
        {
            return _seriesList.GetSeries(seriesNr);
        }
        #endregion

        #region Public properties
        /// <summary>
        /// A value of 0 or less means no patient; reference values and their visibility flags
        /// depend on it.
        /// </summary>
        public int PatientID { get; private set; }
        public Machine _Machine { get; private set; }
        public string MachineName
        {
            get
            {
                // An item whose machine lookup failed shows an empty name, and MachineID reports
                // 0.
                if (_Machine == null)
                    return "";
                return _Machine.Name;
            }
        }
        public int MachineID
        {
            get
            {
                if (_Machine == null)
                    return 0;

                return _Machine.MachineID;
            }
        }
        public bool IsStrengthMachine { get; private set; }
        public bool IsCardioMachine { get; private set; }
        /// <summary>
        /// The Initialise methods write the field directly without a notice, while the copy methods
        /// go through this setter.
        /// </summary>
        public bool IsTrainingItemSelected
        {
            get { return _isTrainingItemSelected; }
            set
            {
                if (value == _isTrainingItemSelected)
                    return;
                _isTrainingItemSelected = value;
                OnPropertyChanged("IsTrainingItemSelected");
            }
        }
        public Exercise _Exercise { get; private set; }
        public int ExerciseID
        {
            get
            {
                if (_Exercise == null)
                    return 0;

                return _Exercise.ExerciseID;
            }
        }
        public int GetSelectedExerciseID() { return ExerciseID; } // convenient for exercise train stage refresh function     

        public int SeqNr
        {
            get { return _seqNr; }
            set
            {
                if (value == _seqNr)
                    return;
                _seqNr = value;
                OnPropertyChanged("SeqNr");
            }
        }
        public bool InGym { get; private set; }
        public QuantityViewModel Q1 { get; private set; }
        public QuantityViewModel Q2 { get; private set; }
        /// <summary>
        /// Returns QuantityID.NONE until Q1 exists, so lookups made earlier receive the empty ID.
        /// </summary>
        public QuantityID SelectedQuantity1_ID
        {
            get
            {
                if (Q1 == null)
                    return QuantityID.NONE;

                return Q1.QuantityID;
            }
        }
        public QuantityID SelectedQuantity2_ID
        {
            get
            {
                if (Q2 == null)
                    return QuantityID.NONE;

                return Q2.QuantityID;
            }
        }
        /// <summary>
        /// For example, Q1 named Power in W and Q2 Time in min give "Power (W) and Time (min)",
        /// with the localized connective. The result is empty when either quantity is missing.
        /// </summary>
        public string SelectedQuantityComboString
        {
            get
            {
                if (Q1 == null || Q2 == null)
                    return "";

                return Q1.Name + " (" + Q1.Unit + ") " + Strings.Misc_and + " " + Q2.Name + " (" + Q2.Unit + ")";
            }
        }
        public bool ExtraOptionVisible { get; private set; }
        public string SelectedExtraOption { get; private set; }
        public int SelectedPause { get; private set; }
        /// <summary>
        /// Shown for strength machines and for any exercise whose primary quantity is heart rate,
        /// so a cardio exercise without heart-rate control hides it.
        /// </summary>
        public bool ShowTrainingBase
        {
            get
            {
                return IsStrengthMachine || IsHrExercise;
            }
        }
        public TrainingTargetBasis SelectedTrainingBaseValue { get; private set; }
        public string SelectedTrainingBaseString { get; private set; }
        public TrainingClientAdjustment SelectedClientCanAdjustValue { get; private set; }
        public string SelectedClientCanAdjustString { get; private set; }
        public TrainStage SelectedTrainingStageValue { get; set; }
        /// <summary>
        /// For example, a strength machine with basis TEST_RESULT gives true, while MACHINE_MAX gives
        /// false; with the training base hidden it is always false.
        /// </summary>
        public bool IsRelativeQ1
        {
            get
            {
                return ShowTrainingBase && SelectedTrainingBaseValue == TrainingTargetBasis.TEST_RESULT;
            }
        }

        public bool IsHrExercise
        {
            get
            {
                return SelectedQuantity1_ID == QuantityID.HR_BPM;
            }
        }
        /// <summary>
        /// Needs both a patient and a strength machine; IsMaxHRVisible below applies the same rule
        /// to cardio machines.
        /// </summary>
        public bool IsOneRMVisible
        {
            get { return PatientID > 0 && IsStrengthMachine; }
        }
        /// <summary>
        /// Public setters let the copy methods take values over; Initialise1RM and InitialiseMaxHR
        /// overwrite them.
        /// </summary>
        public int OneRM { get; set; }
        public string OneRMString { get; set; }
        public string OneRMName { get; set; }
        public bool IsMaxHRVisible
        {
            get
            {
                return PatientID > 0 && IsCardioMachine;
            }
        }
        public int MaxHR { get; set; }
        public string MaxHrString { get; set; }
        /// <summary>
        /// For anything other than MotionTrainItemViewModel, this and the motion members below
        /// report false or an empty string. Max speed shows only for heart-rate exercises and
        /// autospeed only for others when enabled, so a motion item never shows both.
        /// </summary>
        public bool IsMaxSpeedVisible
        {
            get
            {
                if (!(this is MotionTrainItemViewModel))
                    return false;

                return IsHrExercise;
            }
        }
        public string MaxSpeedString
        {
            get
            {
                if (!(this is MotionTrainItemViewModel))
                    return "";

                return (this as MotionTrainItemViewModel).MaxSpeedSummary;
            }
        }
        public bool IsAutospeedVisible
        {
            get
            {
                if (!(this is MotionTrainItemViewModel))
                    return false;
                return (this as MotionTrainItemViewModel).AutospeedEnabled && !IsHrExercise;
            }
        }
        public string AutospeedString
        {
            get
            {
                if (!(this is MotionTrainItemViewModel))
                    return "";

                return (this as MotionTrainItemViewModel).AutospeedSummary;
            }
        }
        public SeriesListViewModelBase SeriesList { get { return _seriesList; } }
        /// <summary>
        /// Reports 0 when no series list was built.
        /// </summary>
        public int SeriesCount
        {
            get
            {
                if (_seriesList != null)
                    return _seriesList.SeriesCount;

                return 0;
            }
        }
        public bool ContainsMultipleSeries
        {
            get
            {
                if (_seriesList == null)
                    return false;

                return _seriesList.ContainsMultipleSeries;
            }
        }
        /// <summary>
        /// For example, machine "Bike" with quantities Power and Time and visible option
        /// "Intervals" gives "Bike (Power and Time : Intervals)". The option part is left out when
        /// it is hidden, empty or equal to the machine name.
        /// </summary>
        public string ExerciseName
        {
            get
            {
                string exerName = Q1.Name + " " + Strings.Misc_and + " " + Q2.Name;
                string extraOption = "";
                if (ExtraOptionVisible && SelectedExtraOption != string.Empty && SelectedExtraOption != MachineName)
                    extraOption = " : " + SelectedExtraOption;

                return MachineName + " (" + exerName + extraOption + ")";
            }
        }
        public string TotalQ2String
        {
            get
            {
                if (_seriesList == null)
                    return "";

                return _seriesList.TotalQ2String;
            }
        }
        public IContainerTrainingItem Parent { get { return _parent; } }
        #endregion Public properties

        #region Event processing
        /// <summary>
        /// Only cardio items refresh on this message; a strength item keeps the 1RM it already had.
        /// </summary>
        private void OnPatientDataUpdated()
        {
            if (IsCardioMachine)
                InitialiseMaxHR(PatientID, ExerciseID);
        }
        #endregion

        #region DeleteCommand
        /// <summary>
        /// Returns a command that deletes this item from its container.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                // Each command is created on first access and then reused, so bindings always get
                // the same instance.
                if (_deleteCommand == null)
                    _deleteCommand = new RelayCommand(param => this.DeleteItem());
                return _deleteCommand;
            }
        }
        public ICommand RequestEditCommand
        {
            get
            {
                if (_requestEditCommand == null)
                    _requestEditCommand = new RelayCommand(param => this.RequestEditItem());
                return _requestEditCommand;
            }
        }
        #endregion DeleteCommand

        #region Methods
        /// <summary>
        /// Only a TrainingConceptViewModelBase parent acts on the request; any other container
        /// ignores it, as with RequestEditItem below.
        /// </summary>
        void DeleteItem()
        {
            if (_parent is TrainingConceptViewModelBase)
                (_parent as TrainingConceptViewModelBase).RemoveTrainingItem(this);
        }
        void RequestEditItem()
        {
            if (_parent is TrainingConceptViewModelBase)
                (_parent as TrainingConceptViewModelBase).OnTrainingItemRequestEdit(this);
        }
        #endregion
        #region IDisposable Members

        /// <summary>
        /// Unregisters from messages only when called with disposing true, marks the instance
        /// disposed, and always passes on to the base class.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // An exception from unregistration is logged and not rethrown. In that case
                // disposed stays false, so a later call tries again, and base.Dispose runs in the
                // finally block either way.
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();
                    }

                    // Indicate that the instance has been disposed.
                    disposed = true;
                }
                catch (Exception ex)
                {
                    ErrorLogFile.LogException(ex);
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }
        #endregion
    }
}
