/*
 * Progress dialog state holding a title, a message and a value kept within Min to Max, which start
 * at 0 and 100.
 */
using System;

namespace LorraZo.Main.ViewModel
{
    public class ProgressBarVM : ViewModelBase
    {
        double _value;

        public ProgressBarVM(String title, String msg)
        {
            this.ProgressTitle = title;
            this.ProgressMsg = msg;
            this.Min = 0;
            this.Max = 100;
            this._value = 0;
        }

        public String ProgressTitle { get; set; }
        public String ProgressMsg { get; set; }
        public int Min { get; set; }
        public int Max { get; set; }

        public double Value
        {
            get { return this._value; }
            set 
            {
                // Out-of-range input is clamped, e.g. 150 stores 100 and -5 stores 0; changing Min
                // or Max later does not re-clamp the stored value.
                if (value > Max)
                    this._value = Max;
                else if (value < Min)
                    this._value = Min;
                else
                    this._value = value;

                this.OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Goes through the setter, so the view is notified of the reset.
        /// </summary>
        public void Reset()
        {
            Value = Min;
        }
    }
}
