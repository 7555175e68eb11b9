/*
 * Backs the call settings page with bindable properties that mirror five configuration groups:
 * dial, TAPI, incoming-calls view, speed-call view and do-not-disturb. Initialize fetches each
 * group from the configuration manager and copies its entries into the properties through their
 * setters, so every loaded value that differs from the current one raises a change notification.
 * Save writes the current property values back into the same group objects. Each setter assigns
 * and notifies only when its comparison with the stored value allows it, and most
 * Resources.CallSettings strings serve both as setting keys and as the names passed to
 * RaisePropertyChanged. Initialize has to run before Save, because Save dereferences the group
 * fields that Initialize fills.
 */
using System;
using zalnomex.CallIt.Configuration;
using System.Windows;
using zalnomex.CallIt.Device.Controller;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    /// <summary>
    /// Calls viewmodel
    /// </summary>
    public class CallSettingsViewModel : Components.Mvvm.ViewModelBase
    {
        /// <summary>
        /// Dial settings
        /// </summary>
        DialSettings dialSettings;

        /// <summary>
        /// Incomming calls window settings
        /// </summary>
        IncommingCallsViewSettings incomminCallsSettings;
        /// <summary>
        /// Speed call window settings
        /// </summary>
        SpeedCallViewSettings speedCallSettings;
        /// <summary>
        /// Do not disturb settings
        /// </summary>
        DoNotDisturbSettings doNotDisturbSettings;
        /// <summary>
        /// Tapi settings
        /// </summary>
        TapiSettings tapiSettings;

        /// <summary>
        /// Set to UserDevice.Tapi by the constructor, so loading a stored Tapi value later raises
        /// no notification for DefaultDevice.
        /// </summary>
        UserDevice defaultDevice;

        /// <summary>
        /// Editable copies of the dial group entries; they start at false or null and reach
        /// dialSettings only when Save runs.
        /// </summary>
        bool applyCallItDialSettingsForTapi;
        string dialingCodesArea;
        bool alwaysIncludeAreaCode;
        string dialingCodesCountry;
        string dialingCodesLine;
        bool dialingDirectly;
        bool useLineCodeForIncommingCalls;
        bool useLineCodeForOutgoingCalls;

        /// <summary>
        /// Time to automatically close the incomming calls view
        /// </summary>
        TimeSpan incommingCallsViewAutoHideTimeout;
        /// <summary>
        /// Flags of the incoming-calls view, loaded from and saved to incomminCallsSettings.
        /// </summary>
        bool incommingCallsViewShowDialog;
        bool incommingCallsViewShowBalloonTip;

        /// <summary>
        /// Speed-call view flags, kept in speedCallSettings by both Initialize and Save.
        /// </summary>
        bool speedCallViewAlwaysOpen;
        bool speedCallViewOpenOnStartup;
        bool speedCallViewIsTopmost;

        /// <summary>
        /// Held in the TAPI group rather than the dial group; both Initialize and Save use
        /// tapiSettings for it.
        /// </summary>
        int minimumOutgoingCallNumberLength;

        /// <summary>
        /// All six do-not-disturb values, including the status, belong to doNotDisturbSettings.
        /// </summary>
        bool muteAudioDuringCall;
        bool unmuteAudioAfterCall;
        bool muteMicrophoneDuringCall;
        bool unmuteMicrophoneAfterCall;
        bool skypeChangeStatusDuringCalls;
        SkypeStatus skypeStatusDuringCall;


        /// <summary>
        /// Only DefaultDevice gets a non-default starting value; every other field keeps its type's
        /// zero value (false, null, 0, TimeSpan.Zero or the enum's 0) until Initialize loads it.
        /// </summary>
        public CallSettingsViewModel()
        {
            this.defaultDevice = UserDevice.Tapi;
        }

        public UserDevice DefaultDevice
        {
            get { return this.defaultDevice; }
            set
            {
                // Assigning the value it already holds raises nothing, so the notification fires
                // once per actual change.
                if (value != this.defaultDevice)
                {
                    this.defaultDevice = value;
                    this.RaisePropertyChanged(Resources.CallSettings.DefaultDevice);
                }
            }
        }

        /// <summary>
        /// Notifies under Resources.CallSettings.ApplyDialSettingsForTapi, the same key Initialize
        /// and Save use for this entry in the dial group.
        /// </summary>
        public bool ApplyCallItDialSettingsForTapi
        {
            get { return this.applyCallItDialSettingsForTapi; }
            set
            {
                if (value != this.applyCallItDialSettingsForTapi)
                {
                    this.applyCallItDialSettingsForTapi = value;
                    this.RaisePropertyChanged(Resources.CallSettings.ApplyDialSettingsForTapi);
                }
            }
        }

        public string DialingCodesArea
        {
            get { return this.dialingCodesArea; }
            set 
            {
                // Unlike the boolean setters, the change test goes to Tools.String.ToggleString
                // with the new value first and the stored one second; the field is replaced and
                // the notification raised only when it returns true.
                if (Tools.String.ToggleString(value, this.dialingCodesArea))
                {
                    this.dialingCodesArea = value;
                    this.RaisePropertyChanged(Resources.CallSettings.DialingCodesArea);
                }
            }
        }

        public bool AlwaysIncludeAreaCode
        {
            get { return this.alwaysIncludeAreaCode; }
            set
            {
                if (value != this.alwaysIncludeAreaCode)
                {
                    this.alwaysIncludeAreaCode = value;
                    this.RaisePropertyChanged(Resources.CallSettings.AlwaysIncludeAreaCode);
                }
            }
        }

        public string DialingCodesCountry
        {
            get { return this.dialingCodesCountry; }
            set 
            { 
                // Same ToggleString test as DialingCodesArea before assigning and notifying.
                if (Tools.String.ToggleString(value, this.dialingCodesCountry))
                {
                    this.dialingCodesCountry = value;
                    this.RaisePropertyChanged(Resources.CallSettings.DialingCodesCountry);
                }
            }
        }

        public string DialingCodesLine
        {
            get { return this.dialingCodesLine; }
            set 
            { 
                // Same ToggleString test as the other dialing code strings.
                if (Tools.String.ToggleString(value, this.dialingCodesLine))
                {
                    this.dialingCodesLine = value;
                    this.RaisePropertyChanged(Resources.CallSettings.DialingCodesLine);
                }
            }
        }

        public bool DialingDirectly
        {
            get { return this.dialingDirectly; }
            set
            {
                if (value != this.dialingDirectly)
                {
                    this.dialingDirectly = value;
                    this.RaisePropertyChanged(Resources.CallSettings.DialingDirectly);
                }
            }
        }

        public bool UseLineCodeForIncommingCalls
        {
            get { return this.useLineCodeForIncommingCalls; }
            set
            {
                if (value != this.useLineCodeForIncommingCalls)
                {
                    this.useLineCodeForIncommingCalls = value;
                    this.RaisePropertyChanged(Resources.CallSettings.UseLineCodeForIncommingCalls);
                }
            }
        }

        public bool UseLineCodeForOutgoingCalls
        {
            get { return this.useLineCodeForOutgoingCalls; }
            set
            {
                if (value != this.useLineCodeForOutgoingCalls)
                {
                    this.useLineCodeForOutgoingCalls = value;
                    this.RaisePropertyChanged(Resources.CallSettings.UseLineCodeForOutgoingCalls);
                }
            }
        }

        public TimeSpan IncommingCallsViewAutoHideTimeout
        {
            get { return this.incommingCallsViewAutoHideTimeout; }
            set
            {
                // The TimeSpan is compared through Tools.Time.ToggleTimeSpan rather than !=;
                // assignment and notification happen only when it returns true.
                if (Tools.Time.ToggleTimeSpan(value, this.incommingCallsViewAutoHideTimeout))
                {
                    this.incommingCallsViewAutoHideTimeout = value;
                    this.RaisePropertyChanged(Resources.CallSettings.IncommingCallsViewAutoHideTimeout);
                }
            }
        }

        public bool IncommingCallsViewShowDialog
        {
            get { return this.incommingCallsViewShowDialog; }
            set
            {
                if (value != this.incommingCallsViewShowDialog)
                {
                    this.incommingCallsViewShowDialog = value;
                    this.RaisePropertyChanged(Resources.CallSettings.IncommingCallsViewShowDialog);
                }
            }
        }

        public bool IncommingCallsViewShowBalloonTip
        {
            get { return this.incommingCallsViewShowBalloonTip; }
            set
            {
                if (value != this.incommingCallsViewShowBalloonTip)
                {
                    this.incommingCallsViewShowBalloonTip = value;
                    this.RaisePropertyChanged(Resources.CallSettings.IncommingCallsViewShowBalloonTip);
                }
            }
        }

        public bool SpeedCallViewAlwaysOpen
        {
            get { return this.speedCallViewAlwaysOpen; }
            set
            {
                if (value != this.speedCallViewAlwaysOpen)
                {
                    this.speedCallViewAlwaysOpen = value;
                    this.RaisePropertyChanged(Resources.CallSettings.SpeedCallViewAlwaysOpen);
                }
            }
        }

        public bool SpeedCallViewOpenOnStartup
        {
            get { return this.speedCallViewOpenOnStartup; }
            set
            {
                if (value != this.speedCallViewOpenOnStartup)
                {
                    this.speedCallViewOpenOnStartup = value;
                    this.RaisePropertyChanged(Resources.CallSettings.SpeedCallViewOpenOnStartup);
                }
            }
        }

        public bool SpeedCallViewIsTopmost
        {
            get { return this.speedCallViewIsTopmost; }
            set
            {
                if (value != this.speedCallViewIsTopmost)
                {
                    this.speedCallViewIsTopmost = value;
                    this.RaisePropertyChanged(Resources.CallSettings.SpeedCallViewIsTopmost);
                }
            }
        }

        /// <summary>
        /// No range check: any int, including zero or a negative number, is accepted here and later
        /// saved to the TAPI group unchanged.
        /// </summary>
        public int MinimumOutgoingCallNumberLength
        {
            get { return this.minimumOutgoingCallNumberLength; }
            set
            {
                if (value != this.minimumOutgoingCallNumberLength)
                {
                    this.minimumOutgoingCallNumberLength = value;
                    this.RaisePropertyChanged(Resources.CallSettings.MinimumOutgoingCallNumberLength);
                }
            }
        }

        public bool MuteAudioDuringCall
        {
            get { return this.muteAudioDuringCall; }
            set
            {
                if (value != this.muteAudioDuringCall)
                {
                    this.muteAudioDuringCall = value;
                    this.RaisePropertyChanged(Resources.CallSettings.MuteAudioDuringCall);
                }
            }
        }

        public bool UnmuteAudioAfterCall
        {
            get { return this.unmuteAudioAfterCall; }
            set
            {
                if (value != this.unmuteAudioAfterCall)
                {
                    this.unmuteAudioAfterCall = value;
                    this.RaisePropertyChanged(Resources.CallSettings.UnmuteAudioAfterCall);
                }
            }
        }

        public bool MuteMicrophoneDuringCall
        {
            get { return this.muteMicrophoneDuringCall; }
            set
            {
                if (value != this.muteMicrophoneDuringCall)
                {
                    this.muteMicrophoneDuringCall = value;
                    this.RaisePropertyChanged(Resources.CallSettings.MuteMicrophoneDuringCall);
                }
            }
        }

        public bool UnmuteMicrophoneAfterCall
        {
            get { return this.unmuteMicrophoneAfterCall; }
            set
            {
                if (value != this.unmuteMicrophoneAfterCall)
                {
                    this.unmuteMicrophoneAfterCall = value;
                    this.RaisePropertyChanged(Resources.CallSettings.UnmuteMicrophoneAfterCall);
                }
            }
        }

        public bool ChangeSkypeStatusDuringCalls
        {
            get { return this.skypeChangeStatusDuringCalls; }
            set
            {
                if (value != this.skypeChangeStatusDuringCalls)
                {
                    this.skypeChangeStatusDuringCalls = value;
                    this.RaisePropertyChanged(Resources.CallSettings.ChangeSkypeStatusDuringCalls);
                }
            }
        }

        /// <summary>
        /// Compared with != as an enum; Save stores the enum value itself, while Initialize unboxes
        /// the stored object to byte before converting it.
        /// </summary>
        public SkypeStatus SkypeStatusDuringCalls
        {
            get { return this.skypeStatusDuringCall; }
            set
            {
                if (value != this.skypeStatusDuringCall)
                {
                    this.skypeStatusDuringCall = value;
                    this.RaisePropertyChanged(Resources.CallSettings.SkypeStatusDuringCall);
                }
            }
        }

        /// <summary>
        /// Loads every entry through the public setters rather than the fields, so bindings see a
        /// PropertyChanged for each value that differs from the current one. Each GetSetting call
        /// asks Config.Manager() again for its group object, and those objects are kept in fields
        /// for Save to write into.
        /// </summary>
        public override void Initialize()
        {
            this.dialSettings = Configuration.Config.Manager().GetSetting<DialSettings>();
            this.incomminCallsSettings = Configuration.Config.Manager().GetSetting<IncommingCallsViewSettings>();
            this.speedCallSettings = Configuration.Config.Manager().GetSetting<SpeedCallViewSettings>();
            this.doNotDisturbSettings = Configuration.Config.Manager().GetSetting<DoNotDisturbSettings>();
            this.tapiSettings = Configuration.Config.Manager().GetSetting<TapiSettings>();

            // Convert.ToByte accepts the stored object in any numeric form and narrows it: a boxed
            // int 2 becomes byte 2 and then UserDevice value 2, while a value above 255 or below 0
            // throws OverflowException. Save writes this entry as an int, which this conversion
            // reads back.
            this.DefaultDevice = (UserDevice)Convert.ToByte(this.dialSettings.Get(Resources.CallSettings.DefaultDevice));
            // The direct casts below unbox, so each entry must hold exactly the expected type: a
            // null bool entry throws NullReferenceException, a differently typed one throws
            // InvalidCastException, and a null string entry simply yields null.
            this.ApplyCallItDialSettingsForTapi = (bool)this.dialSettings.Get(Resources.CallSettings.ApplyDialSettingsForTapi);
            this.DialingCodesArea = (string)this.dialSettings.Get(Resources.CallSettings.DialingCodesArea);
            this.AlwaysIncludeAreaCode = (bool)this.dialSettings.Get(Resources.CallSettings.AlwaysIncludeAreaCode);
            this.DialingCodesCountry = (string)this.dialSettings.Get(Resources.CallSettings.DialingCodesCountry);
            this.DialingCodesLine=(string)this.dialSettings.Get(Resources.CallSettings.DialingCodesLine);
            this.DialingDirectly = (bool)this.dialSettings.Get(Resources.CallSettings.DialingDirectly);
            this.UseLineCodeForIncommingCalls = (bool)this.dialSettings.Get(Resources.CallSettings.UseLineCodeForIncommingCalls);
            this.UseLineCodeForOutgoingCalls = (bool)this.dialSettings.Get(Resources.CallSettings.UseLineCodeForOutgoingCalls);

            // Unboxing to int needs a boxed int; a stored long or short would throw
            // InvalidCastException.
            this.MinimumOutgoingCallNumberLength = (int)this.tapiSettings.Get(Resources.CallSettings.MinimumOutgoingCallNumberLength);

            // The entry must already hold a TimeSpan, not a number of seconds or a string, because
            // this is an unboxing cast.
            this.IncommingCallsViewAutoHideTimeout = (TimeSpan)this.incomminCallsSettings.Get(Resources.CallSettings.IncommingCallsViewAutoHideTimeout);
            this.IncommingCallsViewShowDialog = (bool)this.incomminCallsSettings.Get(Resources.CallSettings.IncommingCallsViewShowDialog);
            this.IncommingCallsViewShowBalloonTip = (bool)this.incomminCallsSettings.Get(Resources.CallSettings.IncommingCallsViewShowBalloonTip);

            // Each of these setters notifies only if the loaded flag differs from the field, which
            // starts at false.
            this.SpeedCallViewAlwaysOpen = (bool)this.speedCallSettings.Get(Resources.CallSettings.SpeedCallViewAlwaysOpen);
            this.SpeedCallViewOpenOnStartup = (bool)this.speedCallSettings.Get(Resources.CallSettings.SpeedCallViewOpenOnStartup);
            this.SpeedCallViewIsTopmost = (bool)this.speedCallSettings.Get(Resources.CallSettings.SpeedCallViewIsTopmost);

            this.MuteAudioDuringCall = (bool)this.doNotDisturbSettings.Get(Resources.CallSettings.MuteAudioDuringCall);
            this.UnmuteAudioAfterCall = (bool)this.doNotDisturbSettings.Get(Resources.CallSettings.UnmuteAudioAfterCall);
            this.MuteMicrophoneDuringCall = (bool)this.doNotDisturbSettings.Get(Resources.CallSettings.MuteMicrophoneDuringCall);
            this.UnmuteMicrophoneAfterCall = (bool)this.doNotDisturbSettings.Get(Resources.CallSettings.UnmuteMicrophoneAfterCall);
            this.ChangeSkypeStatusDuringCalls = (bool)this.doNotDisturbSettings.Get(Resources.CallSettings.ChangeSkypeStatusDuringCalls);
            // Unboxes to byte before the enum conversion, which succeeds only for a boxed byte or
            // a boxed enum whose underlying type is byte; a boxed int such as 1 throws
            // InvalidCastException.
            this.SkypeStatusDuringCalls = (SkypeStatus)((byte)this.doNotDisturbSettings.Get(Resources.CallSettings.SkypeStatusDuringCalls));
        }

        /// <summary>
        /// Writes each property into the group object Initialize fetched and throws
        /// NullReferenceException if Initialize has not run, because those fields are still null.
        /// Beyond the Set calls, this method does nothing to commit the groups.
        /// </summary>
        public void Save()
        {
            // Stored as an int cast of the enum; because Initialize reads it back through
            // Convert.ToByte, the value must stay within 0 to 255 to load again.
            this.dialSettings.Set(Resources.CallSettings.DefaultDevice, (int)this.DefaultDevice);
            this.dialSettings.Set(Resources.CallSettings.ApplyDialSettingsForTapi, this.ApplyCallItDialSettingsForTapi);
            this.dialSettings.Set(Resources.CallSettings.DialingCodesArea, this.DialingCodesArea);
            this.dialSettings.Set(Resources.CallSettings.AlwaysIncludeAreaCode, this.AlwaysIncludeAreaCode);
            this.dialSettings.Set(Resources.CallSettings.DialingCodesCountry, this.DialingCodesCountry);
            this.dialSettings.Set(Resources.CallSettings.DialingCodesLine, this.DialingCodesLine);
            this.dialSettings.Set(Resources.CallSettings.DialingDirectly, this.DialingDirectly);
            this.dialSettings.Set(Resources.CallSettings.UseLineCodeForIncommingCalls, this.UseLineCodeForIncommingCalls);
            this.dialSettings.Set(Resources.CallSettings.UseLineCodeForOutgoingCalls, this.UseLineCodeForOutgoingCalls);

            // Goes to the TAPI group, matching where Initialize reads it.
            this.tapiSettings.Set(Resources.CallSettings.MinimumOutgoingCallNumberLength, this.MinimumOutgoingCallNumberLength);

            // The TimeSpan is passed as is, which keeps the entry in the form Initialize unboxes.
            this.incomminCallsSettings.Set(Resources.CallSettings.IncommingCallsViewAutoHideTimeout, this.IncommingCallsViewAutoHideTimeout);
            this.incomminCallsSettings.Set(Resources.CallSettings.IncommingCallsViewShowDialog, this.IncommingCallsViewShowDialog);
            this.incomminCallsSettings.Set (Resources.CallSettings.IncommingCallsViewShowBalloonTip, this.IncommingCallsViewShowBalloonTip);

            this.speedCallSettings.Set(Resources.CallSettings.SpeedCallViewAlwaysOpen, this.SpeedCallViewAlwaysOpen);
            this.speedCallSettings.Set(Resources.CallSettings.SpeedCallViewOpenOnStartup, this.SpeedCallViewOpenOnStartup);
            this.speedCallSettings.Set(Resources.CallSettings.SpeedCallViewIsTopmost, this.SpeedCallViewIsTopmost);

            // The do-not-disturb values are written back to the same group object they were loaded
            // from.
            this.doNotDisturbSettings.Set(Resources.CallSettings.MuteAudioDuringCall, this.MuteAudioDuringCall);
            this.doNotDisturbSettings.Set(Resources.CallSettings.UnmuteAudioAfterCall, this.UnmuteAudioAfterCall);
            this.doNotDisturbSettings.Set(Resources.CallSettings.MuteMicrophoneDuringCall, this.MuteMicrophoneDuringCall);
            this.doNotDisturbSettings.Set(Resources.CallSettings.UnmuteMicrophoneAfterCall, this.UnmuteMicrophoneAfterCall);
            this.doNotDisturbSettings.Set(Resources.CallSettings.ChangeSkypeStatusDuringCalls, this.ChangeSkypeStatusDuringCalls);
            // The enum is passed without conversion, unlike DefaultDevice, which is cast to int
            // before storing.
            this.doNotDisturbSettings.Set(Resources.CallSettings.SkypeStatusDuringCalls, this.SkypeStatusDuringCalls);
        }
    }
}
