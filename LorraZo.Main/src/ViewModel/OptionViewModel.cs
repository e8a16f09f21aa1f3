/*
 * Wraps one value of type T with a label and a selection flag so a view can bind to it as an
 * option. The IsSelected setter raises PropertyChanged only on a real change, while InitSelected
 * sets the flag silently for the initial state. The copy constructor duplicates label, value and
 * selection into a new object with no event subscribers.
 */
using System.ComponentModel;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// General option viewmodel, which can be one option container
    /// </summary>
    /// <typeparam name="T"> Type of value container inside.</typeparam>
    public class OptionViewModel<T> : System.ComponentModel.INotifyPropertyChanged
    {
        private readonly string _displayName;
        private bool _isSelected;
        private readonly T _value;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="displayName"> String of option, for instance "On/Off"</param>
        /// <param name="value"> Value which could be enum (for instance TrainingClientAdjust). Int etc.</param>
        public OptionViewModel(string displayName, T value)
        {
            _displayName = displayName;
            _value = value;
            _isSelected = false;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="oldVM"></param>
        public OptionViewModel(OptionViewModel<T> oldVM)
        {
            // A null oldVM throws NullReferenceException here; for a reference type T the copy
            // shares the same value object.
            _displayName = oldVM._displayName;
            _value = oldVM._value;
            _isSelected = oldVM._isSelected;
        }

        /// <summary>
        /// Get display name for the binding to tho. 
        /// </summary>
        public string DisplayName
        {
            get { return _displayName; }
        }

        /// <summary>
        /// Is this option selected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // Setting the same value returns early, so bindings get no redundant notification.
                if (value == _isSelected)
                {
                    return;
                }

                _isSelected = value;
                
                this.OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <returns></returns>
        internal T GetValue()
        {
            return _value;
        }

        /// <summary>
        /// Inits the selected without raising onpropertychanged
        /// </summary>
        /// <param name="isSelected">if set to <c>true</c> [is selected].</param>
        internal void InitSelected(bool isSelected)
        {
            // No PropertyChanged is raised, so a view that is already bound will not see this
            // change; use it before binding or when silence is intended.
            this._isSelected = isSelected;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber leaving between the null
            // check and the call cannot cause a null invocation.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

}
