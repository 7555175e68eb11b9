/*
 * Holds the list of configuration profiles and moves their values between the stored application
 * settings, a caching configuration controller and the connected device. Profiles are read from
 * settings, sorted by name, when the manager is built. SaveProfile snapshots the controller's
 * current parameters and call forwards into a profile, and SaveProfiles writes the whole list back
 * and persists it. LoadProfile refreshes the controller from the device and appends a profile's
 * values to its lists. ApplyProfile sends a profile to the device asynchronously under a phone
 * command lock.
 */
using System.Collections.ObjectModel;
using System.Linq;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Localization;
using CallForwardConfigurations = zalnomex.CallIt.Configuration.CallForwardConfigurations;

namespace zalnomex.CallIt.Frontend.Profiles
{
    public class ProfileManager
    {
        public ProfileManager()
        {
            Profiles = new ObservableCollection<ConfigurationProfile>();
            CachingDeviceConfigurationController = new CachingDeviceConfigurationController();
            // The current controller is read once here, so the field keeps this instance even if
            // DeviceController.Current later changes.
            DeviceController = DeviceController.Current;
            // Must run after Profiles is created, because Initialize adds to it; each further call
            // appends every stored profile again.
            Initialize();
        }

        #region Properties

        public CachingDeviceConfigurationController CachingDeviceConfigurationController { get; set; }
        public DeviceController DeviceController { get; set; }
        public ObservableCollection<ConfigurationProfile> Profiles { get; private set; }

        #endregion

        #region Methods

        public void Initialize()
        {
            var cfgProfiles = ConfigurationManager.Current.GetSetting<ConfigurationProfileSettings>().Profiles;
            // Only the initial fill is sorted by name; profiles with equal names keep their stored
            // order.
            foreach (var p in cfgProfiles.OrderBy(p => p.Name))
            {
                Profiles.Add(p);
            }
        }

        public void SaveProfile(ConfigurationProfile profile)
        {
            // Replaces the profile's values wholesale with the cache's current state, keeping id,
            // sub id, group and value but not the data type, which LoadProfile recovers from the
            // sub id.
            profile.ParameterValues = new ConfigurationProfileParameterValues(
                CachingDeviceConfigurationController.GetParameters()
                    .Select(
                        p =>
                        new ConfigurationProfileParameterValue(p.Id, p.SubId, p.Group, p.Value)));

            // Each device-side call forward is copied field by field into the configuration-side
            // type, and ToList fixes the copy so the profile holds no lazy query over the
            // controller.
            profile.CallForwardConfigurations = new CallForwardConfigurations(CachingDeviceConfigurationController.GetCallForwardConfigurations()
                .Select(
                    cf =>
                    new zalnomex.CallIt.Configuration.CallForwardConfiguration(cf.DestinationNumber, cf.NoReplyTime, cf.Destination,
                                                 cf.NormalCallForwarding, cf.MsNormal, cf.BusyCallForwarding, cf.MsBusy,
                                                 cf.NoReplyForwarding, cf.MsNoReply)).ToList());
        }

        public void SaveProfiles()
        {
            // The settings receive a new collection built from the current list; nothing is
            // written to storage until SaveConfiguration runs on the next line.
            ConfigurationManager.Current.GetSetting<ConfigurationProfileSettings>().Profiles = new ConfigurationProfiles(Profiles);
            ApplicationManager.Current.SaveConfiguration();
        }

        public void LoadProfile(ConfigurationProfile profile)
        {
            // Downloading first makes the cached lists reflect the device before the profile's
            // values are appended.
            CachingDeviceConfigurationController.DownloadAllParameters();
            var parameters = CachingDeviceConfigurationController.GetParameters();
            // Profile values are added after the downloaded ones rather than merged by id.
            parameters.AddRange(profile.ParameterValues.Select(pv => new ParameterValue(pv.Id, pv.SubId, pv.Group, Parameter.GetDataType(pv.SubId), pv.Value)));

            var cfgs = CachingDeviceConfigurationController.GetCallForwardConfigurations();
            cfgs.AddRange(
                profile.CallForwardConfigurations.Select(
                    cf =>
                    new zalnomex.CallIt.Device.Configuration.CallForwardConfiguration(cf.DestinationNumber, cf.NoReplyTime, cf.Destination,
                                                 cf.NormalCallForwarding, cf.MsNormal, cf.BusyCallForwarding, cf.MsBusy,
                                                 cf.NoReplyForwarding, cf.MsNoReply)));
        }

