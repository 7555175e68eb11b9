// The storages of the contact transfer (the contexts the view model saves) and the tree roots both trees show.
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    using Configuration = zalnomex.CallIt.Configuration;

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
        public static TransferItem PhoneBooks { get; private set; }
        public static TransferItem Device { get; private set; }
        public static TransferItem Outlook { get; private set; }

        /// <summary>Fresh contexts (nothing pending) and roots for one transfer window; the Outlook root only where Outlook is available.</summary>
        public static void OpenAll()
        {
            DatabaseTransferContext.Reset();
            DXDeviceTransferContext.Reset();
            DeviceTransferContext.Reset();
            OutlookTransferContext.Reset();
            Phone = new CallItItem();
            PhoneBooks = new PhoneBooksItem();
            if (Configuration.Configuration.DeviceConnectionType != Configuration.DeviceConnectionType.None)
            {
                Device = new DXDevicePhoneBookItem();
            }
            if (zalnomex.CallIt.Frontend.Outlook.OutlookManager.Current.IsOutlookAvailable)
            {
                Outlook = new OutlookItem();
            }
        }

        public static void CloseAll(object owner)
        {
            Phone = PhoneBooks = Device = Outlook = null;
        }
    }
}
