/*
 * Adds IDataErrorInfo validation to ViewModelBase. Every property change triggers Validate, which
 * clears the error list and lets the derived OnValidate refill it through AddValidationError. It
 * then raises PropertyChanged for each property with an error, so bound views query the indexer
 * again. The indexer and Error turn the list into message text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace zalnomex.CallIt.Frontend.Components.Mvvm
{
    public abstract class ValidationViewModelBase : ViewModelBase, IDataErrorInfo
    {
        private bool _isValidating;
        private readonly List<ValidationError> _validationErrors = new List<ValidationError>();

        protected ValidationViewModelBase()
        {
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            Validate();
        }

        public ReadOnlyCollection<ValidationError> ValidationErrors
        {
            get { return _validationErrors.AsReadOnly(); }
        }

        public bool HasValidationErrors
        {
            get { return _validationErrors.Count > 0; }
        }

        protected void AddValidationError(string propertyName, string message)
        {
            _validationErrors.Add(new ValidationError(propertyName, message));
        }

        public void Validate()
        {
            // Raising PropertyChanged below re-enters this method through the override above; the
            // flag turns those nested calls into no-ops.
            if (_isValidating) return;

            _isValidating = true;
            _validationErrors.Clear();

            OnValidate();

            foreach (var validationError in _validationErrors)
            {
                // A property with two errors is raised twice.
                OnPropertyChanged(validationError.PropertyName);
            }

            _isValidating = false;
        }

        protected virtual void OnValidate()
        {
        }

        #region Implementation of IDataErrorInfo

        public string this[string columnName]
        {
            get
            {
                // Null only when no property has any error; if only other properties have errors,
                // the result is an empty string. For two errors on one property, "Required" and
                // "Too long", both are returned, each followed by a line break.
                if (_validationErrors.Count == 0)
                    return null;

                var sb = new StringBuilder();
                foreach (var error in _validationErrors.Where(d => d.PropertyName == columnName))
                {
                    sb.AppendLine(error.Message);
                }
                return sb.ToString();
            }
        }

        public string Error
        {
            get
            {
                if (_validationErrors.Count == 0)
                    return null;

                var sb = new StringBuilder();

                _validationErrors.ForEach(d => sb.AppendLine(d.Message));

                return sb.ToString();
            }
        }

        #endregion
    }
}
