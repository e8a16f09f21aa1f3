/*
 * Holds the two end points of a line as bindable coordinates, raising a change notification for a
 * coordinate only when its value actually changes.
 */
using System;


namespace LorraZo.Main.ViewModel
{
    public class LineViewModel : ViewModelBase
    {
        private Double _x1;
        private Double _y1;
        private Double _x2;
        private Double _y2;

        /// <summary>
        /// The constructor sets the fields directly, so no notifications are raised for the initial
        /// coordinates.
        /// </summary>
        public LineViewModel(Double x1, Double y1, Double x2, Double y2)
        {
            _x1 = x1;
            _y1 = y1;
            _x2 = x2;
            _y2 = y2;
        }

        public Double X1
        {
            get { return _x1; }
            set
            {
                // The comparison is exact floating-point equality, so any differing value, however
                // small the difference, is stored and notified.
                if (value == _x1)
                    return;

                _x1 = value;

                OnPropertyChanged("X1");
            }
        }

        public Double Y1
        {
            get { return _y1; }
            set
            {
                if (value == _y1)
                    return;

                _y1 = value;

                OnPropertyChanged("Y1");
            }
        }

        public Double X2
        {
            get { return _x2; }
            set
            {
                if (value == _x2)
                    return;

                _x2 = value;

                OnPropertyChanged("X2");
            }
        }

        public Double Y2
        {
            get { return _y2; }
            set
            {
                if (value == _y2)
                    return;

                _y2 = value;

                OnPropertyChanged("Y2");
            }
        }
    }
}
