/*
 * Holds editable copies of three general options for a settings view and moves them between shared
 * configuration objects and bindable properties. Initialize reads OutlookSettings, UpdateSettings
 * and CallLogSettings from ConfigurationManager.Current, keeps those objects and copies one value
 * from each into a property. Save copies the properties back into the same objects. Initialize
 * must run before Save, because the kept objects are null until then.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    public class GeneralSettingsViewModel :
        ViewModelBase
    {
        private OutlookDetectionType _outlookDetectionType;
        /// <summary>
        /// Kept from Initialize so that Save writes into the same instance that was read, instead
        /// of fetching the setting again.
        /// </summary>
        private OutlookSettings _outlookSettings;
        private UpdateSettings _updateSettings;
        private CallLogSettings _callLogSettings;
        private bool _showWeekDayNameForCallLogDates;
        private bool _checkForUpdatesOnStart;

        public GeneralSettingsViewModel()
        {
        }

        public OutlookDetectionType OutlookDetectionType
        {
            get { return _outlookDetectionType; }
            set
            {
                // Because of the equality check, assigning an unchanged value, as Initialize may
                // do, raises no PropertyChanged event.
                if (value != _outlookDetectionType)
                {
                    _outlookDetectionType = value;
                    OnPropertyChanged( "OutlookDetectionType" );
                }
            }
        }

        public bool ShowWeekDayNameForCallLogDates
        {
            get { return _showWeekDayNameForCallLogDates; }
            set
            {
                if (value != _showWeekDayNameForCallLogDates)
                {
                    _showWeekDayNameForCallLogDates = value;
                    OnPropertyChanged( "ShowWeekDayNameForCallLogDates" );
                }
            }
        }

        public bool CheckForUpdatesOnStart
        {
            get { return _checkForUpdatesOnStart; }
            set
            {
                if (value != _checkForUpdatesOnStart)
                {
                    _checkForUpdatesOnStart = value;
                    OnPropertyChanged( "CheckForUpdatesOnStart" );
                }
            }
        }

        public override void Initialize()
        {
            _outlookSettings = ConfigurationManager.Current.GetSetting<OutlookSettings>();
            // Assigning through the property rather than the field raises PropertyChanged, so
            // bound controls show the loaded value.
            OutlookDetectionType = _outlookSettings.OutlookDetectionType;

            _updateSettings = ConfigurationManager.Current.GetSetting<UpdateSettings>();
            CheckForUpdatesOnStart = _updateSettings.CheckForUpdatesOnStart;

            _callLogSettings = ConfigurationManager.Current.GetSetting<CallLogSettings>();
            ShowWeekDayNameForCallLogDates = _callLogSettings.ShowWeekDayNameForCallLogDates;
        }

        /// <summary>
        /// Only assigns to the kept objects and writes nothing to storage itself. Until this runs,
        /// the configuration objects keep the values they had at Initialize.
        /// </summary>
        public void Save()
        {
            _outlookSettings.OutlookDetectionType = OutlookDetectionType;
            _updateSettings.CheckForUpdatesOnStart = CheckForUpdatesOnStart;
            _callLogSettings.ShowWeekDayNameForCallLogDates = ShowWeekDayNameForCallLogDates;
        }
    }
}
