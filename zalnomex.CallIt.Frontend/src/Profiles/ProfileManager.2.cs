/*
 * Keeps the list of saved configuration profiles and moves settings between those profiles, the
 * settings store, the caching configuration controller and the device. Initialize fills Profiles
 * from stored settings sorted by name. SaveProfile copies the cache into one profile, and
 * SaveProfiles writes the whole collection back to settings. LoadProfile puts a profile into the
 * cache, while ApplyProfile writes it straight to the device inside an AsyncOperation. Both
 * controller properties must be set before the profile methods that use them are called.
 */
namespace zalnomex.CallIt.Frontend.Profiles
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using zalnomex.CallIt.Configuration;
    using zalnomex.CallIt.Device.Configuration;
    using zalnomex.CallIt.Device.Controller;
    using zalnomex.CallIt.Shared.Async;
    using zalnomex.CallIt.Shared.Localization;
    using CallForwardConfiguration = zalnomex.CallIt.Device.Configuration.CallForwardConfiguration;

    /// <summary>
    /// Neither controller is set by the constructor; callers assign them.
    /// </summary>
    public class ProfileManager
    {
        #region Properties

        private CachingDeviceConfigurationController cachingDeviceConfigurationController;

        public CachingDeviceConfigurationController CachingDeviceConfigurationController
        {
            get { return this.cachingDeviceConfigurationController; }
            set { this.cachingDeviceConfigurationController = value; }
        }

        private DeviceController deviceController;

        public DeviceController DeviceController
        {
            get { return this.deviceController; }
            set { this.deviceController = value; }
        }

        /// <summary>
        /// Bound collection of profiles, filled by Initialize and written back as a whole by
        /// SaveProfiles.
        /// </summary>
        public ObservableCollection<ConfigurationProfile> Profiles { get; private set; }

        #endregion

        #region Constructor

        public ProfileManager()
        {
            this.Profiles = new ObservableCollection<ConfigurationProfile>();
        }

        #endregion

        #region Methods

        public void Initialize()
        {
            ConfigurationProfiles profiles = ConfigurationController.Instance.GetSetting<ConfigurationProfileSettings>().Profiles;

            // Profiles is not cleared first, so each call appends the stored set again in name
            // order.
            foreach (ConfigurationProfile profile in profiles.OrderBy(d => ProfileManager.GetProfileName(d)))
            {
                this.Profiles.Add(profile);
            }
        }

        private static string GetProfileName(ConfigurationProfile d)
        {
            return d.Name;
        }

        /// <summary>
        /// Replaces the profile's parameter values and call-forward entries with copies of what the
        /// cache holds now; it changes only the in-memory profile, and SaveProfiles must follow to
        /// store it.
        /// </summary>
        public void SaveProfile(ConfigurationProfile profile)
        {
            profile.ParameterValues = new ConfigurationProfileParameterValues(this.CachingDeviceConfigurationController.ParameterValues.Select(d => new ConfigurationProfileParameterValue(d.Category, d.Name, d.DevicePackageId, d.Value)));
            // Converts each cached device call-forward entry into the configuration type field by
            // field, carrying the same nine values.
            profile.CallForwardConfigurations = new zalnomex.CallIt.Configuration.CallForwardConfigurations(this.CachingDeviceConfigurationController.CallForwardConfigurations.Select(d => new zalnomex.CallIt.Configuration.CallForwardConfiguration(d.CallType, d.Active, d.AlternativeMsn, d.Announce, d.Delay, d.LimitList, d.Msn, d.ReverseSearch, d.Target)));
        }

        /// <summary>
        /// The stored list is replaced by a snapshot of the collection before SaveSettings runs, so
        /// the save writes the current collection.
        /// </summary>
        public void SaveProfiles()
        {
            ConfigurationController.Instance.GetSetting<ConfigurationProfileSettings>().Profiles = new ConfigurationProfiles(this.Profiles);
            ConfigurationController.Instance.SaveSettings();
        }

        public void LoadProfile(ConfigurationProfile profile)
        {
            this.CachingDeviceConfigurationController.Clear();
            // The lists are fetched after Clear, so entries go into the lists the controller holds
            // once cleared.
            List<ParameterValue> parameterValues = this.CachingDeviceConfigurationController.ParameterValues;
            ConfigurationProfileParameterValues profileParameterValues = profile.ParameterValues;
            // The parameter name is passed twice, the second time as unlocalizable text.
            IEnumerable<ParameterValue> values = profileParameterValues.Select(d => new ParameterValue(d.Category, d.Name, d.DevicePackageId, d.Name.ToUnlocalizable(), d.Value));
            parameterValues.AddRange(values);

            List<CallForwardConfiguration> callForwardConfigurations = this.CachingDeviceConfigurationController.CallForwardConfigurations;
            zalnomex.CallIt.Configuration.CallForwardConfigurations confs = profile.CallForwardConfigurations;
            // Reverse of the conversion in SaveProfile: configuration entries become device
            // call-forward entries with the same nine fields.
            IEnumerable<CallForwardConfiguration> values1 = confs.Select(d => new CallForwardConfiguration(d.CallType, d.Active, d.AlternativeMsn, d.Announce, d.Delay, d.LimitList, d.Msn, d.ReverseSearch, d.Target));
            callForwardConfigurations.AddRange(values1);
        }

        public AsyncOperation ApplyProfile(ConfigurationProfile profile)
        {
            // The device writes are in the delegate given to AsyncOperation, not in this method's
            // own body.
            return new AsyncOperation(delegate(AsyncOperation o)
            {
                var status = LocString.New();

                status.WriteString(1425.Translate());
                status.Write(1426.Translate());
                status.Write("".ToUnlocalizable());

                // The lock's text is the translated status with the profile name appended, and it
                // is held until every parameter and call-forward write has finished.
                using (PhoneCommandLock p = new PhoneCommandLock(status + profile.Name))
                {
                    // BeginOperation and EndOperation are skipped when the profile has no
                    // parameter values; call forwarding is still applied below.
                    if (profile.ParameterValues.Any())
                    {
                        this.DeviceController.BeginOperation();
                        try
                        {
                            foreach (ConfigurationProfileParameterValue profileParameterValue in profile.ParameterValues)
                            {
                                // Values in the TEI and SPID categories stay in the profile but
                                // are never sent to the device.
                                if (profileParameterValue.Category != "TEI")
                                    if (profileParameterValue.Category != "SPID")
                                        this.DeviceController.SetParameterValue(profileParameterValue.Name, profileParameterValue.DevicePackageId, profileParameterValue.Value);
                            }
                        }
                        finally
                        {
                            // Runs even when a SetParameterValue call throws, so the operation
                            // opened by BeginOperation is always closed.
                            this.DeviceController.EndOperation();
                        }
                    }

                    // Each entry makes nine device calls, one for each pair of mode and ISDN
                    // service. The mode decides the third and last arguments: Announce and Delay
                    // for Incoming, LimitList and Msn for Outgoing, ReverseSearch and Target for
                    // NotReachable. For example, two entries give eighteen calls.
                    foreach (var c in profile.CallForwardConfigurations)
                    {
                        this.DeviceController.SetCallForwardConfiguration(c.AlternativeMsn, c.CallType, c.Announce, CallForwardMode.Incoming, ISDNService.TelephonyVoice, c.Delay);
                        this.DeviceController.SetCallForwardConfiguration(c.AlternativeMsn, c.CallType, c.Announce, CallForwardMode.Incoming, ISDNService.UVoice, c.Delay);
                        this.DeviceController.SetCallForwardConfiguration(c.AlternativeMsn, c.CallType, c.Announce, CallForwardMode.Incoming, ISDNService.UVideo, c.Delay);
                        this.DeviceController.SetCallForwardConfiguration(c.AlternativeMsn, c.CallType, c.LimitList, CallForwardMode.Outgoing, ISDNService.TelephonyVoice, c.Msn);
                        this.DeviceController.SetCallForwardConfiguration(c.AlternativeMsn, c.CallType, c.LimitList, CallForwardMode.Outgoing, ISDNService.UVoice, c.Msn);
                        this.DeviceController.SetCallForwardConfiguration(c.AlternativeMsn, c.CallType, c.LimitList, CallForwardMode.Outgoing, ISDNService.UVideo, c.Msn);
                        this.DeviceController.SetCallForwardConfiguration(c.AlternativeMsn, c.CallType, c.ReverseSearch, CallForwardMode.NotReachable, ISDNService.TelephonyVoice, c.Target);
                        this.DeviceController.SetCallForwardConfiguration(c.AlternativeMsn, c.CallType, c.ReverseSearch, CallForwardMode.NotReachable, ISDNService.UVoice, c.Target);
                        this.DeviceController.SetCallForwardConfiguration(c.AlternativeMsn, c.CallType, c.ReverseSearch, CallForwardMode.NotReachable, ISDNService.UVideo, c.Target);
                    }
                }
            });
        }

        #endregion
    }
}
