/*
 * Shows one device's phone book as a node in the contact transfer tree, with its entries as
 * PhoneBookEntryItem children read from DeviceTransferContext.Current. Every incoming
 * transferable, whether a collection, contact, phone number or phone book entry, is reduced to
 * name and number pairs by the AddTransferable overloads and funnelled into
 * AddTransferable(string, string), which truncates, normalizes and then either adds an entry or
 * renames the one holding that number. Deleting only flags an entry Removed; it stays in the
 * context and the tree but is left out of Transferable and of number matching. The constructor
 * subscribes to the context's change events and Dispose unsubscribes, and those events keep the
 * Title counts and the child list current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Views.ContactTransfer;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Phone;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class DevicePhoneBookItem : TransferItem
    {
        /// <summary>
        /// Device whose entries are read and to which new entries are added; it is passed to every
        /// GetPhoneBookEntries and AddPhoneBookEntry call.
        /// </summary>
        private readonly DeviceInfo m_Device;

        public DevicePhoneBookItem(DeviceInfo device)
        {
            m_Device = device;

            // A single-entry change only refreshes the Title counts, while a change to the entry
            // set also reconciles the child list. Dispose detaches these handlers from
            // DeviceTransferContext.Current as it is at that time.
            DeviceTransferContext.Current.PhoneBookEntryChanged += DevicePhoneBookItem_DataChanged;
            DeviceTransferContext.Current.PhoneBookEntriesChanged += DevicePhoneBookItem_DataAccessed;

            // Children are not loaded yet at this point, so this sets the Title form that shows
            // only the device name.
            RefreshCount();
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
            get
            {
                LocString str = new LocString();
                // Text: {0} phone book entries   Meaning: {0} = number of items within the list ({0} gets replaced by a number)
                // Text used at: Contact transfer page, tree view item.
                str.Get("/Translation/TransferItem/DevicePhoneBook/ChildrenTypeName/Translation:{0} phone book entries");
                str.Get("/Translation/TransferItem/DevicePhoneBook/ChildrenTypeName/SingleItem:{0} phone book entry");
                str.Get("/Translation/TransferItem/DevicePhoneBook/ChildrenTypeName/SingleItem:{0} phone book entry");

                return str;
            }
        }

        public override string ItemTypeName
        {
            get
            {
                LocString str = new LocString();
                // Text: Phone book   Meaning: Single item in a tree view
                // Text used at: Contact transfer page, tree view item.
                str.Get("/Translation/TransferItem/DevicePhoneBook/ItemTypeName/Translation:Phone book");
                str.Get("/Localized/COMMON/PhoneBook");
                str.Get("/Localized_Input/COMMON/PhoneBook");

                return str;
            }
        }

        /// <summary>
        /// Built anew on each get, so entries flagged Removed are never carried over when this
        /// phone book is dropped elsewhere.
        /// </summary>
        public override ITransferable Transferable
        {
            get
            {
                // Copy all phone book entries
                var collection = new TransferableCollection();

                foreach (var phoneBookEntry in DeviceTransferContext.Current.GetPhoneBookEntries(m_Device).Where(d => d.ItemState != ItemState.Removed))
                {
                    collection.Add(TransferTools.CreateTransferablePhoneBookEntry(phoneBookEntry));
                }

                return collection;
            }
        }

        /// <summary>
        /// Children is not touched here; the entries are added to or renamed in the context, and
        /// they show up once RefreshTree or LoadChildrenCore next reads the context.
        /// </summary>
        public override void AddChild(TransferItem child)
        {
            var transferable = child.Transferable;

            AddTransferable(transferable);
        }

        public override bool CanAddChild(TransferItem child)
        {
            // An item that is already a child is refused, so dropping an entry back onto its own
            // phone book does nothing; otherwise only the transferable's type decides.
            if (Children.Contains(child))
                return false;

            var transferable = child.Transferable;
            return CanDrop(transferable);
        }

        public override bool CanCreateChild()
        {
            return true;
        }

        /// <summary>
        /// Only entry items not yet flagged Removed can be deleted, so a second delete of the same
        /// entry is refused.
        /// </summary>
        public override bool CanDeleteChild(TransferItem child)
        {
            return Children.Contains(child) && 
                   child is PhoneBookEntryItem && 
                   ((PhoneBookEntryItem)child).Entry.ItemState != ItemState.Removed;
        }

        public override bool CanEditChild(TransferItem child)
        {
            return Children.Contains(child) &&
                child is PhoneBookEntryItem &&
                ((PhoneBookEntryItem)child).Entry.ItemState != ItemState.Removed;
        }

        /// <summary>
        /// The entry passed to the dialog only carries the typed values; AddTransferable builds a
        /// separate entry from them, truncated and normalized, or renames an existing entry that
        /// has the same number.
        /// </summary>
        public override void CreateChild()
        {
            // Create a new entry which does not exists (neither in device nor in database)
            PhoneBookEntry entry = new PhoneBookEntry();

            // First request name and number via a dialog
            var createView = new EditPhoneBookEntryView(entry);
            var createEditResult = createView.ShowDialog();

            // If the result was nothing or false, the dialog was aborted via ESC or X -> cancel this
            // whole operation
            if (createEditResult ?? false)
            {
                // Add the created data and mark everything as new data
                AddTransferable(entry.Name, entry.Number);
            }
        }

        /// <summary>
        /// Soft delete: the entry stays in the context and in Children, and only its state changes;
        /// RefreshCount counts it as removed.
        /// </summary>
        public override void DeleteChild(TransferItem child)
        {
            if (child is PhoneBookEntryItem)
            {
                var entry = ((PhoneBookEntryItem)child).Entry;
                entry.ItemState = ItemState.Removed;
            }
        }

        public override void Dispose()
        {
            DeviceTransferContext.Current.PhoneBookEntriesChanged -= DevicePhoneBookItem_DataAccessed;
            DeviceTransferContext.Current.PhoneBookEntryChanged -= DevicePhoneBookItem_DataChanged;
        }

        public override void EditChild(TransferItem child)
        {
            if (child is PhoneBookEntryItem)
            {
                var entry = ((PhoneBookEntryItem)child).Entry;

                var editView = new EditPhoneBookEntryView(entry);
                var createEditResult = editView.ShowDialog();

                // Only a confirmed dialog marks the entry Changed, unless it is still Added. A null or false result leaves
                // the state untouched.
                if (createEditResult ?? false)
                {
                    if (entry.ItemState != ItemState.Added) entry.ItemState = ItemState.Modified;
                }
            }
        }

        /// <summary>
        /// Collections recurse item by item, so nested collections are flattened. A null item stops
        /// at the first check, and a type not listed below is ignored.
        /// </summary>
        private void AddTransferable(ITransferable transferable)
        {
            if (transferable == null)
                return;

            if (transferable is TransferableCollection)
            {
                var collection = (TransferableCollection)transferable;

                collection.ForEach(t => AddTransferable(t));
            }

            if (transferable is TransferableContact)
            {
                AddTransferable((TransferableContact)transferable);
            }

            if (transferable is TransferablePhoneNumber)
            {
                AddTransferable((TransferablePhoneNumber)transferable);
            }

            if (transferable is TransferablePhoneBookEntry)
            {
                AddTransferable((TransferablePhoneBookEntry)transferable);
            }
        }

        private void AddTransferable(TransferablePhoneBookEntry entry)
        {
            AddTransferable(entry.Name, entry.PhoneNumber);
        }

        /// <summary>
        /// The raw number is passed on; truncation and normalization happen in
        /// AddTransferable(string, string).
        /// </summary>
        private void AddTransferable(TransferablePhoneNumber number)
        {
            string formattedNumber = number.PhoneNumber;

            AddTransferable(TransferTools.GetPhoneBookEntryName(number), formattedNumber);
        }

        /// <summary>
        /// Each phone number that passes the phone book type check becomes its own entry, so a
        /// contact with two such numbers yields two entries unless both normalize to the same
        /// string.
        /// </summary>
        private void AddTransferable(TransferableContact contact)
        {
            foreach (var number in contact.PhoneNumbers)
            {
                if (TransferTools.UsePhoneNumberTypeForPhoneBooks(number.NumberType))
                {
                    string formattedNumber = number.PhoneNumber;

                    AddTransferable(TransferTools.GetPhoneBookEntryName(number), formattedNumber);
                }
            }
        }

        /// <summary>
        /// The number is cut to 32 characters before it is normalized, and the name is cut to 16
        /// characters. For example, "Reception Desk North" becomes "Reception Desk N". Matching is
        /// an exact string comparison against the normalized number.
        /// </summary>
        private void AddTransferable(string name, string number)
        {
            number = PhoneNumberHelper.Normalize(Microsoft.VisualBasic.Strings.Left(number, 32));
            string modifiedLabel = Microsoft.VisualBasic.Strings.Left(name, 16);

            // First check that no entry with the same number is present
            var entry = DeviceTransferContext.Current.GetPhoneBookEntries(m_Device).FirstOrDefault(d => d.ItemState != ItemState.Removed && d.Number == number);
            // Entries are matched by number among non-deleted entries only. A dropped number that
            // is already present renames that entry and marks it Changed (unless still Added) instead of adding a
            // duplicate. A number held only by a Deleted entry gets a new entry.
            if (entry == null)
            {
                DeviceTransferContext.Current.AddPhoneBookEntry(new PhoneBookEntry
                {
                    Name = modifiedLabel,
                    Number = number
                }, m_Device);
            }
            else
            {
                entry.Name = modifiedLabel;
                if (entry.ItemState != ItemState.Added) entry.ItemState = ItemState.Modified;
            }
        }

        /// <summary>
        /// Only the type is checked. A collection is accepted even if it holds nothing usable,
        /// because AddTransferable skips items of unsupported types.
        /// </summary>
        private bool CanDrop(ITransferable transferable)
        {
            return transferable != null && (
                transferable is TransferableCollection ||
                transferable is TransferableContact ||
                transferable is TransferablePhoneNumber ||
                transferable is TransferablePhoneBookEntry);
        }

        /// <summary>
        /// While children are not loaded there is no tree to reconcile, and the Title stays in its
        /// device-name-only form.
        /// </summary>
        private void DevicePhoneBookItem_DataAccessed(object sender, EventArgs e)
        {
            if (!AreChildrenLoaded)
                return;

            RefreshCount();
            RefreshTree();
        }

        /// <summary>
        /// RefreshCount checks AreChildrenLoaded itself, so this handler needs no guard of its own.
        /// </summary>
        private void DevicePhoneBookItem_DataChanged(object sender, EventArgs e)
        {
            RefreshCount();
        }

        /// <summary>
        /// Children is changed only through the UI dispatcher. Items are matched to entries by
        /// reference: existing items are kept in place, items for new entries are appended, and
        /// items whose entry has left the context are removed. Entries flagged Removed remain in
        /// the list, so their items stay.
        /// </summary>
        private void RefreshTree()
        {
            UiDispatcher.Invoke(() =>
            {
                // A snapshot, so the Contains checks below all see the same set of entries.
                var entries = DeviceTransferContext.Current.GetPhoneBookEntries(m_Device).ToList();

                foreach (var entry in entries)
                {
                    if (!Children.OfType<PhoneBookEntryItem>().Any(i => i.Entry == entry))
                        Children.Add(new PhoneBookEntryItem(entry));
                }

                // ToList copies the items first, because Children is changed inside the loop.
                foreach (var item in Children.OfType<PhoneBookEntryItem>().ToList())
                {
                    if (!entries.Contains(item.Entry))
                        Children.Remove(item);
                }
            });
        }

        /// <summary>
        /// Before children are loaded the Title is formatted from the device name alone. After
        /// loading it receives the device name followed by the counts of Added, Modified and
        /// Removed entries; for example, 2 added, 1 modified and none removed gives Format(name, 2,
        /// 1, 0).
        /// </summary>
        private void RefreshCount()
        {
            if (!AreChildrenLoaded)
            {
                LocString nameStr = new LocString();
                nameStr.Get("/Translation/TransferItem/DevicePhoneBook/Item/Name:{0}");
                nameStr.Get("/Translation/TransferItem/DevicePhoneBook/Item/Name:{0}");
                nameStr.Get("/Translation/TransferItem/DevicePhoneBook/Item/Name:{0}");

                Title = nameStr.Format(m_Device.Name);
                return;
            }

            var entries = DeviceTransferContext.Current.GetPhoneBookEntries(m_Device).ToList();

            LocString str = new LocString();
            str.Get("/Translation/TransferItem/DevicePhoneBook/Item/Translation:{0} phone book entries");
            str.Get("/Translation/TransferItem/DevicePhoneBook/Item/Added:, {0} added");
            str.Get("/Translation/TransferItem/DevicePhoneBook/Item/Changed:, {0} changed");

            Title = str.Format(
                m_Device.Name,
                entries.Count(e => e.ItemState == ItemState.Added),
                entries.Count(e => e.ItemState == ItemState.Modified),
                entries.Count(e => e.ItemState == ItemState.Removed));
        }

        protected override bool FilterChild(TransferItem item)
        {
            // An empty filter shows every child. With a filter set, only phone book entries whose
            // Name matches are shown.
            if (String.IsNullOrEmpty(FilterText))
                return true;

            if (item is PhoneBookEntryItem)
            {
                var entry = ((PhoneBookEntryItem)item).Entry;
                return entry.Name.ContainsNullAware(FilterText);
            }

            return false;
        }

        /// <summary>
        /// The query is deferred and includes entries flagged Removed, so deleted entries still
        /// appear as children; CanDeleteChild and CanEditChild refuse them.
        /// </summary>
        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            return
                from entry in DeviceTransferContext.Current.GetPhoneBookEntries(m_Device)
                select new PhoneBookEntryItem(entry) as TransferItem;
        }
    }
}
