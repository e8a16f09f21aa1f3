/*
 * Edits one cardio protocol's four values within limits loaded from the database: quantity 1,
 * quantity 2 (shown as time in its header), number of series and pause between series. A derived
 * total and a chart are kept in step with these values. The constructor reads the defaults and
 * limits for the protocol ID; on a read error it shows a status dialog through the Messenger and
 * leaves the values unset. Every value setter calls OnProtocolValueRefreshed, which rebuilds the
 * series list, then the total string, then the diagram. Changes to the total are reported to the
 * parent ProtocolCardioPreviewVM.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using static LorraZo.Model.Enums;
using LorraZo.Common.HelperFunctions;
using LorraZo.Controller;
using LorraZo.StringResource;
using LorraZo.Business;
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Cardio protocol detail properties.
    /// </summary>
    public class ProtocolCardioDetailVM : ViewModelBase
    {
        #region private
        /// <summary>
        /// Height handed to every DiagramSeriesViewModel this class builds.
        /// </summary>
        private const int CANVAS_HEIGHT = 100;

        /// <summary>
        /// Current values. The constructor writes them directly with no refresh or notification;
        /// the public setters always go through OnProtocolValueRefreshed.
        /// </summary>
        private int _q1Value;
        private int _q2Value;
        private int _numSeriesValue;
        private int _pauseValue;
        private DiagramSeriesViewModel _diagramSeries;
        private string _totalQ2String;
        /// <summary>
        /// One entry per series, all with the same quantity 1 and quantity 2. It is rebuilt on each
        /// change and read by both the total and the diagram.
        /// </summary>
        private List<ISeriesViewModel> _seriesList;
        /// <summary>
        /// Hold the quantity ID, limits, step and precision for each target. They stay unset when
        /// the constructor returns early.
        /// </summary>
        private QuantityProperty _prop1;
        private QuantityProperty _prop2;
        private string _q1GraphHeader;
        private string _q2GraphHeader;

        // Parent
        private ProtocolCardioPreviewVM _parent;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor: loads the cardio protocol defaults and limits from DB
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="protCardioID"></param>
        public ProtocolCardioDetailVM(ProtocolCardioPreviewVM parent, string protCardioID)
        {
            // Defaults and limits are read in one unit of work. Either read failing shows a dialog
            // and stops construction there. If both reads succeed but either record is null,
            // nothing is initialised and no dialog is shown.
            this._parent = parent;

            Model.ErrorCodeApp err;
            ProtCardioDef infoProtCardioDef;
            ProtCardioLimit infoProtCardioLimit;
            using (var _unitOfWork = new DataAccess.Repositories.UnitOfWork())
            {
                err = _unitOfWork.TrainingProtCardios.GetProtCardioDefaults(protCardioID, out infoProtCardioDef);
                if (err != Model.ErrorCodeApp.NONE)
                {
                    // The error is shown to the user rather than thrown, so the view model is
                    // still created.
                    GeneralStatusViewModel vm2 = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(err));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm2);
                    return;
                }

                err = _unitOfWork.TrainingProtCardios.GetProtCardioLimits(protCardioID, out infoProtCardioLimit);
                if (err != Model.ErrorCodeApp.NONE)
                {
                    GeneralStatusViewModel vm2 = new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(err));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", vm2);
                    return;
                }
            }

            // Both records are needed, because the targets come from the defaults while quantity
            // IDs and ranges come from the limits.
            if (infoProtCardioDef != null && infoProtCardioLimit != null)
            {
                this._q1Value = infoProtCardioDef.Target1;
                // Quantity 1 moves in whole steps of 1 with precision 0.
                this._prop1 = new QuantityProperty()
                {
                    QuantityID = QuantityIDConversion.Convert(infoProtCardioLimit.Quan1),
                    Min = infoProtCardioLimit.Min1,
                    Max = infoProtCardioLimit.Max1,
                    Prec = 0,
                    Step = 1
                };
                this.Quantity1Header = this.QuantityTitle(_prop1);
                this._q1GraphHeader = this.QuantityShortTitle(_prop1);

                this._q2Value = infoProtCardioDef.Target2;
                // Quantity 2 moves in steps of 5, and its header uses the time format, so its
                // values are treated as seconds.
                this._prop2 = new QuantityProperty()
                {
                    QuantityID = QuantityIDConversion.Convert(infoProtCardioLimit.Quan2),
                    Min = infoProtCardioLimit.Min2,
                    Max = infoProtCardioLimit.Max2,
                    Prec = 0,
                    Step = 5
                };                    
                this.Quantity2Header = this.QuantityTitleTime(_prop2);
                this._q2GraphHeader = this.QuantityShortTitle(_prop2);

                this._numSeriesValue = infoProtCardioDef.Series;
                this.NumSeriesMin = infoProtCardioLimit.MinSeries;
                this.NumSeriesMax = infoProtCardioLimit.MaxSeries;
                this.NumSeriesStep = MachineConstants.STEP_NUM_SERIES;
                this.NumSeriesHeader = this.QuantityTitle(Strings.Label_Series, NumSeriesMin, NumSeriesMax, 0);

                // The pause also steps by 5 and its header range is shown as time.
                this._pauseValue = infoProtCardioDef.Pause;
                this.PauseMin = infoProtCardioLimit.MinPause;
                this.PauseMax = infoProtCardioLimit.MaxPause;
                this.PauseStep = 5;
                this.PauseHeader = this.QuantityTitleTime(Strings.Label_PauseBetweenSeries, PauseMin, PauseMax);

                // local series list which is used by calculations below
                _seriesList = CreateSeriesList(this.NumSeriesValue, this.Quantity1Value, this.Quantity2Value, this.Quantity1Prec);

                // The total is set through the property, so the parent receives OnTotalQ2Updated
                // during construction as well.
                this.TotalQ2String = CalculateTotalQ2String(_seriesList, _prop2, this._pauseValue);

                // charts constructed from local series list
                this.DiagramSeries = CreateDiagramSeriesViewModel();

            }
        }
        #endregion

        #region interface
        /// <summary>
        /// Setting the same value does nothing. A new value rebuilds the series, total and diagram
        /// before the Quantity1Value change is raised.
        /// </summary>
        public int Quantity1Value
        {
            get { return this._q1Value; }
            set
            {
                if (value == this._q1Value)
                    return;

                this._q1Value = value;
                OnProtocolValueRefreshed();
                OnPropertyChanged("Quantity1Value");
            }
        }
        public int Quantity1Min
        {
            get { return this._prop1 == null ? 0 : this._prop1.Min; }
        }
        public int Quantity1Max
        {
            get { return this._prop1 == null ? 0 : this._prop1.Max; }
        }
        public int Quantity1Step
        {
            get { return this._prop1 == null ? 0 : this._prop1.Step; }
        }
        /// <summary>
        /// Passed to every series; the constructor always sets it to 0.
        /// </summary>
        public int Quantity1Prec
        {
            get { return this._prop1 == null ? 0 : this._prop1.Prec; }
        }
        public string Quantity1Header
        {
            get; private set;
        }

        /// <summary>
        /// Quantity 2 feeds the total directly, because the total sums Quantity2Value over all
        /// series.
        /// </summary>
        public int Quantity2Value
        {
            get { return this._q2Value; }
            set
            {
                if (value == this._q2Value)
                    return;

                this._q2Value = value;
                OnProtocolValueRefreshed();
                OnPropertyChanged("Quantity2Value");
            }
        }
        public int Quantity2Min
        {
            get { return this._prop2 == null ? 0 : this._prop2.Min; }
        }
        public int Quantity2Max
        {
            get { return this._prop2 == null ? 0 : this._prop2.Max; }
        }
        public int Quantity2Step
        {
            get { return this._prop2 == null ? 0 : this._prop2.Step; }
        }
        public string Quantity2Header
        {
            get; private set;
        }

        /// <summary>
        /// Sets how many entries CreateSeriesList builds; 0 gives an empty list and a total of 0.
        /// </summary>
        public int NumSeriesValue
        {
            get { return this._numSeriesValue; }
            set
            {
                if (value == this._numSeriesValue)
                    return;

                this._numSeriesValue = value;
                OnProtocolValueRefreshed();
                OnPropertyChanged("NumSeriesValue");

            }
        }
        public int NumSeriesMin
        {
            get; private set;
        }
        public int NumSeriesMax
        {
            get; private set;
        }
        public int NumSeriesStep
        {
            get; private set;
        }
        public string NumSeriesHeader
        {
            get; private set;
        }

        /// <summary>
        /// The pause only changes the total when quantity 2 is training time, but the diagram
        /// always receives it.
        /// </summary>
        public int PauseValue
        {
            get { return this._pauseValue; }
            set
            {
                if (value == this._pauseValue)
                    return;

                this._pauseValue = value;
                OnProtocolValueRefreshed();
                OnPropertyChanged("PauseValue");
            }
        }
        public int PauseMin
        {
            get; private set;
        }
        public int PauseMax
        {
            get; private set;
        }
        public int PauseStep
        {
            get; private set;
        }
        public string PauseHeader
        {
            get; private set;
        }

        /// <summary>
        /// The parent is notified before this property's own change is raised. An identical string
        /// does nothing, so unchanged totals never reach the parent.
        /// </summary>
        public string TotalQ2String
        {
            get { return this._totalQ2String; }
            set
            {
                if (value == this._totalQ2String)
                    return;

                _totalQ2String = value;
                _parent.OnTotalQ2Updated();
                OnPropertyChanged("TotalQ2String");
            }
        }
        /// <summary>
        /// A refresh always assigns a new instance, so the reference check lets the change through
        /// every time.
        /// </summary>
        public DiagramSeriesViewModel DiagramSeries
        {
            get { return this._diagramSeries; }
            set
            {
                if (value == this._diagramSeries)
                    return;

                this._diagramSeries = value;
                OnPropertyChanged("DiagramSeries");
            }
        }
        #endregion

        #region private    
        /// <summary>
        /// Order matters: the total is computed from the fresh series list, and the diagram is
        /// built last because it reads _seriesList, _pauseValue and _totalQ2String from the fields.
        /// </summary>
        private void OnProtocolValueRefreshed()
        {
            this._seriesList = CreateSeriesList(this.NumSeriesValue, this.Quantity1Value, this.Quantity2Value, this.Quantity1Prec);
            this.TotalQ2String = CalculateTotalQ2String(_seriesList, _prop2, this._pauseValue);
            this.DiagramSeries = CreateDiagramSeriesViewModel();

        }
        /// <summary>
        /// Builds numSeries identical series; zero or a negative count gives an empty list. For
        /// example, numSeries 3 with q1 80 and q2 300 gives three series, each holding 80 and 300.
        /// </summary>
        private static List<ISeriesViewModel> CreateSeriesList(int numSeries, int q1, int q2, int q1Prec)
        {
            List<ISeriesViewModel> list = new List<ISeriesViewModel>();
            for (int i = 0; i < numSeries; i++)
            {
                ProtocolSeriesViewModel item = new ProtocolSeriesViewModel(q1, q2, q1Prec);
                if(item != null)
                    list.Add(item);
            }
            return list;
        }
        /// <summary>
        /// Sums Quantity2Value over all series. For training time it adds one pause between each
        /// pair of consecutive series, so 3 series of 300 s with a 60 s pause give 900 + 2 × 60 =
        /// 1020. Other quantities are only summed, for example 3 × 500 = 1500. A null or empty list
        /// gives 0.
        /// </summary>
        private static int CalculateTotalQ2(List<ISeriesViewModel> seriesList, Model.Enums.QuantityID qID, int pause)
        {
            if (seriesList == null || seriesList.Count < 1)
                return 0;

            // total series duration
            int totalDuration = 0;
            foreach (ISeriesViewModel item in seriesList)
            {
                totalDuration += item.Quantity2Value;
            }
            // add 'pauses'
            if (qID == Model.Enums.QuantityID.TIME_S) // different configuration needed for 'training time'
            {
                totalDuration += pause * (seriesList.Count - 1);    //-1 since pause is before next set so no pause for first set
            }

            return totalDuration;
        }
        /// <summary>
        /// Formats the total: training time goes through SecsToTime, any other quantity uses
        /// prop2's precision. The unit is then appended after a space. A null prop2 gives an empty
        /// string.
        /// </summary>
        private static string CalculateTotalQ2String(List<ISeriesViewModel> seriesList, QuantityProperty prop2, int pause)
        {
            if (prop2 == null)
                return "";

            int totalDuration = CalculateTotalQ2(seriesList, prop2.QuantityID, pause);
            string durationString = "";
            if (prop2.QuantityID == Model.Enums.QuantityID.TIME_S)
            {
                durationString = Main.ViewModelHelper.TimeConverter.SecsToTime(totalDuration);
            }
            else
            {
                durationString = ConvertToDisplay.IntWithPrecisionToString(totalDuration, prop2.Prec);          
            }

            // add unit
            using (var _unitOfWork = new DataAccess.Repositories.UnitOfWork())
            {
                string unitString = _unitOfWork.Quantities.GetUnitFriendly(prop2.QuantityID);
                // A unit of "-" is left off, so the total carries no trailing dash.
                if (unitString != "-")
                    durationString = durationString + " " + unitString;
            }

            return durationString;
        }
        private DiagramSeriesViewModel CreateDiagramSeriesViewModel()
        {
            // Reads the current fields, so it must run after the series list, pause and total are
            // up to date.
            return new DiagramSeriesViewModel(this._seriesList, this._pauseValue, this._q2GraphHeader, this._q1GraphHeader, this._totalQ2String, CANVAS_HEIGHT);
        }

        /// <summary>
        /// The first line is the quantity's name and unit from the repository; the second line is
        /// the range formatted with the property's precision. For example, Min 10, Max 200 and Prec
        /// 0 give "[10..200]".
        /// </summary>
        private string QuantityTitle(QuantityProperty prop)
        {
            string str = "";
            using (var _unitOfWork = new DataAccess.Repositories.UnitOfWork())
            {
                str = _unitOfWork.Quantities.GetNameAndUnit(prop.QuantityID);
            }
            string minsStr = Business.ConvertToDisplay.IntWithPrecisionToString(prop.Min, prop.Prec);
            string maxsStr = Business.ConvertToDisplay.IntWithPrecisionToString(prop.Max, prop.Prec);
            str += System.Environment.NewLine + "[" + minsStr + ".." + maxsStr + "]";
            return str;
        }
        private string QuantityTitle(string quan, int min, int max, int prec)
        {
            // Same layout as the overload above, but the label is passed in instead of looked up;
            // it is used for the series count header.
            string minsStr = Business.ConvertToDisplay.IntWithPrecisionToString(min, prec);
            string maxsStr = Business.ConvertToDisplay.IntWithPrecisionToString(max, prec);
            string str = quan + System.Environment.NewLine + "[" + minsStr + ".." + maxsStr + "]";
            return str;
        }
        // quantity is in seconds
        private string QuantityTitleTime(QuantityProperty prop)
        {
            // The first line is the name and unit; the second line shows the range, with Min and
            // Max each converted from seconds by SecsToTime.
            string str = "";
            using (var _unitOfWork = new DataAccess.Repositories.UnitOfWork())
            {
                str = _unitOfWork.Quantities.GetNameAndUnit(prop.QuantityID);
            }
            string minsStr = Main.ViewModelHelper.TimeConverter.SecsToTime(prop.Min);
            string maxsStr = Main.ViewModelHelper.TimeConverter.SecsToTime(prop.Max);
            str += System.Environment.NewLine + "[" + minsStr + ".." + maxsStr + "]";
            return str;
        }
        // quantity is in seconds
        private string QuantityTitleTime(string quan, int min, int max)
        {
            // Used for the pause header, with the label passed in and the range in seconds shown
            // as time.
            string minsStr = Main.ViewModelHelper.TimeConverter.SecsToTime(min);
            string maxsStr = Main.ViewModelHelper.TimeConverter.SecsToTime(max);
            string str = quan + System.Environment.NewLine + "[" + minsStr + ".." + maxsStr + "]";
            return str;
        }

        private string QuantityShortTitle(QuantityProperty prop)
        {
            string str = "";
            // Graph headers carry only the name and unit, without the range line.
            using (var _unitOfWork = new DataAccess.Repositories.UnitOfWork())
            {
                str = _unitOfWork.Quantities.GetNameAndUnit(prop.QuantityID);
            }
            return str;
        }
        #endregion
    }
}
