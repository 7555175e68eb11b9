/*
 * Edit view model for the Outlook journal options. Initialize copies the enabled flag, the
 * open-before-saving flag and three call templates from OutlookJournalSettings into bindable
 * properties. Save copies them back onto the same settings object without persisting it.
 * Initialize must run before Save, since the constructor leaves _settings unset.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings.Modules
{
    public class OutlookJournalSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Assigned only in Initialize; the properties below hold the edited values until Save
        /// writes them back.
        /// </summary>
        private OutlookJournalSettings _settings;
        private bool _isEnabled;
        private bool _openEntries;
        private string _incomingCallTemplate;
        private string _outgoingCallTemplate;
        private string _missedCallTemplate;

        public OutlookJournalSettingsViewModel()
        {

        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set 
            {
                // Each setter raises PropertyChanged only when the value differs, so assigning the
                // current value stays silent.
                if (value != _isEnabled)
                {
                    _isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public bool OpenEntries
        {
            get { return _openEntries; }
            set 
            {
                if (value != _openEntries)
                {
                    _openEntries = value;
                    OnPropertyChanged("OpenEntries");
                }
            }
        }

        public string IncommingCallTemplate
        {
            get { return _incomingCallTemplate; }
            set 
            {
                // String != compares contents, so assigning equal template text raises no change;
                // null is accepted like any other value.
                if (value != _incomingCallTemplate)
                {
                    _incomingCallTemplate = value;
                    OnPropertyChanged("IncommingCallTemplate");
                }
            }
        }

        public string OutgoingCallTemplate
        {
            get { return _outgoingCallTemplate; }
            set 
            {
                if (value != _outgoingCallTemplate)
                {
                    _outgoingCallTemplate = value;
                    OnPropertyChanged("OutgoingCallTemplate");
                }
            }
        }

        public string MissedCallTemplate
        {
            get { return _missedCallTemplate; }
            set 
            {
                if (value != _missedCallTemplate)
                {
                    _missedCallTemplate = value;
                    OnPropertyChanged("MissedCallTemplate");
                }
            }
        }

        public override void Initialize()
        {
            _settings = ConfigurationManager.Current.GetSetting<OutlookJournalSettings>();


            IsEnabled = _settings.IsEnabled;
            // OpenEntries is the view-side name for OpenEntriesBeforeSaving.
            OpenEntries = _settings.OpenEntriesBeforeSaving;
            IncommingCallTemplate = _settings.IncommingCallTemplate;
            OutgoingCallTemplate = _settings.OutgoingCallTemplate;
            MissedCallTemplate = _settings.MissedCallTemplate;
        }

        public void Save()
        {
            // Values are written field by field onto the object fetched in Initialize; nothing
            // here saves it to storage.
            _settings.IsEnabled = IsEnabled;
            _settings.OpenEntriesBeforeSaving = OpenEntries;
            _settings.IncommingCallTemplate = IncommingCallTemplate;
            _settings.OutgoingCallTemplate = OutgoingCallTemplate;
            _settings.MissedCallTemplate = MissedCallTemplate;
        }
    }
}
