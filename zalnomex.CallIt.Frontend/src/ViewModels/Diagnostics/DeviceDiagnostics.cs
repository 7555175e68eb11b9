/*
 * Runs four diagnostics that check the configured device link, each overriding RunCore from
 * SystemDiagnostic, writing progress lines and setting IsSuccess or IsCritical. The connection
 * diagnostic reads the DeviceConnection setting and picks a USB, serial or DX test. Each test
 * opens a port, sends an "IsBusy" request expecting "ON" or "OFF", and closes the port in a
 * finally block. The firmware and model diagnostics build a DeviceController from the same
 * setting, connect, read one property and disconnect. In all four, an exception is caught, its
 * message written out, and the run marked critical.
 */
using System;
using LibUsbDotNet;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Device.DevicePorts;
using zalnomex.CallIt.Device.DevicePorts.DX;
using zalnomex.CallIt.Device.DevicePorts.Serial;
using zalnomex.CallIt.Device.DevicePorts.Usb;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.ViewModels.Diagnostics
{

    public class DeviceConnectionDiagnostic : SystemDiagnostic
    {
        public DeviceConnectionDiagnostic()
            : base("Device Connection")
        {
        }

        /// <summary>
        /// Failures inside the test methods arrive here either as a false return or as an exception
        /// that the catch below turns into a critical result.
        /// </summary>
        protected override void RunCore()
        {
            try
            {
                WriteLine("");
                var connectionString = DependencyResolver.Resolve<ICallItSettings>().DeviceConnection;

                // The comparison is exact and case-sensitive. A value such as "USB", or any value
                // outside the three shown, runs no test and still reaches IsSuccess = true.
                if (connectionString == "usb")
                {
                    if (!TestUsbConnection())
                    {
                        IsCritical = true;
                    }
                }
                else if (connectionString == "serial")
                {
                    if (!TestSerialConnection())
                    {
                        IsCritical = true;
                    }
                }
                else if (connectionString == "dx")
                {
                    if (!TestDxConnection())
                    {
                        IsCritical = true;
                    }
                }

                // This runs after a false return as well, so a failed USB test leaves both
                // IsCritical and IsSuccess set.
                IsSuccess = true;
            }
            catch (Exception ex)
            {
                WriteLine(ex.Message);
                IsCritical = true;
            }
        }

        /// <summary>
        /// Returns false only when no device matches by FullName. Errors while opening the port or
        /// sending the request propagate to RunCore rather than producing false.
        /// </summary>
        private bool TestUsbConnection()
        {
            WriteLine("Testing USB Connection...");
            var usbDevicePort = DependencyResolver.Resolve<UsbDevicePort>();
            WriteLine("");
            WriteLine("Searching for CallIt device with the following parameters...");
            WriteLine("Device:    {0}", usbDevicePort.DeviceFullName);
            WriteLine("VendorID:  {0}", usbDevicePort.VendorID);
            WriteLine("ProductID: {0}", usbDevicePort.ProductID);
            WriteLine("SerialNo:  {0}", usbDevicePort.SerialNumer);
            WriteLine("Timeout:   {0}", usbDevicePort.Timeout);
            WriteLine("");
            WriteLine("If the following table shows no CallIt devices, verify you are using the correct parameters...");

            // LibUsbDotNet returns the first registered device matching the predicate, or null.
            // Only FullName is compared, so the vendor, product and serial values printed above
            // play no part in this search.
            var usbDevice = UsbDevice.OpenUsbDevice(d => d.FullName == usbDevicePort.DeviceFullName);
            if (usbDevice == null)
            {
                WriteLine("CallIt device is either not installed or does not support USB");
                return false;
            }

            WriteLine("Device found successfully");
            // The probe handle is released before usbDevicePort.Open is called, so this check
            // holds no handle of its own while the port is in use.
            usbDevice.Close();

            try
            {
                usbDevicePort.Open();
                // The reply content is never inspected here: if SendRequest returns without
                // throwing, the link is reported as working.
                var testRequest = new Request("IsBusy");
                testRequest.ExpectedResponses.Add(new Response(ResponseType.On, "ON"));
                testRequest.ExpectedResponses.Add(new Response(ResponseType.Off, "OFF"));
                usbDevicePort.SendRequest(testRequest);

                WriteLine("Devices on USB seems to be working fine");
            }
            finally
            {
                // The static CloseDevice runs even when Open or SendRequest throws, before the
                // exception reaches RunCore.
                UsbDevicePort.CloseDevice(usbDevicePort);
            }

            return true;
        }

        /// <summary>
        /// Always returns true. A wrong port name, a wrong baud rate or a failed request shows up
        /// only as an exception from Open or SendRequest.
        /// </summary>
        private bool TestSerialConnection()
        {
            WriteLine("Testing serial Connection...");

            var serialDevicePort = DependencyResolver.Resolve<SerialDevicePort>();
            WriteLine("");
            WriteLine("Searching for CallIt device with the following parameters...");

            WriteLine("Serial Port: {0}", serialDevicePort.PortName);
            WriteLine("Baud Rate:   {0}", serialDevicePort.BaudRate);

            WriteLine("");
            // A new ManagedSerialPort is built from the resolved port's name and baud rate. The
            // resolved SerialDevicePort itself is never opened.
            var serialPort = new ManagedSerialPort(serialDevicePort.PortName, serialDevicePort.BaudRate);
            WriteLine("Device found successfully");
            try
            {
                serialPort.Open();

                WriteLine("If you are sure the correct port / baudrate combo was chosen, but this test fails, that could be a problem");
                WriteLine("Devices on the serial port seems to be working fine");

                var testRequest = new Request("IsBusy");
                testRequest.ExpectedResponses.Add(new Response(ResponseType.On, "ON"));
                testRequest.ExpectedResponses.Add(new Response(ResponseType.Off, "OFF"));
                serialPort.SendRequest(testRequest);
            }
            finally
            {
                // Dispose runs whether or not Open or SendRequest threw.
                serialPort.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Always returns true. Unlike the serial test, the resolved DXDevicePort is opened
        /// directly and is disposed in the finally block, even on failure.
        /// </summary>
        private bool TestDxConnection()
        {
            WriteLine("Testing DX Connection...");

            var dxDevicePort = DependencyResolver.Resolve<DXDevicePort>();
            WriteLine("");
            WriteLine("Searching for CallIt device with the following parameters...");

            WriteLine("IP Address: {0}", dxDevicePort.Address);
            WriteLine("Port:       {0}", dxDevicePort.Port);
            WriteLine("Timeout:    {0}", dxDevicePort.Timeout);

            WriteLine("");
            WriteLine("Connecting to device...");
            try
            {
                dxDevicePort.Open();

                WriteLine("If you are sure the correct port / baudrate combo was chosen, but this test fails, that could be a problem");
                WriteLine("Devices on the serial port seems to be working fine");

                var testRequest = new Request("IsBusy");
                testRequest.ExpectedResponses.Add(new Response(ResponseType.On, "ON"));
                testRequest.ExpectedResponses.Add(new Response(ResponseType.Off, "OFF"));
                dxDevicePort.SendRequest(testRequest);
            }
            finally
            {
                dxDevicePort.Dispose();
            }
            return true;
        }
    }

    /// <summary>
    /// Only reports the configured method and connection string, without touching the device. An
    /// exception while resolving the settings marks the run critical.
    /// </summary>
    public class DeviceConnectionTypeDiagnostic : SystemDiagnostic
    {
        public DeviceConnectionTypeDiagnostic()
            : base("Device Connection Type")
        {
        }

        protected override void RunCore()
        {
            try
            {
                var connectionMethod = DependencyResolver.Resolve<ICallItSettings>().DeviceConnection;
                var connectionString = DependencyResolver.Resolve<ICallItSettings>().ConnectionString;
                WriteLine("Device Connection Method is {0}, currently configured to: {1}", connectionMethod, connectionString);
                IsSuccess = true;
            }
            catch (Exception ex)
            {
                WriteLine(ex.Message);
                IsCritical = true;
            }
        }
    }

    public class DeviceFirmwareDiagnostic : SystemDiagnostic
    {
        public DeviceFirmwareDiagnostic()
            : base("Device Firmware")
        {
        }

        protected override void RunCore()
        {
            try
            {
                var connectionString = DependencyResolver.Resolve<ICallItSettings>().DeviceConnection;
                // The controller is built from the same DeviceConnection value the connection
                // diagnostic uses. It is configured through the resolver before IsDebug is set and
                // Connect is called.
                var deviceController = DeviceController.FromString(connectionString);

                DependencyResolver.ConfigureObject(deviceController);

                deviceController.IsDebug = false;
                deviceController.Connect();

                try
                {
                    var version = deviceController.FirmwareVersion;

                    WriteLine(version);
                }
                finally
                {
                    // Disconnect runs even if reading FirmwareVersion throws, and that exception
                    // then reaches the outer catch.
                    deviceController.Disconnect();
                }

                IsSuccess = true;
            }
            catch (Exception ex)
            {
                WriteLine(ex.Message);
                IsCritical = true;
            }
        }


    }

    public class DeviceModelDiagnostic : SystemDiagnostic
    {
        public DeviceModelDiagnostic()
            : base("Device Model")
        {
        }

        protected override void RunCore()
        {
            try
            {
                var connectionString = DependencyResolver.Resolve<ICallItSettings>().DeviceConnection;
                // Same sequence as the firmware check: build from the setting, configure, connect,
                // read Model, then disconnect in the finally block.
                var deviceController = DeviceController.FromString(connectionString);

                DependencyResolver.ConfigureObject(deviceController);

                deviceController.IsDebug = false;
                deviceController.Connect();

                try
                {
                    var model = deviceController.Model;

                    WriteLine(model);
                }
                finally
                {
                    deviceController.Disconnect();
                }

                IsSuccess = true;
            }
            catch (Exception ex)
            {
                WriteLine(ex.Message);
                IsCritical = true;
            }
        }
    }

}
