using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using BasicMvvm.Validation;


namespace BasicMvvm
{
    /// <summary>
    /// Base for "Model" classes that can contain validation logic.
    /// </summary>
    public abstract class ModelBase : ObservableObject, INotifyDataErrorInfo
    {
        /// <summary>
        /// Validations declared using ValidationAttribute derived attributes.
        /// </summary>
        private static readonly Dictionary<Type, Dictionary<string, List<Tuple<string, ValidationAttribute>>>> _validations =
            new Dictionary<Type, Dictionary<string, List<Tuple<string, ValidationAttribute>>>>();

        /// <summary>
        /// Keeps track of the errors as INotifyDataErrorInfo requires.
        /// </summary>
        private readonly Dictionary<string, string> _errors;


        /// <summary>
        /// Must be implemented by the model to return an error message
        /// for the given property. The method is only called if there
        /// is an error to display for a particular property.
        /// </summary>
        /// <param name="propertyName">Name of the property to get the error message for.</param>
        /// <returns>Error message to display.</returns>
        protected abstract string GetErrorText(string propertyName);


        /// <summary>
        /// Initializes a new ModelBase instance.
        /// </summary>
        public ModelBase()
        {
            // Rules are built once per runtime type, by its first instance, and every later
            // instance of that type shares them.
            if (!_validations.ContainsKey(this.GetType()))
            {
                InitializeValidation(this.GetType());
            }

            // This must exist before SetInitialErrors, which writes to it. Overrides of IsValid
            // and GetErrorText are called from here, before the derived constructor body has run.
            _errors = new Dictionary<string, string>();

            SetInitialErrors();
        }

        /// <summary>
        /// Must be overriden to implement manual property validation
        /// logic for the given property. By default returns true (valid).
        /// The method should return false for the specified property if
        /// there's an error validating that particular property.
        /// </summary>
        /// <param name="propertyName">Name of the property to check validation for. Validate the current property value and set a new value to it if neccesary. The framework will evaluate IsValid() on PropertyChanged notification.</param>
        /// <returns>False if property validation fails; true otherwise.</returns>
        protected virtual bool IsValid(string propertyName)
        {
            return true;
        }

        /// <summary>
        /// Sets the field to the new value and validates the property.
        /// </summary>
        /// <typeparam name="T">Type of the value being set.</typeparam>
        /// <param name="field">Backing field for the property.</param>
        /// <param name="value">New value to set the property to.</param>
        /// <param name="propertyName">Name of the property being set. If omitted, defaults to the calling member.</param>
        protected override void SetProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            base.SetProperty<T>(ref field, value, propertyName);
            ValidateProperty(propertyName);
        }

        private void SetInitialErrors()
        {
            Type type = this.GetType();

            // Every property in the rule map built in InitializeValidation is checked.
            foreach (string propertyName in _validations[type].Keys)
            {
                ValidateProperty(propertyName);
            }
        }

        private void ValidateProperty(string propertyName)
        {
            // This throws KeyNotFoundException unless propertyName is a writable property of the
            // runtime type or of a base model. SetProperty called from a get-only property
            // therefore fails here.
            List<Tuple<string, ValidationAttribute>> validationRules = _validations[this.GetType()][propertyName];

            // No validation attributes of its own to check; propagate IsValid()
            if (!validationRules.Any(r => r.Item1 == propertyName))
            {
                SetError(propertyName, IsValid(propertyName));
            }

            // Run through the ValidationAttribute validators
            foreach (Tuple<string, ValidationAttribute> item in validationRules)
            {
                // This reads the property that owns the attribute. It differs from propertyName
                // when the rule was registered through a dependency.
                var value = this.GetType().GetRuntimeProperties().First(p => p.Name == item.Item1).GetValue(this);

                // Every rule of the owning property is checked, so a passing rule cannot clear the
                // error of a failing one.
                bool isValid = _validations[this.GetType()][item.Item1]
                    .Where(r => r.Item1 == item.Item1)
                    .All(r => r.Item2.IsValid(this, value));

                // The owning property is also validated with the custom method, AND the result
                isValid &= IsValid(item.Item1);

                // The result is filed under the owning property.
                SetError(item.Item1, isValid);
            }
        }

        private void SetError(string propertyName, bool isValid)
        {
            if (isValid && _errors.ContainsKey(propertyName))
            {
                _errors.Remove(propertyName);
            }

            if (!isValid)
            {
                if (_errors.ContainsKey(propertyName))
                {
                    // GetErrorText is called again on each failed check, so the stored message
                    // follows the current state.
                    _errors[propertyName] = this.GetErrorText(propertyName);
                }
                else
                {
                    _errors.Add(propertyName, this.GetErrorText(propertyName));
                }
            }

            FireErrorsChanged(propertyName);

            // There are errors if any of the property errors are set
            this.HasErrors = _errors.Any();

            // This is raised directly rather than through SetProperty. "HasErrors" has no entry in
            // the rule map, and that lookup would throw.
            FirePropertyChanged("HasErrors");
        }

        private static void InitializeValidation(Type type)
        {
            // Writable properties of the type and of its base models, but not ModelBase's HasErrors.
            var properties = type.GetRuntimeProperties().Where(p => p.CanWrite && p.DeclaringType != typeof(ModelBase));

            // Every property has its entry before any rule is listed, so a rule may name a
            // property declared after its own.
            var dict = properties.ToDictionary(p => p.Name, p => new List<Tuple<string, ValidationAttribute>>());

            foreach (var property in properties)
            {
                foreach (var attribute in property.GetCustomAttributes<ValidationAttribute>())
                {
                    // Each rule is listed under its owner and under every property named in
                    // PropertyDependencies, so changing a dependency re-runs the owner's rule.
                    dict[property.Name].Add(Tuple.Create(property.Name, attribute));
                    foreach (var prop in attribute.PropertyDependencies)
                    {
                        // This throws KeyNotFoundException unless the dependency is a writable
                        // property of the model.
                        dict[prop].Add(Tuple.Create(property.Name, attribute));
                    }
                }
            }

            _validations.Add(type, dict);
        }


        #region INotifyDataErrorInfo Support

        /// <summary>
        /// Fired when an entity's validation state changes.
        /// </summary>
        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;


        private void FireErrorsChanged([CallerMemberName] string propertyName = "")
        {
            if (this.ErrorsChanged != null)
            {
                this.ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Returns the current error message associated with a single property, if any.
        /// If no errors have been set, an empty collection is returned.
        /// </summary>
        /// <param name="propertyName">Property to get the errors for.</param>
        /// <returns>Collection containing errors for the specified property, if any.</returns>
        /// <remarks>This model always returns a maximum of one error message per property.</remarks>
        public IEnumerable GetErrors(string propertyName)
        {
            // At most one message is held per property. A name with no entry, including an empty
            // or null one, yields an empty array.
            if (propertyName != null && _errors.ContainsKey(propertyName))
            {
                return new string[] { _errors[propertyName] };
            }

            return new string[0];
        }

        /// <summary>
        /// Gets whether the object is currently in a valid state. A ModelBase
        /// is invalid if any child property or the class itself has any validation errors.
        /// </summary>
        [XmlIgnore]
        public bool HasErrors
        {
            get;
            private set;
        }

        #endregion
    }
}
