/*
 * Keeps one shared, in-memory working set of contacts and phone books for the contact transfer
 * views and writes it back through a DataService. Each collection is loaded from the database the
 * first time it is read. Edits are then tracked only through each item's ItemState (Added,
 * Modified, Removed, Unchanged). The transfer methods merge incoming TransferableContact,
 * TransferablePhoneNumber and TransferablePhoneBookEntry data into matching contacts, or create
 * new contacts marked Added. SaveChanges queues inserts and deletes, commits them, and then
 * returns every surviving item to Unchanged. Reset must be called before Current returns an
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensions;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class DatabaseTransferContext : IDisposable
    {
        #region Instance

        /// <summary>
        /// Assigned only by Reset, so Current stays null until Reset has run once.
        /// </summary>
        private static DatabaseTransferContext _current;
        
        /// <summary>
        /// Holds both loaded and added contacts. Removed contacts stay here, still marked Removed,
        /// until SaveChanges drops them.
        /// </summary>
        private readonly ThreadSafeList<Contact> _contacts;
        private readonly DataService _dataService;
        private readonly ThreadSafeList<PhoneBook> _phoneBooks;
        /// <summary>
        /// Set at the end of LoadContacts, after every database contact has been added, so later
        /// reads skip the query.
        /// </summary>
        private bool _contactsLoaded;
        private bool _phoneBooksLoaded;

        #endregion
        #region Events

        /// <summary>
        /// ContactCategoryChanged and ContactChanged come from PropertyChanged on tracked contacts.
        /// ContactsChanged and PhoneBooksChanged are raised by AddContact, AddPhoneBook and
        /// SaveChanges.
        /// </summary>
        public event EventHandler ContactCategoryChanged;
        public event EventHandler ContactChanged;
        public event EventHandler ContactsChanged;
        public event EventHandler PhoneBooksChanged;

        #endregion
        #region Constructors

        /// <summary>
        /// Private, so instances only come from Reset. Nothing is loaded here; loading waits for
        /// the first read.
        /// </summary>
        private DatabaseTransferContext()
        {
            _dataService = new DataService();
            _contacts = new ThreadSafeList<Contact>();
            _phoneBooks = new ThreadSafeList<PhoneBook>();
        }

        #endregion
        #region Properties

        /// <summary>
        /// Triggers the one-time load and returns the content of _contacts as a List. Add contacts
        /// with AddContact instead, so that they get a state and an event subscription.
        /// </summary>
        public List<Contact> Contacts
        {
            get
            {
                LoadContacts(); // don't load contents when not needed
                return _contacts.ToList();
            }
        }

        public static DatabaseTransferContext Current => _current;

        /// <summary>
        /// Reads the backing lists directly, not the properties, so it never starts a load; an
        /// unloaded collection counts as unchanged. A contact that is Unchanged but has one Removed
        /// phone number makes the result true.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                if (!_contacts.Any(d => d.ItemState != ItemState.Unchanged ||
                                        d.PhoneNumbers.Any(p => p.ItemState != ItemState.Unchanged)))
                {
                    return _phoneBooks.Any(d => d.ItemState != ItemState.Unchanged ||
                                                d.PhoneBookEntries.Any(p => p.ItemState != ItemState.Unchanged));
                }   
                return true;
            }
        }

        public List<PhoneBook> PhoneBooks
        {
            get
            {
                LoadPhoneBooks(); // don't load data when not needed
                return _phoneBooks.ToList();
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Disposes the previous context's DataService before replacing it. Handlers attached to
        /// the old instance are not carried to the new one, and its collections start unloaded.
        /// </summary>
        public static void Reset()
        {
            if (_current != null) _current.Dispose();
            _current = new DatabaseTransferContext();
        }

        /// <summary>
        /// Overwrites any earlier state with Added and does not check for duplicates or load the
        /// database contacts first. The contact's phone numbers keep their own states, so callers
        /// mark them Added when they should be inserted.
        /// </summary>
        public void AddContact(Contact contact)
        {
            _contacts.Add(contact);
            contact.ItemState = ItemState.Added;
            contact.PropertyChanged += ContactOnPropertyChanged;
            OnContactsChanged();
        }

        /// <summary>
        /// A contact matches on its SyncIdentifier when it has one, or else on first name, last
        /// name and company together. Removed contacts are skipped. Reading Contacts loads the database contacts
        /// first.
        /// </summary>
        public void AddContactFromTransferableContact(TransferableContact contact, string additionalCategory = null)
        {
            // Because && binds tighter than ||, a name match counts even when the incoming contact
            // has a SyncIdentifier. An incoming contact with identifier X therefore also matches a
            // contact with another identifier and the same three names, and the first such contact
            // in list order wins.
            Contact existingContact = Contacts.FirstOrDefault(d => d.ItemState != ItemState.Removed &&
                                                                   (!string.IsNullOrEmpty(contact.SyncIdentifier) && d.SyncIdentifier == contact.SyncIdentifier ||
                                                                    (d.FirstName == contact.FirstName &&
                                                                     d.LastName == contact.LastName &&
                                                                     d.CompanyName == contact.CompanyName)));
            if (existingContact != null)
            {
                // Every field is copied, nulls included, so an incoming contact without a city
                // clears the existing city. The SyncIdentifier is replaced too.
                existingContact.Title = contact.Title;
                existingContact.FirstName = contact.FirstName;
                existingContact.LastName = contact.LastName;
                existingContact.CompanyName = contact.CompanyName;
                existingContact.Street = contact.Street;
                existingContact.ZipCode = contact.ZipCode;
                existingContact.City = contact.City;
                existingContact.SyncIdentifier = contact.SyncIdentifier;

                // Categories are merged, not replaced: existing ones stay, and only those not yet
                // present are appended.
                foreach (string category in contact.Categories)
                {
                    if (!existingContact.Categories.Contains(category))
                    {
                        existingContact.Categories.Add(category);
                    }
                }

                if (!string.IsNullOrEmpty(additionalCategory))
                {
                    if (!existingContact.Categories.Contains(additionalCategory))
                    {
                        existingContact.Categories.Add(additionalCategory);
                    }
                }

                // A type that is missing from the incoming data is left untouched. An incoming
                // empty number marks the existing number of that type Removed through
                // SetPhoneNumber.
                foreach (TransferablePhoneNumber phoneNumber in contact.PhoneNumbers)
                {
                    SetPhoneNumber(existingContact, phoneNumber.PhoneNumber, phoneNumber.NumberType);
                }

                // Keeps a new contact Added so SaveChanges still inserts it. This also covers an
                // incoming contact without phone numbers, where SetPhoneNumber is never called.
                if (existingContact.ItemState != ItemState.Added) existingContact.ItemState = ItemState.Modified;
            }
            else
            {
                Contact newContact = TransferTools.CreateContact(contact);
                if (!string.IsNullOrEmpty(additionalCategory))
                {
                    if (!newContact.Categories.Contains(additionalCategory))
                    {
                        newContact.Categories.Add(additionalCategory);
                    }
                }

                // Marks every number Added so SaveChanges passes each one to AddEntity.
                foreach (PhoneNumber phoneNumber in newContact.PhoneNumbers)
                {
                    phoneNumber.ItemState = ItemState.Added;
                }

                AddContact(newContact);
            }
        }

        public void AddContactFromTransferablePhoneBookEntry(TransferablePhoneBookEntry phoneBookEntry,
            string category = null)
        {
            string firstName = null;
            string lastName = null;
            // The name is split at the first comma with no trimming. "Doe, John" gives first name
            // "Doe" and last name " John" with a leading space. A name without a comma becomes the
            // last name and leaves the first name null.
            if (phoneBookEntry.Name.ContainsNullAware(","))
            {
                firstName = phoneBookEntry.Name.Substring(0, phoneBookEntry.Name.IndexOf(","));
                lastName = phoneBookEntry.Name.Substring(phoneBookEntry.Name.IndexOf(",") + 1);
            }
            else
            {
                lastName = phoneBookEntry.Name;
            }
            // Reading Contacts loads the database contacts first. A match needs the first and
            // last names to be equal.
            Contact existingContact = Contacts.FirstOrDefault(d => d.ItemState != ItemState.Removed
                                                                    && d.FirstName == firstName
                                                                    && d.LastName == lastName);
            if (existingContact != null)
            {
                // Phone-book entries carry no number type, so the number is always stored as Business.
                SetPhoneNumber(existingContact, phoneBookEntry.PhoneNumber, PhoneNumberType.Business);
            }
            else
            {
                // Starts a new Device contact whose SyncIdentifier equals its new GUID, so a later
                // transfer of the same contact can match it by identifier.
                Contact contact = new Contact();
                contact.ItemGuid = Guid.NewGuid();
                contact.SyncIdentifier = contact.ItemGuid.ToString();
                contact.Source = ContactSource.Device;
                contact.FirstName = firstName;
                contact.LastName = lastName;
                if (!string.IsNullOrEmpty(category))
                {
                    contact.Categories.Add(category);
                }
                
                PhoneNumber phoneNumber = new PhoneNumber();
                phoneNumber.ItemGuid = Guid.NewGuid();
                // Unlike the other methods that create numbers, this one also sets the back
                // reference to the contact.
                phoneNumber.Contact = contact;
                phoneNumber.NumberType = PhoneNumberType.Business;
                phoneNumber.Number = phoneBookEntry.PhoneNumber;
                phoneNumber.ItemState = ItemState.Added;
                contact.PhoneNumbers.Add(phoneNumber);
                
                AddContact(contact);
            }
        }

        /// <summary>
        /// Like AddContact, this replaces the state with Added, does not load first and adds no
        /// PropertyChanged handler. SaveChanges inserts only the entries that are themselves marked
        /// Added.
        /// </summary>
        public void AddPhoneBook(PhoneBook phoneBook)
        {
            _phoneBooks.Add(phoneBook);
            phoneBook.ItemState = ItemState.Added;
            OnPhoneBooksChanged();
        }

        /// <summary>
        /// Only the question for the number type is started here. The number is added or updated in
        /// the continuation, once a type has been chosen. The returned operation is kept in a local
        /// only, so this method returns before the contact changes and the caller cannot wait for
        /// it.
        /// </summary>
        public void AddPhoneNumberFromTransferablePhoneBookEntry(TransferablePhoneBookEntry phoneBookEntry,
            Contact contact)
        {
            AsyncOperation<PhoneNumberType> phoneNumberTypeOperation = TransferTools.ChoosePhoneNumberType();

            Shared.Async.AsyncOperation op = phoneNumberTypeOperation.ContinueWith(() =>
            {
                PhoneNumberType numberType = phoneNumberTypeOperation.Result;
                // This search looks at numbers in any state, Removed ones included. The contact's
                // own ItemState is not changed and no event is raised.
                PhoneNumber existingPhoneNumber = contact.PhoneNumbers.FirstOrDefault(d => d.NumberType == numberType);
                if (existingPhoneNumber == null)
                {
                    PhoneNumber phoneNumber = new PhoneNumber();
                    phoneNumber.ItemGuid = Guid.NewGuid();
                    phoneNumber.NumberType = numberType;
                    phoneNumber.Number = phoneBookEntry.PhoneNumber;
                    phoneNumber.ItemState = ItemState.Added;
                    contact.PhoneNumbers.Add(phoneNumber);
                }
                else
                {
                    existingPhoneNumber.Number = phoneBookEntry.PhoneNumber;
                    if (existingPhoneNumber.ItemState != ItemState.Added) existingPhoneNumber.ItemState = ItemState.Modified;
                }
            });
        }

        public void AddPhoneNumberFromTransferablePhoneNumber(TransferablePhoneNumber phoneNumberItem,
            Contact contact)
        {
            // Removed numbers are skipped. If the only number of that type is Removed, a second,
            // Added number of the same type is created next to it. The contact's ItemState is left
            // as it is.
            PhoneNumber existingPhoneNumber =
                contact.PhoneNumbers.FirstOrDefault(
                    d => d.ItemState != ItemState.Removed && d.NumberType == phoneNumberItem.NumberType);
            if (existingPhoneNumber == null)
            {
                PhoneNumber phoneNumber = new PhoneNumber();
                phoneNumber.ItemGuid = Guid.NewGuid();
                phoneNumber.NumberType = phoneNumberItem.NumberType;
                phoneNumber.Number = phoneNumberItem.PhoneNumber;
                contact.PhoneNumbers.Add(phoneNumber);
                phoneNumber.ItemState = ItemState.Added;
            }
            else
            {
                existingPhoneNumber.Number = phoneNumberItem.PhoneNumber;
                if (existingPhoneNumber.ItemState != ItemState.Added) existingPhoneNumber.ItemState = ItemState.Modified;
            }
        }

        /// <summary>
        /// Filters lazily over the live list, so the result reflects _contacts at enumeration time.
        /// Removed contacts are not filtered out.
        /// </summary>
        public IEnumerable<Contact> GetContacts(string category)
        {
            LoadContacts();
            return _contacts.Where(d => TransferTools.IsContactInCategory(d, category));
        }

        /// <summary>
        /// Returns the backing list itself rather than a copy, unlike the Contacts property.
        /// </summary>
        public IEnumerable<Contact> GetContacts()
        {
            LoadContacts();
            return _contacts;
        }
        
        /// <summary>
        /// Runs lazily, so Contacts, and with it the load, is read at the first MoveNext, not at
        /// the call. Contacts with categories [A, B], [] and [A] yield A, B, null, A, because
        /// duplicates are not removed.
        /// </summary>
        public IEnumerable<string> GetContactsCategories()
        {
            foreach (string category in Contacts.Select(GetContactCategories).SelectMany(GetCategoriesOrNull))
            {
                yield return category;
            }
        }

        /// <summary>
        /// Only Added and Removed items are handed to the data service; Modified items are just
        /// reset to Unchanged after the commit. Phone numbers are queued before their contact and
        /// entries before their phone book.
        /// </summary>
        public void SaveChanges()
        {
            // Both passes walk these copies, so the later Remove calls never change a collection
            // that is being enumerated.
            var contacts = _contacts.ToList();
            foreach (Contact current in contacts)
            {
                var phoneNumbers= current.PhoneNumbers.ToList();
                foreach (PhoneNumber phoneNumber in phoneNumbers)
                {
                    switch (phoneNumber.ItemState)
                    {
                        case ItemState.Added:
                            _dataService.AddEntity(phoneNumber);
                            break;

                        case ItemState.Removed:
                            _dataService.DeleteEntity(phoneNumber);
                            break;
                    }
                }
                switch (current.ItemState)
                {
                    case ItemState.Added:
                        _dataService.AddEntity(current);
                        break;

                    case ItemState.Removed:
                        _dataService.DeleteEntity(current);
                        break;
                }
            }
            var phoneBooks = _phoneBooks.ToList();
            foreach (PhoneBook current2 in phoneBooks)
            {
                var phoneBookEntries = current2.PhoneBookEntries.ToList();
                foreach (PhoneBookEntry phoneBookEntry in phoneBookEntries)
                {
                    switch (phoneBookEntry.ItemState)
                    {
                        case ItemState.Added:
                            _dataService.AddEntity(phoneBookEntry);
                            break;

                        case ItemState.Removed:
                            _dataService.DeleteEntity(phoneBookEntry);
                            break;
                    }
                }
                switch (current2.ItemState)
                {
                    case ItemState.Added:
                        _dataService.AddEntity(current2);
                        break;

                    case ItemState.Removed:
                        _dataService.DeleteEntity(current2);
                        break;
                }
            }
            // Commits the queued work. If it throws, the reset pass below does not run and every
            // item keeps its state.
            _dataService.SaveChanges();
            // After the commit, Added and Modified become Unchanged. Removed numbers and entries
            // leave their parent collection, and Removed contacts and phone books leave the
            // context's lists.
            foreach (Contact current3 in contacts)
            {
                var phoneNumbers = current3.PhoneNumbers.ToList();
                foreach (PhoneNumber phoneNumber in phoneNumbers)
                {
                    switch (phoneNumber.ItemState)
                    {
                        case ItemState.Added:
                            phoneNumber.ItemState = ItemState.Unchanged;
                            break;

                        case ItemState.Modified:
                            phoneNumber.ItemState = ItemState.Unchanged;
                            break;

                        case ItemState.Removed:
                            current3.PhoneNumbers.Remove(phoneNumber);
                            break;
                    }
                }
                switch (current3.ItemState)
                {
                    case ItemState.Added:
                        current3.ItemState = ItemState.Unchanged;
                        break;

                    case ItemState.Modified:
                        current3.ItemState = ItemState.Unchanged;
                        break;

                    case ItemState.Removed:
                        _contacts.Remove(current3);
                        break;
                }
            }
            foreach (PhoneBook current4 in phoneBooks)
            {
                var phoneBookEntries = current4.PhoneBookEntries.ToList();
                foreach (PhoneBookEntry phoneBookEntry in phoneBookEntries)
                {
                    switch (phoneBookEntry.ItemState)
                    {
                        case ItemState.Added:
                            phoneBookEntry.ItemState = ItemState.Unchanged;
                            break;

                        case ItemState.Modified:
                            phoneBookEntry.ItemState = ItemState.Unchanged;
                            break;

                        case ItemState.Removed:
                            current4.PhoneBookEntries.Remove(phoneBookEntry);
                            break;
                    }
                }
                switch (current4.ItemState)
                {
                    case ItemState.Added:
                        current4.ItemState = ItemState.Unchanged;
                        break;

                    case ItemState.Modified:
                        current4.ItemState = ItemState.Unchanged;
                        break;

                    case ItemState.Removed:
                        _phoneBooks.Remove(current4);
                        break;
                }
            }
            // Both events are raised after every save, even when nothing was pending.
            OnContactsChanged();
            OnPhoneBooksChanged();
        }

        #endregion
        #region EventHandlers

        /// <summary>
        /// Every property change of a tracked contact raises ContactChanged. When the changed
        /// property is the one named by TransferTools.CategoriesPropertyName,
        /// ContactCategoryChanged is raised first.
        /// </summary>
        private void ContactOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TransferTools.CategoriesPropertyName)
            {
                OnContactCategoryChanged();
            }
            OnContactChanged();
        }

        #endregion 
        #region Helpers

        /// <summary>
        /// Runs the query inside a ContactTransfer activity started with StartNoNesting and stops
        /// it when the contacts are in.
        /// </summary>
        private void LoadContacts()
        {
            if (_contactsLoaded) return;
            string activityName = "ContactTransfer";
            LocString loadContactsInformation = new LocString();
            loadContactsInformation.Key = "activities.device.loadContacts";
            loadContactsInformation.StringCode = "loadContacts";
            loadContactsInformation.DefaultText = "loadContacts";
            Activity activity = ActivityProxy.StartNoNesting(activityName, loadContactsInformation);
            // PhoneNumbers is included so that each contact's numbers are loaded together with it.
            IQueryable<Contact> queryContacts = _dataService.CreateQuery<Contact>()
                .Include("PhoneNumbers").AsQueryable();
            // The setting is read once, at load time. When LoadCloudContacts is off, only Manual,
            // Import and Device contacts are loaded, and a later change of the setting has no
            // effect until Reset.
            if (!zalnomex.CallIt.Configuration.ConfigurationManager.Current.GetSetting<ContactsSettings>().LoadCloudContacts)
            {
                queryContacts = queryContacts.Where(d => d.Source == ContactSource.Manual
                                                         || d.Source == ContactSource.Import
                                                         || d.Source == ContactSource.Device);
            }
            List<Contact> contacts = queryContacts.ToList();
            foreach (Contact contact in contacts)
            {
                _contacts.Add(contact);
                // Loaded entities start as Unchanged, so HasChanges is false right after a load.
                // The handler is attached after this assignment, so the assignment cannot raise
                // ContactChanged.
                contact.ItemState = ItemState.Unchanged;
                contact.PropertyChanged += ContactOnPropertyChanged;
                var phoneNumbers= contact.PhoneNumbers.ToList();
                foreach (PhoneNumber phoneNumber in phoneNumbers)
                {
                    phoneNumber.ItemState = ItemState.Unchanged;
                }
            }
            activity.Stop();
            _contactsLoaded = true;
        }

        /// <summary>
        /// Unlike LoadContacts, no source filter applies and no PropertyChanged handlers are
        /// attached to phone books.
        /// </summary>
        private void LoadPhoneBooks()
        {
            if (_phoneBooksLoaded) return;
            string activityName = "ContactTransfer";
            LocString loadContactsForPhoneBookInformation = new LocString();
            loadContactsForPhoneBookInformation.Key = "activities.device.loadContactsForPhoneBook";
            loadContactsForPhoneBookInformation.StringCode = "loadContactsForPhoneBook";
            loadContactsForPhoneBookInformation.DefaultText = "loadContactsForPhoneBook";
            Activity activity = ActivityProxy.StartNoNesting(activityName,
                loadContactsForPhoneBookInformation);

            List<PhoneBook> phoneBooks = _dataService.CreateQuery<PhoneBook>()
                .Include("PhoneBookEntries").ToList();

            foreach (PhoneBook phoneBook in phoneBooks)
            {
                _phoneBooks.Add(phoneBook);
                phoneBook.ItemState = ItemState.Unchanged;
                var phoneBookEntries = phoneBook.PhoneBookEntries.ToList();
                foreach (PhoneBookEntry phoneBookEntry in phoneBookEntries)
                {
                    phoneBookEntry.ItemState = ItemState.Unchanged;
                }
            }
            activity.Stop();
            _phoneBooksLoaded = true;
        }

        /// <summary>
        /// These raisers use ?.Invoke, so a context without subscribers raises nothing. The sender
        /// is always this context and the arguments are empty.
        /// </summary>
        private void OnContactCategoryChanged()
        {
            ContactCategoryChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnContactChanged()
        {
            ContactChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnContactsChanged()
        {
            ContactsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnPhoneBooksChanged()
        {
            PhoneBooksChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the first number of the given type is considered. The contact is marked Modified
        /// unless it is still Added, even when an empty number finds nothing to remove.
        /// </summary>
        private void SetPhoneNumber(Contact contact, string number, PhoneNumberType numberType)
        {
            // An empty or null number removes the first number of that type. A number that is
            // already Removed can match here; its state simply stays Removed.
            if (string.IsNullOrEmpty(number))
            {
                PhoneNumber existingPhoneNumber = contact.PhoneNumbers.FirstOrDefault(d => d.NumberType == numberType);
                if (existingPhoneNumber != null)
                {
                    existingPhoneNumber.ItemState = ItemState.Removed;
                }
            }
            else
            {
                // This search includes Removed numbers. A Removed match is set to Modified, so
                // SaveChanges will neither delete it nor insert it.
                PhoneNumber existingPhoneNumber = contact.PhoneNumbers.FirstOrDefault(d => d.NumberType == numberType);
                if (existingPhoneNumber == null)
                {
                    PhoneNumber phoneNumber = new PhoneNumber();
                    phoneNumber.ItemGuid = Guid.NewGuid();
                    phoneNumber.NumberType = numberType;
                    phoneNumber.Number = number;
                    contact.PhoneNumbers.Add(phoneNumber);
                    // A new number is created without a back reference to the contact and is
                    // marked Added only after it is in the collection.
                    phoneNumber.ItemState = ItemState.Added;
                }
                else
                {
                    existingPhoneNumber.Number = number;
                    if (existingPhoneNumber.ItemState != ItemState.Added) existingPhoneNumber.ItemState = ItemState.Modified;
                }
            }
            if (contact.ItemState != ItemState.Added) contact.ItemState = ItemState.Modified;
        }

        /// <summary>
        /// Only the data service is released. The lists, event handlers and Current stay as they
        /// are, and Reset calls this before replacing Current.
        /// </summary>
        public void Dispose()
        {
            _dataService?.Dispose();
        }

        private static List<string> GetContactCategories(Contact contact)
        {
            return contact.Categories;
        }

        /// <summary>
        /// An empty category list becomes a single null, so a contact without categories still
        /// yields one entry. A null list makes Any throw ArgumentNullException.
        /// </summary>
        private static IEnumerable<string> GetCategoriesOrNull(List<string> categories)
        {
            if (!categories.Any())
            {
                List<string> list = new List<string>();
                list.Add(null);
                return list;
            }
            return categories.ToList();
        }
        #endregion
    }
}
