/*
 * Extends a series row with an angle setting, stored as an integer and shown with a decimal
 * precision. The allowed minimum, maximum, step and precision come from the parent list when it is
 * a MillSeriesListViewModel, and are all 0 otherwise. The copying constructor takes the angle from
 * the old series only when that series is also a mill series.
 */
using System;
using LorraZo.Business;

namespace LorraZo.Main.ViewModel
{
    public class MillSeriesViewModel : SeriesViewModelBase
    {
        /// <summary>
        /// Raw integer angle; AnglePrec gives its decimal scale when it is displayed.
        /// </summary>
        private Int32 _angleValue;


        #region Constructor

        public MillSeriesViewModel(SeriesListViewModelBase parent, Int32 seriesNr, Int32 q1Val, Int32 q2Val, Int32 angleVal)
            : base(parent, seriesNr, q1Val, q2Val)
        {
            _angleValue = angleVal;
        }

        //if target is a MillTE --> otherwise it must be created by subsequentTarget!
        public MillSeriesViewModel(SeriesListViewModelBase parent, Int32 seriesNr, SeriesViewModelBase oldSeries)
            : base(parent, seriesNr, oldSeries)
            //special cast: if wrongly called from a (Row-)VM of a different type than MillTE, use the values of base VM!
        {
            // For any other series type the base constructor copies the shared values and the
            // angle stays 0.
            if (oldSeries is MillSeriesViewModel)
                _angleValue = (oldSeries as MillSeriesViewModel)._angleValue;
        }

        #endregion Constructor



        #region ViewModel Properties

        public String AngleValueString
        {
            // The integer is formatted with AnglePrec as its precision; under a parent of another
            // type that precision is 0.
            get { return ConvertToDisplay.IntWithPrecisionToString(_angleValue, this.AnglePrec); }
        }
        public Int32 AngleValue
        {
            get { return _angleValue; }

            set
            {
                // An equal value returns early, so no change notification is raised.
                if (value == _angleValue)
                    return;

                _angleValue = value;

                OnPropertyChanged("AngleValue");
            }
        }

        #region PropsForFaceLogic
        public Int32 AngleMin
        {
            get
            {
                // Each limit is read from the parent's AngleProperty on every access rather than
                // cached in this row.
                if (_parent is MillSeriesListViewModel)
                    return ((MillSeriesListViewModel)_parent).AngleProperty.Min;

                return 0;
            }
        }
        public Int32 AngleMax
        {
            get
            {
                if (_parent is MillSeriesListViewModel)
                    return ((MillSeriesListViewModel)_parent).AngleProperty.Max;

                return 0;
            }
        }
        public Int32 AngleStep
        {
            get
            {
                if (_parent is MillSeriesListViewModel)
                    return ((MillSeriesListViewModel)_parent).AngleProperty.Step;

                return 0;
            }
        }
        public Int32 AnglePrec
        {
            get
            {
                if (_parent is MillSeriesListViewModel)
                    return ((MillSeriesListViewModel)_parent).AngleProperty.Prec;

                return 0;
            }
        }
        #endregion PropsForFaceLogic

        #endregion ViewModel Properties
    }
}
