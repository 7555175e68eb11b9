using System.Linq;
using zalnomex.CallIt.Device.Configuration;

namespace zalnomex.CallIt.Frontend.Controller
{
    public static class ConfigurationController
    {
        /// <summary>
        /// Unless the change is confirmed, puts the night service entry back to what the device holds.
        /// </summary>
        public static void RevertNightService(NightServiceConfiguration configuration, bool confirmed)
        {
            if (confirmed)
                return;

            using (var adapter = new NightServiceConfigurationAdapter())
            {
                var stored = adapter.GetConfigurations().FirstOrDefault(c => c.Index == configuration.Index);
                if (stored == null)
                    return;
                configuration.Mode = stored.Mode;
                configuration.Announcement = stored.Announcement;
                configuration.CFUState = stored.CFUState;
                configuration.DayStartHour = stored.DayStartHour;
                configuration.DayStartMinute = stored.DayStartMinute;
                configuration.DayStopHour = stored.DayStopHour;
                configuration.DayStopMinute = stored.DayStopMinute;
                configuration.UseSeparateTimeForSignOut = stored.UseSeparateTimeForSignOut;
            }
        }
    }
}
