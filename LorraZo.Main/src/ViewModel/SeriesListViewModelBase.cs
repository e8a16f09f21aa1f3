/*
 * Shared base for the series lists of one exercise. It holds the series count limits, the header
 * text and value ranges (QuantityProperty) of two quantities, the series collection and a
 * formatted total of quantity 2. One constructor copies these settings from another list. The
 * other derives them from the machine and the exercise through short-lived UnitOfWork instances,
 * choosing a relative or absolute quantity 1 from the parent's IsRelativeQ1. Derived classes fill
 * _seriesList and implement AddSeries, RefreshDiagram and OnNewQuantity1. Changes to count, values
 * or pause go through OnSeriesCountChanged and the On...Changed methods, which recompute flags,
 * total and diagram.
 */
namespace LorraZo.Main.ViewModel {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using LorraZo.Business;
    using LorraZo.Common;
    using LorraZo.Common.HelperFunctions;
    using LorraZo.DataAccess.Repositories;
    using LorraZo.Main.ViewModelHelper;
    using LorraZo.Model;
    using static LorraZo.Model.Enums;
    using LorraZo.StringResource;

    /// <summary>
    /// The base model of the SeriesListView classes. 
    /// Contains common properties and methods of the SeriesListViews.
    /// </summary>
    public abstract class SeriesListViewModelBase : ViewModelBase {
        #region Private Fields

        /// <summary>
        /// Lower bound on the series count. DeleteSeries never goes below it, and
        /// SetLastSeriesDeletable compares against it. It is 1 for lists built from an exercise and
        /// 0 when a constructor returns early.
        /// </summary>
        protected int _numSeriesMin;

        /// <summary>
        /// Upper bound used by CanAddSeries. A series type that matches no case in the constructor
        /// leaves it at 0, which keeps AddSeriesCommand disabled.
        /// </summary>
        protected int _numSeriesMax;

        protected string _quantity1Name;

        protected string _quantity1ShortName;

        /// <summary>
        /// Range, step and precision for quantity 1. When relative, these are percentages rather
        /// than machine values.
        /// </summary>
        protected QuantityProperty _prop1;

        protected string _quantity2Name;

        protected string _quantity2ShortName;

        protected QuantityProperty _prop2;

        /// <summary>
        /// Never created in this class; it stays null until a derived class assigns it, and only
        /// some members guard against null.
        /// </summary>
        protected ObservableCollection<SeriesViewModelBase> _seriesList;

        /// <summary>
        /// Formatted sum of quantity 2 over all series, including pauses for durations, with its
        /// unit.
        /// </summary>
        protected string _totalQ2String;

        protected DiagramSeriesViewModel _diagramSeries;

        /// <summary>
        /// Source of IsRelativeQ1 and SelectedPause, which are read on each use rather than cached.
        /// </summary>
        protected IContainerSeries _parent;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SeriesListViewModelBase class.
        /// </summary>
        /// <param name="parent">ContainerSeries</param>
        /// <param name="seriesList">SeriesListViewModelBase</param>
        public SeriesListViewModelBase(IContainerSeries parent, SeriesListViewModelBase seriesList) {
            _parent = parent;
            // Copies the limits and quantity information, but not the series list, the total or
            // the diagram, which start empty.
            if (seriesList == null) {
                return;
            }

            _numSeriesMin = seriesList.NumSeriesMin;
            _numSeriesMax = seriesList.NumSeriesMax;
            _quantity1Name = seriesList.Quantity1Header;
            _quantity1ShortName = seriesList.Quantity1ShortHeader;
            // QuantityProperty is a reference type (CreateSecondaryQuantityCardio can return
            // null), so both lists share the same property objects.
            _prop1 = seriesList.Property1;
            _quantity2Name = seriesList.Quantity2Header;
            _quantity2ShortName = seriesList.Quantity2ShortHeader;
            _prop2 = seriesList.Property2;
        }

