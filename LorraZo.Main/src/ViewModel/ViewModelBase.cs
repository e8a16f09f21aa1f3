/*
 * Shared base for the screen models: it carries a display name, a property-change event that
 * several threads can subscribe to, a debug-only property-name check, and the dispose pattern that
 * subclasses extend. Subclasses raise change notifications through OnPropertyChanged, which reads
 * the delegate field that the event's add and remove accessors maintain. Disposal runs through
 * Dispose(bool): a subclass overrides it, releases its own resources, then calls this base
 * version, which only records that disposal happened.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;

namespace LorraZo.Main.ViewModel
{
    /// <summary>
    /// ViewModelBase is a base class that all viewmodels within the system should inherit from.
    /// It provides basic functionality that allows for more code re-use.
    /// 
    /// Equivalent to ModelBase
    /// </summary>
    public abstract class ViewModelBase : DependencyObject, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Backing delegate for PropertyChanged; only the event accessors write it, and
        /// OnPropertyChanged reads it.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        /// <summary>
        /// Set once the base dispose has run; each subclass keeps its own private flag as well.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Constructor.
        /// </summary>
        protected ViewModelBase() { }

        /// <summary>
        /// Gets the name to be displayed.
        /// </summary>
        public virtual String DisplayName { get; set; }

        /// <summary>
        /// Warns the developer if this object does not have
        /// a public property with the specified name. This 
        /// method does not exist in a Release build.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public void VerifyPropertyName(String propertyName)
        {
            // verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                String msg = "Invalid property name: " + propertyName;

                // When the flag is false the unknown name is ignored and the message is dropped.
                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
            }
        }

        /// <summary>
        /// Returns whether an exception is thrown
        /// when an invalid property name is passed to the VerifyPropertyName method.
        /// The default value is false, but subclasses used by unit tests might 
        /// override this property's getter to return true.
        /// </summary>
        protected virtual Boolean ThrowOnInvalidPropertyName { get; private set; }

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free subscribe: combine with a snapshot, then store only if the field still
                // holds that snapshot; if another thread changed it meanwhile, CompareExchange
                // returns the newer value and the loop retries with it, so no concurrent
                // subscription is lost.
                PropertyChangedEventHandler oldHandler, curHandler = this.propertyChanged;
                do
                {
                    oldHandler = curHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)
                    Delegate.Combine(oldHandler, value);
                    curHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, newHandler, oldHandler);
                } while (curHandler != oldHandler);
            }

            remove
            {
                // Same retry loop as add, using Delegate.Remove; removing a handler that was never
                // added leaves the list unchanged.
                PropertyChangedEventHandler oldHandler, curHandler = this.propertyChanged;
                do
                {
                    oldHandler = curHandler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)
                    Delegate.Remove(oldHandler, value);
                    curHandler = System.Threading.Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.propertyChanged, newHandler, oldHandler);
                } while (curHandler != oldHandler);
            }
        }

        /// <summary>
        /// Raises the "PropertyChanged" event allowing it to
        /// be used withing Model classes which inherit from ModelBase.
        /// </summary>
        /// <param name="propertyName">Property name that changed</param>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the field first means a handler removed on another thread after the null
            // check cannot leave a null delegate to invoke; handlers run synchronously on the
            // calling thread.
            PropertyChangedEventHandler tempPropertyChanged = propertyChanged;
            if (tempPropertyChanged != null)
            {
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                tempPropertyChanged(this, args);
            }
        }

        /// <summary>
        /// Used to clean up 'system resources' on objects
        /// which inherit from ModelBase when they are no 
        /// longer needed.
        /// </summary>
        public void Dispose()
        {
            // Suppressing finalization after the cleanup stops the finalizer from running
            // Dispose(false) later for an object already released.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Used to clean up 'system resources' on objects
        /// which inherit from ModelBase when they are no 
        /// longer needed.
        /// </summary>
        /// <param name="disposing">If false<paramref name="disposing"/> the method
        /// has been called by the runtime from inside the destructor and may not reference other
        /// objects, otherwise it is called from the Dispose() method.</param>
        protected virtual void Dispose(Boolean disposing)
        {
            // Repeated calls do nothing after the first.
            if (!disposed)
            {
                disposed = true;
            }
        }

        /// <summary>
        /// Class destructor
        /// </summary>
        ~ViewModelBase()
        {
            // Runs only when Dispose was never called; it passes false so that overrides skip
            // touching other managed objects.
            Dispose(false);
        }
    }
}
