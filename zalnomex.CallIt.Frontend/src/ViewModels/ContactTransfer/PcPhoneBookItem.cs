using Microsoft.VisualBasic;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    /// <summary>
    /// Tree node for a PC phone book. Pasted numbers, contacts and entries become PhoneBookEntry
    /// rows, and the node tracks their change states.
    /// </summary>
    public class PcPhoneBookItem : TransferItem
    {
        private readonly PhoneBook phoneBook;

        public PcPhoneBookItem(PhoneBook phoneBook)
        {
            this.phoneBook = phoneBook;

            //Wir reagieren auf Änderungen im Telefonbuch
            phoneBook.PropertyChanged += phoneBookPropertyChanged;
            //Wir reagieren auf Änderungen der PhoneBookEntries (von denen wir möglicherweise Kinder haben
            phoneBook.PhoneBookEntries.AssociationChanged += phoneBookEntriesChanged;
            //Wir reagieren auf Änderungen unserer selbst
            phoneBook.PropertyChanged += (sender, e) => OnPropertyChanged("ItemState");

            //Zum Abschluss die Zusammenfassung initialisieren
            RefreshNumberSummary();
        }

        public override bool CanFilterChildren
        {
            get { return true; }
        }

        public override bool CanLoadChildren
        {
            get { return true; }
        }

        public override string ChildrenTypeName
        {
            get { return "phone numbers".Localize("phone numbers for copy & paste between programs"); }
        }

        public override ItemState ItemState
        {
            get { return phoneBook.ItemState; }
        }

        public override string ItemTypeName
        {
            get { return "Phone book".Localize("phone book for copy & paste between programs"); }
        }

        public PhoneBook PhoneBook { get { return phoneBook; } }

        public override ITransferable Transferable
        {
            get
            {
                TransferableCollection col = new TransferableCollection();

                // Deleted entries are left out of what gets copied.
                foreach (PhoneBookEntry entry in phoneBook.PhoneBookEntries.Where(e => e.ItemState != ItemState.Removed))
                    col.Add(TransferTools.CreateTransferablePhoneBookEntry(entry));

                return col;
            }
        }

        public override void AddChild(TransferItem child)
        {
            var transferable = child.Transferable;
            AddChild(transferable);
        }

        public override bool CanAddChild(TransferItem child)
        {
            // A deleted book accepts nothing. A child that is already loaded here is not offered
            // again.
            if (phoneBook.ItemState != ItemState.Removed)
                if (!Children.Contains(child))
                    return CheckTransferable(child.Transferable);
            return false;
        }

        public override bool CanCreateChild()
        {
            return phoneBook.ItemState != ItemState.Removed;
        }

        public override bool CanDeleteChild(TransferItem child)
        {
            if (phoneBook.ItemState != ItemState.Removed)
                return Children.Contains(child);
            return false;
        }

        public override bool CanEditChild(TransferItem child)
        {
            if (phoneBook.ItemState != ItemState.Removed)
                if (Children.Contains(child))
                    return child is PhoneBookEntryItem;
            return false;
        }

        public override void CreateChild()
        {
            PhoneBookEntry entry = new PhoneBookEntry();
            // The dialog fills a detached entry. Only on OK are its name and number passed through
            // AddChild, so the length cut and the reuse of an existing number apply.
            entry.Id = Guid.NewGuid();

            bool? result = new Views.ContactTransfer.EditPhoneBookEntryView(entry).ShowDialog();

            if (result ?? false)
                AddChild(entry.Name, entry.Number);
        }

        public override void DeleteChild(TransferItem child)
        {
            if (child is PhoneBookEntryItem)
                (child as PhoneBookEntryItem).Entry.ItemState = ItemState.Removed;
        }

        public override void EditChild(TransferItem child)
        {
            if (child is PhoneBookEntryItem)
            {
                PhoneBookEntryItem item = child as PhoneBookEntryItem;
                bool? result = new Views.ContactTransfer.EditPhoneBookEntryView(item.Entry).ShowDialog();

                if (result ?? false)
                    if (item.Entry.ItemState != ItemState.Added) item.Entry.ItemState = ItemState.Modified;
            }
        }

        /// <summary>
        /// Stellt Kinder sicher, die das gegebene Transferable enthält
        /// </summary>
        private void AddChild(ITransferable transferable)
        {
            if (transferable == null)
                return;
            // The checks are not exclusive. A collection is unpacked recursively, so nested
            // collections are handled too.
            if (transferable is TransferableCollection)
            {
                TransferableCollection tc = transferable as TransferableCollection;
                tc.ForEach(t => AddChild(t));
            }

            if (transferable is TransferableContact)
                AddChild(transferable as TransferableContact);
            if (transferable is TransferablePhoneNumber)
                AddChild(transferable as TransferablePhoneNumber);
            if (transferable is TransferablePhoneBookEntry)
                AddChild(transferable as TransferablePhoneBookEntry);
        }

        /// <summary>
        /// Stellt Kinder sicher, die den übergebenen Telefonbucheintrag enthalten
        /// </summary>
        private void AddChild(TransferablePhoneBookEntry transfEntry)
        {
            AddChild(transfEntry.Name, transfEntry.PhoneNumber);
        }

        private void AddChild(TransferablePhoneNumber transfPhone)
        {
            // A missing name is stored as an empty string.
            string name = TransferTools.GetPhoneBookEntryName(transfPhone) ?? "";
            AddChild(name, transfPhone.PhoneNumber);
        }

        /// <summary>
        /// Stellt die Reaktion auf eine übergebene Nummer als Kind dieser Gruppe sicher
        /// </summary>
        private void AddChild(TransferableContact transfContact)
        {
            foreach (var phoneNumber in transfContact.PhoneNumbers)
                if (!string.IsNullOrEmpty(phoneNumber.PhoneNumber))
                {
                    string name = TransferTools.GetPhoneBookEntryName(phoneNumber) ?? "";
                    AddChild(name, phoneNumber.PhoneNumber);
                }
        }

        /// <summary>
        /// Stellt sicher, dass ein PhoneBookEntry für die übergebenen Parameter existiert
        /// </summary>
        /// <param name="name">Der Name des Telefonbucheintrags</param>
        /// <param name="phone">Die zu gehörende Telefonnummer</param>
        private void AddChild(string name, string phone)
        {
            // Keeps only the last 16 characters of the name and the last 32 of the number before
            // normalizing, so a 20-character name "ABCDEFGHIJKLMNOPQRST" becomes
            // "EFGHIJKLMNOPQRST". The length cut happens before normalizing, so the normalized
            // number may be a different length.
            name = Microsoft.VisualBasic.Strings.Right(name, 16);
            phone = zalnomex.CallIt.Shared.Phone.PhoneNumberHelper.Normalize(Microsoft.VisualBasic.Strings.Right(phone, 32));

            // Matches on the formatted number among entries that are not deleted. A match is
            // renamed and marked Modified (unless still Added) instead of being added twice. A deleted entry with the
            // same number is ignored, so a fresh entry is created beside it.
            var entry = phoneBook.PhoneBookEntries.FirstOrDefault(p => p.ItemState != ItemState.Removed && string.Equals(p.Number, phone));
            if (entry == null)
            {
                var entries = phoneBook.PhoneBookEntries;
                entry = new PhoneBookEntry();
                entry.Id = Guid.NewGuid();
                entry.Number = phone;
                entry.Name = name;
                entry.ItemState = ItemState.Added;
                entries.Add(entry);
            }
            else
            {
                entry.Name = name;
                if (entry.ItemState != ItemState.Added) entry.ItemState = ItemState.Modified;
            }
        }

        /// <summary>
        /// Testet ein ITransferable auf eine von dieser Gruppe akzeptierte Art
        /// </summary>
        private bool CheckTransferable(ITransferable trans)
        {
            if (trans == null)
                return false;
            return trans is TransferableCollection
                || trans is TransferableContact
                || trans is TransferablePhoneNumber
                || trans is TransferablePhoneBookEntry;
        }

        private void phoneBookEntriesChanged(object sender, CollectionChangeEventArgs e)
        {
            PhoneBookEntry entry = e.Element as PhoneBookEntry;
            if (entry != null)
            {
                switch (e.Action)
                {
                    case CollectionChangeAction.Add:
                        entry.PropertyChanged += entryPropertyChanged;
                        break;
                    case CollectionChangeAction.Remove:
                        entry.PropertyChanged -= entryPropertyChanged;
                        break;
                    case CollectionChangeAction.Refresh:
                        foreach (var item in phoneBook.PhoneBookEntries.ToList())
                            item.PropertyChanged += entryPropertyChanged;
                        break;
                    default:
                        // Any change action other than Add, Remove or Refresh is rejected.
                        throw new InvalidOperationException();
                }
            }

            // Runs for every action, even when the element is not a PhoneBookEntry, so the counts
            // and the child list stay in step with the collection.
            RefreshNumberSummary();
            AddMissingChildren();
        }

        private void entryPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshNumberSummary();
        }

        private void phoneBookPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshNumberSummary();
        }

        private void AddMissingChildren()
        {
            // Children is changed only inside the dispatcher call, so the item list is
            // updated on the UI thread whatever thread raised the change.
            System.Windows.Application.Current.Dispatcher.Invoke(() =>
            {
                var entries = phoneBook.PhoneBookEntries;
                // Iterates over a copy because removing from Children while enumerating it
                // would throw.
                foreach (PhoneBookEntryItem item in Children.OfType<PhoneBookEntryItem>().ToList())
                {
                    if (!entries.Contains(item.Entry))
                        Children.Remove(item);
                }

                // Entries marked Deleted still get an item. Only entries removed from the
                // collection lose theirs.
                foreach (var entry in entries)
                {
                    if (!Children.OfType<PhoneBookEntryItem>().Any(c => c.Entry == entry))
                        Children.Add(new PhoneBookEntryItem(entry));
                }
            }
            );
        }

        private void RefreshNumberSummary()
        {
            // Only a book with pending changes shows counts, for example "Office (2 New, 1 Changed, 0
            // Deleted)". Other nodes show the bare name.
            if (phoneBook.PhoneBookEntries.Any(c => c.ItemState != ItemState.Unchanged))
                Title = string.Format("{0} ({1} New, {2} Changed, {3} Deleted)"
                    .Localize("Name of a phone book with number informations\r\n" +
                    "0 = Name of phone book\r\n" +
                    "1 = Amount of phone numbers which have been created\r\n" +
                    "2 = Amount of phone numbers which have been changed\r\n" +
                    "3 = Amount of phone numbers which have been deleted"),
                    phoneBook.Name,
                    phoneBook.PhoneBookEntries.Count(c => c.ItemState == ItemState.Added),
                    phoneBook.PhoneBookEntries.Count(c => c.ItemState == ItemState.Modified),
                    phoneBook.PhoneBookEntries.Count(c => c.ItemState == ItemState.Removed));
            else
                Title = string.Format("{0}".Localize("{0}"), phoneBook.Name);
        }

        protected override bool FilterChild(TransferItem item)
        {
            // With no filter text every child is shown. While filtering, children that are not
            // phone book entries are hidden.
            if (string.IsNullOrEmpty(FilterText))
                return true;

            if (item is PhoneBookEntryItem)
            {
                var entry = (PhoneBookEntryItem)item;
                var pbEntry = entry.Entry;
                return pbEntry.Name.ToLower().Contains(FilterText);
            }
            else
            {
                return false;
            }
        }

        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            foreach (PhoneBookEntry entry in phoneBook.PhoneBookEntries)
            {
                // Subscribes while loading, so later edits to an entry refresh the counts in the
                // header.
                entry.PropertyChanged += entryPropertyChanged;
                PhoneBookEntryItem item = new PhoneBookEntryItem(entry);
                yield return item;
            }
        }
    }
}
