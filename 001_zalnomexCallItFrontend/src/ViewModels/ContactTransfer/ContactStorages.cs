// The storages of the contact transfer (the contexts the view model saves) and the tree roots both trees show.
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public static class ContactStorages
    {
        public static DatabaseTransferContext Phone => DatabaseTransferContext.Current;
        public static DXDeviceTransferContext Plugin => DXDeviceTransferContext.Current;
        public static DeviceTransferContext Device => DeviceTransferContext.Current;
        public static OutlookTransferContext Outlook => OutlookTransferContext.Current;
    }

    public static class ProxyManager
    {
        public static TransferItem Phone { get; private set; }
        public static TransferItem Device { get; private set; }
        public static TransferItem Outlook { get; private set; }

        /// <summary>Fresh contexts (nothing pending) and roots for one transfer window.</summary>
        public static void OpenAll()
        {
            DatabaseTransferContext.Reset();
            DXDeviceTransferContext.Reset();
            DeviceTransferContext.Reset();
            Phone = new PcPhoneBooksItem();
        }

        public static void CloseAll(object owner)
        {
            Phone = Device = Outlook = null;
        }
    }
}
