/*
 * Holds the editable settings of one strength protocol and keeps a series list, a total and a
 * diagram in step with them. The constructor reads the defaults and limits for the given ID
 * through a UnitOfWork. The defaults become the starting values: two quantities, the number of
 * series and the pause. The limits become the ranges and range headers. Every change to one of the
 * four values rebuilds the list of identical series, recomputes the total text and replaces the
 * diagram, in that order. Each total change is reported to the parent preview, so its header stays
 * current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LorraZo.DataAccess.Repositories;
using LorraZo.Model;
using static LorraZo.Model.Enums;
using static LorraZo.Controller.Logger;
using LorraZo.Business;
using LorraZo.Common.HelperFunctions;
using LorraZo.Main.ViewModelHelper;
using LorraZo.StringResource;

namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// This class contains the properties needed to define the protocol strength test to be performed.
    /// The underlying view contains contains a summary of the protocol strength test and a diagram.
    /// </summary>
    public class ProtocolStrengthDetailVM : ViewModelBase
    {
        // Internal constants
        private const int CANVAS_HEIGHT = 100;

        // Internal fields
        private int _q1Value;
        /// <summary>
        /// Backing fields for the four editable values; they are only changed through the property
        /// setters after construction, which trigger the rebuild.
        /// </summary>
        private int _q2Value;
        private int _numSeriesValue;
        private int _pauseValue;
        private DiagramSeriesViewModel _diagramSeries;
        private string _totalQ2String;
        /// <summary>
        /// Replaced as a whole on each value change; never edited in place.
        /// </summary>
        private List<ISeriesViewModel> _seriesList;
        /// <summary>
        /// Hold the quantity ID and Min/Max for each quantity; they are only assigned when both
        /// repository reads succeed.
        /// </summary>
        private QuantityProperty _prop1;
        private QuantityProperty _prop2;
        /// <summary>
        /// Short name-and-unit labels passed to the diagram as axis headers; fixed after
        /// construction.
        /// </summary>
        private string _q1GraphHeader;
        private string _q2GraphHeader;
        /// <summary>
        /// Preview that receives OnTotalQ2Updated whenever the total text changes.
        /// </summary>
        private ProtocolStrengthPreviewVM _parent;

        #region Constructor

        /// <summary>
        /// Initialises the View Model for the Protocol Strength Detail window.
        /// </summary>
        /// <param name="parent">Parent overseeing the current window, needed for delegate function calls.</param>
        /// <param name="protStrengthID">ID of the protocol strength whose defaults and limits are loaded.</param>
        public ProtocolStrengthDetailVM(ProtocolStrengthPreviewVM parent, string protStrengthID)
        {
            // Stored first because the TotalQ2String setter, reached later in this constructor,
            // calls back into the parent.
            _parent = parent;

            ProtStrengthDef stDefaults;
            ProtStrengthLimit stLimits;

            // One unit of work serves both reads and is disposed at the end of the block,
            // including on the early returns.
            using (UnitOfWork uow = new UnitOfWork())
            {
                ErrorCodeApp ecaDef = uow.TrainingProtStrengths.GetProtStrengthDefaults(protStrengthID, out stDefaults);
                
                // On a failed defaults read, a status dialog with the error text is sent and
                // construction stops before the limits are read; every value, range and header
                // keeps its default.
                if (ecaDef != ErrorCodeApp.NONE)
                {
                    GeneralStatusViewModel gsvm =
                        new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(ecaDef));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                    return;
                }

                // Only reached when the defaults read succeeded.
                ErrorCodeApp ecaLim = uow.TrainingProtStrengths.GetProtStrengthLimits(protStrengthID, out stLimits);

                // Same handling as the defaults failure: a status dialog is shown and nothing is
                // initialised.
                if (ecaLim != ErrorCodeApp.NONE)
                {
                    GeneralStatusViewModel gsvm =
                        new GeneralStatusViewModel(Strings.ErrENT_Error, StringLibrary.GetErrorCodeAppString(ecaLim));
                    Messenger.NotifyColleagues("SHOW_DIALOG_STATUS", gsvm);
                    return;
                }
            }

            // Even with Ok codes, a missing record stops construction silently, without a status
            // dialog.
            if (stDefaults == null || stLimits == null)
            {
                return;
            }

            // Q1
            _q1Value = stDefaults.Target1;
            // The range and quantity come from the limits record, while the starting value comes
            // from the defaults; precision 0 and step 1 are fixed for both quantities.
            _prop1 = new QuantityProperty()
            {
                QuantityID = QuantityIDConversion.Convert(stLimits.Quan1),
                Min = stLimits.Min1,
                Max = stLimits.Max1,
                Prec = 0,
                Step = 1
            };

            // Headers are built once here; later value changes never touch them.
            Quantity1Header = QuantityTitle(_prop1);
            _q1GraphHeader = QuantityShortTitle(_prop1);

            // Q2
            _q2Value = stDefaults.Target2;
            // Mirrors the Q1 setup, using the second set of limits and Target2.
            _prop2 = new QuantityProperty()
            {
                QuantityID = QuantityIDConversion.Convert(stLimits.Quan2),
                Min = stLimits.Min2,
                Max = stLimits.Max2,
                Prec = 0,
                Step = 1
            };

            Quantity2Header = QuantityTitle(_prop2);
            _q2GraphHeader = QuantityShortTitle(_prop2);

            // Series
            _numSeriesValue = stDefaults.Series;
            // The series range comes straight from the limits, and each step adds or removes a
            // single series.
            NumSeriesMin = stLimits.MinSeries;
            NumSeriesMax = stLimits.MaxSeries;
            NumSeriesStep = MachineConstants.STEP_NUM_SERIES;
            NumSeriesHeader = QuantityTitle(Strings.Label_Series, NumSeriesMin, NumSeriesMax, 0);

            // Pause
            _pauseValue = stDefaults.Pause;
            PauseMin = stLimits.MinPause;
            PauseMax = stLimits.MaxPause;
            // The pause moves in steps of 5 and is shown as a time, because QuantityTitleTime
            // treats min and max as seconds.
            PauseStep = 5;
            PauseHeader = QuantityTitleTime(Strings.Label_PauseBetweenSeries, PauseMin, PauseMax);

            // Construction fills the backing fields directly, so no setter triggers a rebuild;
            // these three steps repeat OnProtocolValueRefreshed once, in the same order.
            _seriesList = CreateSeriesList(NumSeriesValue, Quantity1Value, Quantity2Value, Quantity1Prec);
            
            // Total
            TotalQ2String = CalculateTotalQ2String(_seriesList, _prop2, PauseValue);

            // Diagram
            DiagramSeries = CreateDiagramSeriesViewModel();
        }
        #endregion
        #region properties

        #region quantity 1

        /// <summary>
        /// Sets and gets the first quantity value.
        /// </summary>
        public int Quantity1Value
        {
            get
            {
                return _q1Value;
            }
            set
            {
                // Returning on an unchanged value avoids a rebuild, which would create new
                // repository lookups and a new diagram.
                if (value == _q1Value)
                {
                    return;
                }

                _q1Value = value;

                // Derived state is rebuilt before the change event, so listeners to Quantity1Value
                // already see the new total and diagram.
                OnProtocolValueRefreshed();
                
                OnPropertyChanged("Quantity1Value");
            }
        }

        /// <summary>
        /// Gets the minimum for the first quantity.
        /// </summary>
        public int Quantity1Min
        {
            get { return _prop1 == null ? 0 : _prop1.Min; }
        }

        /// <summary>
        /// Gets the maximum for the first quantity.
        /// </summary>
        public int Quantity1Max
        {
            get { return _prop1 == null ? 0 : _prop1.Max; }
        }

        /// <summary>
        /// Gets the step size of the first quantity.
        /// </summary>
        public int Quantity1Step
        {
            get { return _prop1 == null ? 0 : _prop1.Step; }
        }

        /// <summary>
        /// Gets the precision of the first quantity.
        /// </summary>
        public int Quantity1Prec
        {
            // Always 0 as set in the constructor; it is passed to every series and used for the Q1
            // range header.
            get { return _prop1 == null ? 0 : _prop1.Prec; }
        }

        /// <summary>
        /// Gets the header text of the first quantity in the for Name+[Min..Max].
        /// </summary>
        public string Quantity1Header { get; private set; }

        #endregion

        #region quantity 2

        /// <summary>
        /// Sets and gets the second quantity value.
        /// </summary>
        public int Quantity2Value
        {
            get
            {
                return _q2Value;
            }
            set
            {
                // Same pattern as Quantity1Value: ignore equal values, rebuild, then notify.
                if (value == _q2Value)
                {
                    return;
                }

                _q2Value = value;

                OnProtocolValueRefreshed();

                OnPropertyChanged("Quantity2Value");
            }
        }

        /// <summary>
        /// Gets the minimum for the second quantity.
        /// </summary>
        public int Quantity2Min
        {
            get { return _prop2 == null ? 0 : _prop2.Min; }
        }

        /// <summary>
        /// Gets the maximum for the second quantity.
        /// </summary>
        public int Quantity2Max
        {
            get { return _prop2 == null ? 0 : _prop2.Max; }
        }

        /// <summary>
        /// Gets the step size of the second quantity.
        /// </summary>
        public int Quantity2Step
        {
            get { return _prop2 == null ? 0 : _prop2.Step; }
        }

        /// <summary>
        /// Gets the header text of the second quantity in the for Name+[Min..Max].
        /// </summary>
        public string Quantity2Header { get; private set; }

        #endregion

        #region series

        /// <summary>
        /// Sets and gets the number of series.
        /// </summary>
        public int NumSeriesValue
        {
            get
            {
                return _numSeriesValue;
            }
            set
            {
                // Changing the count rebuilds the list with that many identical series.
                if (value == _numSeriesValue)
                {
                    return;
                }

                _numSeriesValue = value;

                OnProtocolValueRefreshed();

                OnPropertyChanged("NumSeriesValue");
            }
        }

        /// <summary>
        /// Gets the minimum for the number of series.
        /// </summary>
        public int NumSeriesMin { get; private set; }

        /// <summary>
        /// Gets the maximum for the number of series.
        /// </summary>
        public int NumSeriesMax { get; private set; }

        /// <summary>
        /// Gets the step size of the number of series.
        /// </summary>
        public int NumSeriesStep { get; private set; }

        /// <summary>
        /// Gets the header text of the number of series in the for Name+[Min..Max].
        /// </summary>
        public string NumSeriesHeader { get; private set; }

        #endregion

        #region pause

        /// <summary>
        /// Sets and gets the pause in between the series.
        /// </summary>
        public int PauseValue
        {
            get
            {
                return _pauseValue;
            }
            set
            {
                // The pause affects only the total when Q2 is time, and is passed to the diagram
                // either way.
                if (value == _pauseValue)
                {
                    return;
                }

                _pauseValue = value;

                OnProtocolValueRefreshed();

                OnPropertyChanged("PauseValue");
            }
        }

        /// <summary>
        /// Gets the minimum for the pause.
        /// </summary>
        public int PauseMin { get; private set; }

        /// <summary>
        /// Gets the maximum for the pause.
        /// </summary>
        public int PauseMax { get; private set; }

        /// <summary>
        /// Gets the step size of the pause.
        /// </summary>
        public int PauseStep { get; private set; }

        /// <summary>
        /// Gets the header text of the pause between series in the for Name+[Min..Max].
        /// </summary>
        public string PauseHeader { get; private set; }

        #endregion

        #region total

        /// <summary>
        /// Gets the total Q2 of the series in a more readable format.
        /// </summary>
        public string TotalQ2String 
        {
            get
            {
                return _totalQ2String;
            }
            set
            {
                // Equal strings skip both the parent callback and the change event.
                if (value == _totalQ2String)
                {
                    return;
                }

                _totalQ2String = value;
                // The parent refreshes its own total header from this new value.
                _parent.OnTotalQ2Updated();

                OnPropertyChanged("TotalQ2String");
            }
        }

        #endregion

        /// <summary>
        /// Gets the diagram series view model for the protocol strength details that contains all of the settings.
        /// </summary>
        public DiagramSeriesViewModel DiagramSeries 
        {
            get
            {
                return _diagramSeries;
            }
            set
            {
                // Each rebuild creates a new instance, so this normally raises a change and the
                // view rebinds to the new diagram.
                if (value == _diagramSeries)
                {
                    return;
                }

                _diagramSeries = value;
                OnPropertyChanged("DiagramSeries");
            }
        }

        #endregion

        #region functions

        /// <summary>
        /// This function must be called after any updates to the protocol strength.
        /// </summary>
        private void OnProtocolValueRefreshed()
        {
            // Order matters: the total reads the new series list, and the diagram reads both
            // _seriesList and TotalQ2String, so it must come last.
            _seriesList = CreateSeriesList(NumSeriesValue, Quantity1Value, Quantity2Value, Quantity1Prec);
            TotalQ2String = CalculateTotalQ2String(_seriesList, _prop2, PauseValue);
            DiagramSeries = CreateDiagramSeriesViewModel();
        }

        /// <summary>
        /// Creates a list with the defined number of test series.
        /// </summary>
        /// <param name="numSeries">Number of series.</param>
        /// <param name="q1">Quantity 1 value to put in front of the title.</param>
        /// <param name="q2">Quantity 2 value to put in front of the title.</param>
        /// <returns>List of test series</returns>
        private static List<ISeriesViewModel> CreateSeriesList(int numSeries, int q1, int q2, int q1Prec)
        {
            List<ISeriesViewModel> list = new List<ISeriesViewModel>();

            // Every series gets the same q1, q2 and precision; a count of zero or less yields an
            // empty list.
            for (int i = 0; i < numSeries; ++i)
            {
                ProtocolSeriesViewModel x = new ProtocolSeriesViewModel(q1, q2,q1Prec);

                if (x != null)
                {
                    list.Add(x);
                }
            }

            return list;
        }

        /// <summary>
        /// Calculates the total Q2 of the series including the pauses.
        /// </summary>
        /// <param name="seriesList">List of series.</param>
        /// <param name="qID">The quantity id, used for calculating the length of pauses.</param>
        /// <param name="pause">Number of seconds in the pause between the series.</param>
        /// <returns>The total of Q2.</returns>
        private static int CalculateTotalQ2(List<ISeriesViewModel> seriesList, QuantityID qID, int pause)
        {
            // An empty or null list gives 0 and no pause time, since there is no gap between
            // series.
            if (seriesList == null || seriesList.Count < 1)
            {
                return 0;
            }

            int sum = 0;
            foreach (ISeriesViewModel x in seriesList)
            {
                // Sums the Quantity2Value of every series, so with identical series this is the
                // count times q2.
                sum += x.Quantity2Value;
            }

            // Pauses are added only for time quantities, one per gap: 3 series of 60 s with a 30 s
            // pause give 180 + 30 × 2 = 240 s.
            if (qID == QuantityID.TIME_S)
            {
                sum += pause * (seriesList.Count - 1);
            }

            return sum;
        }

        /// <summary>
        /// Calculates the total Q2 and adds the corresponding unit and a text explanation of it.
        /// </summary>
        /// <param name="seriesList">List of series.</param>
        /// <param name="prop2">Properties regarding the second quantity.</param>
        /// <param name="pause">Number of seconds in the pause between the series.</param>
        /// <returns>Returns a readable string containing the represent of the total of Q2 in the format Total 1000 m.</returns>
        private static string CalculateTotalQ2String(List<ISeriesViewModel> seriesList, QuantityProperty prop2, int pause)
        {
            // Without quantity properties, such as after a failed load, the total text is empty.
            if (prop2 == null)
            {
                return "";
            }

            int total = CalculateTotalQ2(seriesList, prop2.QuantityID, pause);
            
            string size = "";
            // Time totals are formatted from seconds; any other quantity is shown with prop2.Prec
            // decimals, here always 0.
            if (prop2.QuantityID == QuantityID.TIME_S)
            {
                size = TimeConverter.SecsToTime(total);
            }
            else
            {
                size = ConvertToDisplay.IntWithPrecisionToString(total, prop2.Prec);
            }

            // A fresh unit of work is opened on every call, so each value change does a repository
            // lookup for the unit.
            using (UnitOfWork uow = new UnitOfWork())
            {
                string u = uow.Quantities.GetUnitFriendly(prop2.QuantityID);
                // "-" stands for no unit, and the number is then shown alone.
                if (u != "-")
                {
                    size = size + " " + u;
                }
            }
            return size;
        }

        /// <summary>
        /// Creates the diagram series in the graph.
        /// </summary>
        private DiagramSeriesViewModel CreateDiagramSeriesViewModel()
        {
            // Reads the current _seriesList, PauseValue and TotalQ2String, so it must run after
            // they are updated; the Q2 header goes before the Q1 header, with a canvas height of
            // 100.
            return new DiagramSeriesViewModel(_seriesList, PauseValue, _q2GraphHeader, _q1GraphHeader, TotalQ2String, CANVAS_HEIGHT,true);
        }

        /// <summary>
        /// Creates a full header title containing quantity name, unit, [Min .. Max]
        /// </summary>
        /// <param name="prop">The properties containing the quantity.</param>
        /// <returns>A readable title.</returns>
        private string QuantityTitle(QuantityProperty prop)
        {
            // Produces two lines: the repository's name-and-unit text, then the range converted
            // with the quantity's precision in the form [min..max].
            string quantityTitle = "";

            using (UnitOfWork uow = new UnitOfWork())
            {
                quantityTitle = uow.Quantities.GetNameAndUnit(prop.QuantityID);
            }

            string minS = ConvertToDisplay.IntWithPrecisionToString(prop.Min, prop.Prec);
            string maxS = ConvertToDisplay.IntWithPrecisionToString(prop.Max, prop.Prec);

            return quantityTitle + Environment.NewLine + "[" + minS + ".." + maxS + "]";
        }

        /// <summary>
        /// Creates a full header title containing name of a quantity, unit, [Min .. Max]
        /// </summary>
        /// <param name="quan">Name of the quantity.</param>
        /// <param name="min">Min value of the quantity.</param>
        /// <param name="max">Max value of the quantity.</param>
        /// <param name="prec">Precision.</param>
        /// <returns>A readable title.</returns>
        private string QuantityTitle(string quan, int min, int max, int prec)
        {
            // Same two-line layout as the overload above, but the caller supplies the name, so no
            // repository lookup is needed.
            string minS = ConvertToDisplay.IntWithPrecisionToString(min, prec);
            string maxS = ConvertToDisplay.IntWithPrecisionToString(max, prec);

            return quan + Environment.NewLine + "[" + minS + ".." + maxS + "]"; 
        }

        /// <summary>
        /// Creates a full header title containing name of a quantity (probably pause since this function can only handle seconds), [Min .. Max]
        /// </summary>
        /// <param name="quan">Name of the quantity.</param>
        /// <param name="min">Min value of the quantity.</param>
        /// <param name="max">Max value of the quantity.</param>
        /// <returns>A readable title.</returns>
        private string QuantityTitleTime(string quan, int min, int max)
        {
            // Min and max are formatted as times from seconds, unlike the precision-based
            // overloads.
            string minS = TimeConverter.SecsToTime(min);
            string maxS = TimeConverter.SecsToTime(max);

            return quan + Environment.NewLine + "[" + minS + ".." + maxS + "]";
        }

        /// <summary>
        /// Creates a short title line for inside graphs, containing quantity name and unit in the form of: Name \n unit
        /// </summary>
        /// <param name="prop">The properties containing the quantity.</param>
        /// <returns>A readable title.</returns>
        private string QuantityShortTitle(QuantityProperty prop)
        {
            // Same lookup as QuantityTitle, but without the range line, giving the shorter label
            // used inside the diagram.
            string quantityTitle = "";

            using (UnitOfWork uow = new UnitOfWork())
            {
                quantityTitle = uow.Quantities.GetNameAndUnit(prop.QuantityID);
            }

            return quantityTitle;
        }

        #endregion

    }
}
