/*
 * Holds the editable rows of a training series list. Each row stores two integer quantities and
 * reads their kind, limits, step and precision from its parent list's Property1 and Property2. A
 * change made through the Quantity1Value or Quantity2Value setter raises a property change and
 * then notifies the parent, and deletion is handed to the parent's DeleteSeries. The first
 * quantity is shown as absolute heart rate, relative heart rate or a precision-scaled number; the
 * second is shown as a time or a number. Strength and cardio rows add no behaviour of their own
 * and differ only in type.
 */
using LorraZo.Model;
using static LorraZo.Model.Enums;
using LorraZo.Business;
using LorraZo.Main.ViewModelHelper;
using System.Windows.Input;
using LorraZo.StringResource;
using LorraZo.Common.HelperFunctions;


namespace LorraZo.Main.ViewModel
{
    using static LorraZo.Controller.Msg;
    /// <summary>
    /// Chooses how Quantity1ValueString formats the first quantity; NON_HR covers every quantity
    /// other than heart rate.
    /// </summary>
    public enum Quantity1TypeEnum
    {
        NON_HR,     // Weight or Speed
        HR_ABSOLUTE,
        HR_RELATIVE,
    }

    #region SeriesViewModelBase
    /// <summary>
    /// This view model is a base class for strength series and cardio series
    /// </summary>
    public abstract class SeriesViewModelBase : ViewModelBase, ISeriesViewModel
    {
        #region Fields

        int _seriesNr;                          // Series Number
        int _quantity1Value;
        int _quantity2Value;
        bool _isSeriesDeletable;
        bool _isSeriesNrVisible;
        /// <summary>
        /// Every derived value and every change callback goes through this list, so it must be set
        /// before any property is read.
        /// </summary>
        protected SeriesListViewModelBase _parent; // Parent of the series (collection)

        RelayCommand _deleteSeriesCommand;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// New rows start neither deletable nor showing their number; both flags can be changed
        /// later through their public setters.
        /// </summary>
        public SeriesViewModelBase(SeriesListViewModelBase parent, int seriesNr, int q1Val, int q2Val)
        {
            _parent = parent;

            _seriesNr = seriesNr;
            _quantity1Value = q1Val;
            _quantity2Value = q2Val;
            _isSeriesDeletable = false;
            _isSeriesNrVisible = false;
        }

        /// <summary>
        /// Takes the series number from the caller but copies both values and both flags from the
        /// old row, and attaches the new row to the given parent instead of the old one.
        /// </summary>
        public SeriesViewModelBase(SeriesListViewModelBase parent, int seriesNr, SeriesViewModelBase oldSeries)
        {
            _parent = parent;

            _seriesNr = seriesNr;
            _quantity1Value = oldSeries.Quantity1Value;
            _quantity2Value = oldSeries.Quantity2Value;
            _isSeriesDeletable = oldSeries.IsSeriesDeletable;
            _isSeriesNrVisible = oldSeries.IsSeriesNrVisible;
        }

        #endregion Constructor

        #region Public Properties

        public int SeriesNr
        {
            get
            {
                return _seriesNr;
            }
        }

        /// <summary>
        /// Picks the formatting from Quantity1Type, so the same stored integer reads as heart rate
        /// or as a number depending on the parent's current properties.
        /// </summary>
        public string Quantity1ValueString
        {
            get 
            {
                if (Quantity1Type == Quantity1TypeEnum.HR_ABSOLUTE)
                {
                    return _quantity1Value.ToAbsoluteHR();
                }
                else if (Quantity1Type == Quantity1TypeEnum.HR_RELATIVE)
                {
                    return _quantity1Value.ToRelativeHR();
                }
                else
                {
                    return ConvertToDisplay.IntWithPrecisionToString(_quantity1Value, Quantity1Prec);
                }
            }
        }

        public string Quantity2ValueString
        {
            get 
            {
                if (IsQuantity2Time)
                {
                    return _quantity2Value.SecsToTime();
                }
                else
                {
                    return ConvertToDisplay.IntWithPrecisionToString(_quantity2Value, Quantity2Prec);
                }
            }
        }

        public int Quantity1Value
        {
            get
            {
                return _quantity1Value;
            }
            set
            {
                // Equal values return early, so the parent is not notified for writes that change
                // nothing; otherwise this row's own notification is raised before the parent hears
                // of the change.
                if (value == _quantity1Value)
                {
                    return;
                }

                _quantity1Value = value;

                base.OnPropertyChanged("Quantity1Value");
                _parent.OnQuantity1ValueChanged();
            }
        }

        public int Quantity2Value
        {
            get
            {
                return _quantity2Value;
            }
            set
            {
                if (value == _quantity2Value)
                {
                    return;
                }

                _quantity2Value = value;

                base.OnPropertyChanged("Quantity2Value");
                _parent.OnQuantity2ValueChanged();
            }
        }

