using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Frontend.Outlook;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using OutlookContact = zalnomex.CallIt.Frontend.Outlook.OutlookContactItem;
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class OutlookFolderCategoryItem : TransferItem
    {
        private readonly string categoryName;

        private readonly OutlookFolder outlookFolder;

        public OutlookFolderCategoryItem(OutlookFolder folder, string category)
        {
            categoryName = category;
            outlookFolder = folder;
            if (!Holders.InstanceHolder0885.Invoke(categoryName))
            {
                Holders.SelfHolder062.Invoke(this, categoryName);
            }
            else
            {
                LocString locString = new LocString();
                Holders.Slot015.Call(locString, Holders.ResourceStrings.GetString(60469));
                Holders.SlotHolder096.Call(locString, Holders.ResourceStrings.GetString(60498));
                Holders.SingletonHolder1322.Call(locString, Holders.ResourceStrings.GetString(60498));
                Holders.SelfHolder062.Invoke(this, Holders.InstanceHolder0573.Invoke(locString));
            }
            Holders.SingletonHolder0954.Call(Holders.Holder131.Invoke(), HandleContextRefreshed);
            Holders.InstanceHolder112.Call(Holders.Holder131.Invoke(), HandleContextChanged);
        }

        public override bool CanFilterChildren
        {
            get
            {
                return Holders.DefaultItemTypeHolder.Call(outlookFolder) == Microsoft.Office.Interop.Outlook.OlItemType.olContactItem;
            }
        }

        public override bool CanLoadChildren
        {
            get
            {
                return true;
            }
        }

        public string Category
        {
            get
            {
                return categoryName;
            }
        }

        public override ITransferable Transferable
        {
            get
            {
                TransferableCollection transferableCollection = Holders.SlotHolder107.Invoke();
                IEnumerable<OutlookContact> enumerable = Holders.InstanceHolder0984.Call(Holders.Holder131.Invoke(), outlookFolder, categoryName);
                using (IEnumerator<OutlookContact> enumerator = Holders.InstanceHolder0125.Call(enumerable.Where(IsNotDeleted)))
                {
                    while (Holders.Holder0564.Call(enumerator))
                    {
                        OutlookContact outlookContactItem = Holders.Holder137.Call(enumerator);
                        Holders.InstanceHolder038.Call(transferableCollection, Holders.SingletonHolder047.Invoke(outlookContactItem));
                    }
                }
                return transferableCollection;
            }
        }

        public override void AddChild(TransferItem child)
        {
            ITransferable transferable = Holders.SingletonHolder103.Call(child);
            AddTransferable(transferable);
        }

        public override bool CanAddChild(TransferItem child)
        {
            return Holders.DefaultItemTypeHolder.Call(outlookFolder) == Microsoft.Office.Interop.Outlook.OlItemType.olContactItem && !Holders.SingletonHolder1174.Call(Holders.ChildrenHolder.Invoke(this), child) && IsSupportedTransferable(Holders.SingletonHolder103.Call(child));
        }

        public override void Dispose()
        {
            Holders.SlotHolder026.Invoke(this);
            Holders.StaticHolder0732.Call(Holders.Holder131.Invoke(), HandleContextRefreshed);
            Holders.InstanceHolder0475.Call(Holders.Holder131.Invoke(), HandleContextChanged);
        }

        private void AddTransferable(ITransferable transferable)
        {
            if (transferable == null)
            {
                return;
            }
            if (transferable is TransferableCollection transferableCollection)
            {
                Holders.InstanceHolder0644.Call(transferableCollection, AddNestedTransferable);
            }
            if (transferable is TransferablePhoneBookEntry transferablePhoneBookEntry)
            {
                Holders.StaticHolder1222.Call(Holders.Holder131.Invoke(), transferablePhoneBookEntry, outlookFolder, categoryName);
            }
            if (transferable is TransferableContact transferableContact)
            {
                Holders.SelfInstanceHolder62.Call(Holders.Holder131.Invoke(), transferableContact, outlookFolder, categoryName);
            }
        }

        private bool IsSupportedTransferable(ITransferable transferable)
        {
            return transferable != null && (transferable is TransferableCollection || transferable is TransferableContact || transferable is TransferablePhoneBookEntry);
        }

        private void HandleContextChanged(object sender, EventArgs e)
        {
            if (!Holders.SelfHolder1082.Invoke(this))
            {
                return;
            }
            ScheduleRefresh();
        }

        private void HandleContextRefreshed(object sender, EventArgs e)
        {
            if (!Holders.SelfHolder1082.Invoke(this))
            {
                return;
            }
            ScheduleRefresh();
        }

        private void ScheduleRefresh()
        {
            Components.Mvvm.UiDispatcher.Invoke(new Action(RefreshChildren));
        }

        protected override bool FilterChild(TransferItem item)
        {
            if (Holders.InstanceHolder0885.Invoke(Holders.InstanceHolder0148.Invoke(this)))
            {
                return true;
            }
            if (item is OutlookFolderItem)
            {
                return true;
            }
            if (item is OutlookContactItem outlookContactItem)
            {
                OutlookContact outlookContactItem2 = Holders.InstanceHolder1257.Call(outlookContactItem);
                if (!Holders.SingletonHolder1453.Invoke(Holders.InstanceHolder0184.Call(item), Holders.InstanceHolder0148.Invoke(this)))
                {
                    if (!Holders.SingletonHolder1453.Invoke(Holders.Holder0352.Call(outlookContactItem2), Holders.InstanceHolder0148.Invoke(this)))
                    {
                        if (!Holders.SingletonHolder1453.Invoke(Holders.SharedHelper12.Call(outlookContactItem2), Holders.InstanceHolder0148.Invoke(this)))
                        {
                            return Holders.SingletonHolder1453.Invoke(Holders.Holder0373.Call(outlookContactItem2), Holders.InstanceHolder0148.Invoke(this));
                        }
                    }
                }
                return true;
            }
            return false;
        }

        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            OutlookTransferContext context = Holders.Holder131.Invoke();
            IEnumerable<OutlookContact> enumerable = Holders.InstanceHolder0984.Call(context, outlookFolder, categoryName);
            using (IEnumerator<OutlookContact> contactEnumerator = Holders.InstanceHolder0125.Call(enumerable))
            {
                while (Holders.Holder0564.Call(contactEnumerator))
                {
                    OutlookContact currentContact = Holders.Holder137.Call(contactEnumerator);
                    yield return Holders.ContactItemFactory.Invoke(currentContact);
                }
            }
        }

        private static bool IsNotDeleted(OutlookContact contact)
        {
            return Holders.InstanceHolder0022.Call(contact) != ItemState.Removed;
        }

        private void AddNestedTransferable(ITransferable transferable)
        {
            AddTransferable(transferable);
        }

        private void RefreshChildren()
        {
            List<OutlookContact> list = Holders.InstanceHolder0984.Call(Holders.Holder131.Invoke(), outlookFolder, categoryName).ToList();
            List<OutlookContact>.Enumerator enumerator = Holders.InstanceHolder0985.Call(list);
            try
            {
                while (Holders.InstanceHolder1092.Invoke(ref enumerator))
                {
                    ContactMatchClosure closure = new ContactMatchClosure();
                    closure.contact = Holders.InstanceHolder0282.Invoke(ref enumerator);
                    if (!Holders.ChildrenHolder.Invoke(this).OfType<OutlookContactItem>().Any(closure.MatchesContact))
                    {
                        Holders.InstanceHolder1306.Call(Holders.ChildrenHolder.Invoke(this), Holders.ContactItemFactory.Invoke(closure.contact));
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            List<OutlookContactItem>.Enumerator enumerator2 = Holders.Holder066.Call(Holders.ChildrenHolder.Invoke(this).OfType<OutlookContactItem>().ToList());
            try
            {
                while (Holders.InstanceHolder0567.Invoke(ref enumerator2))
                {
                    OutlookContactItem outlookContactItem = Holders.SingletonHolder098.Invoke(ref enumerator2);
                    if (!Holders.SingletonHolder1362.Call(list, Holders.InstanceHolder1257.Call(outlookContactItem)))
                    {
                        Holders.ChildRemover.Call(Holders.ChildrenHolder.Invoke(this), outlookContactItem);
                    }
                }
            }
            finally
            {
                enumerator2.Dispose();
            }
        }

        private sealed class ContactMatchClosure
        {
            public OutlookContact contact;

            public bool MatchesContact(OutlookContactItem item)
            {
                return (object)Holders.InstanceHolder1257.Call(item) == contact;
            }
        }
    }
}
