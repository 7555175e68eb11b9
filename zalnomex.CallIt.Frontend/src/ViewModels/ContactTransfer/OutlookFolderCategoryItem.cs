/*
 * Presents one category of an Outlook folder as a node in the contact transfer tree, with the
 * folder and category as the lookup key into OutlookTransferContext.Current. Children and
 * Transferable both come from GetContacts(folder, category). Dropped items go back to the context
 * through AddChild under the same folder and category. The constructor subscribes to two events of
 * the shared context and Dispose removes those handlers, so Dispose must be called before the item
 * is released. Either event only triggers a refresh once children have been loaded, and the
 * refresh runs through the UI dispatcher and reconciles Children with the context's current list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Frontend.Extensions;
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
            // The category is stored exactly as given, even when null or empty, and is passed
            // unchanged to every context call; only the title is replaced by a localized text
            // built from resource strings looked up by id.
            categoryName = category;
            outlookFolder = folder;
            if (!string.IsNullOrEmpty(categoryName))
            {
                Title = categoryName;
            }
            else
            {
                LocString locString = new LocString();
                locString.Key = Holders.ResourceStrings.GetString(60469);
                locString.DefaultText = Holders.ResourceStrings.GetString(60498);
                locString.Text = Holders.ResourceStrings.GetString(60498);
                Title = locString.ToString();
            }
            // The static current context now holds references to this item until Dispose detaches
            // these same two handlers.
            OutlookTransferContext.Current.ContactsChanged += HandleContextRefreshed;
            OutlookTransferContext.Current.ContactCategoryChanged += HandleContextChanged;
        }

        public override bool CanFilterChildren
        {
            get
            {
                // Filtering is offered only when the folder's default item type is contact items;
                // CanAddChild applies the same test.
                return outlookFolder.DefaultItemType == Microsoft.Office.Interop.Outlook.OlItemType.olContactItem;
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
                // A new collection is built and the context queried again on every read; contacts
                // whose ItemState is Removed are left out here, while LoadChildrenCore keeps them.
                TransferableCollection transferableCollection = new TransferableCollection();
                IEnumerable<OutlookContact> enumerable = OutlookTransferContext.Current.GetContacts(outlookFolder, categoryName);
                using (IEnumerator<OutlookContact> enumerator = enumerable.Where(IsNotDeleted).GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        OutlookContact outlookContactItem = enumerator.Current;
                        transferableCollection.Add(TransferTools.CreateTransferableContact(outlookContactItem));
                    }
                }
                return transferableCollection;
            }
        }

        public override void AddChild(TransferItem child)
        {
            // Reading child.Transferable may do real work, as this class's own getter does; a null
            // result is ignored by AddTransferable.
            ITransferable transferable = child.Transferable;
            AddTransferable(transferable);
        }

        public override bool CanAddChild(TransferItem child)
        {
            // All three must hold: a contact folder, a child not already among Children, and a
            // transferable of a kind AddTransferable handles.
            return outlookFolder.DefaultItemType == Microsoft.Office.Interop.Outlook.OlItemType.olContactItem && !Children.Contains(child) && IsSupportedTransferable(child.Transferable);
        }

        public override void Dispose()
        {
            // The base cleanup runs before the context handlers are detached.
            base.Dispose();
            OutlookTransferContext.Current.ContactsChanged -= HandleContextRefreshed;
            OutlookTransferContext.Current.ContactCategoryChanged -= HandleContextChanged;
        }

        private void AddTransferable(ITransferable transferable)
        {
            if (transferable == null)
            {
                return;
            }
            // The type checks are separate ifs rather than else-if, and collections recurse
            // through AddNestedTransferable, so nesting of any depth is flattened; for example a
            // collection holding one contact and one phone book entry makes one
            // AddContactFromTransferableContact and one AddContactFromTransferablePhoneBookEntry
            // call, both with this folder and category.
            if (transferable is TransferableCollection transferableCollection)
            {
                transferableCollection.ForEach(AddNestedTransferable);
            }
            if (transferable is TransferablePhoneBookEntry transferablePhoneBookEntry)
            {
                OutlookTransferContext.Current.AddContactFromTransferablePhoneBookEntry(transferablePhoneBookEntry, outlookFolder, categoryName);
            }
            if (transferable is TransferableContact transferableContact)
            {
                OutlookTransferContext.Current.AddContactFromTransferableContact(transferableContact, outlookFolder, categoryName);
            }
        }

        private bool IsSupportedTransferable(ITransferable transferable)
        {
            // Lists the same three kinds AddTransferable dispatches on, so CanAddChild refuses
            // anything it could not add.
            return transferable != null && (transferable is TransferableCollection || transferable is TransferableContact || transferable is TransferablePhoneBookEntry);
        }

        private void HandleContextChanged(object sender, EventArgs e)
        {
            // Before the first load there is nothing to reconcile, and a later load reads the
            // current contacts anyway.
            if (!AreChildrenLoaded)
            {
                return;
            }
            ScheduleRefresh();
        }

        private void HandleContextRefreshed(object sender, EventArgs e)
        {
            if (!AreChildrenLoaded)
            {
                return;
            }
            ScheduleRefresh();
        }

        private void ScheduleRefresh()
        {
            // Children is changed only inside RefreshChildren, which both handlers reach through
            // the UI dispatcher rather than by a direct call.
            Components.Mvvm.UiDispatcher.Invoke(new Action(RefreshChildren));
        }

        protected override bool FilterChild(TransferItem item)
        {
            // With no filter text every child passes; otherwise folder items always pass, and any
            // other type that is not a contact item is hidden.
            if (string.IsNullOrEmpty(FilterText))
            {
                return true;
            }
            if (item is OutlookFolderItem)
            {
                return true;
            }
            if (item is OutlookContactItem outlookContactItem)
            {
                OutlookContact outlookContactItem2 = outlookContactItem.Contact;
                // A contact item passes if the title, FileAs, CompanyName or Email1Address
                // contains the text, tested in that order; a filter matching only the company name
                // passes at the third test.
                if (!item.Title.ContainsNullAware(FilterText))
                {
                    if (!outlookContactItem2.FileAs.ContainsNullAware(FilterText))
                    {
                        if (!outlookContactItem2.CompanyName.ContainsNullAware(FilterText))
                        {
                            return outlookContactItem2.Email1Address.ContainsNullAware(FilterText);
                        }
                    }
                }
                return true;
            }
            return false;
        }

        protected override IEnumerable<TransferItem> LoadChildrenCore()
        {
            OutlookTransferContext context = OutlookTransferContext.Current;
            // Runs lazily, so the context is queried only when the result is enumerated, and each
            // contact gets a new wrapper.
            IEnumerable<OutlookContact> enumerable = context.GetContacts(outlookFolder, categoryName);
            using (IEnumerator<OutlookContact> contactEnumerator = enumerable.GetEnumerator())
            {
                while (contactEnumerator.MoveNext())
                {
                    OutlookContact currentContact = contactEnumerator.Current;
                    yield return new OutlookContactItem(currentContact);
                }
            }
        }

        private static bool IsNotDeleted(OutlookContact contact)
        {
            return contact.ItemState != ItemState.Removed;
        }

        private void AddNestedTransferable(ITransferable transferable)
        {
            AddTransferable(transferable);
        }

        private void RefreshChildren()
        {
            // The first pass adds a wrapper for each contact not yet wrapped, matched by
            // reference; the second removes wrappers whose contact is missing from this list. If
            // Children wrap A and B and the context returns B and C, then C is added, A removed,
            // and B kept as it is.
            List<OutlookContact> list = OutlookTransferContext.Current.GetContacts(outlookFolder, categoryName).ToList();
            List<OutlookContact>.Enumerator enumerator = list.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    ContactMatchClosure closure = new ContactMatchClosure();
                    closure.contact = enumerator.Current;
                    if (!Children.OfType<OutlookContactItem>().Any(closure.MatchesContact))
                    {
                        Children.Add(new OutlookContactItem(closure.contact));
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            // ToList copies the contact items first, so removing from Children does not disturb
            // this enumeration.
            List<OutlookContactItem>.Enumerator enumerator2 = Children.OfType<OutlookContactItem>().ToList().GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    OutlookContactItem outlookContactItem = enumerator2.Current;
                    if (!list.Contains(outlookContactItem.Contact))
                    {
                        Children.Remove(outlookContactItem);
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
                // The object cast forces reference comparison, so two separate contact objects
                // with equal data count as different.
                return (object)item.Contact == contact;
            }
        }
    }
}
