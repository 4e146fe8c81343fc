using System;
using System.ComponentModel;
using System.Diagnostics;

namespace SyvoDor.Widget
{
    /// <summary>
    /// Implements Bindings (two-way communications related to view) and property change notifications for respective api option settings properties.
    /// </summary>
    public abstract class ObservableObject : INotifyPropertyChanged
    {

        /// <summary>
        /// This method is compiled out of release builds, so calls to it disappear there. It is
        /// never called from within this class.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        public virtual void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;

                if (this.ThrowOnInvalidPropertyName)
                    throw new Exception(msg);
            }
        }

        /// <summary>
        /// The private setter leaves this false unless a subclass overrides it, so an invalid name
        /// produces only an unused message and no exception.
        /// </summary>
        protected virtual bool ThrowOnInvalidPropertyName { get; private set; }

        public virtual void RaisePropertyChanged(string propertyName)
        {
            this.OnPropertyChanged(propertyName);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe on another
        /// thread cannot leave it null at the point of the call.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                PropertyChangedEventArgs e = new PropertyChangedEventArgs(propertyName);
                handler(this, e);
            }
        }
    }
}
