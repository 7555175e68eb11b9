/*
 * Caches Outlook contacts per folder in one shared instance and tracks in-memory edits through
 * each item's State until SaveChanges writes them back. A folder's contacts are fetched from
 * OutlookClient the first time GetContacts is called for it. The transfer methods merge incoming
 * contacts or phone book entries into an already loaded folder. A matching item is updated and
 * marked Modified; otherwise a new item is created and marked Added. Contacts loaded from Outlook
 * forward their property changes as ContactChanged and ContactCategoryChanged, and AddContact
 * raises ContactsChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Frontend.Outlook;
using System.ComponentModel;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class OutlookTransferContext
    {
        #region Variables (2) 

        /// <summary>
        /// Created eagerly, and reachable only through Current because the constructor is private.
        /// </summary>
        private static readonly OutlookTransferContext _instance = new OutlookTransferContext();
        /// <summary>
        /// A folder key is present only once that folder has been loaded. Deleted items stay in
        /// their list until SaveChanges removes them.
        /// </summary>
        private readonly Dictionary<OutlookFolder, ThreadSafeList<OutlookContactItem>> _storedContacts;

        #endregion Variables 

        #region Constructors (1) 

        private OutlookTransferContext()
        {
            _storedContacts = new Dictionary<OutlookFolder, ThreadSafeList<OutlookContactItem>>();
        }

        #endregion Constructors 

        #region Properties (2) 

        public static OutlookTransferContext Current
        {
            get { return _instance; }
        }

        public bool HasChanges
        {
            get
            {
                // True as soon as any item in any loaded folder is Added, Modified or Deleted, and
                // false when no folder is loaded.
                return _storedContacts.Any(folder => folder.Value.Any(contact => contact.State != ItemState.None));
            }
        }

        #endregion Properties 

        #region Events (3) 

        /// <summary>
        /// Raised by contactChangedHandler, just before ContactChanged, when a loaded contact
        /// reports a "Categories" property change.
        /// </summary>
        public event EventHandler ContactCategoryChanged;

        public event EventHandler ContactChanged;

        /// <summary>
        /// Raised by AddContact after a new item joins a folder's list.
        /// </summary>
        public event EventHandler ContactsChanged;

        #endregion Events 

        #region Methods (15) 

        // Public Methods (10) 

        public void AddContact(OutlookContactItem contact)
        {
            // Throws KeyNotFoundException unless contact.Folder is already loaded. No
            // PropertyChanged handler is attached here, so later edits to this item raise no
            // ContactChanged.
            _storedContacts[contact.Folder].Add(contact);

            // SaveChanges will insert this item into Outlook.
            contact.State = ItemState.Added;

            onContactsChanged();
        }

        public void AddContactFromTransferableContact(TransferableContact contact, OutlookFolder folder, string additionalCategory = null)
        {
            // A transferred contact matches a cached one by "FirstName LastName" against FullName,
            // or by equal Company, JobTitle and Department when at least one of them is set. Deleted entries are skipped and the
            // first match wins. The folder must already be loaded.
            var outlookContact = _storedContacts[folder].FirstOrDefault(c => c.State != ItemState.Deleted && (c.FirstName + " " + c.LastName == contact.FullName || (!(string.IsNullOrEmpty(contact.Company) && string.IsNullOrEmpty(contact.JobTitle) && string.IsNullOrEmpty(contact.Department)) && c.Company == contact.Company && c.JobTitle == contact.JobTitle && c.Department == contact.Department)));

            // For example, a cached item with FirstName "X" and LastName "Y" matches a transferred
            // FullName "X Y".
            if (outlookContact != null)
            {
                // Every listed field is overwritten, including with null or empty values from the
                // transferred contact.
                outlookContact.Title = contact.Title;
                outlookContact.Company = contact.Company;
                outlookContact.JobTitle = contact.JobTitle;
                outlookContact.Department = contact.Department;
                outlookContact.Street = contact.Street;
                outlookContact.City = contact.City;
                outlookContact.Zip = contact.Zip;
                outlookContact.Country = contact.Country;
                outlookContact.EMail = contact.EMail;

                if (!string.IsNullOrEmpty(additionalCategory))
                {
                    if (!outlookContact.Categories.Contains(additionalCategory))
                    {
                        outlookContact.Categories.Add(additionalCategory);
                    }
                }

                // Each number goes to the slot for its type, so a later number for the same slot
                // replaces an earlier one.
                foreach (var number in contact.PhoneNumbers)
                {
                    SetContactPhoneNumber(outlookContact, number.NumberType, number.Number);
                }

                // An item not yet saved keeps Added, so that SaveChanges inserts it rather than
                // modifying it.
                if (outlookContact.State != ItemState.Added)
                {
                    outlookContact.State = ItemState.Modified;
                }
            }
            else
            {
                var newContact = new OutlookContactItem(contact);
                // Folder must be set before AddContact, which looks up the list by it.
                newContact.Folder = folder;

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
            string normalizedNumber = null;
            string numberSuffix = null;

            // FullName is split at the last " * ". For example, "A * B * C" gives "A * B" as
            // normalizedNumber (stored in Company) and "C" as numberSuffix (stored in JobTitle).
            // Without the separator, normalizedNumber stays null and the whole name becomes the
            // suffix.
            if (phoneBookEntry.FullName.Contains(" * "))
            {
                normalizedNumber = phoneBookEntry.FullName.Substring(0, phoneBookEntry.FullName.LastIndexOf(" * "));
                numberSuffix = phoneBookEntry.FullName.Substring(phoneBookEntry.FullName.LastIndexOf(" * ") + " * ".Length);
            }
            else
            {
                numberSuffix = phoneBookEntry.FullName;
            }


            // Matching on the split parts lets a repeated entry update the same item. A null
            // normalizedNumber only matches items whose Company is null.
            var outlookContact = _storedContacts[folder].FirstOrDefault(c => c.State != ItemState.Deleted && c.Company == normalizedNumber && c.JobTitle == numberSuffix);

            if (outlookContact != null)
            {
                // Only the phone number is updated here; the category is not applied to an
                // existing item.
                SetContactPhoneNumber(outlookContact, PhoneNumberType.ComputerPhone, phoneBookEntry.Fon);
            }
            else
            {
                // AddContact sets this item's State to Added.
                var newContact = new OutlookContactItem();
                newContact.FullName = phoneBookEntry.FullName;
                newContact.Company = normalizedNumber;
                newContact.JobTitle = numberSuffix;
                newContact.ComputerPhone = phoneBookEntry.Fon; 
                newContact.Folder = folder;
                if (!string.IsNullOrEmpty(category))
                {
                    newContact.Categories.Add(category);
                }

                AddContact(newContact);
            }
        }

        public IEnumerable<OutlookContactItem> GetContacts(OutlookFolder folder, string category)
        {
            // Only the first call for a folder goes to Outlook. Later calls return the cached
            // list, Deleted items included.
            loadContactsForFolder(folder);

            // The filter is lazy and runs against the list as it is when the result is enumerated.
            return _storedContacts[folder].Where(c => c.HasCategory(category));
        }

        public IEnumerable<OutlookContactItem> GetContacts(OutlookFolder folder)
        {
            loadContactsForFolder(folder);

            return _storedContacts[folder];
        }

        public IEnumerable<string> GetContactsCategories(OutlookFolder folder)
        {
            // Runs only when enumerated. It yields null once for each contact without categories
            // and does not remove duplicate categories.
            foreach (var contact in GetContacts(folder))
	        {
                if (!contact.Categories.Any()) yield return null;

                foreach (var category in contact.Categories)
                {
                    yield return category;
                }
	        }
        }

        /// <summary>
        /// Forwarded to Outlook on every call; folders are not cached.
        /// </summary>
        public IEnumerable<OutlookFolder> GetFolders()
        {
            return OutlookClient.Current.GetContactFolders();
        }

        public IEnumerable<OutlookFolder> GetFolders(OutlookFolder parentFolder)
        {
            return OutlookClient.Current.GetContactFolders(parentFolder);
        }

        public void SaveChanges()
        {
            // The snapshot lets the Deleted branch remove items from the folder lists while this
            // loop continues.
            foreach (var contact in _storedContacts.SelectMany(folder => folder.Value).ToList())
            {
                // Added and Modified items return to None after their Outlook call, Deleted items
                // leave the cache, and None items are skipped. If an Outlook call throws, the loop
                // stops and the remaining items keep their state.
                switch (contact.State)
                {
                    case ItemState.Added:
                        OutlookClient.Current.AddContact(contact);
                        contact.State = ItemState.None;
                        break;
                    case ItemState.Modified:
                        OutlookClient.Current.ModifyContact(contact);
                        contact.State = ItemState.None;
                        break;
                    case ItemState.Deleted:
                        OutlookClient.Current.DeleteContact(contact);
                        _storedContacts[contact.Folder].Remove(contact);
                        break;
                    default:
                        break;
                }
            }
        }

        public void SetContactPhoneNumber(OutlookContactItem contactItem, PhoneNumberType numberType, string number)
        {
            // Unknown is stored in ComputerPhone. Any value not listed throws before State is
            // touched.
            switch (numberType)
            {
                case PhoneNumberType.ComputerPhone:
                    contactItem.ComputerPhone = number;
                    break;
                case PhoneNumberType.Fon:
                    contactItem.Fon = number;
                    break;
                case PhoneNumberType.HomeFon:
                    contactItem.HomeFon = number;
                    break;
                case PhoneNumberType.CellFon:
                    contactItem.CellFon = number;
                    break;
                case PhoneNumberType.Fax:
                    contactItem.Fax = number;
                    break;
                case PhoneNumberType.HomeFax:
                    contactItem.HomeFax = number;
                    break;
                case PhoneNumberType.OtherFon:
                    contactItem.Other = number;
                    break;
                case PhoneNumberType.Car:
                    contactItem.Car = number;
                    break;
                case PhoneNumberType.Pager:
                    contactItem.Pager = number;
                    break;
                case PhoneNumberType.Isdn:
                    contactItem.Isdn = number;
                    break;
                case PhoneNumberType.Unknown:
                    contactItem.ComputerPhone = number;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // An item pending insertion stays Added, as in AddContactFromTransferableContact.
            if (contactItem.State != ItemState.Added)
            {
                contactItem.State = ItemState.Modified;
            }
        }

        // Private Methods (5) 

        private void contactChangedHandler(object sender, PropertyChangedEventArgs e)
        {
            // A category change raises both events, category first.
            if (e.PropertyName == "Categories")
            {
                onContactCategoryChanged();
            }
            onContactChanged();
        }

        private void loadContactsForFolder(OutlookFolder folder)
        {
            // Loaded folders return early, so Outlook is queried at most once per folder.
            if (_storedContacts.ContainsKey(folder)) return;

            // Localized text describing the loading activity.
            var description = new LocString();
            description.De = "Loade Kontakte aus Outlook";
            description.En = "Load Outlook contacts";
            description.Default = "Load Outlook contacts";

            var activity = new Activity("loading contacts", description);

            var result = OutlookClient.Current.GetContacts(folder);

            foreach (var contact in result)
            {
                // Items fresh from Outlook count as unchanged, so HasChanges stays false until
                // they are edited.
                contact.State = ItemState.None;
                contact.PropertyChanged += new PropertyChangedEventHandler(contactChangedHandler);
            }

            // The folder is stored only after loading succeeds, so a failed fetch is retried on
            // the next call.
            _storedContacts.Add(folder, new ThreadSafeList<OutlookContactItem>(result));

            activity.Finish();
        }

        private void onContactCategoryChanged()
        {
            // Copying to a local keeps an unsubscribe between the null check and the call from
            // causing a null invocation.
            var handler = ContactCategoryChanged;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void onContactChanged()
        {
            // Same local-copy pattern as onContactCategoryChanged.
            var handler = ContactChanged;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void onContactsChanged()
        {
            // Same local-copy pattern; called only from AddContact.
            var handler = ContactsChanged;

            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        #endregion Methods 
    }
}
