/*
 * Keeps a list of validation errors that is rebuilt on each property change and exposes it to WPF
 * binding through IDataErrorInfo. Subclasses add errors in OnValidate via AddValidationError.
 * Validate clears the list, calls OnValidate, then raises PropertyChanged for each property that
 * has an error so bindings read the indexer again.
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
        #region Private Fields

        private readonly List<ValidationError> validationErrors = new List<ValidationError>();
        /// <summary>
        /// Guards against reentry, because the PropertyChanged raised from Validate comes back
        /// through OnPropertyChanged and would start Validate again.
        /// </summary>
        private bool isValidating = false;

        #endregion

        protected ValidationViewModelBase()
        {

        }

        #region Protected Methods

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            this.Validate();
        }


        #endregion

        #region Public Properties

        public ReadOnlyCollection<ValidationError> ValidationErrors
        {
            get
            {
                // A read-only wrapper over the live list, so it shows later validations rather
                // than a snapshot.
                return this.validationErrors.AsReadOnly();
            }
        }


        public bool HasValidationErrors
        {
            get { return this.validationErrors.Count > 0; }
        }

        #endregion

        #region Protected Methods

        protected void AddValidationError(string propertyName, string message)
        {
            this.validationErrors.Add(new ValidationError(propertyName, message));
        }

        #endregion

        #region Public Methods

        public void Validate()
        {
            if (this.isValidating)
            {
                return;
            }

            this.isValidating = true;
            // Cleared first, so OnValidate must add back every error that still applies.
            this.validationErrors.Clear();

            this.OnValidate();

            // A property with two errors is raised twice; properties whose errors just disappeared
            // are not raised here.
            foreach (var validationError in this.validationErrors)
            {
                this.OnPropertyChanged(validationError.PropertyName);
            }

            this.isValidating = false;
        }

        protected virtual void OnValidate()
        {

        }

        #endregion
        #region IDataErrorInfo Members

        public string this[string columnName]
        {
            get
            {
                // Null means no errors at all; once any error exists, a property without errors
                // gets an empty string.
                if (this.validationErrors.Count == 0)
                {
                    return null;
                }

                var errors = new StringBuilder();

                var propertyErrors = this.validationErrors.Where(error => error.PropertyName == columnName);

                foreach (var error in propertyErrors)
                {
                    // Each message ends with a line break, e.g. errors "Required" and "Too long"
                    // on Name give two lines.
                    errors.AppendLine(error.Message);
                }

                return errors.ToString();
            }
        }

        public string Error
        {
            get
            {
                if (this.validationErrors.Count == 0)
                {
                    return null;
                }

                var errors = new StringBuilder();

                this.validationErrors.ForEach((error) => errors.AppendLine(error.Message));

                return errors.ToString();
            }
        }

        #endregion
    }
}
