using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace BasicMvvm
{
    /// <summary>
    /// Provides a base implementation of the INotifyPropertyChanged interface.
    /// </summary>
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Updates the field with the value specified and fires the
        /// PropertyChanged event with the property name, if the current
        /// value of the field is different from the new value.
        /// </summary>
        /// <typeparam name="T">Type of the value being set on the property.</typeparam>
        /// <param name="field">Backing field containing the value being set on the property.</param>
        /// <param name="value">New value being set on the property.</param>
        /// <param name="propertyName">Property name to use in the PropertyChanged event being fired. Omit or pass null to use CallerMemberNameAttribute to default to the name of the calling property/method.</param>
        protected virtual void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            // The static object.Equals handles null on either side and uses the type's own Equals
            // override. An equal value leaves the field untouched and raises nothing.
            if (!Equals(field, value))
            {
                field = value;
                FirePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Event fired when a property value is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires the PropertyChanged event with the property name.
        /// </summary>
        /// <param name="propertyName">Property name to use in the PropertyChanged event being fired. Omit or pass null to use CallerMemberNameAttribute to default to the name of the calling property/method.</param>
        protected void FirePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The default only applies when the argument is omitted. An explicit null throws here,
            // while an empty name is passed on as is.
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            // With no subscribers nothing happens.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
