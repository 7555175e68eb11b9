/*
 * Holds editable copies of the start-program settings, with separate executable and argument
 * values for incoming and outgoing calls plus an enabled flag. Initialize fetches the
 * StartProgramSettings object from ConfigurationManager.Current and loads each value through the
 * property setters. Save writes the values back onto that same object but does not persist
 * anything itself; SettingsViewModel.Save persists the configuration afterwards through
 * ApplicationManager. Initialize must run before Save, because the settings field stays null until
 * then.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings.Modules
{
    public class StartProgramSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Kept from Initialize so that Save writes into the same settings object it read from
        /// rather than fetching a new one.
        /// </summary>
        private StartProgramSettings settings;
        private bool isEnabled;
        private string incommingCallExecutable;
        private string incommingCallArguments;
        private string outgoingCallExecutable;
        private string outgoingCallArguments;

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                // Raises the change notification only when the value actually differs, so
                // assigning the current value, for example reloading an unchanged flag, notifies
                // nobody.
                if (value != isEnabled)
                {
                    isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }
        public string IncommingCallExecutable
        {
            get { return incommingCallExecutable; }
            set
            {
                if (value != incommingCallExecutable)
                {
                    incommingCallExecutable = value;
                    OnPropertyChanged("IncommingCallExecutable");
                }
            }
        }
        public string IncommingCallArguments
        {
            get { return incommingCallArguments; }
            set
            {
                if (value != incommingCallArguments)
                {
                    incommingCallArguments = value;
                    OnPropertyChanged("IncommingCallArguments");
                }
            }
        }
        public string OutgoingCallExecutable
        {
            get { return outgoingCallExecutable; }
            set
            {
                if (value != outgoingCallExecutable)
                {
                    outgoingCallExecutable = value;
                    OnPropertyChanged("OutgoingCallExecutable");
                }
            }
        }
        public string OutgoingCallArguments
        {
            get { return outgoingCallArguments; }
            set
            {
                if (value != outgoingCallArguments)
                {
                    outgoingCallArguments = value;
                    OnPropertyChanged("OutgoingCallArguments");
                }
            }
        }

        /// <summary>
        /// Assigns through the public setters rather than the fields, so any view bound to these
        /// properties is notified of every loaded value that differs from the current one.
        /// </summary>
        public override void Initialize()
        {
            settings = ConfigurationManager.Current.GetSetting<StartProgramSettings>();
            IsEnabled = settings.IsEnabled;
            IncommingCallExecutable = settings.IncommingCallExecutable;
            IncommingCallArguments = settings.IncommingCallArguments;
            OutgoingCallExecutable = settings.OutgoingCallExecutable;
            OutgoingCallArguments = settings.OutgoingCallArguments;
        }
        /// <summary>
        /// Only assigns the properties onto the settings object. Calling this before Initialize
        /// dereferences a null settings field.
        /// </summary>
        public void Save()
        {
            settings.IsEnabled = IsEnabled;
            settings.IncommingCallExecutable = IncommingCallExecutable;
            settings.IncommingCallArguments = IncommingCallArguments;
            settings.OutgoingCallExecutable = OutgoingCallExecutable;
            settings.OutgoingCallArguments = OutgoingCallArguments;
        }
    }
}