        public AsyncOperation ApplyProfile(ConfigurationProfile profile)
        {
            return PhoneManager.DoAsyncWithExceptionHandling(delegate(AsyncOperation o)
            {
                var loc = new LocString();
                loc.SetDetail("Kommunikation mit Telefon");
                loc.SetEnd("Profil angewendet");
                loc.SetAbortMessage("Profil nicht oder nur teilweise angewendet");

                // The lock covers both the parameter and the call-forward transfers, and the using
                // block releases it even when a call throws.
                using (
                    var @lock = new PhoneCommandLock(loc.Descentant(profile.Name)))
                {
                    // With no parameter values, the begin/end transfer bracket is skipped
                    // entirely, but call forwards are still sent.
                    if (profile.ParameterValues.Any())
                    {
                        DeviceController.BeginParameterTransfer();
                        // The finally block pairs every BeginParameterTransfer with
                        // EndParameterTransfer, even if a SetParameter call fails.
                        try
                        {
                            foreach (var pv in profile.ParameterValues)
                            {
                                // Both L4 type ids are kept in the profile but never sent; the
                                // filter tests Id while SetParameter receives SubId and Group.
                                if (pv.Id != Parameter.Param_L4_Type && pv.Id != Parameter.EEPROM0_Param_L4_Type)
                                {
                                    DeviceController.SetParameter(pv.SubId, pv.Group, pv.Value);
                                }
                            }
                        }
                        finally
                        {
                            DeviceController.EndParameterTransfer();
                        }
                    }

                    // Each configuration yields nine SetCallForward calls, one per mode and ISDN
                    // service, each mode with its own enable flag and Ms value; two configurations
                    // therefore send eighteen calls.
                    foreach (var cf in profile.CallForwardConfigurations)
                    {
                        DeviceController.SetCallForward(cf.Destination, cf.DestinationNumber, cf.NormalCallForwarding, CallForwardMode.Normal, ISDNService.SpeechwithNo, cf.MsNormal);
                        DeviceController.SetCallForward(cf.Destination, cf.DestinationNumber, cf.NormalCallForwarding, CallForwardMode.Normal, ISDNService.UDI, cf.MsNormal);
                        DeviceController.SetCallForward(cf.Destination, cf.DestinationNumber, cf.NormalCallForwarding, CallForwardMode.Normal, ISDNService.Audio3k1Hz, cf.MsNormal);

                        DeviceController.SetCallForward(cf.Destination, cf.DestinationNumber, cf.BusyCallForwarding, CallForwardMode.Busy, ISDNService.SpeechwithNo, cf.MsBusy);
                        DeviceController.SetCallForward(cf.Destination, cf.DestinationNumber, cf.BusyCallForwarding, CallForwardMode.Busy, ISDNService.UDI, cf.MsBusy);
                        DeviceController.SetCallForward(cf.Destination, cf.DestinationNumber, cf.BusyCallForwarding, CallForwardMode.Busy, ISDNService.Audio3k1Hz, cf.MsBusy);

                        DeviceController.SetCallForward(cf.Destination, cf.DestinationNumber, cf.NoReplyForwarding, CallForwardMode.NoReply, ISDNService.SpeechwithNo, cf.MsNoReply);
                        DeviceController.SetCallForward(cf.Destination, cf.DestinationNumber, cf.NoReplyForwarding, CallForwardMode.NoReply, ISDNService.UDI, cf.MsNoReply);
                        DeviceController.SetCallForward(cf.Destination, cf.DestinationNumber, cf.NoReplyForwarding, CallForwardMode.NoReply, ISDNService.Audio3k1Hz, cf.MsNoReply);
                    }                
                }
            });
        }

        #endregion
    }
}