        /// <summary>
        /// Initializes a new instance of the SeriesListViewModelBase class.
        /// </summary>
        /// <param name="parent">ContainerSeries</param>
        /// <param name="machineID">Selected machine (Physical test may contain different machines).</param>
        /// <param name="exercise">Exercise used to intialise the exerciseViewModel</param>
        public SeriesListViewModelBase(IContainerSeries parent, int machineID, TrainingExerciseViewModel exercise) {
            _parent = parent;
            if (exercise == null) {
                return;
            }

            var quantity1ID = exercise.Quantity1ID;
            var quantity2ID = exercise.Quantity2ID;
            var exerciseID = exercise.ExerciseID;

            // Lists built from an exercise always keep at least one series.
            _numSeriesMin = MachineConstants.MIN_NUM_SERIES;

            var seriesType = default(SeriesType);
            // The unit of work is disposed as soon as the series type has been read.
            using (UnitOfWork unit = new UnitOfWork()) {
                seriesType = unit.Machines.GetSeriesTypeFromMachine(machineID);
            }

            // There is no default branch, so any other series type leaves _numSeriesMax at 0.
            switch (seriesType) {
                case SeriesType.SERIES_STRENGTH:
                    _numSeriesMax = MachineConstants.MAX_NUM_SERIES_STRENGTH;
                    break;
                case SeriesType.SERIES_CARDIO:
                    _numSeriesMax = MachineConstants.MAX_NUM_SERIES_CARDIO;
                    break;
                case SeriesType.SERIES_MILL:
                    _numSeriesMax = MachineConstants.MAX_NUM_SERIES_MILL;
                    break;

                case SeriesType.SERIES_MOTION:
                    _numSeriesMax = MachineConstants.MAX_NUM_SERIES_MOTION;
                    break;
            }

            // Quantity 1 follows the parent's relative setting; quantity 2 is always absolute.
            if (_parent.IsRelativeQ1) {
                SetRelativeQ1(machineID, quantity1ID);
            }
            else {
                SetAbsoluteQ1(machineID, quantity1ID);
            }

            SetAbsoluteQ2(machineID, quantity2ID);
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets the number of series for this exercise.
        /// </summary>
        public int SeriesCount {
            get {
                // A list that has not been created counts as 0 series, so CanAddSeries can already
                // be true.
                if (_seriesList == null) {
                    return 0;
                }
                return _seriesList.Count;
            }

        }

        /// <summary>
        /// Gets a value indicating whether this Training contains multiple series
        /// </summary>
        public bool ContainsMultipleSeries {
            get { return SeriesCount > 1; }
        }

        /// <summary>
        /// Gets the minimum number of series for this exercise.
        /// </summary>
        public int NumSeriesMin {
            get { return _numSeriesMin; }
        }

        /// <summary>
        /// Gets the maximum number of series for this exercise.
        /// </summary>
        public int NumSeriesMax {
            get { return _numSeriesMax; }
        }

        /// <summary>
        /// Gets the column header of seriesList
        /// </summary>
        public virtual string SeriesNrHeader {
            get { return Strings.Label_Series; }
        }

        /// <summary>
        /// Gets the parameter 1 name header of the exercise
        /// </summary>
        public string Quantity1Header {
            get { return _quantity1Name; }
            set {
                // Equal values return early, so no redundant PropertyChanged is raised.
                if (value == _quantity1Name) {
                    return;
                }

                _quantity1Name = value;
                OnPropertyChanged("Quantity1Header");
            }
        }

        /// <summary>
        /// Gets the short name of the first parameter of the exercise.
        /// </summary>
        public string Quantity1ShortHeader {
            get { return _quantity1ShortName; }
            set {
                if (value == _quantity1ShortName) {
                    return;
                }

                _quantity1ShortName = value;
                OnPropertyChanged("Quantity1ShortHeader");
            }
        }

        /// <summary>
        /// Gets the parameter 2 name header of the exercise
        /// </summary>
        public string Quantity2Header {
            get { return _quantity2Name; }
            set {
                if (value == _quantity2Name) {
                    return;
                }

                _quantity2Name = value;
                OnPropertyChanged("Quantity2Header");
            }
        }

        /// <summary>
        /// Gets the short name of the second parameter of the exercise.
        /// </summary>
        public string Quantity2ShortHeader {
            get { return _quantity2ShortName; }
            set {
                if (value == _quantity2ShortName) {
                    return;
                }

                _quantity2ShortName = value;
                OnPropertyChanged("Quantity2ShortHeader");
            }
        }

        public QuantityProperty Property1 {
            get { return _prop1; }
        }

        public QuantityProperty Property2 {
            get { return _prop2; }
        }

        public bool IsQuantity1Relative {
            // Reads the parent on every get; changes on the parent show here only when the view
            // re-reads this property.
            get { return _parent.IsRelativeQ1; }
        }

        #region Series Properties

        /// <summary>
        /// Gets SeriesList
        /// </summary>
        public ObservableCollection<SeriesViewModelBase> SeriesList {
            get { return _seriesList; }
        }

        /// <summary>
        /// Gets the total durationString of this training exercise, taking in account all series.
        /// </summary>
        public string TotalQ2String {
            get { return _totalQ2String; }
            set {
                if (value == _totalQ2String) {
                    return;
                }

                _totalQ2String = value;
                OnPropertyChanged("TotalQ2String");
            }
        }

        #endregion Series Properties

        #region Diagram Properties

        public DiagramSeriesViewModel DiagramSeries {
            get { return _diagramSeries; }
            set {
                if (value == _diagramSeries) {
                    return;
                }
                _diagramSeries = value;
                OnPropertyChanged("DiagramSeries");
            }
        }

        #endregion Diagram Properties

        #endregion Public Properties

        #region Public Methods

        public abstract void OnNewQuantity1(int newQ1Val, QuantityID q1, int machineID);

        /// <summary>
        /// Writes the header and property fields directly, so no PropertyChanged is raised here for
        /// Quantity1Header, Quantity1ShortHeader or Property1.
        /// </summary>
        public void SetNewQ1Info(QuantityID q1, int machineID) {
            // Set quantity info for header.
            if (_parent.IsRelativeQ1) {
                SetRelativeQ1(machineID, q1);
            }
            else {
                SetAbsoluteQ1(machineID, q1);
            }
        }

        /// <summary>
        /// Returns the series object from SeriesList with number <paramref name="seriesNr"/>
        /// </summary>
        /// <param name="seriesNr">The series number of the required series</param>
        /// <returns>The resulting series object</returns>
        public SeriesViewModelBase GetSeries(int seriesNr) {
            // Matches on SeriesNr, not position, and returns null when no series carries that
            // number.
            return (from s in _seriesList where s.SeriesNr == seriesNr select s).FirstOrDefault();
        }

        public void DeleteSeries(SeriesViewModelBase series) {
            int currentCount = _seriesList.Count;
            // At the minimum the call does nothing; for example, with a minimum of 1 and one
            // series nothing is removed. Remaining series are not renumbered here.
            if (currentCount > _numSeriesMin) {
                _seriesList.Remove(series);
                OnSeriesCountChanged();
            }
        }

        public void OnSeriesCountChanged() {
            // Deletable and number-visibility flags are set first, then count notifications are
            // raised, then the total and the diagram are recomputed.
            SetLastSeriesDeletable();
            SetSeriesNrVisibility();
            OnPropertyChanged("SeriesCount");
            OnPropertyChanged("ContainsMultipleSeries");
            RefreshTotalQ2();
            RefreshDiagram();

            // Could be aggregable test. Also let this object know.
            if (_parent is MachineDetailViewModelBase) {
                (_parent as MachineDetailViewModelBase).OnSeriesCountChanged();
            }
        }

        public void OnQuantity1ValueChanged() {
            RefreshDiagram();
        }

        /// <summary>
        /// Quantity 2 feeds the total, so it refreshes both; quantity 1 only affects the diagram.
        /// </summary>
        public void OnQuantity2ValueChanged() {
            RefreshTotalQ2();
            RefreshDiagram();
        }

        /// <summary>
        /// The pause counts towards the duration total, so a pause change also refreshes it.
        /// </summary>
        public void OnPauseChanged() {
            RefreshTotalQ2();
            RefreshDiagram();
        }

        #endregion Public methods

        #region Protected Methods

        /// <summary>
        /// Reads the angle range of the machine. When there is no row, it returns a default-built
        /// QuantityProperty with nothing copied.
        /// </summary>
        protected static QuantityProperty FillAngleQuantity(int machineID) {
            QuantityID angleQ = QuantityID.ANGLE_PERC;

            MachineQuantity machine = null;
            using (UnitOfWork unit = new UnitOfWork()) {
                machine = unit.MachineQuantities.GetByPrimaryKey(machineID, QuantityIDConversion.Convert(angleQ));
            }

            var prop = machine == null ? new QuantityProperty() :
                                         new QuantityProperty {
                                             QuantityID = angleQ,
                                             Min = machine.MinVal,
                                             Max = machine.MaxVal,
                                             Step = machine.Step,
                                             Prec = machine.Prec
                                         };

            return prop;
        }

        protected abstract void AddSeries();

        protected abstract void RefreshDiagram();

        /// <summary>
        /// Builds a two-line header: the quantity name with its unit, then the machine's allowed
        /// range as [min..max], both formatted with the machine's precision.
        /// </summary>
        protected string QuantityNameAbsolute(int machineID, QuantityID quantityID) {
            string header = "";

            using (UnitOfWork unit = new UnitOfWork()) {
                if (quantityID == QuantityID.HR_BPM) {
                    header = Strings.Label_TrainingZone;
                    string zoneUnit = unit.Quantities.GetUnit(quantityID);
                    // The zone unit is appended only when it is neither empty nor a dash.
                    if ((zoneUnit != "") && (zoneUnit != "-")) {
                        header += " (" + zoneUnit + ")";
                    }
                }
                else {
                    header = unit.Quantities.GetNameAndUnit(quantityID);
                }

                // Add min and max value to header.
                MachineQuantity machineQ = unit.MachineQuantities.GetByPrimaryKey(machineID, QuantityIDConversion.Convert(quantityID));
                // When the machine has no row for this quantity, the range line is left out.
                if (machineQ != null) {
                    int min = machineQ.MinVal;
                    int max = machineQ.MaxVal;
                    int prec = machineQ.Prec;

                    string minStr = ConvertToDisplay.IntWithPrecisionToString(min, prec);
                    string maxStr = ConvertToDisplay.IntWithPrecisionToString(max, prec);

                    header += Environment.NewLine + "[" + minStr + ".." + maxStr + "]";
                }
            }
            return header;
        }

        /// <summary>
        /// Same name logic as QuantityNameAbsolute but without the range, and HR_BPM gets no
        /// unit.
        /// </summary>
        protected string QuantityShortNameAbsolute(int machineID, QuantityID quantityID) {
            string header = "";

            using (UnitOfWork unit = new UnitOfWork()) {
                if (quantityID == QuantityID.HR_BPM) {
                    header = Strings.Label_TrainingZone;
                }
                else {
                    header = unit.Quantities.GetNameAndUnit(quantityID);
                }
            }
            return header;
        }

        /// <summary>
        /// Relative values are percentages, so the headers are prefixed with a percent sign.
        /// Resistance is shown relative to the 1RM label, and HR_BPM names the zone angle
        /// quantity on a second line.
        /// </summary>
        protected string QuantityNameRelative(QuantityID quantityID) {
            string header = "";

            if (quantityID == QuantityID.HR_BPM) {
                using (UnitOfWork unit = new UnitOfWork()) {
                    header = Strings.Label_TrainingZone + Environment.NewLine + "(" + unit.Quantities.GetName(QuantityID.HR_MAX_PERC) + ")";
                }
            }
            else if (quantityID == QuantityID.F_KG) {
                header = "% " + Strings.Quantity_1RM;
            }
            else {
                using (UnitOfWork unit = new UnitOfWork()) {
                    header = "% " + unit.Quantities.GetName(quantityID);
                }
            }

            return header;
        }

        protected string QuantityShortNameRelative(QuantityID quantityID) {
            string header = "";

            if (quantityID == QuantityID.HR_BPM) {
                header = Strings.Label_TrainingZone;
            }
            else if (quantityID == QuantityID.F_KG) {
                header = "% " + Strings.Quantity_1RM;
            }
            else {
                using (UnitOfWork unit = new UnitOfWork()) {
                    header = "% " + unit.Quantities.GetName(quantityID);
                }
            }

            return header;
        }

        /// <summary>
        /// Clears every flag, then marks only the series whose SeriesNr equals Count. Numbers are
        /// expected to run from 1 to Count; for example, with 3 series and a minimum of 1, series 3
        /// becomes deletable.
        /// </summary>
        protected void SetLastSeriesDeletable() {
            if (_seriesList == null) {
                return;
            }

            foreach (SeriesViewModelBase series in _seriesList) {
                series.IsSeriesDeletable = false;
            }

            if (_seriesList.Count > _numSeriesMin) {
                SeriesViewModelBase series = GetSeries(_seriesList.Count);
                // If no series carries number Count, GetSeries returns null and this assignment
                // throws.
                series.IsSeriesDeletable = true;
            }
        }

        protected void SetSeriesNrVisibility() {
            if (_seriesList == null) {
                return;
            }

            // Series numbers are shown only when there are two or more series.
            bool isVisible = _seriesList.Count > 1;
            foreach (SeriesViewModelBase series in _seriesList) {
                series.IsSeriesNrVisible = isVisible;
            }
        }

        protected static string CalculateTotalQ2String(ObservableCollection<SeriesViewModelBase> seriesList, QuantityProperty prop2, 
                                                       int pause) {
            // Property2 can be null, for example when a cardio machine has no row for quantity 2,
            // and the total is then an empty string.
            if (prop2 == null) {
                return "";
            }

            int totalQ2 = CalculateTotalQ2(seriesList, prop2.QuantityID, pause);

            string quantity2Str = "";
            if (prop2.QuantityID == QuantityID.TIME_S) {
                // Durations are totalled in seconds and shown as time; other quantities use the
                // property's precision.
                quantity2Str = TimeConverter.SecsToTime(totalQ2);
            }
            else {
                quantity2Str = ConvertToDisplay.IntWithPrecisionToString(totalQ2, prop2.Prec);
            }

            using (UnitOfWork unit = new UnitOfWork()) {
                string unitAbbr = unit.Quantities.GetUnitFriendly(prop2.QuantityID);
                // A dash means the quantity has no unit, so nothing is appended.
                if (unitAbbr != "-") {
                    quantity2Str += " " + unitAbbr;
                }
            }
            return quantity2Str;
        }
        #endregion Protected methods

        #region Private Methods

        /// <summary>
        /// Sets all three quantity 1 fields together so the header and the range always describe
        /// the same quantity.
        /// </summary>
        private void SetRelativeQ1(int machineID, QuantityID q1) {
            _quantity1Name = QuantityNameRelative(q1);
            _quantity1ShortName = QuantityShortNameRelative(q1);
            _prop1 = CreatePrimaryQuantityRelative(machineID, q1);
        }
        private void SetAbsoluteQ1(int machineID, QuantityID q1) {
            _quantity1Name = QuantityNameAbsolute(machineID, q1);
            _quantity1ShortName = QuantityShortNameAbsolute(machineID, q1);
            _prop1 = CreatePrimaryQuantityAbsolute(machineID, q1);
        }
        private void SetAbsoluteQ2(int machineID, QuantityID q2) {
            _quantity2Name = QuantityNameAbsolute(machineID, q2);
            _quantity2ShortName = QuantityShortNameAbsolute(machineID, q2);
            _prop2 = CreateSecondaryQuantity(machineID, q2);
        }

        /// <summary>
        /// Relative quantities use a fixed range of 5 to 100 percent with step 1, independent of
        /// the machine.
        /// </summary>
        private static QuantityProperty CreatePrimaryQuantityRelative(int machineID, QuantityID q1) {
            // Predefined values.
            var prop = new QuantityProperty {
                        QuantityID = q1,
                        Min = MachineConstants.MIN_TARGET_PERC,
                        Max = MachineConstants.MAX_TARGET_PERC,
                        Step = MachineConstants.STEP_TARGET_PERC,
                        Prec = 0
                    };

            if (q1 == QuantityID.HR_BPM) {
                // For example, 100 − 5 gives a training zone maximum of 95 percent.
                prop.Max -= 5; // 5 % for start.
            }

            return prop;
        }

        private static QuantityProperty CreatePrimaryQuantityAbsolute(int machineID, QuantityID q1) {
            MachineQuantity machine = null;
            using (UnitOfWork unit = new UnitOfWork()) {
                machine = unit.MachineQuantities.GetByPrimaryKey(machineID, QuantityIDConversion.Convert(q1));
            }

            var prop = machine == null ? new QuantityProperty() :
                                         new QuantityProperty {
                                             QuantityID = q1,
                                             Min = machine.MinVal,
                                             Max = machine.MaxVal,
                                             Step = machine.Step,
                                             Prec = machine.Prec
                                         };

            if (q1 == QuantityID.HR_BPM) {
                // Narrows the machine range for training zones. For example, Min 57 and Max 210
                // become 57/0.95 = 60 and 210/1.05 = 200. Convert.ToInt32 rounds to the nearest
                // integer, with ties going to even.
                prop.Min = Convert.ToInt32(prop.Min / 0.95);
                prop.Max = Convert.ToInt32(prop.Max / 1.05);
            }

            return prop;
        }

        private static QuantityProperty CreateSecondaryQuantity(int machineID, QuantityID q2) {
            TypeDevice machineType;
            using (UnitOfWork unit = new UnitOfWork()) {
                machineType = unit.Machines.GetMachineType(machineID);
            }

            QuantityProperty prop;
            // The machine type picks the table: strength uses fixed ranges, cardio uses a fixed
            // duration or machine values, and other types get a default-built property.
            if (machineType == TypeDevice.STRENGTH) {
                prop = CreateSecondaryQuantityStrength(q2);
            }
            else if (machineType == TypeDevice.CARDIO) {
                prop = CreateSecondaryQuantityCardio(machineID, q2);
            }
            else {
                prop = new QuantityProperty();
            }
            return prop;
        }

        private static QuantityProperty CreateSecondaryQuantityStrength(QuantityID q2) {
            QuantityProperty prop;
            switch(q2) {
                // Repetitions range from 1 to 199.
                case QuantityID.REPS:
                    prop = new QuantityProperty {
                                    QuantityID = q2,
                                    Min = MachineConstants.MIN_REPS_STRENGTH,
                                    Max = MachineConstants.MAX_REPS_STRENGTH,
                                    Step = MachineConstants.STEP_REPS_STRENGTH,
                                    Prec = 0
                                };
                    break;
                case QuantityID.TIME_S:
                    // Durations are in seconds: 5 s to 5400 s (90 minutes) in 5-second steps.
                    prop = new QuantityProperty {
                                    QuantityID = q2,
                                    Min = 5,
                                    Max = MachineConstants.MAX_SERIE_TIME, // 90 min
                                    Step = 5,
                                    Prec = 0
                                };
                    break;
                default:
                    prop = new QuantityProperty();
                    break;
            }
            return prop;
        }

        private static QuantityProperty CreateSecondaryQuantityCardio(int machineID, QuantityID q2) {
            QuantityProperty prop;
            if (q2 == QuantityID.TIME_S) {
                // Cardio durations range from 30 s to 5995 s (99 minutes 55 seconds) in 5-second
                // steps.
                prop = new QuantityProperty {
                    QuantityID = q2,
                    Min = MachineConstants.MIN_CARDIO_DURATION,
                    Max = MachineConstants.MAX_CARDIO_DURATION,
                    Step = 5,
                    Prec = 0
                };
            }
            else {
                MachineQuantity machine;
                using (UnitOfWork unit = new UnitOfWork()) {
                    machine = unit.MachineQuantities.GetByPrimaryKey(machineID, QuantityIDConversion.Convert(q2));
                }

                if (machine != null) {
                    prop = new QuantityProperty {
                        QuantityID = q2,
                        Min = machine.MinVal,
                        Max = machine.MaxVal,
                        Step = machine.Step,
                        Prec = machine.Prec
                    };
                }
                else {
                    // A missing machine row gives null rather than an empty property, and
                    // CalculateTotalQ2String handles that null.
                    return null;
                }
            }
            return prop;
        }

        private static int CalculateTotalQ2(ObservableCollection<SeriesViewModelBase> seriesList, QuantityID qID, int pause) {
            // A null or empty list totals 0, so no pause is added for zero series.
            if ((seriesList == null) || (seriesList.Count < 1)) {
                return 0;
            }

            int total = 0;
            foreach (SeriesViewModelBase s in seriesList) {
                total += s.Quantity2Value;
            }

            // When a pause is countable, add the sum of these pauses.
            if (qID == QuantityID.TIME_S) {
                // Pauses fall between series, so there are Count − 1 of them. For example, 3
                // series of 60 with a pause of 30 give 180 + 30 × 2 = 240.
                total += pause * (seriesList.Count - 1);
            }

            return total;
        }

        private void RefreshTotalQ2() {
            // Assigning through the property raises PropertyChanged only when the text actually
            // changes.
            TotalQ2String = CalculateTotalQ2String(_seriesList, Property2, _parent.SelectedPause);
        }

        #endregion Private Methods

        #region Add Series Command
        /// <summary>
        /// The private field for AddSeriesCommand property
        /// </summary>
        private RelayCommand _addSeriesCommand;

        /// <summary>
        /// Gets AddSeriesCommand
        /// </summary>
        public ICommand AddSeriesCommand {
            get {
                // Created once on first access. Because of CanAddSeries, the command is disabled
                // once the list reaches _numSeriesMax.
                return _addSeriesCommand
                    ?? (_addSeriesCommand = new RelayCommand(
                    param => AddSeries(),
                    param => CanAddSeries));
            }
        }
        #endregion

        #region Execution Helpers
        /// <summary>
        /// Indicates whether a new series can be added
        /// </summary>
        private bool CanAddSeries {
            get {
                // For example, with a maximum of 9 and 9 series, adding is not allowed.
                return (SeriesCount < _numSeriesMax);
            }
        }
        #endregion Execution Helpers
    }
}
