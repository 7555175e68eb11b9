/*
 * Wraps a single phonebook entry as a leaf node in the transfer tree. Its displayed name comes
 * from the entry's first name, last name and company. Its ItemState is read from the entry, and
 * any property change on the entry refreshes the name and raises a notification for ItemState.
 */
using zalnomex.CallIt.Frontend.Helper;
using zalnomex.CallIt.Frontend.ViewModels.DB.TransferItem;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using System.Collections.Generic;
using System.ComponentModel;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class PhoneBookEntryItem : global::zalnomex.CallIt.Frontend.ViewModels.DB.TransferItem.TransferItem
    {
        private readonly PhoneBookEntry Entry2go;

        public PhoneBookEntryItem(PhoneBookEntry entry)
            : base()
        {
            this.Entry2go = entry;

            Entry2go.PropertyChanged += new PropertyChangedEventHandler(Entry_PropertyChanged);
            this.UpdateName();
        }


        public override string ItemTypeName
        {
            get
            {
                var msg = new LocString();
                msg.Set(LocalizationStrings.Instance.Contact);
                return msg.ToString();
            }
        }
        public override bool CanLoadChildren
        {
            get
            {
                return false;
            }
        }
        public PhoneBookEntry Entry
        {
            get { return this.Entry2go; }
        }
        public override ItemState ItemState
        {
            get
            {
                return Entry.ItemState;
            }
        }
        public override ITransferable Transferable
        {
            get
            {
                // A Deleted entry yields null, so it offers nothing to transfer.
                if (this.Entry.ItemState != ItemState.Deleted)
                    return this.Entry;
                return null;
            }
        }

        void Entry_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change rebuilds the name, not only a change to the name fields.
            this.UpdateName();

            // ItemState has no storage of its own on this node, so the notification is raised here
            // whenever the entry changes.
            this.OnPropertyChanged("ItemState");
        }

        private void UpdateName()
        {
            this.ItemName = PhoneBook.GetDisplayedName(this.Entry.FirstName, this.Entry.LastName, this.Entry.Company);
        }

        protected override IEnumerable<DB.TransferItem.TransferItem> LoadChildrenCore()
        { yield break; }
    }
}
