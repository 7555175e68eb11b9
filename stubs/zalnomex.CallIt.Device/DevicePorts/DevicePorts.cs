// Stands in for the phone device layer: the device ports (USB, serial, DX) answering the simulated device's requests.
using System;

namespace zalnomex.CallIt.Device.DevicePorts {
    public enum RequestCommands { Version }
    public enum ResponseType { None, ByteData }

    public class Request {
        public RequestCommands Command { get; set; }
        public ResponseType ResponseType { get; set; }
    }

    public static class RequestFactory {
        public static Request CreateRequest(RequestCommands command) {
            var type = DevicePorts.DX.DXDevicePort.IsActive ? ResponseType.None : ResponseType.ByteData;
            return new Request { Command = command, ResponseType = type };
        }
    }

    public abstract class DevicePort {
        public byte[] RetrieveResponse(Request request) {
            if (!SimulatedDevice.IsConnected) throw new Exceptions.DeviceNotFoundException();
            return request.ResponseType == ResponseType.ByteData ? SimulatedDevice.FirmwareBytes : null;
        }
    }
}

namespace zalnomex.CallIt.Device.DevicePorts.Usb {
    public class UsbDevicePort : DevicePort {
        public int VendorId { get; set; }
        public int ProductId { get; set; }
        public int UpdateProductId { get; set; }
        public int ConfigProductId { get; set; }
    }
}

namespace zalnomex.CallIt.Device.DevicePorts.Serial {
    public class SerialDevicePort : DevicePort {
        public SerialDevicePort() { PortName = "COM1"; BaudRate = 115200; }
        public string PortName { get; set; }
        public int BaudRate { get; set; }
    }

    public class ManagedSerialPort : DevicePort {
        public ManagedSerialPort(string portName, int baudRate) { PortName = portName; BaudRate = baudRate; }
        public string PortName { get; private set; }
        public int BaudRate { get; private set; }
        public bool IsOpen { get; private set; }
        public void Open() {
            if (!SimulatedDevice.IsConnected) throw new Exceptions.DeviceNotFoundException();
            IsOpen = true;
        }
        public void Close() { IsOpen = false; }
        public byte[] SendRequest(Request request) { return RetrieveResponse(request); }
    }
}

namespace zalnomex.CallIt.Device.DevicePorts.DX {
    public class DXDevicePort : DevicePort {
        internal static bool IsActive;
        public DXDevicePort() { ServerAddress = "localhost"; ConnTimeout = 5000; }
        public string ServerAddress { get; set; }
        public int ConnTimeout { get; set; }
        public void Connect() {
            if (!SimulatedDevice.IsConnected) throw new Exceptions.DeviceNotFoundException();
            IsActive = true;
        }
        public void MakeARequest(Request request) { RetrieveResponse(request); }
    }
}
