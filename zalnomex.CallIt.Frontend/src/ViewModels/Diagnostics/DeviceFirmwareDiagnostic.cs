/*
 * Builds a device controller for the configured model, lets the dependency resolver configure it,
 * initializes it and logs its firmware value, then deinitializes it. Any exception along the way
 * is logged and sets HasError, and HasCompleted is set only when every step succeeds.
 */
using System;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Device.Resources.Content.Language;
using zalnomex.CallIt.Configuration.Device;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.ViewModels.Diagnostics
{
    /// <summary>
    /// Provides functionality to check the firmware of the device.
    /// </summary>
    public class DeviceFirmwareDiagnostic : SystemDiagnostic
    {
        public DeviceFirmwareDiagnostic() : base(Messages.CheckFirmwareTitle)
        {
        }

        protected override void RunCore()
        {
            try
            {
                // Retrieve the type of the device
                var deviceModel = AppConfiguration.GetStringValue(ConfigurationValueNames.DeviceModel);
                // The controller type is chosen from the model string just read. An unknown model
                // is handled by Create and surfaces here only as an exception, if Create throws
                // one.
                var controller = DeviceCoreController.Create(deviceModel);

                // Configure controller's dependencies
                DependencyResolver
                    .ConfigureObject(controller);

                // Initialize controller
                controller.IsInitialized = true;
                // The finally block pairs Initialize with Deinitialize, so Deinitialize also runs
                // when Initialize itself or the firmware read throws; the exception then reaches
                // the outer catch.
                try
                {
                    controller.Initialize();

                    // Get the firmware
                    var firmware = controller.Firmware;
                    AppendResult(firmware);
                }
                finally
                {
                    // Deinitialize controller
                    controller.Deinitialize();
                }

                // Completed
                HasCompleted = true;
            }
            catch (Exception ex)
            {
                // An error from Deinitialize lands here too, even after the firmware was already
                // logged.
                AppendResult(ex.Message);
                HasError = true;
            }
        }
    }
}
