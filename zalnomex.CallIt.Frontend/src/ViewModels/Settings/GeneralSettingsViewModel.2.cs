/*
 * Backs the general settings page with three editable values, each taken from a separate settings
 * object: Outlook detection, checking for updates on start, and weekday names in call log dates.
 * Initialize fetches each settings object from the SettingsService singleton, keeps it in a field
 * and copies its value into a bound property. Save copies the properties back into those same
 * objects. Initialize must therefore run before Save, and edits stay in the view model until Save
 * is called.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Components.Services.SettingsService;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    public class GeneralSettingsViewModel : ViewModelBase
    {
        #region fields

        /// <summary>
        /// Shown value; it can differ from _outlookSettings.DetectionType only between an edit and
        /// the next Save.
        /// </summary>
        private OutlookDetectionType _outlookDetectionType;
        /// <summary>
        /// Settings object fetched in Initialize and written by Save; it is null until Initialize
        /// has run, so calling Save first throws a NullReferenceException.
        /// </summary>
        private OutlookSettings _outlookSettings;
        private UpdateSettings _updateSettings;
        private bool _showWeekDayNameForCallLogDates;
        private CallLogSettings _callLogSettings;
        private bool _checkForUpdatesOnStart;

        #endregion

        #region c'tors

        public GeneralSettingsViewModel()
        {
        }

        #endregion

        #region ViewModel interface


        public OutlookDetectionType OutlookDetectionType
        {
            get { return _outlookDetectionType; }
            set
            {
                // OnPropertyChanged is called only when the value actually changes, so assigning
                // the current value again does nothing.
                if (value != _outlookDetectionType)
                {
                    _outlookDetectionType = value;
                    OnPropertyChanged("OutlookDetectionType");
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
                    OnPropertyChanged("ShowWeekDayNameForCallLogDates");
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
                    OnPropertyChanged("CheckForUpdatesOnStart");
                }
            }
        }

        public override void Initialize()
        {
            _outlookSettings = SettingsService.Instance().GetSetting<OutlookSettings>();
            OutlookDetectionType = _outlookSettings.DetectionType;

            _updateSettings = SettingsService.Instance().GetSetting<UpdateSettings>();
            CheckForUpdatesOnStart = _updateSettings.CheckForUpdatesOnStart;

            _callLogSettings = SettingsService.Instance().GetSetting<CallLogSettings>();
            ShowWeekDayNameForCallLogDates = _callLogSettings.ShowWeekDayNames;
        }

        /// <summary>
        /// Writes the three values into the objects held since Initialize only; no SettingsService
        /// call is made here.
        /// </summary>
        public void Save()
        {
            _outlookSettings.DetectionType = OutlookDetectionType;

            _updateSettings.CheckForUpdatesOnStart = CheckForUpdatesOnStart;

            _callLogSettings.ShowWeekDayNames = ShowWeekDayNameForCallLogDates;
        }

        #endregion
    }
}
