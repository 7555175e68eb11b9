using zalnomex.CallIt.Device.Configuration;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    /// <summary>
    /// The devices whose phone books the contact transfer reads and writes.
    /// </summary>
    public static class DeviceService
    {
        /// <summary>Opens the device unless it is open already.</summary>
        public static void OpenAll()
        {
            if (!DeviceManager.Current.IsOpen)
            {
                DeviceManager.Current.Open();
            }
        }
    }
}
