/*
 * Keeps an in-memory, per-folder cache of Outlook contact items, records each item's pending
 * change as an ItemState, and writes those changes back through OutlookManager.Current in
 * SaveChanges. A folder's contacts are loaded lazily by GetContacts and GetContactsCategories.
 * AddContact and both AddContactFrom methods index _folderContacts directly, so the target folder
 * must be loaded first or the lookup throws KeyNotFoundException. Loaded contacts are subscribed
 * to PropertyChanged, which is relayed as ContactChanged and ContactCategoryChanged, while
 * additions raise ContactsChanged. One shared instance is exposed through Current.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using zalnomex.CallIt.Frontend.Outlook;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class OutlookTransferContext
    {
        /// <summary>
        /// Shared instance created by the static constructor and replaced by Reset; the private
        /// constructor prevents others.
        /// </summary>
        public static OutlookTransferContext Current { get; private set; }

        /// <summary>
        /// True when any item in any loaded folder is Added, Modified or Removed, including
        /// removals not yet saved; with no folders loaded it is false.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _folderContacts.Any(x => x.Value.Any(y => y.ItemState != ItemState.Unchanged));
            }
        }

        static OutlookTransferContext()
        {
            Current = new OutlookTransferContext();
        }

        /// <summary>
        /// Replaces the whole context, so loaded folders and unsaved edits are dropped.
        /// </summary>
        public static void Reset()
        {
            Current = new OutlookTransferContext();
        }

        public event EventHandler ContactCategoryChanged;

        public event EventHandler ContactChanged;

        public event EventHandler ContactsChanged;

        /// <summary>
        /// A folder gets a key only when LoadContactsInFolder first runs for it. Lookups rely on
        /// OutlookFolder's Equals and GetHashCode.
        /// </summary>
        private readonly Dictionary<OutlookFolder, ThreadSafeList<Outlook.OutlookContactItem>> _folderContacts;

        private OutlookTransferContext()
        {
            _folderContacts = new Dictionary<OutlookFolder, ThreadSafeList<Outlook.OutlookContactItem>>();
        }

        public void AddContact(Outlook.OutlookContactItem contact)
        {
            // Throws KeyNotFoundException when contact.Folder has not been loaded. The contact is
            // not subscribed to PropertyChanged here, so later edits to it raise no
            // ContactChanged.
            _folderContacts[contact.Folder].Add(contact);
            contact.ItemState = ItemState.Added;
            OnContactsChanged();
        }

        public void AddContactFromTransferableContact(TransferableContact contact, OutlookFolder folder, string additionalCategory = null)
        {
            // Matches either on the sync identifier, StoreId and EntryId joined by "+" as TransferTools writes it, or on
            // identical first name, last name and company name.
            Outlook.OutlookContactItem existingContact = _folderContacts[folder].FirstOrDefault(x => x.ItemState != ItemState.Removed && x.StoreId + "+" + x.EntryId == contact.SyncIdentifier || (x.FirstName == contact.FirstName && x.LastName == contact.LastName && x.CompanyName == contact.CompanyName));

            if (existingContact != null)
            {
                // Every field is overwritten from the source, so a null or empty value in the
                // transferable contact clears the existing value.
                existingContact.Title = contact.Title;
                existingContact.FirstName = contact.FirstName;
                existingContact.LastName = contact.LastName;
                existingContact.CompanyName = contact.CompanyName;
                existingContact.BusinessAddressStreet = contact.Street;
                existingContact.BusinessAddressPostalCode = contact.ZipCode;
                existingContact.BusinessAddressCity = contact.City;
                existingContact.Email1Address = contact.Email;
                existingContact.BirthDay = contact.BirthDay;
                
                if (!string.IsNullOrEmpty(additionalCategory))
                {
                    if (!existingContact.Categories.Contains(additionalCategory))
                    {
                        existingContact.Categories.Add(additionalCategory);
                    }
                }

                // Only number types present in PhoneNumbers are written, and other phone fields
                // keep their values. Each call also sets Modified unless the contact is Added.
                foreach (var phoneNumber in contact.PhoneNumbers)
                {
                    SetContactPhoneNumber(existingContact, phoneNumber.NumberType, phoneNumber.PhoneNumber);
                }

                // A matched contact is flagged Modified, unless still Added, even if none of the copied values differ.
                if (existingContact.ItemState != ItemState.Added) existingContact.ItemState = ItemState.Modified;
            }
            else
            {
                var newContact = TransferTools.CreateContactItem(contact);
                // The folder is set before AddContact, because AddContact picks the list by
                // contact.Folder.
                newContact.Folder = folder;

                // The contact from CreateContactItem may already carry categories, so the category
                // is added only if it is not already present.
                if (!string.IsNullOrEmpty(additionalCategory))
                {
                    if (!newContact.Categories.Contains(additionalCategory))
                    {
                        newContact.Categories.Add(additionalCategory);
                    }
                }

                AddContact(newContact);
            }
        }

        public void AddContactFromTransferablePhoneBookEntry(TransferablePhoneBookEntry phoneBookEntry, OutlookFolder folder, string category = null)
        {
            // The name is split at the first ", ", with the part before it stored as the first
            // name. For example, "Smith, John" gives firstName "Smith" and lastName "John", and
            // "A, B, C" gives "A" and "B, C". A name without ", " goes entirely into lastName and
            // leaves firstName null.
            string firstName = null;
            string lastName = null;

            if (phoneBookEntry.Name.ContainsNullAware(", "))
            {
                firstName = phoneBookEntry.Name.Substring(0, phoneBookEntry.Name.IndexOf(", "));
                lastName = phoneBookEntry.Name.Substring(phoneBookEntry.Name.IndexOf(", ") + ", ".Length);
            }
            else
            {
                lastName = phoneBookEntry.Name;
            }

            // Matching uses names only and skips Removed items. With a null firstName, only
            // contacts whose FirstName is also null match, because string equality with null is
            // true only for two nulls.
            Outlook.OutlookContactItem existingContact = _folderContacts[folder].FirstOrDefault(x => x.ItemState != ItemState.Removed && x.FirstName == firstName && x.LastName == lastName);

            if (existingContact != null)
            {
                // Only the business number is replaced, and SetContactPhoneNumber marks the
                // contact Modified unless it is Added.
                SetContactPhoneNumber(existingContact, PhoneNumberType.Business, phoneBookEntry.PhoneNumber);
            }
            else
            {
                var outlookContact = new Outlook.OutlookContactItem();

                // FileAs keeps the unsplit entry name, while the first and last names hold the
                // split parts.
                outlookContact.FileAs = phoneBookEntry.Name;
                outlookContact.FirstName = firstName;
                outlookContact.LastName = lastName;
                outlookContact.BusinessTelephoneNumber = phoneBookEntry.PhoneNumber;
                outlookContact.Folder = folder;
                if (!string.IsNullOrEmpty(category))
                {
                    outlookContact.Categories.Add(category);
                }

                AddContact(outlookContact);
            }
        }

        public IEnumerable<Outlook.OutlookContactItem> GetContacts(OutlookFolder folder, string category)
        {
            LoadContactsInFolder(folder);
            // Where is deferred, so the filter runs against the list as it is when the caller
            // enumerates.
            return _folderContacts[folder].Where(x => TransferTools.IsContactInCategory(x, category));
        }

        public IEnumerable<Outlook.OutlookContactItem> GetContacts(OutlookFolder folder)
        {
            LoadContactsInFolder(folder);
            // Returns the cached list object itself rather than a copy.
            return _folderContacts[folder];
        }

        public IEnumerable<string> GetContactsCategories(OutlookFolder folder)
        {
            // Loads the folder on first use, like GetContacts.
            LoadContactsInFolder(folder);
            // A contact without categories contributes a single null entry. Duplicates are kept,
            // so two contacts in "Customers" yield "Customers" twice. Because this method is an
            // iterator, the load above runs only when enumeration begins, not at the call.
            var categories = _folderContacts[folder].SelectMany(contact =>
            {
                if (!contact.Categories.Any())
                {
                    List<string> noCatContact = new List<string>();
                    noCatContact.Add(null);
                    return noCatContact;
                }

                return contact.Categories.ToList();
            });

            foreach (var category in categories)
            {
                yield return category;
            }
        }

        public IEnumerable<OutlookFolder> GetFolders()
        {
            // Folder listings are not cached here; each call asks OutlookManager again.
            return OutlookManager.Current.LoadFolderItems();
        }

        public IEnumerable<OutlookFolder> GetFolders(OutlookFolder parentFolder)
        {
            return OutlookManager.Current.LoadFolderItems(parentFolder);
        }

        public void SaveChanges()
        {
            // ToList takes a snapshot because the Removed case deletes from the cached list while
            // the loop runs. Unchanged items match no case and are left alone.
            foreach (var contact in _folderContacts.SelectMany(x => x.Value).ToList())
            {
                switch (contact.ItemState)
                {
                    case ItemState.Added:
                        OutlookManager.Current.AddContact(contact);
                        contact.ItemState = ItemState.Unchanged;
                        break;
                    case ItemState.Modified:
                        OutlookManager.Current.UpdateContact(contact);
                        contact.ItemState = ItemState.Unchanged;
                        break;
                    case ItemState.Removed:
                        // Removed contacts are deleted in Outlook and dropped from the cache
                        // rather than reset to Unchanged. If a call to OutlookManager throws,
                        // items already processed stay saved and the rest keep their state.
                        OutlookManager.Current.DeleteContact(contact);
                        bool isRemoved = _folderContacts[contact.Folder].Remove(contact);
                        break;
                }
            }
        }

        /// <summary>
        /// Each number type maps to one property. Unknown writes the business number just like
        /// Business, so whichever of the two comes later wins. A value outside the listed types
        /// throws ArgumentOutOfRangeException before the state is touched.
        /// </summary>
        public void SetContactPhoneNumber(Outlook.OutlookContactItem contactItem, PhoneNumberType numberType, string number)
        {
            switch (numberType)
            {
                case PhoneNumberType.Business:
                    contactItem.BusinessTelephoneNumber = number;
                    break;
                case PhoneNumberType.Business2:
                    contactItem.Business2TelephoneNumber = number;
                    break;
                case PhoneNumberType.Home:
                    contactItem.HomeTelephoneNumber = number;
                    break;
                case PhoneNumberType.Home2:
                    contactItem.Home2TelephoneNumber = number;
                    break;
                case PhoneNumberType.Mobile:
                    contactItem.MobileTelephoneNumber = number;
                    break;
                case PhoneNumberType.Main:
                    contactItem.PrimaryTelephoneNumber = number;
                    break;
                case PhoneNumberType.Company:
                    contactItem.CompanyMainTelephoneNumber = number;
                    break;
                case PhoneNumberType.Fax:
                    contactItem.BusinessFaxNumber = number;
                    break;
                case PhoneNumberType.PrivateFax:
                    contactItem.HomeFaxNumber = number;
                    break;
                case PhoneNumberType.Other:
                    contactItem.OtherTelephoneNumber = number;
                    break;
                case PhoneNumberType.Unknown:
                    contactItem.BusinessTelephoneNumber = number;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("numberType");
            }

            // Any number assignment flags the contact as Modified unless it is still Added, even
            // when the value is unchanged.
            if (contactItem.ItemState != ItemState.Added) contactItem.ItemState = ItemState.Modified;
        }

        /// <summary>
        /// Attached only to contacts loaded from Outlook. A change to Categories raises
        /// ContactCategoryChanged first and then ContactChanged, and any other property raises only
        /// ContactChanged.
        /// </summary>
        private void contact_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Categories")
            {
                OnContactCategoryChanged();
            }

            OnContactChanged();
        }

        private void LoadContactsInFolder(OutlookFolder folder)
        {
            // Each folder is read from Outlook once, so changes made in Outlook afterwards are not
            // seen until Reset creates a new context.
            if (_folderContacts.ContainsKey(folder))
            {
                return;
            }

            const string searchString = "zalnomex.CallIt.Frontend.Outlook.LoadContactsInFolder";

            LocString description = new LocString();
            description.German = "Outlook-Kontakte laden";
            description.English = "Load Outlook contacts";
            description.DefaultText = "Load Outlook contacts";
            // The activity spans the load and ends after the list is stored. If LoadContacts
            // throws, no key is added, so the next call tries the load again.
            Activity subAct = new Activity(searchString, description.ToString());

            var contacts = OutlookManager.Current.LoadContacts(folder);

            foreach (var contact in contacts)
            {
                // Freshly loaded items start as Unchanged so they do not count toward HasChanges.
                contact.ItemState = ItemState.Unchanged;
                contact.PropertyChanged += contact_PropertyChanged;
            }

            _folderContacts.Add(folder, new ThreadSafeList<Outlook.OutlookContactItem>(contacts));
            subAct.End();
        }

        private void OnContactCategoryChanged()
        {
            // Copying the delegate to a local means an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            EventHandler handler = ContactCategoryChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnContactChanged()
        {
            EventHandler handler = ContactChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void OnContactsChanged()
        {
            EventHandler handler = ContactsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
