// Stands in for the phone device layer: the read-only access to the simulated device's phone books.
using System.Collections.Generic;
using zalnomex.CallIt.Device.Configuration;

namespace zalnomex.CallIt.Device {
    public class Caller {
        private static readonly Caller defaultReadOnly = new Caller();
        public static Caller DefaultReadOnly { get { return defaultReadOnly; } }

        public List<DeviceInfo> GetPhoneBooks() { return DeviceManager.ReadDevices(); }
    }
}
