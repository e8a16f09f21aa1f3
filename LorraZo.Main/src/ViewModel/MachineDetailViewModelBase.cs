/*
 * Builds the editing state for one exercise on one training machine and keeps it in step as the
 * trainer changes selections. A constructor either loads a new machine by ID or copies an existing
 * train item. In both cases InitialiseOptions reads the machine's gym exercises and turns them
 * into quantity pairs and variant names. The property setters cascade: a new quantity pair
 * rebuilds the variant names and the series list, a new variant reloads the one-rep max or maximum
 * heart rate, and a new training base recomputes the first default quantity. Every database read
 * opens its own short-lived UnitOfWork. The OK and cancel commands report to the parent by its
 * runtime type and then dispose the instance, which drops its messenger registration.
 */
using LorraZo.Business;
using static LorraZo.Controller.Logger;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using LorraZo.Model;
using System.ComponentModel;
using LorraZo.Common.HelperFunctions;
using LorraZo.Main.ViewModelHelper;
using LorraZo.StringResource;
using static LorraZo.Model.Enums;
using TrainingTargetBasis = LorraZo.Model.Enums.TrainingTargetBasis;
using TrainingClientAdjustment = LorraZo.Model.Enums.TrainingClientAdjustment;
using System.Windows;
using LorraZo.DataAccess.Repositories;
using System.Linq;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Abstract base for machine detail view models. As IContainerSeries it passes itself as owner
    /// into every series list it creates, so that list can call back into this instance.
    /// </summary>
    public abstract class MachineDetailViewModelBase : ViewModelBase, IContainerSeries
    {
        /// <summary>
        /// Every exercise in the gym for this machine. It is the single source for the quantity
        /// pairs, the variant names and the exercise lookup, and stays empty when the repository
        /// returns null.
        /// </summary>
        List<TrainingExerciseViewModel> _exerciseOptions = null;
        
        bool _isTrainingItemSelected = false;
        /// <summary>
        /// True only for the new-item constructors. It decides whether ButtonTextAddEdit shows the
        /// add or the ok text.
        /// </summary>
        bool _newTrainingItem = false;
        protected int _seqNr = 0;
        bool _inGym = false;
        QuantityCombinedViewModel _selectedQuantityCombo = null;
        string _selectedExtraOption = null;
        protected int _selectedPause = 0;
        OptionTrainingBase _selectedTrainingBase = null;
        OptionClientAdjust _selectedClientAdjust = null;
        OptionTrainingStage _selectedTrainingStage = null;
        /// <summary>
        /// Replaced as a whole, never edited in place: a new exercise gets a fresh list with
        /// defaults, and a base change gets a copy.
        /// </summary>
        protected SeriesListViewModelBase _seriesList = null;

        /// <summary>
        /// Receives the add, confirm, cancel and close callbacks; OkTrainingItem and
        /// CancelTrainingItem pick the callback by testing its runtime type.
        /// </summary>
        protected IContainerMachineDetail _parent = null;

        /// <summary>
        /// Fallbacks used by SelectedTrainingBaseValue and SelectedClientCanAdjustValue while no
        /// option is selected. InitialiseOptions overwrites them with the stored training defaults.
        /// </summary>
        private TrainingTargetBasis _defaultSettingTrainingBase = TrainingTargetBasis.TEST_RESULT;
        private TrainingClientAdjustment _defaultSettingClientAdjust = TrainingClientAdjustment.UNLIMITED;

        List<QuantityCombinedViewModel> _listQuantityCombo = null;
        List<string> _listExtraOption = null;
        List<OptionTrainingBase> _trainingBaseOptions = null;
        List<OptionClientAdjust> _clientCanAdjustOptions = null;
        List<OptionTrainingStage> _trainingStageOptions = null;

        RelayCommand _closeOptionCommand = null;
        RelayCommand _okTrainingItemCommand = null;
        RelayCommand _cancelTrainingItemCommand = null;

        /// <summary>
        /// Guards Dispose so the unregistration and base disposal happen at most once.
        /// </summary>
        bool disposed = false;

        /// <summary>
        /// New item without a client: PatientID stays 0, so the one-rep max and maximum heart rate
        /// are cleared and hidden.
        /// </summary>
        public MachineDetailViewModelBase(TrainingEquipmentViewModel parent, int machineID)
            : this(parent, machineID, 0)
        {
        }

        /// <summary>
        /// The order is required. The machine must be loaded first so IsStrengthMachine and
        /// IsCardioMachine are known to InitialiseOptions, and the options and the selected
        /// quantity pair must exist before InitialiseNewTrainingItem picks defaults and builds the
        /// series list.
        /// </summary>
        public MachineDetailViewModelBase(TrainingEquipmentViewModel parent, int machineID, int patientID)
            : this((IContainerMachineDetail)parent)
        {
            _newTrainingItem = true;

            InitialiseNewMachine(machineID);
            InitialiseOptions(machineID, IsStrengthMachine, IsCardioMachine);
            InitialiseNewTrainingItem(machineID, patientID);

            RegisterForMessages();
        }

        /// <summary>
        /// Edit path. The item's machine flags are passed in explicitly because IsStrengthMachine
        /// and IsCardioMachine on this instance stay false until CopyItemValues runs. A null item
        /// leaves the instance without options and without a message registration.
        /// </summary>
        public MachineDetailViewModelBase(TrainingConceptViewModelBase parent, TrainItemViewModelBase item)
            : this((IContainerMachineDetail)parent)
        {
            if (item == null) return;

            _newTrainingItem = false;
            InitialiseOptions(item.MachineID, item.IsStrengthMachine, item.IsCardioMachine);
            CopyItemValues(item);

            RegisterForMessages();
        }

        /// <summary>
        /// Shared by both chains; it only stores the owner, so every list and selection is still
        /// unset at this point.
        /// </summary>
        public MachineDetailViewModelBase(IContainerMachineDetail parent)
        {
            _parent = parent;
        }

        /// <summary>
        /// Message event listener registration.
        /// </summary>
        private void RegisterForMessages()
        {
            // Only cardio machines react, by reloading the maximum heart rate from the updated
            // client data.
            Messenger.Register("MSG_PATIENT_DATA_UPDATED",
                               new Action(OnPatientDataUpdated));
        }

        /// <summary>
        /// To avoid memory leak, OnDestory or OnClosing should be explicitly called 
        /// by Main Window or Page where the associated training equipment belongs.
        /// </summary>
        public void UnregisterMessages()
        {
            Messenger.Unregister(this);
        }

        /// <summary>
        /// Subscribes again after UnregisterMessages, so one instance can be detached and attached
        /// to the messenger repeatedly.
        /// </summary>
        public void ReregisterForMessages()
        {
            RegisterForMessages();
        }

        /// <summary>
        /// Builds the choices in a fixed order: the exercises, then the quantity pairs (which also
        /// selects the first pair), then the variant names for that pair, then the training
        /// defaults and the option lists. It finishes with the fixed slider ranges for pause and
        /// progression.
        /// </summary>
        protected void InitialiseOptions(int machineID,
                                        bool isStrengthMachine, bool isCardioMachine)
        {
            _exerciseOptions = new List<TrainingExerciseViewModel>();

            List<Exercise> exercises = null;
            // The connection is closed before any view model is built, so exercise view models are
            // created after the read is finished.
            using (UnitOfWork dataManager = new UnitOfWork())
            {
                exercises = dataManager.Machines.GetExercisesInGymForMachine(machineID);
            }

            if (exercises != null)
            {
                TrainingExerciseViewModel trainingExercise = null;

                foreach (Exercise exercise in exercises)
                {
                    trainingExercise = new TrainingExerciseViewModel(exercise);

                    if (trainingExercise != null)
                    {
                        _exerciseOptions.Add(trainingExercise);
                    }
                }
            }

            // This must run before the next line, because SelectedQuantity1_ID and
            // SelectedQuantity2_ID read the pair it selects.
            InitialiseQuantityComboList(_exerciseOptions);
            InitialiseExtraOptionList(_exerciseOptions, SelectedQuantity1_ID, SelectedQuantity2_ID);

            // A machine that is neither strength nor cardio keeps the Relative fallback, and its
            // training base list stays null.
            using (UnitOfWork dataManager = new UnitOfWork())
            {
                if (isStrengthMachine)
                {
                    _defaultSettingTrainingBase = dataManager.TrainingDefaults.GetDefaultStrengthTrainBaseValue();
                    _trainingBaseOptions = TrainingBaseOptionsCreation.InitialiseStrengthList();
                }
                else if (isCardioMachine)
                {
                    _defaultSettingTrainingBase = dataManager.TrainingDefaults.GetDefaultHrTrainBaseValue();
                    _trainingBaseOptions = TrainingBaseOptionsCreation.InitialiseHRList();
                }

                _defaultSettingClientAdjust = dataManager.TrainingDefaults.GetDefaultTrainClientAdjustValue();

                _clientCanAdjustOptions = InitialiseClientCanAdjustOptions();

                _trainingStageOptions = InitialiseTrainingStageOptions();
            }

            // Pause slider bounds and step; the values are the same for every machine.
            PauseMin = 0;
            PauseMax = 600;
            PauseStep = 5;

            // Progression ranges from -100 to 100 in steps of 1, symmetric around zero.
            ProgressionMin = -100;
            ProgressionMax = 100;
            ProgressionStep = 1;
        }

        /// <summary>
        /// Collects each distinct ordered pair of quantity IDs once and selects the first pair. The
        /// field is assigned directly, so no notification fires and OnQuantityComboChanged does not
        /// run here.
        /// </summary>
        private void InitialiseQuantityComboList(List<TrainingExerciseViewModel> exerciseOptions)
        {
            if (exerciseOptions == null) return;
            
            _listQuantityCombo = new List<QuantityCombinedViewModel>();

            // The sort by ExerciseID fixes both the list order and the default pair. For example,
            // exercises 3 (A,B), 1 (C,D) and 2 (A,B) give the pairs [C/D, A/B], and C/D is
            // selected.
            List<TrainingExerciseViewModel> exerciseList =
                (from e in exerciseOptions orderby e.ExerciseID select e).ToList();

            if (exerciseList != null)
            {
                QuantityViewModel quantity1, quantity2;
                QuantityCombinedViewModel quantityCombo;

                foreach (TrainingExerciseViewModel e in exerciseList)
                {
                    // Pairs are compared as ordered pairs, so (A,B) and (B,A) become two separate
                    // entries.
                    if (!ContainsCombinedQuantity(_listQuantityCombo, e.Quantity1ID, e.Quantity2ID))
                    {
                        quantity1 = new QuantityViewModel(e.Quantity1ID);
                        quantity2 = new QuantityViewModel(e.Quantity2ID);

                        quantityCombo = new QuantityCombinedViewModel(quantity1, quantity2);

                        if (quantityCombo != null)
                        {
                            _listQuantityCombo.Add(quantityCombo);
                        }
                    }
                }
            }

            // An empty machine leaves no pair selected, so both selected quantity IDs read NONE.
            if (_listQuantityCombo != null && _listQuantityCombo.Count > 0)
            {
                _selectedQuantityCombo = _listQuantityCombo[0];
            }
            else
            {
                _selectedQuantityCombo = null;
            }
        }


        /// <summary>
        /// Lists the names of the exercises that match the given pair, ordered by ExerciseID, and
        /// selects the first name. It goes through the properties so the bound list, its visibility
        /// and the exercise name refresh, and so the selected variant triggers
        /// OnExtraOptionChanged.
        /// </summary>
        private void InitialiseExtraOptionList(List<TrainingExerciseViewModel> exerciseOptions, 
                                               QuantityID q1, QuantityID q2)
        {
            if (exerciseOptions == null) return;

            List<TrainingExerciseViewModel> exes =
                (from e in exerciseOptions where e.Quantity1ID == q1 && e.Quantity2ID == q2 
                 orderby e.ExerciseID select e).ToList();

            List<string> stringList = new List<string>();

            if (exes != null)
            {
                foreach (TrainingExerciseViewModel ex in exes)
                {
                    if (ex != null)
                    {
                        stringList.Add(ex.Name);
                    }
                }
            }

            // The list is always new, so the setter always raises its three notifications.
            ListExtraOption = stringList;


            // By setting selected Extra Option, the Exercise Name is updated.
            if (_listExtraOption != null && _listExtraOption.Count > 0)
            {
                // If this name equals the current selection, the setter returns early and the
                // one-rep max or maximum heart rate is not reloaded.
                SelectedExtraOption = _listExtraOption[0];
            }
            else
            {
                // An empty string is accepted by the setter (it rejects only null).
                // GetSelectedExercise then finds nothing when the pair has several exercises.
                SelectedExtraOption = "";
            }
        }

        /// <summary>
        /// Runs after a new pair is chosen. The series list is rebuilt with fresh defaults for the
        /// newly selected exercise, and edits to the previous series are discarded.
        /// </summary>
        public virtual void OnQuantityComboChanged()
        {
            InitialiseExtraOptionList(_exerciseOptions, SelectedQuantity1_ID, SelectedQuantity2_ID);
            // A null exercise makes GenerateNewSeriesList return null, which leaves SeriesList
            // empty.
            SeriesList = GenerateNewSeriesList(MachineID, GetSelectedExercise());
        }

        /// <summary>
        /// Keeps the existing series but replaces their first quantity with the default for the new
        /// basis. It works on a copy and assigns it through SeriesList, so the view gets a
        /// changed-property notification.
        /// </summary>
        private void OnTargetBaseChanged()
        {
            // The copy uses the concrete list type registered for the machine; a null current list
            // stays null.
            SeriesListViewModelBase seriesList = GenerateExistingSeriesList(MachineID, _seriesList);

            if (seriesList != null)
            {
                seriesList.OnNewQuantity1(GetDefQuantity1(), SelectedQuantity1_ID, MachineID);
            }

            SeriesList = seriesList;
        }

        /// <summary>
        /// The chosen variant changes the exercise ID that TrainingFormula uses, so the client's
        /// reference value is reloaded for it.
        /// </summary>
        private void OnExtraOptionChanged()
        {
            if (IsStrengthMachine)
            {
                Initialise1RM(PatientID);
            }
            else if (IsCardioMachine)
            {
                InitialiseMaxHR(PatientID);
            }
        }

        /// <summary>
        /// Both values are read from the series list, so both bindings must refresh whenever its
        /// count changes.
        /// </summary>
        public void OnSeriesCountChanged()
        {
            OnPropertyChanged("SeriesCount");
            OnPropertyChanged("ContainsMultipleSeries");
        }

        private void OnPatientDataUpdated()
        {
            if (IsCardioMachine)
            {
                InitialiseMaxHR(PatientID);
            }
        }

        /// <summary>
        /// First narrows the exercises to the selected pair. Only when several share that pair does
        /// it narrow further by variant name. For example, with a pair holding "A", "B" and "C" and
        /// "B" selected, it returns B. With a single exercise the name is ignored. If the name
        /// matches none it returns null, and if duplicate names remain it returns the first.
        /// </summary>
        public TrainingExerciseViewModel GetSelectedExercise()
        {
            List<TrainingExerciseViewModel> exs =
                (from e in _exerciseOptions
                 where e.Quantity1ID == SelectedQuantity1_ID && e.Quantity2ID == SelectedQuantity2_ID
                 select e).ToList();

            if (exs.Count > 1)
            {
                exs = (from e in exs where e.Name == _selectedExtraOption select e).ToList();
            }

            if (exs.Count == 1)
            {
                return exs[0];
            }
            else if (exs.Count > 1)
            {
                return exs[0];
            }

            return null;
        }

        /// <summary>
        /// A linear search by ID; it returns null when the list is missing or nothing matches.
        /// </summary>
        public TrainingExerciseViewModel GetSelectedExercise(int exerciseID)
        {
            if (_exerciseOptions != null)
            {
                foreach (TrainingExerciseViewModel e in _exerciseOptions)
                {
                    if (e.ExerciseID == exerciseID)
                    {
                        return e;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns 0 when no exercise is resolved; Initialise1RM, InitialiseMaxHR and the in-gym
        /// check then pass 0 on.
        /// </summary>
        public int GetSelectedExerciseID()
        {
            TrainingExerciseViewModel exercise = GetSelectedExercise();

            if (exercise != null)
            {
                return exercise.ExerciseID;
            }

            return 0;
        }

        /// <summary>
        /// Delegates straight to the current series list.
        /// </summary>
        public SeriesViewModelBase GetSeries(int seriesNr)
        {
            return _seriesList.GetSeries(seriesNr);
        }


        #region Public Properties

        /// <summary>
        /// Set by InitialiseNewMachine for a new item or copied by CopyItemValues; it stays null if
        /// the machine lookup finds nothing.
        /// </summary>
        public Machine _Machine { get; private set; }
        public int PatientID { get; private set; }

        /// <summary>
        /// Both accessors tolerate a missing machine, returning an empty name and ID 0.
        /// </summary>
        public string MachineName
        {
            get
            {
                if (_Machine == null) return "";
                return _Machine.Name;
            }
        }

        public int MachineID
        {
            get
            {
                if (_Machine == null) return 0;
                return _Machine.MachineID;
            }
        }

       
        /// <summary>
        /// Derived once from the machine (or copied from the item) and never changed afterwards;
        /// they choose the default, series and reference-value branches throughout.
        /// </summary>
        public bool IsStrengthMachine { get; private set; }
        public bool IsCardioMachine { get; private set; }

        public bool IsTrainingItemSelected
        {
            get { return _isTrainingItemSelected; }
            set
            {
                if (value == _isTrainingItemSelected) return;

                _isTrainingItemSelected = value;
                OnPropertyChanged("IsTrainingItemSelected");
            }
        }

        public int SeqNr
        {
            get { return _seqNr; }
            set 
            {
                if (value == _seqNr) return;

                _seqNr = value;
                OnPropertyChanged("SeqNr");
            }
        }

        public bool InGym
        {
            get { return _inGym; }
            set 
            { 
                if (value == _inGym) return;

                _inGym = value;
                OnPropertyChanged("InGym");
            }
        }

        /// <summary>
        /// Virtual so derived view models can extend the reaction to a new pair.
        /// </summary>
        public virtual QuantityCombinedViewModel SelectedQuantityCombo
        {
            get { return _selectedQuantityCombo; }
            set
            {
                // Null is ignored, so the pair can never be cleared from the view once one is set.
                if (value == null || value == _selectedQuantityCombo) return;

                _selectedQuantityCombo = value;
                OnPropertyChanged("SelectedQuantityCombo");
                // These four properties depend on whether the first quantity is heart rate, so
                // they are refreshed together with the pair.
                OnPropertyChanged("IsHrExercise");
                OnPropertyChanged("IsMaxSpeedVisible");
                OnPropertyChanged("IsAutospeedOnOffVisible");
                OnPropertyChanged("ShowTrainingBase");

                OnQuantityComboChanged();
            }
        }

        /// <summary>
        /// Returns NONE without a selection; that value then drives the filters in
        /// GetSelectedExercise and InitialiseExtraOptionList.
        /// </summary>
        public QuantityID SelectedQuantity1_ID
        {
            get
            {
                if (_selectedQuantityCombo == null)
                {
                    return QuantityID.NONE;
                }

                return _selectedQuantityCombo.QuantityID1;
            }
        }

        public QuantityID SelectedQuantity2_ID
        {
            get
            {
                if (_selectedQuantityCombo == null)
                {
                    return QuantityID.NONE;
                }

                return _selectedQuantityCombo.QuantityID2;
            }
        }

        /// <summary>
        /// Formats as "Name1 (Unit1) &lt;Misc_and&gt; Name2 (Unit2)", and returns empty without a
        /// selection.
        /// </summary>
        public string SelectedQuantityComboString
        {
            get
            {
                if (_selectedQuantityCombo == null) return "";

                return _selectedQuantityCombo.Name1 + " (" + _selectedQuantityCombo.Unit1 + ") "
                       + Strings.Misc_and + " "
                       + _selectedQuantityCombo.Name2 + " (" + _selectedQuantityCombo.Unit2 + ")";
            }
        }

        /// <summary>
        /// Only shown when the pair has more than one variant, because a single variant is chosen
        /// implicitly.
        /// </summary>
        public bool ExtraOptionVisible
        {
            get { return _listExtraOption != null && _listExtraOption.Count > 1; }
        }

        /// <summary>
        /// Setting a new name refreshes ExerciseName and reloads the one-rep max or maximum heart
        /// rate; null and unchanged values are ignored.
        /// </summary>
        public string SelectedExtraOption
        {
            get { return _selectedExtraOption ; }
            set
            {
                if (value == null || value == _selectedExtraOption) return;

                _selectedExtraOption = value;
                OnPropertyChanged("SelectedExtraOption");

                OnPropertyChanged("ExerciseName");

                OnExtraOptionChanged();
            }
        }

        /// <summary>
        /// Each change is pushed to the series list so it can update its pause-dependent values.
        /// </summary>
        public int SelectedPause
        {
            get { return _selectedPause; }
            set
            {
                if (value == _selectedPause) return;

                _selectedPause = value;
                OnPropertyChanged("SelectedPause");

                if (_seriesList != null) _seriesList.OnPauseChanged();
            }
        }

        /// <summary>
        /// Strength machines always show the base, while cardio machines show it only when the
        /// first quantity is heart rate.
        /// </summary>
        public bool ShowTrainingBase
        {
            get { return IsStrengthMachine || IsHrExercise; }
        }

        /// <summary>
        /// Null is accepted here, unlike for the pair or the stage; SelectedTrainingBaseValue then
        /// falls back to the stored default.
        /// </summary>
        public OptionTrainingBase SelectedTrainingBase
        {
            get { return _selectedTrainingBase; }
            set
            {
                if (value == _selectedTrainingBase) return;

                _selectedTrainingBase = value;
                OnPropertyChanged("SelectedTrainingBase");
                OnPropertyChanged("IsRelativeQ1");

                // This recomputes the first default quantity of every series for the new basis.
                OnTargetBaseChanged();
            }
        }

        /// <summary>
        /// For example, a machine that is neither strength nor cardio has no base list, so this
        /// always returns _defaultSettingTrainingBase.
        /// </summary>
        public TrainingTargetBasis SelectedTrainingBaseValue
        {
            get 
            {
                if (SelectedTrainingBase == null) return _defaultSettingTrainingBase;

                return SelectedTrainingBase.Value;
            }
        }

        public string SelectedTrainingBaseString
        {
            get
            {
                if (SelectedTrainingBase == null) return "";

                return SelectedTrainingBase.DisplayName;
            }
        }

        /// <summary>
        /// Null is allowed; SelectedClientCanAdjustValue then uses the stored default.
        /// </summary>
        public OptionClientAdjust SelectedClientCanAdjust
        {
            get { return _selectedClientAdjust; }
            set
            {
                if (value == _selectedClientAdjust) return;

                _selectedClientAdjust = value;
                OnPropertyChanged("SelectedClientCanAdjust");
            }
        }

        public TrainingClientAdjustment SelectedClientCanAdjustValue
        {
            get 
            {
                if (SelectedClientCanAdjust == null) return _defaultSettingClientAdjust;

                return SelectedClientCanAdjust.Value;
            }
        }

        public string SelectedClientCanAdjustString
        {
            get
            {
                if (SelectedClientCanAdjust == null) return "";

                return SelectedClientCanAdjust.DisplayName;
            }
        }

        public OptionTrainingStage SelectedTrainingStage
        {
            get { return _selectedTrainingStage; }
            set
            {
                // Null and repeated values are ignored, so once a stage is chosen some stage stays
                // selected.
                if (value == null || value == _selectedTrainingStage) return;

                _selectedTrainingStage = value;
                OnPropertyChanged("SelectedTrainingStage");
            }
        }

        /// <summary>
        /// Falls back to TRAIN, the same stage InitialiseNewTrainingItem preselects.
        /// </summary>
        public TrainStage SelectedTrainingStageValue
        {
            get 
            {
                if (SelectedTrainingStage == null) return TrainStage.TRAIN_POWER;

                return SelectedTrainingStage.Value;
            }
        }
        
        /// <summary>
        /// True only when the base is shown and relative. For example, a cardio pair whose first
        /// quantity is not heart rate gives false even if the stored base is Relative.
        /// </summary>
        public bool IsRelativeQ1
        {
            get { return ShowTrainingBase && SelectedTrainingBaseValue == TrainingTargetBasis.TEST_RESULT; }
        }

        public bool IsHrExercise
        {
            get { return SelectedQuantity1_ID == QuantityID.HR_BPM; }
        }

        /// <summary>
        /// Both flags need a real client, because PatientID 0 means no client was given.
        /// </summary>
        public bool IsOneRMVisible
        {
            get { return PatientID > 0 && IsStrengthMachine; }
        }

        public int OneRM { get; set; }

        public string OneRMString { get; set; }

        public string OneRMName { get; set; }

        public bool IsMaxHRVisible
        {
            get { return PatientID > 0 && IsCardioMachine; }
        }

        public int MaxHR { get; set; }

        public string MaxHrString { get; set; }

        /// <summary>
        /// These motion-specific properties return false or empty for every other subclass. Maximum
        /// speed is shown for heart-rate exercises and the autospeed settings for the rest, so the
        /// two are mutually exclusive.
        /// </summary>
        public bool IsMaxSpeedVisible
        {
            get
            {
                if (!(this is MotionMachineDetailViewModel)) return false;

                return IsHrExercise;
            }
        }

        public string MaxSpeedString
        {
            get
            {
                if (!(this is MotionMachineDetailViewModel)) return "";

                return (this as MotionMachineDetailViewModel).MaxSpeedSummary;
            }
        }

        public bool IsAutospeedOnOffVisible
        {
            get
            {
                if (!(this is MotionMachineDetailViewModel)) return false;

                return !IsHrExercise;
            }
        }

        public bool IsAutospeedVisible
        {
            get
            {
                if (!(this is MotionMachineDetailViewModel)) return false;

                return (this as MotionMachineDetailViewModel).AutospeedEnabled
                       && !IsHrExercise;
            }
        }

        public string AutospeedString
        {
            get
            {
                if (!(this is MotionMachineDetailViewModel)) return "";

                return (this as MotionMachineDetailViewModel).AutospeedSummary;
            }
        }

        /// <summary>
        /// Only the reference is compared; a copy made by GenerateExistingSeriesList always counts
        /// as new.
        /// </summary>
        public SeriesListViewModelBase SeriesList
        {
            get { return _seriesList; }
            set
            {
                if (value == _seriesList) return;

                _seriesList = value;
                OnPropertyChanged("SeriesList");
            }
        }

        /// <summary>
        /// Returns 0 while no series list exists.
        /// </summary>
        public int SeriesCount
        {
            get
            {
                if (_seriesList != null)
                {
                    return _seriesList.SeriesCount;
                }

                return 0;
            }
        }

        public bool ContainsMultipleSeries
        {
            get
            {
                return _seriesList != null && _seriesList.ContainsMultipleSeries;
            }
        }

        public string TotalQ2String
        {
            get
            {
                return _seriesList != null ? _seriesList.TotalQ2String : "";
            }
        }

        /// <summary>
        /// Built as "MachineName (Name1 &lt;Misc_and&gt; Name2 : variant)". The variant part is
        /// added only when several variants exist, the variant is not empty and it differs from the
        /// machine name; with no pair the brackets hold only the variant part or nothing.
        /// </summary>
        public string ExerciseName
        {
            get
            {
                string quantityString = _selectedQuantityCombo == null
                                        ? ""
                                        : _selectedQuantityCombo.Name1 + " " + Strings.Misc_and + " " + _selectedQuantityCombo.Name2;

                string exerciseString = "";
                if (ExtraOptionVisible && _selectedExtraOption != string.Empty
                    && _selectedExtraOption != MachineName)
                {
                    exerciseString = " : " + _selectedExtraOption;
                }

                return MachineName + " (" + quantityString + exerciseString + ")";
            }
        }

        /// <summary>
        /// Reflects which constructor path created the instance, and never changes afterwards.
        /// </summary>
        public string ButtonTextAddEdit
        {
            get
            {
                if (_newTrainingItem)
                {
                    return Strings.Button_Add;
                }
                else
                {
                    return Strings.Button_Ok;
                }
            }
        }

        public IContainerMachineDetail Parent
        {
            get { return _parent; }
        }

        public List<QuantityCombinedViewModel> ListQuantityCombined
        {
            get { return _listQuantityCombo; }
        }

        /// <summary>
        /// It also refreshes visibility and the exercise name, since both depend on how many
        /// variants exist.
        /// </summary>
        public List<string> ListExtraOption
        {
            get { return _listExtraOption; }
            set
            {
                if (value == _listExtraOption) return;

                _listExtraOption = value;
                OnPropertyChanged("ListExtraOption");
                OnPropertyChanged("ExtraOptionVisible");
                OnPropertyChanged("ExerciseName");
            }
        }
       
        public int PauseMin { get; private set; }
        public int PauseMax { get; private set; }
        public int PauseStep { get; private set; }

        /// <summary>
        /// Built lazily when InitialiseOptions has not set it; a machine that is neither strength
        /// nor cardio keeps returning null.
        /// </summary>
        public List<OptionTrainingBase> TrainingBaseOptions
        {
            get
            {
                if (_trainingBaseOptions == null)
                {
                    if (IsStrengthMachine)
                    {
                        _trainingBaseOptions = TrainingBaseOptionsCreation.InitialiseStrengthList();
                    }
                    else if (IsCardioMachine)
                    {
                        _trainingBaseOptions = TrainingBaseOptionsCreation.InitialiseHRList();
                    }
                }

                return _trainingBaseOptions;
            }
        }

        public List<OptionClientAdjust> ClientCanAdjustOptions
        {
            get
            {
                if (_clientCanAdjustOptions == null)
                {
                    _clientCanAdjustOptions = InitialiseClientCanAdjustOptions();
                }

                return _clientCanAdjustOptions;
            }
        }

        public List<OptionTrainingStage> TrainingStageOptions
        {
            get
            {
                if (_trainingStageOptions == null)
                {
                    _trainingStageOptions = InitialiseTrainingStageOptions();
                }

                return _trainingStageOptions;
            }
        }

        public int ProgressionMin { get; private set; }
        public int ProgressionMax { get; private set; }
        public int ProgressionStep { get; private set; }

        #endregion  /// Public Properties



        #region Commands

        /// <summary>
        /// Each command is created once and cached, so bindings always receive the same instance.
        /// </summary>
        public ICommand CloseOptionCommand
        {
            get
            {
                if (_closeOptionCommand == null)
                {
                    _closeOptionCommand = new RelayCommand(param => this.CloseOption());
                }

                return _closeOptionCommand;
            }
        }

        public ICommand OkTrainingItemCommand
        {
            get
            {
                if (_okTrainingItemCommand == null)
                {
                    _okTrainingItemCommand = new RelayCommand((param) => this.OkTrainingItem());
                }

                return _okTrainingItemCommand;
            }
        }

        public ICommand CancelTrainingItemCommand
        {
            get
            {
                if (_cancelTrainingItemCommand == null)
                {
                    _cancelTrainingItemCommand = new RelayCommand((param) => this.CancelTrainingItem());
                }

                return _cancelTrainingItemCommand;
            }
        }

        /// <summary>
        /// Notifies the parent first and then disposes, which unregisters this instance from
        /// patient-data messages.
        /// </summary>
        public void CloseOption()
        {
            _parent.MachineDetailCloseOption();
            Dispose();
        }

        /// <summary>
        /// An equipment parent treats the item as new and adds it, while a training concept parent
        /// accepts the edits; both close afterwards.
        /// </summary>
        private void OkTrainingItem()
        {
            if (_parent is TrainingEquipmentViewModel)
            {
                (_parent as TrainingEquipmentViewModel).OnTrainingItemAdd(this);
            }
            if (_parent is TrainingConceptViewModelBase)
            {
                (_parent as TrainingConceptViewModelBase).OnTrainingItemConfirmEdits(this);
            }

            CloseOption();
        }

        /// <summary>
        /// Only a training concept parent gets the cancel callback; an equipment parent is just
        /// told to close the option.
        /// </summary>
        private void CancelTrainingItem()
        {
            if (_parent is TrainingConceptViewModelBase)
            {
                (_parent as TrainingConceptViewModelBase).OnTrainingItemCancelEdits();
            }

            CloseOption();
        }

        #endregion  /// Commands



        #region Initialisation

        /// <summary>
        /// If the machine is not found, _Machine and both machine flags keep their defaults.
        /// </summary>
        private void InitialiseNewMachine(int machineID)
        {
            Machine machine = null;

            using (UnitOfWork dataManager = new UnitOfWork())
            {
                machine = dataManager.Machines.GetMachine(machineID);
            }

            if (machine == null) return;

            _Machine = machine;
            IsStrengthMachine = MachineLibrary.IsStrengthMachine(_Machine);
            IsCardioMachine = MachineLibrary.IsCardioMachine(_Machine);
        }

        /// <summary>
        /// Sets the backing fields directly, so the setters' cascades (series regeneration,
        /// reference reloads) do not run before a series list exists.
        /// </summary>
        private void InitialiseNewTrainingItem(int machineID, int patientID)
        {
            PatientID = patientID;
            _isTrainingItemSelected = false;
            _seqNr = 0;

            _inGym = false;
            // The in-gym check applies only to machines flagged with InGym 1, and it uses the
            // exercise currently resolved from the first pair and variant.
            if (_Machine.InGym == 1)
            {
                using (UnitOfWork dataManager = new UnitOfWork())
                {
                    _inGym = dataManager.Exercises.IsExerciseInGym(GetSelectedExerciseID());
                }
            }

            // Machines that are neither strength nor cardio keep a pause of 0.
            using (UnitOfWork dataManager = new UnitOfWork())
            {
                if (IsStrengthMachine)
                {
                    _selectedPause = dataManager.TrainingDefaults.GetTrainingDefaultValue(TrainingDefaultEnum.STRENGTH_PAUSE);
                }
                else if (IsCardioMachine)
                {
                    _selectedPause = dataManager.TrainingDefaults.GetTrainingDefaultValue(TrainingDefaultEnum.CARDIO_PAUSE);
                }
            }

            // The defaults are matched against the option lists; if no option has the default
            // value the selection stays null, and the Value properties fall back.
            _selectedTrainingBase = GetSelectedTrainingBase(TrainingBaseOptions, _defaultSettingTrainingBase);
            _selectedClientAdjust = GetSelectedClientAdjust(ClientCanAdjustOptions, _defaultSettingClientAdjust);
            _selectedTrainingStage = GetSelectedTrainingStage(TrainingStageOptions, TrainStage.TRAIN_POWER);

            // This is the first load with the real PatientID; the earlier call made during
            // InitialiseOptions ran before PatientID was set.
            if (IsStrengthMachine)
            {
                Initialise1RM(patientID);
            }
            else if (IsCardioMachine)
            {
                InitialiseMaxHR(patientID);
            }
            
            // Built last, because the series defaults read the selected base, pair and machine
            // flags set above.
            _seriesList = GenerateNewSeriesList(machineID, GetSelectedExercise());
        }

        
        /// <summary>
        /// Loads the one-rep max for the selected exercise and formats it with the precision of the
        /// machine's first quantity. For example, if a value of 1234 with precision 2 is turned
        /// into a display string by IntWithPrecisionToString, the 1RM unit is then appended.
        /// Without a client, all three values are cleared.
        /// </summary>
        private void Initialise1RM(int patientID)
        {
            if (patientID > 0)
            {
                int oneRM = 0;
                OneRMType type = OneRMType.TEST;
                DateTime date = DateTime.MinValue;

                oneRM = TrainingFormula.Get1RM(patientID, GetSelectedExerciseID(), out type, out date);

                using (UnitOfWork dataProvider = new UnitOfWork())
                {
                    // Precision 0 is used when the machine has no entry for the first quantity.
                    int prec = 0;
                    MachineQuantity mq = dataProvider.MachineQuantities.GetByPrimaryKey(MachineID,
                                                            QuantityIDConversion.Convert(SelectedQuantity1_ID));
                    if (mq != null)
                    {
                        prec = mq.Prec;
                    }

                    OneRMString = ConvertToDisplay.IntWithPrecisionToString(oneRM, prec);
                    OneRMString
                        += " " + dataProvider.Quantities.GetUnit(QuantityID.ONE_RM);

                    OneRMName = Strings.Quantity_1RM;
                }

                // A measured input gets the test label and date; a lower-border value gets the
                // default note; every other type is shown without a suffix.
                switch (type)
                {
                    case OneRMType.TEST:
                        OneRMString += "  (" + Strings.Label_Test
                                       + " " + ConvertToDisplay.GetShortDateFormattedString(date);
                        OneRMString += ")";
                        break;

                    case OneRMType.DEFAULT:
                        OneRMString += "  (" + StringLibrary.Get1RMDefaultString() + ")";
                        break;
                }

                OneRM = oneRM;
                OnPropertyChanged("OneRM");
                OnPropertyChanged("OneRMString");
                OnPropertyChanged("OneRMName");
            }
            else
            {
                OneRM = 0;
                OneRMString = "";
                OneRMName = "";
            }
        }

        /// <summary>
        /// Loads the maximum heart rate with its HR unit and a note on how it was obtained
        /// (Conconi, custom or formula); other types get no note.
        /// </summary>
        private void InitialiseMaxHR(int patientID)
        {
            if (patientID > 0)
            {
                int maxHR = 0;
                MaxHrType type = MaxHrType.CONCONI;
                
                maxHR = TrainingFormula.GetMaxHr(patientID, GetSelectedExerciseID(), out type);
                MaxHrString = maxHR.ToString();

                using (UnitOfWork dataProvider = new UnitOfWork())
                {
                    MaxHrString +=
                        " " + dataProvider.Quantities.GetUnit(QuantityID.HR_BPM);
                }

                switch (type)
                {
                    case MaxHrType.CONCONI:
                        MaxHrString += " (" + StringLibrary.GetHrMaxConconiString() + ")";
                        break;

                    case MaxHrType.MANUAL:
                        MaxHrString += " (" + StringLibrary.GetHrMaxCustomString() + ")";
                        break;

                    case MaxHrType.FORMULA:
                        MaxHrString += " (" + StringLibrary.GetHrMaxFormulaString() + ")";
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
        /// Picks the concrete series list from the series type stored for the machine and seeds it
        /// with the default quantities and series count. It returns null for a null exercise or an
        /// unlisted series type.
        /// </summary>
        private SeriesListViewModelBase GenerateNewSeriesList(int machineID, TrainingExerciseViewModel exercise)
        {
            if (exercise == null) return null;

            SeriesListViewModelBase seriesList = null;
            SeriesType seriesType;
            
            using (UnitOfWork dataProvider = new UnitOfWork())
            {
                seriesType = dataProvider.Machines.GetSeriesTypeFromMachine(machineID);
            }

            // The default quantities are read from the current base and pair, so these must be set
            // before this call.
            switch (seriesType)
            {
                case SeriesType.SERIES_STRENGTH:
                    seriesList = new StrengthSeriesListViewModel(this, machineID,
                                                                 GetDefQuantity1(), GetDefQuantity2(),
                                                                 GetDefNumSeries(seriesType), exercise);
                    break;

                case SeriesType.SERIES_CARDIO:
                    seriesList = new CardioSeriesListViewModel(this, machineID,
                                                               GetDefQuantity1(), GetDefQuantity2(),
                                                               GetDefNumSeries(seriesType), exercise);
                    break;

                case SeriesType.SERIES_MILL:
                    seriesList = new MillSeriesListViewModel(this, machineID,
                                                             GetDefQuantity1(), GetDefQuantity2(),
                                                             GetDefNumSeries(seriesType), exercise);
                    break;

                case SeriesType.SERIES_MOTION:
                    seriesList = new MotionSeriesListViewModel(this, machineID,
                                                               GetDefQuantity1(), GetDefQuantity2(),
                                                               GetDefNumSeries(seriesType), exercise);
                    break;
            }

            return seriesList;
        }
        
        
        /// <summary>
        /// Copies an existing item into backing fields without triggering the setter cascades, so
        /// the item's own series values survive. Selections are looked up in this instance's option
        /// lists, so bindings receive items that exist in those lists.
        /// </summary>
        protected void CopyItemValues(TrainItemViewModelBase item)
        {
            if (item == null) return;

            PatientID = item.PatientID;
            _Machine = item._Machine;
            IsStrengthMachine = item.IsStrengthMachine;
            IsCardioMachine = item.IsCardioMachine;
            _isTrainingItemSelected = item.IsTrainingItemSelected;
            _seqNr = item.SeqNr;
            _inGym = item.InGym;

            // Returns null if the item's pair is not among this machine's current exercises.
            _selectedQuantityCombo = GetQuantityComboFromIDs(item.SelectedQuantity1_ID, item.SelectedQuantity2_ID);
            _listExtraOption = (from e in _exerciseOptions
                                where e.Quantity1ID == SelectedQuantity1_ID && e.Quantity2ID == SelectedQuantity2_ID
                                orderby e.ExerciseID select e.Name).ToList();
            // Searched in the variant list built for the item's pair; a name not found there
            // becomes an empty string.
            _selectedExtraOption = GetExtraOptionFromName(item.SelectedExtraOption);
            _selectedPause = item.SelectedPause;
            _selectedTrainingBase = GetSelectedTrainingBase(TrainingBaseOptions, item.SelectedTrainingBaseValue);
            _selectedClientAdjust = GetSelectedClientAdjust(ClientCanAdjustOptions, item.SelectedClientCanAdjustValue);
            _selectedTrainingStage = GetSelectedTrainingStage(TrainingStageOptions, item.SelectedTrainingStageValue);

            OneRM = item.OneRM;
            OneRMString = item.OneRMString;
            OneRMName = item.OneRMName; 

            MaxHR = item.MaxHR;
            MaxHrString = item.MaxHrString; 

            // Copies the item's series into a new list owned by this instance, so edits do not
            // touch the item's list until they are confirmed.
            _seriesList = GenerateExistingSeriesList(item.MachineID, item.SeriesList);
        }

        /// <summary>
        /// Copy-constructs a list of the machine's series type with this instance as owner; a null
        /// source or an unlisted series type gives null.
        /// </summary>
        private SeriesListViewModelBase GenerateExistingSeriesList(int machineID, SeriesListViewModelBase seriesList)
        {
            if (seriesList == null) return null;

            SeriesListViewModelBase newSeriesList = null;
            SeriesType seriesType;

            using (UnitOfWork dataProvider = new UnitOfWork())
            {
                seriesType = dataProvider.Machines.GetSeriesTypeFromMachine(machineID);
            }

            switch (seriesType)
            {
                case SeriesType.SERIES_STRENGTH:

                    // The as cast yields null when the source list is of another concrete type;
                    // the copy constructor then receives null.
                    newSeriesList = new StrengthSeriesListViewModel(this, seriesList as StrengthSeriesListViewModel);
                    break;

                case SeriesType.SERIES_CARDIO:
                    newSeriesList = new CardioSeriesListViewModel(this, seriesList as CardioSeriesListViewModel);
                    break;

                case SeriesType.SERIES_MILL:
                    newSeriesList = new MillSeriesListViewModel(this, seriesList as MillSeriesListViewModel);
                    break;

                case SeriesType.SERIES_MOTION:
                    newSeriesList = new MotionSeriesListViewModel(this, seriesList as MotionSeriesListViewModel);
                    break;

            }

            return newSeriesList;
        }

        /// <summary>
        /// Both values in fixed order: UNLIMITED first, then LIMITED, each with its localised label.
        /// </summary>
        private List<OptionClientAdjust> InitialiseClientCanAdjustOptions()
        {
            return new List<OptionClientAdjust>
                        {
                            new OptionClientAdjust(StringLibrary.GetTrainingClientAdjustment(TrainingClientAdjustment.UNLIMITED),
                                                   TrainingClientAdjustment.UNLIMITED),
                            new OptionClientAdjust(StringLibrary.GetTrainingClientAdjustment(TrainingClientAdjustment.LIMITED),
                                                   TrainingClientAdjustment.LIMITED)
                        };
        }

        /// <summary>
        /// Warm-up, train and cool-down, in that fixed order.
        /// </summary>
        private List<OptionTrainingStage> InitialiseTrainingStageOptions()
        {
            return new List<OptionTrainingStage>
                        {
                            new OptionTrainingStage(Strings.TrainStage_Warmup, TrainStage.WARMING_UP),
                            new OptionTrainingStage(Strings.TrainStage_Train, TrainStage.TRAIN_POWER),
                            new OptionTrainingStage(Strings.TrainStage_CoolDown, TrainStage.COOLING_DOWN)
                        };
        }

        #endregion  /// Initialisation


        
        #region Utilities

        /// <summary>
        /// Unregistering happens only on an explicit dispose. If it throws, the error is logged,
        /// disposed stays false so a later call tries again, and base.Dispose still runs from
        /// finally.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                try
                {
                    if (disposing)
                    {
                        UnregisterMessages();
                    }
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


        /// <summary>
        /// Default for the first series quantity. For strength, a relative basis returns the stored
        /// relative default as is, while any other basis converts that default against the machine
        /// quantity's MaxVal. Cardio heart-rate exercises do the same with the machine's
        /// HR-relative default. Other cardio pairs use the absolute cardio default. It returns 0 if
        /// the quantity entry is missing, the machine is neither type, or any read throws.
        /// </summary>
        private int GetDefQuantity1()
        {
            MachineQuantity mq;
            
            int val1, val2;

            try
            {
                using (UnitOfWork dataManager = new UnitOfWork())
                {
                    if (IsStrengthMachine)
                    {
                        TrainingTargetBasis basis = SelectedTrainingBaseValue;
                        switch (basis)
                        {
                            case TrainingTargetBasis.TEST_RESULT:
                                return dataManager.TrainingDefaults.GetDefStrengthRelativeValue();

                            default:
                                {
                                    mq = dataManager.MachineQuantities.GetByPrimaryKey(MachineID,
                                                                        QuantityIDConversion.Convert(SelectedQuantity1_ID));
                                    if (mq != null)
                                    {
                                        val1 = dataManager.TrainingDefaults.GetDefStrengthRelativeValue();
                                        val2 = mq.MaxVal;
                                        // For example, a relative default of val1 on a quantity
                                        // whose MaxVal is val2 is turned by TrainingFormula into
                                        // an absolute value for this machine.
                                        return TrainingFormula.GetPercentOfAbsoluteValueForMachine(mq, val1, val2);
                                    }
                                    else
                                    {
                                        return 0;
                                    }
                                }
                        }
                    }
                    else if (IsCardioMachine && IsHrExercise)
                    {
                        TrainingTargetBasis basis = SelectedTrainingBaseValue;
                        switch (basis)
                        {
                            case TrainingTargetBasis.TEST_RESULT:
                                return dataManager.TrainingDefaults.GetDefHRMaxRelativeValue(MachineID);

                            default:
                                {
                                    mq = dataManager.MachineQuantities.GetByPrimaryKey(MachineID,
                                                                        QuantityIDConversion.Convert(SelectedQuantity1_ID));
                                    if (mq != null)
                                    {
                                        val1 = dataManager.TrainingDefaults.GetDefHRMaxRelativeValue(MachineID);
                                        val2 = mq.MaxVal;
                                        return TrainingFormula.GetPercentOfAbsoluteValueForMachine(mq, val1, val2);
                                    }
                                    else
                                    {
                                        return 0;
                                    }
                                }
                        }
                    }
                    else if (IsCardioMachine)
                    {
                        // Non-HR cardio quantities have no relative form, so the basis is not
                        // consulted here.
                        return dataManager.TrainingDefaults.GetDefCardioAbsoluteValue(MachineID, SelectedQuantity1_ID);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the series list is built with 0 rather than
                // failing.
                ErrorLogFile.LogException(ex);
            }

            return 0;
        }

        /// <summary>
        /// Default for the second series quantity. Strength uses an absolute default per quantity,
        /// cardio one per machine and quantity; otherwise, or on error, it returns 0.
        /// </summary>
        private int GetDefQuantity2()
        {
            try
            {
                using (UnitOfWork dataManager = new UnitOfWork())
                {
                    if (IsStrengthMachine)
                    {
                        return dataManager.TrainingDefaults.GetDefStrengthAbsoluteValue(SelectedQuantity2_ID);
                    }
                    else if (IsCardioMachine)
                    {
                        return dataManager.TrainingDefaults.GetDefCardioAbsoluteValue(MachineID, SelectedQuantity2_ID);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
            }

            return 0;
        }

        /// <summary>
        /// Reads the default series count for the series type; strength uses its own setting, while
        /// cardio, mill and motion share the cardio setting. An unknown type or a failed read gives
        /// 0.
        /// </summary>
        private int GetDefNumSeries(SeriesType seriesType)
        {
            int numSeries;

            try
            {
                using (UnitOfWork dataManager = new UnitOfWork())
                {
                    switch (seriesType)
                    {
                        case SeriesType.SERIES_STRENGTH:
                            numSeries
                                = dataManager.TrainingDefaults.GetTrainingDefaultValue(TrainingDefaultEnum.STRENGTH_SERIES);
                            break;

                        case SeriesType.SERIES_CARDIO:
                            numSeries
                                = dataManager.TrainingDefaults.GetTrainingDefaultValue(TrainingDefaultEnum.CARDIO_STEPS);
                            break;

                        case SeriesType.SERIES_MILL:
                            numSeries
                                = dataManager.TrainingDefaults.GetTrainingDefaultValue(TrainingDefaultEnum.CARDIO_STEPS);
                            break;

                        case SeriesType.SERIES_MOTION:
                            numSeries
                                = dataManager.TrainingDefaults.GetTrainingDefaultValue(TrainingDefaultEnum.CARDIO_STEPS);
                            break;

                        default:
                            numSeries = 0;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogFile.LogException(ex);
                numSeries = 0;
            }

            return numSeries;
        }

        /// <summary>
        /// Matches the ordered pair exactly; a null list counts as not containing it.
        /// </summary>
        private bool ContainsCombinedQuantity(List<QuantityCombinedViewModel> list,
                                              QuantityID q1, QuantityID q2)
        {
            if (list != null)
            {
                foreach (QuantityCombinedViewModel item in list)
                {
                    if (item.QuantityID1 == q1 && item.QuantityID2 == q2)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        /// <summary>
        /// Returns the instance held in _listQuantityCombo, so the selection is one of the bound
        /// list's own items; it returns null when the list is missing or holds no such pair.
        /// </summary>
        private QuantityCombinedViewModel GetQuantityComboFromIDs(QuantityID quantityID1,
                                                                  QuantityID quantityID2)
        {
            if (_listQuantityCombo != null)
            {
                foreach (QuantityCombinedViewModel item in _listQuantityCombo)
                {
                    if (item.QuantityID1 == quantityID1 && item.QuantityID2 == quantityID2)
                    {
                        return item;
                    }
                }
            }
            
            return null;
        }

        /// <summary>
        /// Returns the matching entry from the variant list, or an empty string when the name is
        /// absent or the list is missing.
        /// </summary>
        private string GetExtraOptionFromName(string name)
        {
            if (_listExtraOption != null)
            {
                foreach (string option in _listExtraOption)
                {
                    if (option == name)
                    {
                        return option;
                    }
                }
            }

            return "";
        }

        /// <summary>
        /// This and the next two helpers return the first option with the wanted value, or null
        /// when the list is null or has no such value.
        /// </summary>
        private OptionTrainingBase GetSelectedTrainingBase(List<OptionTrainingBase> options, 
                                                           TrainingTargetBasis val)
        {
            if (options != null)
            {
                return (from o in options where o.Value == val select o).FirstOrDefault();
            }
            
            return null;
        }

        private OptionClientAdjust GetSelectedClientAdjust(List<OptionClientAdjust> options,
                                                           TrainingClientAdjustment val)
        {
            if (options != null)
            {
                return (from o in options where o.Value == val select o).FirstOrDefault();
            }
            
            return null;
        }

        private OptionTrainingStage GetSelectedTrainingStage(List<OptionTrainingStage> options,
                                                             TrainStage val)
        {
            if (options != null)
            {
                return (from o in options where o.Value == val select o).FirstOrDefault();
            }
            
            return null;
        }

        #endregion  /// Utilities
    }
}
