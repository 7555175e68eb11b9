/*
 * Base for diagnostic steps bound to a view. Run clears the flags, lets the subclass write lines
 * into a shared builder through AppendResult, then copies that text to Result. Flag changes raise
 * PropertyChanged so bound views update. Run never clears the builder, so Reset must be called
 * before a repeat run to keep the earlier text from being prepended.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.Diagnostics
{
    using System;
    using System.ComponentModel;
    using System.Text;

    public abstract class SystemDiagnostic : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        
        
        private bool isEnabled;

        private bool isRunning;

        private bool hasCompleted;

        private bool hasError;

        /// <summary>
        /// Collects lines from AppendResult during RunCore; Result only receives its text at the
        /// end of Run.
        /// </summary>
        private StringBuilder resultBuilder;

        protected SystemDiagnostic(string title)
        {
            this.Title = title;

            this.resultBuilder = new StringBuilder();
        }

        public string Title { get; set; }

        public string Result { get; set; }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                // The event is raised only on an actual change, so setting IsEnabled to true twice
                // notifies once.
                if (value != isEnabled)
                {
                    isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
            set
            {
                if (value != isRunning)
                {
                    isRunning = value;
                    OnPropertyChanged("IsRunning");
                }
            }
        }

        public bool HasCompleted
        {
            get
            {
                return hasCompleted;
            }
            set
            {
                if (value != hasCompleted)
                {
                    hasCompleted = value;
                    OnPropertyChanged("HasCompleted");
                }
            }
        }

        public bool HasError
        {
            get
            {
                return hasError;
            }
            set
            {
                if (value != hasError)
                {
                    hasError = value;
                    OnPropertyChanged("HasError");
                }
            }
        }

        public virtual void Run()
        {
            this.IsRunning = true;

            this.HasError = false;

            this.HasCompleted = false;

            this.RunCore();

            // Result is filled before IsRunning turns false, so listeners reacting to that change
            // already read the new text.
            this.Result = this.resultBuilder.ToString();

            this.IsRunning = false;
        }

        protected abstract void RunCore();

        /// <summary>
        /// text is a composite format string, so literal braces in it must be doubled; each call
        /// ends with a line break, giving one line per call.
        /// </summary>
        protected void AppendResult(string text, params object[] arguments)
        {
            this.resultBuilder.AppendFormat(text, arguments);

            this.resultBuilder.AppendLine();
        }

        public override string ToString()
        {
            StringBuilder resultText = new StringBuilder();

            resultText.AppendLine(String.Format("Diagnosestart: {0}", this.Title));

            // The summary reads "ok" unless HasError is set; a Result still null before any Run
            // prints as empty text.
            resultText.AppendLine(String.Format("Diagnoseresult: {0}", this.HasError ? "Error" : "ok"));

            resultText.AppendFormat("DiagnoseText: {0}", this.Result);

            resultText.AppendLine();

            return resultText.ToString();
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a null reference.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void Reset()
        {
            this.IsRunning = false;
            
            this.HasCompleted = false;
            
            this.HasError = false;

            // Result is not cleared here, so it shows the previous run's text until Run is called
            // again.
            this.resultBuilder = new StringBuilder();
        }
    }
}