        /// <summary>
        /// Trace: a Property1 with QuantityID HR_BPM and a parent IsQuantity1Relative of false
        /// gives HR_ABSOLUTE, and of true gives HR_RELATIVE; any other QuantityID gives NON_HR
        /// whatever the relative flag is.
        /// </summary>
        public Quantity1TypeEnum Quantity1Type
        {
            get
            {
                if (_parent.Property1.QuantityID != QuantityID.HR_BPM)
                {
                    return Quantity1TypeEnum.NON_HR;
                }
                else if (!_parent.IsQuantity1Relative)
                {
                    return Quantity1TypeEnum.HR_ABSOLUTE;
                }
                else
                {
                    return Quantity1TypeEnum.HR_RELATIVE;
                }

            }
        }

        /// <summary>
        /// True only when the second property's QuantityID is Time, which makes
        /// Quantity2ValueString format the value through SecsToTime.
        /// </summary>
        public bool IsQuantity2Time
        {
            get
            {
                if (_parent.Property2.QuantityID != QuantityID.TIME_S)
                {
                    return false;
                }

                return true;
            }
        }

        public bool IsSeriesDeletable
        {
            get { return _isSeriesDeletable; }
            set
            {
                if (value == _isSeriesDeletable) return;
                _isSeriesDeletable = value;
                base.OnPropertyChanged("IsSeriesDeletable");
            }
        }

        public bool IsSeriesNrVisible
        {
            get { return _isSeriesNrVisible; }
            set
            {
                if (value == _isSeriesNrVisible) return;
                _isSeriesNrVisible = value;
                base.OnPropertyChanged("IsSeriesNrVisible");
            }
        }

        /// <summary>
        /// These limits are read from the parent's properties on every access, so they follow any
        /// change to Property1 or Property2 without being stored here.
        /// </summary>
        public int Quantity1Min
        {
            get { return _parent.Property1.Min; }
        }
        public int Quantity1Max
        {
            get { return _parent.Property1.Max; }
        }
        public int Quantity1Step
        {
            get { return _parent.Property1.Step; }
        }
        public int Quantity1Prec
        {
            get { return _parent.Property1.Prec; }
        }
        public int Quantity2Min
        {
            get { return _parent.Property2.Min; }
        }
        public int Quantity2Max
        {
            get { return _parent.Property2.Max; }
        }
        public int Quantity2Step
        {
            get { return _parent.Property2.Step; }
        }
        public int Quantity2Prec
        {
            get { return _parent.Property2.Prec; }
        }

        #endregion Public Properties
        #region Interface ISeriesViewModel

        /// <summary>
        /// Unlike the Quantity1Value setter, this writes the field directly, raising no property
        /// change and not calling the parent's OnQuantity1ValueChanged.
        /// </summary>
        public void SetNewQ1Value(int q1Val)
        {
            _quantity1Value = q1Val;
        }

        #endregion Interface ISeriesViewModel
        #region Commands

        public ICommand DeleteSeriesCommand
        {
            get
            {
                if (_deleteSeriesCommand == null)
                {
                    _deleteSeriesCommand = new RelayCommand
                    (
                        param => DeleteSeries()
                    );
                }
                return _deleteSeriesCommand;
            }
        }

        #endregion Commands
        #region Private Methods

        /// <summary>
        /// The row does not remove itself; the parent list decides what deletion does to the
        /// collection.
        /// </summary>
        private void DeleteSeries()
        {
            _parent.DeleteSeries(this);
        }

        #endregion Private Methods
    }
    #endregion SeriesViewModelBase

    #region StrengthSeriesViewModel
    /// <summary>
    /// Strength row: adds only constructors, so all behaviour and formatting come from the base
    /// class.
    /// </summary>
    public class StrengthSeriesViewModel : SeriesViewModelBase
    {

        #region Constructor

        public StrengthSeriesViewModel(SeriesListViewModelBase parent, int seriesNr, int q1Val, int q2Val) :
            base(parent, seriesNr, q1Val, q2Val)
        {
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="seriesNr"></param>
        /// <param name="oldSeries"></param>
        public StrengthSeriesViewModel(SeriesListViewModelBase parent, int seriesNr, SeriesViewModelBase oldSeries) :
            base(parent, seriesNr, oldSeries)
        {

        }

        #endregion Constructor        
    }
    #endregion StrengthSeriesViewModel

    #region CardioSeriesViewModel
    /// <summary>
    /// Cardio row: the same as the strength row, differing only in its type.
    /// </summary>
    public class CardioSeriesViewModel : SeriesViewModelBase
    {

        #region Constructor

        public CardioSeriesViewModel(SeriesListViewModelBase parent, int seriesNr, int q1Val, int q2Val) :
            base(parent, seriesNr, q1Val, q2Val)
        {
        }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="seriesNr"></param>
        /// <param name="oldSeries"></param>
        public CardioSeriesViewModel(SeriesListViewModelBase parent, int seriesNr, SeriesViewModelBase oldSeries) :
            base(parent, seriesNr, oldSeries)
        {

        }

        #endregion Constructor
    }
    #endregion CardioSeriesViewModel
}
