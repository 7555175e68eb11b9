// Stands in for the TAPI bridge: the listener server that serves the TAPI clients.
using zalnomex.CallIt.Tapi.Interface;

namespace zalnomex.CallIt.Device.Listener {
    public static class OzekiServerManager {
        public static void DestroyServerInstance(InterfaceManager interfaceManager) {
            interfaceManager.UnInitializeDevices();
        }
    }
}
