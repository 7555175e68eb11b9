/*
 * Reads the configured connection type and runs the matching probe (USB, serial or DX), logging
 * each step through AppendResult. The USB probe looks for an attached device by vendor and product
 * id, then sends a version request through the resolved port. The serial probe opens its own port
 * from the configured name and baud rate, sends a version request, and closes the port. The DX
 * probe connects and makes a version request. A probe that returns false or throws sets HasError,
 * and HasCompleted is set only when no exception escapes RunCore.
 */
using System;
using LibUsbDotNet;
using LibUsbDotNet.Main;
using zalnomex.CallIt.DataAccess.Repositories;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Device.DevicePorts;
using zalnomex.CallIt.Device.DevicePorts.DX;
using zalnomex.CallIt.Device.DevicePorts.Serial;
using zalnomex.CallIt.Device.DevicePorts.Usb;
using zalnomex.CallIt.Device.Resources.Content.Language;
using zalnomex.CallIt.Configuration.Device;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.ViewModels.Diagnostics
{
    /// <summary>
    /// Provides functionality to check the device connection.
    /// </summary>
    public class DeviceConnectionDiagnostic : SystemDiagnostic
    {
        public DeviceConnectionDiagnostic()
            : base(Messages.CheckConnectionTitle)
        {
        }

        protected override void RunCore()
        {
            try
            {
                // The empty entry acts as a blank separator line ahead of the probe output.
                AppendResult(string.Empty);

                var deviceConnectionType = AppConfiguration.GetStringValue(ConfigurationValueNames.DeviceConnectionType);

                // A connection type that matches none of the three branches runs no probe, and the
                // diagnostic still completes without an error.
                if (deviceConnectionType == DeviceConnectionType.LibrarySerial)
                {
                    if (!CheckForSerialDevice())
                        HasError = true;
                }
                else if (deviceConnectionType == DeviceConnectionType.Usb)
                {
                    if (!CheckForUsbDevice())
                        HasError = true;
                }
                else if (deviceConnectionType == DeviceConnectionType.Dx)
                {
                    if (!CheckForDxDevice())
                        HasError = true;
                }

                // Completed
                HasCompleted = true;
            }
            catch (Exception ex)
            {
                // Any exception thrown by a probe ends here, including one from an Assert or a
                // port call, so HasCompleted stays unset for that run.
                AppendResult(ex.Message);
                HasError = true;
            }
        }

        /// <summary>
        /// Returns false only when no attached device matches the ids. Once a device is found, the
        /// method either reaches true or throws to RunCore.
        /// </summary>
        private bool CheckForUsbDevice()
        {
            AppendResult(Messages.SearchForUsbDeviceCaption);
            var usbPort = DependencyResolver.Resolve<UsbDevicePort>();
            AppendResult(string.Empty);

            AppendResult(Messages.CapabilitiesOfUsbDevicePort);
            // UpdateProductId and ConfigProductId are only logged here; the search below matches
            // on vendor id and product id alone.
            AppendResult(Messages.UsbDeviceIdCapability, usbPort.VendorId);
            AppendResult(Messages.UsbProductIdCapability, usbPort.ProductId);
            AppendResult(Messages.UsbUpdateProductIdCapability, usbPort.UpdateProductId);
            AppendResult(Messages.UsbConfigProductIdCapability, usbPort.ConfigProductId);
            AppendResult(string.Empty);

            AppendResult(Messages.StartSearchForDevice);
            // The predicate is evaluated against the registered devices. A device that reports the
            // update or config product id does not match, so this probe reports it as not found.
            var usbDevice = UsbDevice.OpenUsbDevice(
                r =>
                    r.Vid == usbPort.VendorId &&
                    r.Pid == usbPort.ProductId);

            if (usbDevice == null)
            {
                AppendResult(Messages.UsbDeviceNotFound);
                return false;
            }

            AppendResult(Messages.UsbDeviceFound);

            // Release device (no further use of device)
            UsbDevice.Exit();

            // Version request to the device
            var request = RequestFactory.CreateRequest(RequestCommands.Version);
            // The USB path requires the version request to carry ResponseType.ByteData before
            // anything is sent.
            Assert.IsEqual(request.ResponseType, ResponseType.ByteData,
                Messages.EchoRequestHasUnExpectedResponseType);

            AppendResult(Messages.VersionRequestOfDevice);
            var response = usbPort.RetrieveResponse(request);

            AppendResult(Messages.VersionResponseOfDevice);

            AppendResult(string.Empty);
            AppendResult(Messages.CheckUsbDeviceResponse);
            return true;
        }


        /// <summary>
        /// Returns true whenever no exception occurs. A port that fails to open, or a request that
        /// fails, throws to RunCore instead of returning false.
        /// </summary>
        private bool CheckForSerialDevice()
        {
            AppendResult(Messages.SearchForSerialDevice);
            var serialPort = DependencyResolver.Resolve<SerialDevicePort>();
            AppendResult(string.Empty);

            AppendResult(Messages.CapabilitiesOfSerialDevicePort);
            AppendResult(Messages.CapabilitiesPortName, serialPort.PortName);
            AppendResult(Messages.CapabilitiesPortBaudRate, serialPort.BaudRate);
            AppendResult(string.Empty);

            AppendResult(Messages.StartSearchForDevice);
            // This is a separate connection built from the resolved port's settings; the resolved
            // SerialDevicePort itself is only read for its name and baud rate.
            var manager = new ManagedSerialPort(serialPort.PortName, serialPort.BaudRate);

            AppendResult(Messages.OpenSerialDevicePort);
            manager.Open();
            // The try/finally closes the port even when the Assert or SendRequest throws. The
            // exception then continues to RunCore.
            try
            {
                AppendResult(Messages.CloseSerialDevicePort);
                AppendResult(Messages.CheckDeviceReadyStateBeforeRead);
                AppendResult(Messages.CheckDeviceReadyStateBeforeWrite);

                // Version request to the device and check for response type
                var request = RequestFactory.CreateRequest(RequestCommands.Version);
                Assert.IsEqual(request.ResponseType, ResponseType.ByteData,
                    Messages.EchoRequestHasUnExpectedResponseType);

                AppendResult(Messages.VersionRequestOfDevice);
                manager.SendRequest(request);
            }
            finally
            {
                manager.Close();
            }

            AppendResult(Messages.VersionResponseOfDevice);
            
            AppendResult(string.Empty);
            AppendResult(Messages.CheckSerialDeviceResponse);
            return true;
        }

        /// <summary>
        /// Unlike the other two probes, this one checks for ResponseType.None rather than ByteData,
        /// and it logs the server address under the port name caption.
        /// </summary>
        private bool CheckForDxDevice()
        {
            AppendResult(Messages.SearchForDxDevice);
            var port = DependencyResolver.Resolve<DXDevicePort>();
            AppendResult(string.Empty);

            AppendResult(Messages.CapabilitiesOfSerialDevicePort);
            AppendResult(Messages.CapabilitiesPortName, port.ServerAddress);
            AppendResult(Messages.CapabilitiesConnTimeout, port.ConnTimeout);

            AppendResult(string.Empty);

            AppendResult(Messages.StartSearchForDevice);
            // A connect failure throws to RunCore, so this method only returns true.
            port.Connect();

            // Version request to the device and check for response type
            var request = RequestFactory.CreateRequest(RequestCommands.Version);
            Assert.IsEqual(request.ResponseType, ResponseType.None,
                Messages.EchoRequestHasUnExpectedResponseType);

            AppendResult(Messages.VersionRequestOfDevice);
            port.MakeARequest(request);

            AppendResult(Messages.VersionResponseOfDevice);

            AppendResult(string.Empty);
            AppendResult(Messages.CheckDxDeviceResponse);
            return true;
        }


    }
}
