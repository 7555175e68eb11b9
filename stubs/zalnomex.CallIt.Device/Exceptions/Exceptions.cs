// Stands in for the phone device layer: the device exceptions.
using System;

namespace zalnomex.CallIt.Device.Exceptions {
    public class DeviceException : Exception {
        public DeviceException() { }
        public DeviceException(string message) : base(message) { }
    }
    public class DeviceInitializationException : DeviceException {
        public DeviceInitializationException(string message) : base(message) { }
    }
    public class DeviceNotAliveException : DeviceException { }
    public class DeviceNotFoundException : DeviceException { }
    public class DeviceErrorException : DeviceException { }
    public class ResponseTimeoutException : DeviceException { }
    public class ResponseErrorException : DeviceException { }
}
