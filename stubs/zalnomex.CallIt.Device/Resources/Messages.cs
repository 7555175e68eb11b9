// Stands in for the phone device layer: its message table (entries answer with their own key; the texts are not in the repository).
namespace zalnomex.CallIt.Device.Resources.Content.Language {
    public static class Messages {
        public static string CapabilitiesConnTimeout { get { return "CapabilitiesConnTimeout"; } }
        public static string CapabilitiesOfSerialDevicePort { get { return "CapabilitiesOfSerialDevicePort"; } }
        public static string CapabilitiesOfUsbDevicePort { get { return "CapabilitiesOfUsbDevicePort"; } }
        public static string CapabilitiesPortBaudRate { get { return "CapabilitiesPortBaudRate"; } }
        public static string CapabilitiesPortName { get { return "CapabilitiesPortName"; } }
        public static string CheckConnectionTitle { get { return "CheckConnectionTitle"; } }
        public static string CheckConnectionTypeResult { get { return "CheckConnectionTypeResult"; } }
        public static string CheckConnectionTypeTitle { get { return "CheckConnectionTypeTitle"; } }
        public static string CheckDeviceReadyStateBeforeRead { get { return "CheckDeviceReadyStateBeforeRead"; } }
        public static string CheckDeviceReadyStateBeforeWrite { get { return "CheckDeviceReadyStateBeforeWrite"; } }
        public static string CheckDxDeviceResponse { get { return "CheckDxDeviceResponse"; } }
        public static string CheckFirmwareTitle { get { return "CheckFirmwareTitle"; } }
        public static string CheckModelTitle { get { return "CheckModelTitle"; } }
        public static string CheckSerialDeviceResponse { get { return "CheckSerialDeviceResponse"; } }
        public static string CheckUsbDeviceResponse { get { return "CheckUsbDeviceResponse"; } }
        public static string CloseSerialDevicePort { get { return "CloseSerialDevicePort"; } }
        public static string EchoRequestHasUnExpectedResponseType { get { return "EchoRequestHasUnExpectedResponseType"; } }
        public static string OpenSerialDevicePort { get { return "OpenSerialDevicePort"; } }
        public static string SearchForDxDevice { get { return "SearchForDxDevice"; } }
        public static string SearchForSerialDevice { get { return "SearchForSerialDevice"; } }
        public static string SearchForUsbDeviceCaption { get { return "SearchForUsbDeviceCaption"; } }
        public static string StartSearchForDevice { get { return "StartSearchForDevice"; } }
        public static string UsbConfigProductIdCapability { get { return "UsbConfigProductIdCapability"; } }
        public static string UsbDeviceFound { get { return "UsbDeviceFound"; } }
        public static string UsbDeviceIdCapability { get { return "UsbDeviceIdCapability"; } }
        public static string UsbDeviceNotFound { get { return "UsbDeviceNotFound"; } }
        public static string UsbProductIdCapability { get { return "UsbProductIdCapability"; } }
        public static string UsbUpdateProductIdCapability { get { return "UsbUpdateProductIdCapability"; } }
        public static string VersionRequestOfDevice { get { return "VersionRequestOfDevice"; } }
        public static string VersionResponseOfDevice { get { return "VersionResponseOfDevice"; } }
    }
}
