/*
 * The shared helpers of the view-model layer: the string-keyed Messenger that the parts use to talk to
 * the screens, RelayCommand for the view models' ICommand properties and the ObservableObject base.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace LorraZo.Common.HelperFunctions
{
    /// <summary>
    /// Delivers a message synchronously to every callback registered under its key, in registration
    /// order: the sender may read what a handler set on the parameter as soon as NotifyColleagues
    /// returns. The list is locked, so worker threads may register, unregister and notify.
    /// </summary>
    public class Messenger
    {
        private class Registration
        {
            public string Message;
            public object Target;
            public Action<object> Callback;
        }

        private readonly List<Registration> _registrations = new List<Registration>();
        private readonly object _lock = new object();

        public void Register(string message, Action callback)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            Add(message, callback.Target, parameter => callback());
        }

        public void Register<T>(string message, Action<T> callback)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            Add(message, callback.Target, parameter => callback(parameter == null ? default(T) : (T)parameter));
        }

        /// <summary>
        /// Removes every registration whose callback belongs to the recipient.
        /// </summary>
        public void Unregister(object recipient)
        {
            lock (_lock)
            {
                _registrations.RemoveAll(r => ReferenceEquals(r.Target, recipient));
            }
        }

        public void NotifyColleagues(string message)
        {
            NotifyColleagues(message, null);
        }

        public void NotifyColleagues(string message, object parameter)
        {
            List<Action<object>> callbacks;
            lock (_lock)
            {
                callbacks = _registrations.Where(r => r.Message == message).Select(r => r.Callback).ToList();
            }
            foreach (Action<object> callback in callbacks)
            {
                callback(parameter);
            }
        }

        private void Add(string message, object target, Action<object> callback)
        {
            if (string.IsNullOrEmpty(message)) throw new ArgumentException("message");
            lock (_lock)
            {
                _registrations.Add(new Registration { Message = message, Target = target, Callback = callback });
            }
        }
    }

    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            if (execute == null) throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace LorraZo.Common.HelperFunctions
{
    /// <summary>
    /// Display forms of the integer values of a training series: heart rates and durations.
    /// </summary>
    public static class IntExtensions
    {
        /// <summary>A heart rate in beats per minute, e.g. "120 bpm".</summary>
        public static string ToAbsoluteHR(this int heartRate)
        {
            return heartRate + " bpm";
        }

        /// <summary>A heart rate as a percentage of the maximum heart rate, e.g. "80 %".</summary>
        public static string ToRelativeHR(this int percentage)
        {
            return percentage + " %";
        }

        /// <summary>Seconds as minutes and seconds, e.g. 125 gives "02:05".</summary>
        public static string SecsToTime(this int seconds)
        {
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }
    }
}
