/*
 * Base for diagnostics a UI can bind to: IsEnabled, IsRunning, HasCompleted and HasError raise
 * PropertyChanged, while Title and Result do not. Run clears the flags and calls the subclass's
 * RunCore, which writes lines into a private buffer through AppendResult. The buffer is copied
 * into Result only after RunCore returns. Reset clears the flags and the buffer but leaves Result
 * holding the previous text.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.Diagnostics
{
    using System.ComponentModel;
    using System.Text;

    public abstract class SystemDiagnostic : INotifyPropertyChanged
    {
        private bool isEnabled;

        private bool isRunning;

        private bool hasCompleted;

        private bool hasError;

        /// <summary>
        /// Run never replaces this buffer and only Reset does, so running twice without Reset puts
        /// the second output after the first.
        /// </summary>
        private StringBuilder result;

        public event PropertyChangedEventHandler PropertyChanged;

        protected SystemDiagnostic(string title)
        {
            this.Title = title;
            this.result = new StringBuilder();
        }

        public string Title { get; set; }

        public string Result { get; set; }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            set
            {
                // Setting a flag to its current value raises no PropertyChanged event.
                if (value != this.isEnabled)
                {
                    this.isEnabled = value;
                    this.OnPropertyChanged("IsEnabled");
                }
            }
        }

        public bool IsRunning
        {
            get
            {
                return this.isRunning;
            }

            set
            {
                if (value != this.isRunning)
                {
                    this.isRunning = value;
                    this.OnPropertyChanged("IsRunning");
                }
            }
        }

        public bool HasCompleted
        {
            get
            {
                return this.hasCompleted;
            }

            set
            {
                if (value != this.hasCompleted)
                {
                    this.hasCompleted = value;
                    this.OnPropertyChanged("HasCompleted");
                }
            }
        }

        public bool HasError
        {
            get
            {
                return this.hasError;
            }

            set
            {
                if (value != this.hasError)
                {
                    this.hasError = value;
                    this.OnPropertyChanged("HasError");
                }
            }
        }

        public virtual void Run()
        {
            // A rerun starts as not completed and without error; RunCore must set HasCompleted or
            // HasError itself.
            this.IsRunning = true;
            this.HasError = false;
            this.HasCompleted = false;

            // If RunCore throws, Result keeps its old value and IsRunning stays true.
            this.RunCore();

            this.Result = this.result.ToString();
            this.IsRunning = false;
        }

        protected void AppendResult(string text, params object[] arguments)
        {
            // text is a composite format string: for example, AppendResult("{0} ms", 5) appends "5
            // ms" and then a line break.
            StringBuilder rs = this.result.AppendFormat(text, arguments);
            StringBuilder rs2 = this.result.AppendLine();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder rs = sb.AppendLine("Title: " + this.Title);
            StringBuilder rs2 = sb.AppendLine("Success: " + this.HasCompleted);
            StringBuilder rs3 = sb.AppendLine("Results: " + this.Result);

            return sb.ToString();
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {

            // Copying the delegate first keeps a handler removed after the null check from causing
            // a null reference.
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
            this.result = new StringBuilder();
        }

        protected abstract void RunCore();
    }
}
