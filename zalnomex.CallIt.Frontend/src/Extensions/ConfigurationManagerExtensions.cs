using System.Collections.ObjectModel;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;

namespace zalnomex.CallIt.Frontend.Extensions
{
    /// <summary>
    /// The device list as the configuration manager hands it out. The device layer builds on the configuration
    /// library, so the list is read here rather than in the configuration manager itself.
    /// </summary>
    public static class ConfigurationManagerExtensions
    {
        public static ReadOnlyCollection<DeviceInfo> GetConfiguration(this ConfigurationManager configurationManager)
        {
            return DeviceManager.Current.DeviceInfos;
        }
    }
}
