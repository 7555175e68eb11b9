/*
 * Presents call-related settings for editing. Initialize pulls five settings objects (dial,
 * incoming-call view, speed-call view, do-not-disturb and TAPI) from ConfigurationManager.Current
 * and copies their values into bindable properties. Each property raises PropertyChanged only when
 * its value actually changes. The UI edits those properties without touching the settings objects.
 * Save copies every property back into the same objects fetched by Initialize, so Initialize must
 * run first.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    using System;
    using zalnomex.CallIt.Configuration;
    using zalnomex.CallIt.Device.Controller;
    using zalnomex.CallIt.Frontend.Components.Mvvm;

    /// <summary>
    /// Acts as an editable buffer: values live in private fields between Initialize and Save, and
    /// the settings objects are written only in Save, so dropping the view model without calling
    /// Save leaves them as they were.
    /// </summary>
    public class CallSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// References to the settings objects obtained in Initialize. They stay null until
        /// Initialize has run, so calling Save before that throws NullReferenceException at its
        /// first assignment.
        /// </summary>
        private DialSettings _dialSettings;
        private IncommingCallsViewSettings _incommingCallsViewSettings;
        private SpeedCallViewSettings _speedCallViewSettings;
        private DoNotDisturbSettings _doNotDisturbSettings;
        /// <summary>
        /// Buffered copy of DialSettings.DefaultDevice, held here as the UserDevice enum while the
        /// settings object stores an int.
        /// </summary>
        private UserDevice _defaultDevice;
        private bool _applyCallItDialSettingsForTapi;
        private string _dialingCodesArea;
        private bool _alwaysIncludeAreaCode;
        private string _dialingCodesCountry;
        private string _dialingCodesLine;
        private bool _dialingDirectly;
        private bool _useLineCodeForIncommingCalls;
        private bool _useLineCodeForOutgoingCalls;
        private TimeSpan _incommingCallsViewAutoHideTimeout;
        private bool _incommingCallsViewShowDialog;
        private bool _incommingCallsViewShowBalloonTip;
        private bool _speedCallViewAlwaysOpen;
        private bool _speedCallViewOpenOnStartup;
        private bool _speedCallViewIsTopmost;
        private int _minimumOutgoingCallNumberLength;
        private bool _muteAudioDuringCall;
        private bool _unmuteAudioAfterCall;
        private bool _muteMicrophoneDuringCall;
        private bool _unmuteMicrophoneAfterCall;
        /// <summary>
        /// Backing field of ChangeSkypeStatusDuringCalls, the on/off switch. The status itself is
        /// held separately in _skypeStatusDuringCallsValue behind SkypeStatusDuringCalls, so mind
        /// the swapped-looking names when editing.
        /// </summary>
        private bool _skypeStatusDuringCalls;
        private SkypeStatus _skypeStatusDuringCallsValue;
        private TapiSettings _tapiSettings;

        /// <summary>
        /// Starts at Phone so the property has a defined device before Initialize. Initialize then
        /// replaces it with the stored value and raises DefaultDevice only if that value differs
        /// from Phone.
        /// </summary>
        public CallSettingsViewModel()
        {
            _defaultDevice = UserDevice.Phone;
        }

        #region General

        public UserDevice DefaultDevice
        {
            get { return _defaultDevice; }
            set
            {
                // Equality guard: assigning the current value raises no PropertyChanged. Every
                // setter in this class follows the same pattern, so a notification always means a
                // real change.
                if (value != _defaultDevice)
                {
                    _defaultDevice = value;
                    OnPropertyChanged("DefaultDevice");
                }
            }
        }

        /// <summary>
        /// Stored in TapiSettings.ApplyCallItDialSettings rather than in DialSettings, although
        /// Initialize and Save handle it alongside the dial values.
        /// </summary>
        public bool ApplyCallItDialSettingsForTapi
        {
            get { return _applyCallItDialSettingsForTapi; }
            set { if (value != _applyCallItDialSettingsForTapi) { _applyCallItDialSettingsForTapi = value; OnPropertyChanged("ApplyCallItDialSettingsForTapi"); } }
        }

        #endregion

        #region DialingPrefs

        /// <summary>
        /// Strings compare by value with != here, so assigning equal text raises nothing. Null and
        /// an empty string count as different, so switching between them does raise a notification.
        /// </summary>
        public string DialingCodesArea
        {
            get { return _dialingCodesArea; }
            set { if (value != _dialingCodesArea) { _dialingCodesArea = value; OnPropertyChanged("DialingCodesArea"); } }
        }

        public bool AlwaysIncludeAreaCode
        {
            get { return _alwaysIncludeAreaCode; }
            set { if (value != _alwaysIncludeAreaCode) { _alwaysIncludeAreaCode = value; OnPropertyChanged("AlwaysIncludeAreaCode"); } }
        }

        public string DialingCodesCountry
        {
            get { return _dialingCodesCountry; }
            set { if (value != _dialingCodesCountry) { _dialingCodesCountry = value; OnPropertyChanged("DialingCodesCountry"); } }
        }

        public string DialingCodesLine
        {
            get { return _dialingCodesLine; }
            set { if (value != _dialingCodesLine) { _dialingCodesLine = value; OnPropertyChanged("DialingCodesLine"); } }
        }

        public bool DialingDirectly
        {
            get { return _dialingDirectly; }
            set { if (value != _dialingDirectly) { _dialingDirectly = value; OnPropertyChanged("DialingDirectly"); } }
        }

        public bool UseLineCodeForIncommingCalls
        {
            get { return _useLineCodeForIncommingCalls; }
            set
            {
                if (value != _useLineCodeForIncommingCalls)
                {
                    _useLineCodeForIncommingCalls = value;
                    OnPropertyChanged("UseLineCodeForIncommingCalls");
                }
            }
        }

        public bool UseLineCodeForOutgoingCalls
        {
            get { return _useLineCodeForOutgoingCalls; }
            set
            {
                if (value != _useLineCodeForOutgoingCalls)
                {
                    _useLineCodeForOutgoingCalls = value;
                    OnPropertyChanged("UseLineCodeForOutgoingCalls");
                }
            }
        }
        #endregion

        #region Incomming Call View

        /// <summary>
        /// TimeSpan compares by its ticks. No range check is made, so a zero or negative timeout is
        /// kept and written to the settings object on Save.
        /// </summary>
        public TimeSpan IncommingCallsViewAutoHideTimeout
        {
            get { return _incommingCallsViewAutoHideTimeout; }
            set
            {
                if (value != _incommingCallsViewAutoHideTimeout)
                {
                    _incommingCallsViewAutoHideTimeout = value;
                    OnPropertyChanged("IncommingCallsViewAutoHideTimeout");
                }
            }
        }

        public bool IncommingCallsViewShowDialog
        {
            get { return _incommingCallsViewShowDialog; }
            set { if (value != _incommingCallsViewShowDialog) { _incommingCallsViewShowDialog = value; OnPropertyChanged("IncommingCallsViewShowDialog"); } }
        }

        public bool IncommingCallsViewShowBalloonTip
        {
            get { return _incommingCallsViewShowBalloonTip; }
            set { if (value != _incommingCallsViewShowBalloonTip) { _incommingCallsViewShowBalloonTip = value; OnPropertyChanged("IncommingCallsViewShowBalloonTip"); } }
        }

        #endregion

        #region Speed Call View

        public bool SpeedCallViewAlwaysOpen
        {
            get { return _speedCallViewAlwaysOpen; }
            set { if (value != _speedCallViewAlwaysOpen) { _speedCallViewAlwaysOpen = value; OnPropertyChanged("SpeedCallViewAlwaysOpen"); } }
        }

        public bool SpeedCallViewOpenOnStartup
        {
            get { return _speedCallViewOpenOnStartup; }
            set
            {
                if (value != _speedCallViewOpenOnStartup)
                {
                    _speedCallViewOpenOnStartup = value;
                    OnPropertyChanged("SpeedCallViewOpenOnStartup");
                }
            }
        }

        public bool SpeedCallViewIsTopmost
        {
            get { return _speedCallViewIsTopmost; }
            set { if (value != _speedCallViewIsTopmost) { _speedCallViewIsTopmost = value; OnPropertyChanged("SpeedCallViewIsTopmost"); } }
        }

        /// <summary>
        /// Sits in the speed call region but is read from and written to DialSettings. Any int is
        /// accepted, including zero or negative values; nothing here clamps it.
        /// </summary>
        public int MinimumOutgoingCallNumberLength
        {
            get { return _minimumOutgoingCallNumberLength; }
            set
            {
                if (value != _minimumOutgoingCallNumberLength)
                {
                    _minimumOutgoingCallNumberLength = value;
                    OnPropertyChanged("MinimumOutgoingCallNumberLength");
                }
            }
        }

        #endregion

        #region Do Not Disturb

        public bool MuteAudioDuringCall
        {
            get { return _muteAudioDuringCall; }
            set { if (value != _muteAudioDuringCall) { _muteAudioDuringCall = value; OnPropertyChanged("MuteAudioDuringCall"); } }
        }

        public bool UnmuteAudioAfterCall
        {
            get { return _unmuteAudioAfterCall; }
            set
            {
                if (value != _unmuteAudioAfterCall)
                {
                    _unmuteAudioAfterCall = value;
                    OnPropertyChanged("UnmuteAudioAfterCall");
                }
            }
        }

        public bool MuteMicrophoneDuringCall
        {
            get { return _muteMicrophoneDuringCall; }
            set { if (value != _muteMicrophoneDuringCall) { _muteMicrophoneDuringCall = value; OnPropertyChanged("MuteMicrophoneDuringCall"); } }
        }

        public bool UnmuteMicrophoneAfterCall
        {
            get { return _unmuteMicrophoneAfterCall; }
            set
            {
                if (value != _unmuteMicrophoneAfterCall)
                {
                    _unmuteMicrophoneAfterCall = value;
                    OnPropertyChanged("UnmuteMicrophoneAfterCall");
                }
            }
        }


        /// <summary>
        /// Exposed under a different name than its backing field _skypeStatusDuringCalls. The
        /// notification uses the property name, which must stay in step with the property if either
        /// is renamed.
        /// </summary>
        public bool ChangeSkypeStatusDuringCalls
        {
            get { return _skypeStatusDuringCalls; }
            set { if (value != _skypeStatusDuringCalls) { _skypeStatusDuringCalls = value; OnPropertyChanged("ChangeSkypeStatusDuringCalls"); } }
        }

        public SkypeStatus SkypeStatusDuringCalls
        {
            get { return _skypeStatusDuringCallsValue; }
            set { if (value != _skypeStatusDuringCallsValue) { _skypeStatusDuringCallsValue = value; OnPropertyChanged("SkypeStatusDuringCalls"); } }
        }
        #endregion

        /// <summary>
        /// Fetches all settings objects first, since every following assignment reads from them.
        /// Values are assigned through the properties rather than the fields, so each one that
        /// differs from the field's current content raises PropertyChanged. For example, on a fresh
        /// instance a stored AlwaysIncludeAreaCode of true notifies, while false (the bool default)
        /// stays silent.
        /// </summary>
        public override void Initialize()
        {
            _dialSettings = ConfigurationManager.Current.GetSetting<DialSettings>();
            _incommingCallsViewSettings = ConfigurationManager.Current.GetSetting<IncommingCallsViewSettings>();
            _speedCallViewSettings = ConfigurationManager.Current.GetSetting<SpeedCallViewSettings>();
            _doNotDisturbSettings = ConfigurationManager.Current.GetSetting<DoNotDisturbSettings>();
            _tapiSettings = ConfigurationManager.Current.GetSetting<TapiSettings>();

            // The stored int is cast to UserDevice without validation. An int with no matching
            // enum member still becomes a UserDevice value and is written back unchanged by Save.
            DefaultDevice = (UserDevice)_dialSettings.DefaultDevice;

            DialingCodesArea = _dialSettings.DialingCodesArea;
            DialingCodesCountry = _dialSettings.DialingCodesCountry;
            DialingCodesLine = _dialSettings.DialingCodesLine;
            DialingDirectly = _dialSettings.DialingDirectly;
            AlwaysIncludeAreaCode = _dialSettings.AlwaysIncludeAreaCode;
            UseLineCodeForIncommingCalls = _dialSettings.UseLineCodeForIncommingCalls;
            UseLineCodeForOutgoingCalls = _dialSettings.UseLineCodeForOutgoingCalls;
            // Read from DialSettings like the other dial values, even though its property is
            // grouped with the speed call view.
            MinimumOutgoingCallNumberLength = _dialSettings.MinimumOutgoingCallNumberLength;
            ApplyCallItDialSettingsForTapi = _tapiSettings.ApplyCallItDialSettings;

            // A stored timeout of TimeSpan.Zero matches the field default, so it raises no
            // notification on a fresh instance.
            IncommingCallsViewAutoHideTimeout = _incommingCallsViewSettings.AutoHideTimeout;
            IncommingCallsViewShowDialog = _incommingCallsViewSettings.ShowDialog;
            IncommingCallsViewShowBalloonTip = _incommingCallsViewSettings.ShowBalloonTip;

            SpeedCallViewAlwaysOpen = _speedCallViewSettings.AlwaysOpen;
            SpeedCallViewOpenOnStartup = _speedCallViewSettings.OpenOnStartup;
            SpeedCallViewIsTopmost = _speedCallViewSettings.IsTopmost;

            MuteAudioDuringCall = _doNotDisturbSettings.MuteAudioDuringCall;
            UnmuteAudioAfterCall = _doNotDisturbSettings.UnmuteAudioAfterCall;
            MuteMicrophoneDuringCall = _doNotDisturbSettings.MuteMicrophoneDuringCall;
            UnmuteMicrophoneAfterCall = _doNotDisturbSettings.UnmuteMicrophoneAfterCall;
            ChangeSkypeStatusDuringCalls = _doNotDisturbSettings.ChangeSkypeStatusDuringCalls;
            SkypeStatusDuringCalls = _doNotDisturbSettings.SkypeStatusDuringCalls;
        }

        /// <summary>
        /// Mirrors Initialize field for field, writing each buffered value into the objects fetched
        /// there. It validates nothing, raises no notifications and only assigns members of those
        /// objects.
        /// </summary>
        public void Save()
        {
            // Converts the enum back to the int form that DialSettings holds, the inverse of the
            // cast in Initialize.
            _dialSettings.DefaultDevice = (int)DefaultDevice;
            
            _dialSettings.DialingCodesArea = DialingCodesArea;
            _dialSettings.DialingCodesCountry = DialingCodesCountry;
            _dialSettings.DialingCodesLine = DialingCodesLine;
            _dialSettings.DialingDirectly = DialingDirectly;
            _dialSettings.AlwaysIncludeAreaCode = AlwaysIncludeAreaCode;
            _dialSettings.UseLineCodeForIncommingCalls = UseLineCodeForIncommingCalls;
            _dialSettings.UseLineCodeForOutgoingCalls = UseLineCodeForOutgoingCalls;
            _dialSettings.MinimumOutgoingCallNumberLength = MinimumOutgoingCallNumberLength;
            // The TAPI flag goes to TapiSettings, not DialSettings, matching where Initialize read
            // it.
            _tapiSettings.ApplyCallItDialSettings = ApplyCallItDialSettingsForTapi;

            _incommingCallsViewSettings.AutoHideTimeout = IncommingCallsViewAutoHideTimeout;
            _incommingCallsViewSettings.ShowDialog = IncommingCallsViewShowDialog;
            _incommingCallsViewSettings.ShowBalloonTip = IncommingCallsViewShowBalloonTip;

            _speedCallViewSettings.AlwaysOpen = SpeedCallViewAlwaysOpen;
            _speedCallViewSettings.OpenOnStartup = SpeedCallViewOpenOnStartup;
            _speedCallViewSettings.IsTopmost = SpeedCallViewIsTopmost;

            _doNotDisturbSettings.MuteAudioDuringCall = MuteAudioDuringCall;
            _doNotDisturbSettings.UnmuteAudioAfterCall = UnmuteAudioAfterCall;
            _doNotDisturbSettings.MuteMicrophoneDuringCall = MuteMicrophoneDuringCall;
            _doNotDisturbSettings.UnmuteMicrophoneAfterCall = UnmuteMicrophoneAfterCall;
            _doNotDisturbSettings.ChangeSkypeStatusDuringCalls = ChangeSkypeStatusDuringCalls;
            _doNotDisturbSettings.SkypeStatusDuringCalls = SkypeStatusDuringCalls;
        }
    }
}
