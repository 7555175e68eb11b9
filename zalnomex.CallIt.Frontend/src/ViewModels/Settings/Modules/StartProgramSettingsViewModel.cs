/*
 * Edits the settings for starting a program: Initialize fetches a StartProgramSettings object from
 * ConfigurationManager.Current and copies its enabled flag and its incoming and outgoing
 * executables and arguments into bindable properties. Save copies these values back onto that same
 * object. The two Choose methods let the user pick an executable in a file dialog and store it
 * through the same properties, so a bound view is notified. Initialize must run before Save,
 * because the settings object is assigned only there.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.Settings.Modules
{
    using NLog;
    using zalnomex.CallIt.Configuration;
    using zalnomex.CallIt.Frontend.Components.Mvvm;

    public class StartProgramSettingsViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Object fetched in Initialize and written back by Save; it is null until Initialize has
        /// run.
        /// </summary>
        private StartProgramSettings settings;

        /// <summary>
        /// Working values bound to the view; edits change only these until Save copies them onto
        /// settings.
        /// </summary>
        private bool isEnabled;
        private string incommingCallExecutable;
        private string incommingCallArguments;
        private string outgoingCallExecutable;
        private string outgoingCallArguments;

        #endregion

        #region Constructors and Destructors

        public StartProgramSettingsViewModel()
        {
        }

        #endregion

        #region Public Properties

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }

            // Raises the change notification only when the value differs; for example, setting
            // true while it is already true notifies nothing.
            set
            {
                if (value != this.isEnabled)
                {
                    this.isEnabled = value;
                    this.OnPropertyChanged("IsEnabled");
                }
            }
        }

        public string IncommingCallExecutable
        {
            get
            {
                return this.incommingCallExecutable;
            }

            set
            {
                // String != compares contents, so entering the same path again raises no
                // notification; null and an empty string count as different.
                if (value != this.incommingCallExecutable)
                {
                    this.incommingCallExecutable = value;
                    this.OnPropertyChanged("IncommingCallExecutable");
                }
            }
        }

        public string IncommingCallArguments
        {
            get
            {
                return this.incommingCallArguments;
            }

            set
            {
                if (value != this.incommingCallArguments)
                {
                    this.incommingCallArguments = value;
                    this.OnPropertyChanged("IncommingCallArguments");
                }
            }
        }

        public string OutgoingCallExecutable
        {
            get
            {
                return this.outgoingCallExecutable;
            }

            set
            {
                if (value != this.outgoingCallExecutable)
                {
                    this.outgoingCallExecutable = value;
                    this.OnPropertyChanged("OutgoingCallExecutable");
                }
            }
        }

        public string OutgoingCallArguments
        {
            get
            {
                return this.outgoingCallArguments;
            }

            set
            {
                if (value != this.outgoingCallArguments)
                {
                    this.outgoingCallArguments = value;
                    this.OnPropertyChanged("OutgoingCallArguments");
                }
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Assigns through the properties rather than the fields, so a bound view is notified of
        /// each value that differs from the current one; calling this again replaces unsaved edits
        /// with the stored values.
        /// </summary>
        public override void Initialize()
        {
            this.settings = ConfigurationManager.Current.GetSetting<StartProgramSettings>();
            this.IsEnabled = this.settings.IsEnabled;
            this.IncommingCallExecutable = this.settings.IncommingCallExecutable;
            this.IncommingCallArguments = this.settings.IncommingCallArguments;
            this.OutgoingCallExecutable = this.settings.OutgoingCallExecutable;
            this.OutgoingCallArguments = this.settings.OutgoingCallArguments;
        }

        /// <summary>
        /// Only assigns the five values onto the object obtained in Initialize; this method does
        /// not store them anywhere else.
        /// </summary>
        public void Save()
        {
            this.settings.IsEnabled = this.IsEnabled;
            this.settings.IncommingCallExecutable = this.IncommingCallExecutable;
            this.settings.IncommingCallArguments = this.IncommingCallArguments;
            this.settings.OutgoingCallExecutable = this.OutgoingCallExecutable;
            this.settings.OutgoingCallArguments = this.OutgoingCallArguments;
        }

        public void ChooseIncommingCallExecutable()
        {
            // The dialog opens with the current path as its file name; any result other than true
            // leaves the path unchanged.
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.FileName = this.IncommingCallExecutable;
            bool? result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                this.IncommingCallExecutable = dialog.FileName;
            }
        }

        public void ChooseOutgoingCallExecutable()
        {
            // Same flow as the incoming-call chooser, applied to the outgoing-call executable; the
            // arguments are not touched.
            var dialog = new Microsoft.Win32.OpenFileDialog();
            dialog.FileName = this.OutgoingCallExecutable;
            bool? result = dialog.ShowDialog();
            if (result.HasValue && result.Value)
            {
                this.OutgoingCallExecutable = dialog.FileName;
            }
        }
        
        #endregion
    }
}
