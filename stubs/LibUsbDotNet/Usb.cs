// Stands in for LibUsbDotNet (LibUsbDotNet, LibUsbDotNet.Main): finds no USB device unless one is registered with UsbDevice.Register.
using System;
using System.Collections.Generic;
using System.Linq;
using LibUsbDotNet.Main;

namespace LibUsbDotNet.Main
{
    /// <summary>A device entry on the bus.</summary>
    public class UsbRegistry
    {
        public UsbRegistry(int vid, int pid, string name = null) { Vid = vid; Pid = pid; Name = name; }
        public int Vid { get; }
        public int Pid { get; }
        public string Name { get; }
        public UsbDevice Device { get { return UsbDevice.OpenUsbDevice(r => r == this); } }

        public bool Open(out UsbDevice usbDevice)
        {
            usbDevice = Device;
            return usbDevice != null;
        }
    }

    public class UsbDeviceFinder
    {
        public UsbDeviceFinder(int vid, int pid) { Vid = vid; Pid = pid; }
        public int Vid { get; }
        public int Pid { get; }
        public bool Check(UsbRegistry registry) { return registry.Vid == Vid && registry.Pid == Pid; }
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

        /// <summary>Plugs a device into the stand-in bus so that searches find it.</summary>
        public static UsbRegistry Register(int vid, int pid, string name = null)
        {
            var registry = new UsbRegistry(vid, pid, name);
            lock (Bus) Bus.Add(registry);
            return registry;
        }

        public static void Unregister(UsbRegistry registry)
        {
            lock (Bus) Bus.Remove(registry);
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

        public static UsbDevice OpenUsbDevice(UsbDeviceFinder finder)
        {
            return OpenUsbDevice(finder.Check);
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
