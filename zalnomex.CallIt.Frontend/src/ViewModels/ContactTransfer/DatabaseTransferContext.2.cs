namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
	using zalnomex.CallIt.Configuration;
	using zalnomex.CallIt.Resources.Localization;
	using zalnomex.CallIt.Shared;
	using zalnomex.CallIt.Shared.Activities;
	using zalnomex.CallIt.Shared.Async;
	using zalnomex.CallIt.Shared.Database;
	using zalnomex.CallIt.Shared.Extensions;
	using zalnomex.CallIt.Shared.Localization;

	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data.Objects.DataClasses;
	using System.Linq;

	// Implemented as a IDisposable because we keep the DataService instance alive to keep track of the EF ChangeTracker.
	public class DatabaseTransferContext : IDisposable
	{
		private const string NameSeparator = ":";

		private static DatabaseTransferContext currentContext;

		private readonly ThreadSafeList<Contact> changedContacts;

		private readonly DataService dataService;

		private readonly ThreadSafeList<PhoneBook> changedPhoneBooks;

		private bool contactsChanged;

		private bool phoneBooksChanged;

		private DatabaseTransferContext()
		{
			this.dataService = new DataService();
			this.changedContacts = new ThreadSafeList<Contact>();
			this.changedPhoneBooks = new ThreadSafeList<PhoneBook>();
		}

		/// <summary>
		/// Raised when the list of contact categories has been changed.
		/// </summary>
		public event EventHandler ContactCategoryChanged;

		/// <summary>
		/// Raised when a contact has been changed.
		/// </summary>
		public event EventHandler ContactChanged;

		/// <summary>
		/// Raised when a contact has been added or removed.
		/// </summary>
		public event EventHandler ContactsChanged;

		/// <summary>
		/// Raised when a phone book has been added or removed.
		/// </summary>
		public event EventHandler PhoneBooksChanged;

		/// <summary>
		/// Gets current contacts (with type and changes tracked).
		/// </summary>
		public List<Contact> Contacts
		{
			get
			{
				this.FetchContactsFromDatabaseOnce();
				// Returns a copy, so callers can't add or remove tracked contacts through this
				// list; GetContacts() returns the tracked list itself.
				return this.changedContacts.ToList();
			}
		}

		/// <summary>
		/// Gets the current instance of the DatabaseTransferContext.
		/// </summary>
		public static DatabaseTransferContext Current
		{
			get
			{
				return currentContext;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current context has changes.
		/// </summary>
		public bool HasChanges
		{
			get
			{
				// True when any contact, number, phone book or entry is in a state other than
				// Unknown.
				return this.changedContacts.Any(d => d.ItemState != ItemState.Unknown || d.PhoneNumbers.Any(p => p.ItemState != ItemState.Unknown))
					|| this.changedPhoneBooks.Any(d => d.ItemState != ItemState.Unknown || d.PhoneBookEntries.Any(e => e.ItemState != ItemState.Unknown));
			}
		}

		/// <summary>
		/// Gets current phone books (with type and changes tracked).
		/// </summary>
		public List<PhoneBook> PhoneBooks
		{
			get
			{
				this.FetchPhoneBooksFromDatabaseOnce();
				return this.changedPhoneBooks.ToList();
			}
		}

		/// <summary>
		/// Resets the current context.
		/// </summary>
		public static void Reset()
		{
			// The old context's DataService is disposed before the new one replaces it; Current
			// stays null until Reset is called once.
			if (currentContext != null)
			{
				currentContext.Dispose();
			}

			currentContext = new DatabaseTransferContext();
		}

		/// <summary>
		/// Adds an additional contact that will be saved to the database.
		/// </summary>
		/// <param name="contact">Contact to add.</param>
		public void AddContact(Contact contact)
		{
			this.changedContacts.Add(contact);
			contact.ItemState = ItemState.Added;

			contact.PropertyChanged += (d, e) =>
			{
				// A DisplayNameOverride change also raises ContactCategoryChanged; every property
				// change raises ContactChanged.
				if (e.PropertyName == ActivityUtil.GetMemberName((Contact c) => c.DisplayNameOverride))
				{
					this.OnContactCategoryChanged();
				}

				this.OnContactChanged();
			};

			this.OnContactsChanged();
		}

		/// <summary>
		/// Adds a contact parsed from a TransferableContact.
		/// </summary>
		/// <param name="contact">Contact to add.</param>
		/// <param name="additionalCategory">Additional Category this contact should belong to.</param>
		public void AddContactFromTransferableContact(TransferableContact contact, string additionalCategory = null)
		{
			//Check whether there is a matching contact inside the changed contacts (primarily to merge phone numbers).
			Contact existingContact = this.Contacts.FirstOrDefault(d => d.ItemState != ItemState.Deleted && (d.SourceId == contact.SourceId || (d.FirstName == contact.FirstName && d.LastName == contact.LastName && d.Prefix == contact.Prefix && d.Suffix == contact.Suffix)));

			if (existingContact != null)
			{
				existingContact.FirstName = contact.FirstName;
				existingContact.LastName = contact.LastName;
				existingContact.Prefix = contact.Prefix;
				existingContact.Suffix = contact.Suffix;
				existingContact.Firm = contact.Firm;
				existingContact.Footnote = contact.Footnote;
				existingContact.NickName = contact.NickName;
				existingContact.SourceId = contact.SourceId;

				// Just add items which actually don't exist
				foreach (var category in contact.Categories)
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

				foreach (var phoneNumber in contact.PhoneNumbers)
				{
					this.AddPhoneNumberToContact(existingContact, phoneNumber.PhoneNumber1, phoneNumber.PhoneNumberType);
				}

				existingContact.ItemState = existingContact.ItemState == ItemState.Added ? ItemState.Added : ItemState.Modified;
			}
			else
			{
				//This contact is completely new
				var newContact = contact.ToContact();
				if (!string.IsNullOrEmpty(additionalCategory))
				{
					if (!newContact.Categories.Contains(additionalCategory))
					{
						newContact.Categories.Add(additionalCategory);
					}
				}

				foreach (var phoneNumber in newContact.PhoneNumbers)
				{
					phoneNumber.ItemState = ItemState.Added;
				}

				this.AddContact(newContact);
			}
		}

		/// <summary>
		/// Adds a contact parsed from a TransferablePhoneBookEntry.
		/// </summary>
		/// <param name="phoneBookEntry">Contact to add.</param>
		/// <param name="category">Optional contact category.</param>
		public void AddContactFromTransferablePhoneBookEntry(TransferablePhoneBookEntry phoneBookEntry, string category = null)
		{
			string searchNumber = null;
			string searchDescription;

			// Search for a separator inside the name ...
			if (phoneBookEntry.Name.Contains(NameSeparator))
			{
				searchNumber = phoneBookEntry.Name.Substring(0, phoneBookEntry.Name.IndexOf(NameSeparator));
				searchDescription = phoneBookEntry.Name.Substring(phoneBookEntry.Name.IndexOf(NameSeparator) + 1);
			}
			else
			{
				searchDescription = phoneBookEntry.Name;
			}

			//Search for a contact that is matching our criteria (name etc.)
			Contact existingContact = this.Contacts.FirstOrDefault(d => d.ItemState != ItemState.Deleted && d.LastName == searchNumber && d.Prefix == searchDescription);

			//We found an existing contact with that name, now update it with the like we want to
			if (existingContact != null)
			{
				this.AddPhoneNumberToContact(existingContact, phoneBookEntry.PhoneNumber1, PhoneNumberType.Phone);
			}
			else
			{
				//Since we found no matching contact, create a new contact from the information we got
				Contact contact = new Contact();
				contact.Id = Guid.NewGuid();
				contact.SourceId = contact.Id.ToString();
				contact.Source = "Local";
				contact.LastName = searchNumber;
				contact.Prefix = searchDescription;
				contact.Categories.Add(category);
				PhoneNumber phoneNumber = new PhoneNumber();
				phoneNumber.Id = Guid.NewGuid();
				phoneNumber.Contact = contact;
				phoneNumber.PhoneNumberType = PhoneNumberType.Phone;
				phoneNumber.PhoneNumber1 = phoneBookEntry.PhoneNumber1;
				phoneNumber.ItemState = ItemState.Added;
				contact.PhoneNumbers.Add(phoneNumber);
				this.AddContact(contact);
			}
		}

		/// <summary>
		/// Adds a phone book.
		/// </summary>
		/// <param name="phoneBook">Phone book to add.</param>
		public void AddPhoneBook(PhoneBook phoneBook)
		{
			this.changedPhoneBooks.Add(phoneBook);
			// Phone books get no PropertyChanged handler, so edits to them raise no event from
			// this context.
			phoneBook.ItemState = ItemState.Added;
			this.OnPhoneBooksChanged();
		}

		/// <summary>
		/// Adds a phone number to a contact that has been parsed from a TransferablePhoneBookEntry.
		/// </summary>
		/// <param name="phoneBookEntry">Phone number to add.</param>
		/// <param name="contact">Contact the phone number should be assigned to.</param>
		public void AddPhoneNumberFromTransferablePhoneBookEntry(TransferablePhoneBookEntry phoneBookEntry, Contact contact)
		{
			AsyncOperation<PhoneNumberType> operation = new AsyncOperation<PhoneNumberType>();
			operation.ContinueWith(delegate
				{
					PhoneNumberType numberType = operation.GetResult();
					PhoneNumber existingPhoneNumber = contact.PhoneNumbers.FirstOrDefault(d => d.PhoneNumberType == numberType);
					if (existingPhoneNumber == null)
					{
						//Create new PhoneNumber object
						PhoneNumber newPhoneNumber = new PhoneNumber();
						newPhoneNumber.Id = Guid.NewGuid();
						newPhoneNumber.PhoneNumberType = numberType;
						newPhoneNumber.PhoneNumber1 = phoneBookEntry.PhoneNumber1;
						newPhoneNumber.ItemState = ItemState.Added;
						contact.PhoneNumbers.Add(newPhoneNumber);
					}
					else
					{
						existingPhoneNumber.PhoneNumber1 = phoneBookEntry.PhoneNumber1;
						existingPhoneNumber.ItemState = ItemState.Modified;
					}
				});
		}

		/// <summary>
		/// Adds a phone number to a contact that has been parsed from a TransferablePhoneNumber.
		/// </summary>
		/// <param name="phoneNumberItem">Phone number to add.</param>
		/// <param name="contact">Contact the phone number should be assigned to.</param>
		public void AddPhoneNumberFromTransferablePhoneNumber(TransferablePhoneNumber phoneNumberItem, Contact contact)
		{
			// Deleted numbers are skipped, so a type whose number was deleted gets a fresh Added
			// number.
			PhoneNumber existingPhoneNumber = contact.PhoneNumbers.FirstOrDefault(d => d.ItemState != ItemState.Deleted && d.PhoneNumberType == phoneNumberItem.PhoneNumberType);
			if (existingPhoneNumber == null)
			{
				//Create new PhoneNumber object
				PhoneNumber newPhoneNumber = new PhoneNumber();
				newPhoneNumber.Id = Guid.NewGuid();
				newPhoneNumber.PhoneNumberType = phoneNumberItem.PhoneNumberType;
				newPhoneNumber.PhoneNumber1 = phoneNumberItem.PhoneNumber1;
				newPhoneNumber.ItemState = ItemState.Added;
				contact.PhoneNumbers.Add(newPhoneNumber);
			}
			else
			{
				existingPhoneNumber.PhoneNumber1 = phoneNumberItem.PhoneNumber1;
				existingPhoneNumber.ItemState = ItemState.Modified;
			}
		}

		/// <summary>
		/// Returns all contacts of a specific category.
		/// </summary>
		public IEnumerable<Contact> GetContacts(string category)
		{
			this.FetchContactsFromDatabaseOnce();
			return this.changedContacts.Where(d => d.ContainsCategory(category));
		}

		/// <summary>
		/// Returns all contacts already added inside the context.
		/// </summary>
		public IEnumerable<Contact> GetContacts()
		{
			this.FetchContactsFromDatabaseOnce();
			return this.changedContacts;
		}

		/// <summary>
		/// Returns all contact categories already added inside the context.
		/// </summary>
		public IEnumerable<string> GetContactsCategories()
		{
			this.FetchContactsFromDatabaseOnce();

			// A contact without categories yields a single null, so uncategorized contacts show up
			// as a null category. Duplicates are kept, e.g. {"A","B"}, {}, {"A"} gives A, B, null,
			// A.
			foreach (var category in this.Contacts.Select(c => c.Categories).SelectMany(c => c.Any() ? c.ToList() : new List<string> { null }))
			{
				yield return category;
			}
		}

		/// <summary>
		/// Commits all changed data to database.
		/// </summary>
		public void SaveChanges()
		{
			// Only Added and Deleted items are handed to the data service. Modified items get no
			// call here and are left to the data service's own change tracking, which is why the
			// same DataService lives for the whole context.
			foreach (var contact in this.changedContacts.ToList())
			{
				// Numbers are handled before the contact that owns them, and entries before their
				// phone book, in every pass.
				foreach (var phoneNumber in contact.PhoneNumbers.ToList())
				{
					switch (phoneNumber.ItemState)
					{
						case ItemState.Added:
							this.dataService.AddEntity(phoneNumber);
							break;
						case ItemState.Deleted:
							this.dataService.RemoveEntity(phoneNumber);
							break;
					}
				}

				switch (contact.ItemState)
				{
					case ItemState.Added:
						this.dataService.AddEntity(contact);
						break;

					case ItemState.Deleted:
						this.dataService.RemoveEntity(contact);
						break;
				}
			}

			foreach (var phoneBook in this.changedPhoneBooks.ToList())
			{
				foreach (var phoneBookEntry in phoneBook.PhoneBookEntries.ToList())
				{
					switch (phoneBookEntry.ItemState)
					{
						case ItemState.Added:
							this.dataService.AddEntity(phoneBookEntry);
							break;
						case ItemState.Deleted:
							this.dataService.RemoveEntity(phoneBookEntry);
							break;
					}
				}

				switch (phoneBook.ItemState)
				{
					case ItemState.Added:
						this.dataService.AddEntity(phoneBook);
						break;
					case ItemState.Deleted:
						this.dataService.RemoveEntity(phoneBook);
						break;
				}
			}

			// Try to save the changes
			this.dataService.SaveChanges();

			foreach (var contact in this.changedContacts.ToList())
			{
				foreach (var phoneNumber in contact.PhoneNumbers.ToList())
				{
					switch (phoneNumber.ItemState)
					{
						case ItemState.Added:
							phoneNumber.ItemState = ItemState.Unknown;
							break;
						case ItemState.Modified:
							phoneNumber.ItemState = ItemState.Unknown;
							break;
						case ItemState.Deleted:
							contact.PhoneNumbers.Remove(phoneNumber);
							break;
					}
				}

				switch (contact.ItemState)
				{
					case ItemState.Added:
						contact.ItemState = ItemState.Unknown;
						break;
					case ItemState.Modified:
						contact.ItemState = ItemState.Unknown;
						break;
					case ItemState.Deleted:
						this.changedContacts.Remove(contact);
						break;
				}
			}

			foreach (var phoneBook in this.changedPhoneBooks.ToList())
			{
				foreach (var phoneBookEntry in phoneBook.PhoneBookEntries.ToList())
				{
					switch (phoneBookEntry.ItemState)
					{
						case ItemState.Added:
							phoneBookEntry.ItemState = ItemState.Unknown;
							break;
						case ItemState.Modified:
							phoneBookEntry.ItemState = ItemState.Unknown;
							break;
						case ItemState.Deleted:
							phoneBook.PhoneBookEntries.Remove(phoneBookEntry);
							break;
					}
				}

				switch (phoneBook.ItemState)
				{
					case ItemState.Added:
						phoneBook.ItemState = ItemState.Unknown;
						break;
					case ItemState.Modified:
						phoneBook.ItemState = ItemState.Unknown;
						break;
					case ItemState.Deleted:
						this.changedPhoneBooks.Remove(phoneBook);
						break;
				}
			}

			// Raised after the deleted items are removed, so listeners read the updated lists.
			this.OnContactsChanged();
			this.OnPhoneBooksChanged();
		}

		/// <summary>
		/// Fetch contacts and phonenumbers from database on demand.
		/// </summary>
		private void FetchContactsFromDatabaseOnce()
		{
			// Set only after the load finishes. If the query throws, nothing has been added yet,
			// and the next access runs the query again.
			if (this.contactsChanged)
			{
				return;
			}

			string label = ResourceProvider.GetString(RK.ContactManager_MessagesTitle);

			LocString message = new LocString { Text = "Current contacts from database fetched", German = "", English = "" };
			Activity activity = Activity.Create(label, message);

			var fetch = this.dataService.CreateQuery<Contact>().Include("PhoneNumbers").AsQueryable();
			// Unless all sources are shown, only these three sources are loaded; contacts from
			// other sources are never tracked or saved by this context.
			if (!ApplicationSettings.GetInstance().GetSetting<ContactsSettings>().GetShowAllContactSources())
			{
				fetch = from d in fetch
						where
							d.Source == "PowerFon" ||
							d.Source == "BellTelephone" ||
							d.Source == "Local"
						select d;
			}

			List<Contact> databaseContacts = fetch.ToList();

			foreach (var contact in databaseContacts)
			{
				this.changedContacts.Add(contact);
				// Loaded contacts start as Unknown so they don't count in HasChanges until edited.
				contact.ItemState = ItemState.Unknown;
				// Loaded contacts get the same handler as in AddContact, so edits to them raise
				// the same events.
				contact.PropertyChanged += (d, e) =>
				{
					if (e.PropertyName == ActivityUtil.GetMemberName((Contact c) => c.DisplayNameOverride))
					{
						this.OnContactCategoryChanged();
					}

					this.OnContactChanged();
				};

				foreach (var phoneNumber in contact.PhoneNumbers)
				{
					phoneNumber.ItemState = ItemState.Unknown;
				}
			}

			activity.Complete();

			this.contactsChanged = true;
		}

		/// <summary>
		/// Fetch phonebooks and phonebook entries from database on demand.
		/// </summary>
		private void FetchPhoneBooksFromDatabaseOnce()
		{
			if (this.phoneBooksChanged)
			{
				return;
			}

			string label = ResourceProvider.GetString(RK.ContactManager_MessagesTitle);

			LocString message = new LocString { Text = "Current phonebooks from database fetched", German = "", English = "" };
			Activity activity = Activity.Create(label, message);

			// Entries are loaded together with their phone books, so the loop below can reset
			// every entry's state.
			var fetch = this.dataService.CreateQuery<PhoneBook>().Include("PhoneBookEntries");

			var databasePhoneBooks = fetch.ToList();

			foreach (var phoneBook in databasePhoneBooks)
			{
				this.changedPhoneBooks.Add(phoneBook);
				phoneBook.ItemState = ItemState.Unknown;

				foreach (var phoneBookEntry in phoneBook.PhoneBookEntries)
				{
					phoneBookEntry.ItemState = ItemState.Unknown;
				}
			}

			activity.Complete();

			this.phoneBooksChanged = true;
		}

		private void OnContactCategoryChanged()
		{
			if (this.ContactCategoryChanged != null)
			{
				this.ContactCategoryChanged(this, EventArgs.Empty);
			}
		}

		private void OnContactChanged()
		{
			if (this.ContactChanged != null)
			{
				this.ContactChanged(this, EventArgs.Empty);
			}
		}

		private void OnContactsChanged()
		{
			if (this.ContactsChanged != null)
			{
				this.ContactsChanged(this, EventArgs.Empty);
			}
		}

		private void OnPhoneBooksChanged()
		{
			if (this.PhoneBooksChanged != null)
			{
				this.PhoneBooksChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// This helper method is used to add a condition, where no existing PhoneNumber with the same type should already be existing. Otherwise modify the PhoneNumber with the new PhoneNumber.
		/// </summary>
		private void AddPhoneNumberToContact(Contact contact, string phoneNumber, PhoneNumberType phoneNumberType)
		{
			if (string.IsNullOrEmpty(phoneNumber))
			{
				// This lookup and the one below include numbers already marked Deleted, unlike
				// AddPhoneNumberFromTransferablePhoneNumber, so a later non-empty number of that
				// type reuses it and sets it to Modified.
				var existingPhoneNumber = contact.PhoneNumbers.FirstOrDefault(d => d.PhoneNumberType == phoneNumberType);
				if (existingPhoneNumber != null)
				{
					existingPhoneNumber.ItemState = ItemState.Deleted;
				}
			}
			else
			{
				PhoneNumber existingPhoneNumber = contact.PhoneNumbers.FirstOrDefault(d => d.PhoneNumberType == phoneNumberType);
				if (existingPhoneNumber == null)
				{
					var newPhoneNumber = new PhoneNumber();
					newPhoneNumber.Id = Guid.NewGuid();
					newPhoneNumber.ItemState = ItemState.Added;
					newPhoneNumber.PhoneNumberType = phoneNumberType;
					newPhoneNumber.PhoneNumber1 = phoneNumber;
					existingPhoneNumber = newPhoneNumber;
					contact.PhoneNumbers.Add(existingPhoneNumber);
				}
				else
				{
					existingPhoneNumber.PhoneNumber1 = phoneNumber;
					existingPhoneNumber.ItemState = ItemState.Modified;
				}
			}

			contact.ItemState = contact.ItemState == ItemState.Added ? ItemState.Added : ItemState.Modified;
		}

		/// <summary>
		/// Disposes the current context.
		/// </summary>
		public void Dispose()
		{
			if (this.dataService != null)
			{
				this.dataService.Dispose();
			}
		}
	}
}
