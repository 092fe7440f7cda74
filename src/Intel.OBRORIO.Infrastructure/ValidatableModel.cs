/*
 * Checks view model properties against their DataAnnotations attributes and reports the results
 * through INotifyDataErrorInfo. Setters and Validate both end in ValidateProperty, which rewrites
 * the shared error dictionary and raises ErrorsChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Intel.OBRORIO.Infrastructure
{
    /// <summary>
    /// A view model whose properties are validated by their DataAnnotations attributes.
    /// </summary>
    public abstract class ValidatableModel : ViewModelBase, INotifyDataErrorInfo
    {
        /// <summary>
        /// Holds only the properties that failed their last validation, and a key is removed once
        /// its property passes, so Count also answers HasErrors.
        /// </summary>
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors { get { return _errors.Count > 0; } }

        public IEnumerable GetErrors(string propertyName)
        {
            List<string> errors;
            // A null name asks for object-level errors, which are never stored, so it gets an
            // empty sequence, as does any property that passed.
            return propertyName != null && _errors.TryGetValue(propertyName, out errors) ? errors : Enumerable.Empty<string>();
        }

        /// <summary>
        /// Sets the property and validates it.
        /// </summary>
        protected void SetAndValProperty<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            SetProperty(ref field, value, propertyName);
            // This runs even when SetProperty found the value unchanged, so ErrorsChanged is
            // raised on every set.
            ValidateProperty(propertyName, value);
        }

        /// <summary>
        /// Validates every property that carries validation attributes.
        /// </summary>
        public void Validate()
        {
            foreach (var property in GetType().GetProperties().Where(p => p.IsDefined(typeof(ValidationAttribute), true)))
                ValidateProperty(property.Name, property.GetValue(this, null));
        }

        private void ValidateProperty(string propertyName, object value)
        {
            var results = new List<ValidationResult>();
            // For example, a [Required] string set to "" gives one result, and its message is
            // stored under the property's name; setting "a" gives no results and removes that
            // entry.
            Validator.TryValidateProperty(value, new ValidationContext(this) { MemberName = propertyName }, results);

            if (results.Count == 0) _errors.Remove(propertyName);
            else _errors[propertyName] = results.Select(r => r.ErrorMessage).ToList();

            var handler = ErrorsChanged;
            if (handler != null) handler(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
