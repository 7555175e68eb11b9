/*
 * Logs the configured device model and connection type together as one formatted result line and
 * marks the diagnostic complete. If reading the configuration throws, the message is logged and
 * HasError is set instead.
 */
using System;
using zalnomex.CallIt.Configuration.Device;
using zalnomex.CallIt.DataAccess.Repositories;
using zalnomex.CallIt.Device.Resources.Content.Language;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.ViewModels.Diagnostics
{
    /// <summary>
    /// Provides functionality to check the device connection type.
    /// </summary>
    public class DeviceConnectionTypeDiagnostic : SystemDiagnostic
    {
        public DeviceConnectionTypeDiagnostic() : base(Messages.CheckConnectionTypeTitle)
        {
        }

        protected override void RunCore()
        {
            try
            {
                var deviceModel = AppConfiguration.GetStringValue(ConfigurationValueNames.DeviceModel);
                var deviceConnectionType = AppConfiguration.GetStringValue(ConfigurationValueNames.DeviceConnectionType);

                // The model fills the format message first and the connection type second; a
                // missing value is passed as whatever GetStringValue returns.
                AppendResult(Messages.CheckConnectionTypeResult,
                    deviceModel,deviceConnectionType);

                // Completed
                HasCompleted = true;
            }
            catch (Exception ex)
            {
                // HasCompleted is never set on this path.
                AppendResult(ex.Message);
                HasError = true;
            }
        }
    }
}
