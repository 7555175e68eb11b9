// Stands in for LibUsbDotNet (LibUsbDotNet, LibUsbDotNet.Main): a bus with no USB device on it, so searches find none.
using System;
using System.Collections.Generic;
using System.Linq;
using LibUsbDotNet.Main;

namespace LibUsbDotNet.Main
{
    /// <summary>A device entry on the bus.</summary>
    public class UsbRegistry
    {
        public int Vid { get; }
        public int Pid { get; }
    }
}

namespace LibUsbDotNet
{
    public class UsbDevice
    {
        private static readonly List<UsbRegistry> Bus = new List<UsbRegistry>();
        private static readonly List<UsbDevice> Opened = new List<UsbDevice>();

        private UsbDevice(UsbRegistry registry) { UsbRegistryInfo = registry; IsOpen = true; }

        public UsbRegistry UsbRegistryInfo { get; }
        public bool IsOpen { get; private set; }

        public static IList<UsbRegistry> AllDevices
        {
            get { lock (Bus) return Bus.ToList(); }
        }

        public static UsbDevice OpenUsbDevice(Predicate<UsbRegistry> predicate)
        {
            var registry = AllDevices.FirstOrDefault(r => predicate(r));
            if (registry == null)
                return null;
            var device = new UsbDevice(registry);
            lock (Opened) Opened.Add(device);
            return device;
        }

        public bool Close()
        {
            lock (Opened) Opened.Remove(this);
            var wasOpen = IsOpen;
            IsOpen = false;
            return wasOpen;
        }

        /// <summary>Closes every device still open.</summary>
        public static void Exit()
        {
            UsbDevice[] open;
            lock (Opened) open = Opened.ToArray();
            foreach (var device in open)
                device.Close();
        }
    }
}
