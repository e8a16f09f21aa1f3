/*
 * Holds one motion training series: the two base quantity targets from SeriesViewModelBase plus an
 * integer angle target. The angle's limits, step and display precision are not stored here. They
 * are read from the parent list when it is a MotionSeriesListViewModel, and fall back to 0
 * otherwise. Changing the angle calls the parent's OnAngleValueChanged, so the list can react when
 * any one series is edited.
 */
using LorraZo.Model;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    public class MotionSeriesViewModel : SeriesViewModelBase
    {


        #region member variables

        /// <summary>
        /// Session target angle value
        /// </summary>
        private int _angleValue;

        #endregion member variables

        #region constructors

        /// <summary>
        /// Constructor to create Series with given target values
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="seriesNr"></param>
        public MotionSeriesViewModel(SeriesListViewModelBase parent, int seriesNr, int q1Val, int q2Val, int angleVal)
            : base(parent, seriesNr, q1Val, q2Val)
        {
            // Stored raw as an integer in the parent's precision format; no range check against
            // AngleMin or AngleMax is made here.
            _angleValue = angleVal;
        }

        /// <summary>
        /// Constructor that copies the old series
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="seriesNr"></param>
        /// <param name="oldSeries"></param>
        public MotionSeriesViewModel(SeriesListViewModelBase parent, int seriesNr, SeriesViewModelBase oldSeries) 
            : base(parent, seriesNr, oldSeries)
        {
            // The angle is copied only from another motion series; any other series type leaves it
            // at 0, while the base constructor copies the shared targets.
            if (oldSeries is MotionSeriesViewModel)
            {
                _angleValue = (oldSeries as MotionSeriesViewModel)._angleValue;
            }
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Converts the precision format into string value
        /// </summary>
        public string AngleValueString
        {
            get
            {
                // Formats the raw integer with the parent's precision, so the text depends on
                // AnglePrec at the moment it is read.
                return ConvertToDisplay.IntWithPrecisionToString(_angleValue, AnglePrec);
            }
        }

        /// <summary>
        /// Gets or sets the AngleValue
        /// </summary>
        public int AngleValue
        {
            get { return _angleValue; }
            set
            {
                // Equal values return early, so the parent is not called for writes that change
                // nothing.
                if (value == _angleValue)
                    return;
                _angleValue = value;
                OnPropertyChanged("AngleValue");

                (_parent as MotionSeriesListViewModel).OnAngleValueChanged();
            }
        }

        /// <summary>
        /// Gets the lower boundary for the angle property
        /// </summary>
        /// <value>The min angle.</value>
        public int AngleMin
        {
            get
            {
                if (_parent is MotionSeriesListViewModel)
                {
                    // The bounds come from the parent's angle quantity property, which every
                    // series in the list reads; any other parent gives 0 for min, max, step and
                    // precision.
                    return (_parent as MotionSeriesListViewModel).AngleProperty.Min;
                }
                return 0;
            }

        }


        /// <summary>
        /// Gets the upper boundary for the angle property
        /// </summary>
        public int AngleMax
        {
            get
            {
                if (_parent is MotionSeriesListViewModel)
                {
                    return (_parent as MotionSeriesListViewModel).AngleProperty.Max;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the stepwidth for the angle property.
        /// </summary>
        public int AngleStep
        {
            get
            {
                if (_parent is MotionSeriesListViewModel)
                {
                    return (_parent as MotionSeriesListViewModel).AngleProperty.Step;
                }
                return 0;
            }
        }

        /// <summary>
        /// Gets the precision for the angle property.
        /// </summary>
        public int AnglePrec
        {
            get
            {
                if (_parent is MotionSeriesListViewModel)
                {
                    return (_parent as MotionSeriesListViewModel).AngleProperty.Prec;
                }
                return 0;
            }
        }

        #endregion properties

    }
}
