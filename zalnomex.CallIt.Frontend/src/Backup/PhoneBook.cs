/*
 * Mirrors a database phone book as a backup object holding its id, name and entries, and converts
 * it back. FromPhoneBook copies the two scalar fields and turns each database entry into a backup
 * entry. ToPhoneBook builds a fresh object through CreatePhoneBook and converts each entry back in
 * iteration order.
 */
using System;

namespace zalnomex.CallIt.Frontend.Backup
{
	public class PhoneBook
	{
		#region Properties

		public Guid Id
		{
			get;
			set;
		}

		public String Name
		{
			get;
			set;
		}

		public PhoneBookEntryList PhoneBookEntries
		{
			get;
			set;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Entries start empty, so FromPhoneBook can add to them without a null check.
		/// </summary>
		public PhoneBook()
		{
			PhoneBookEntries = new PhoneBookEntryList();
		}

		#endregion

		#region Methods

		public static PhoneBook FromPhoneBook(Shared.Database.PhoneBook phoneBook)
		{
			PhoneBook returnValue = new PhoneBook();

			returnValue.Id = phoneBook.Id;
			returnValue.Name = phoneBook.Name;

			foreach (Shared.Database.PhoneBookEntry phoneBookEntry in phoneBook.PhoneBookEntries)
			{
				returnValue.PhoneBookEntries.Add(PhoneBookEntry.FromPhoneBookEntry(phoneBookEntry));
			}

			return returnValue;
		}

		public static Shared.Database.PhoneBook ToPhoneBook(PhoneBook phoneBook)
		{
			Shared.Database.PhoneBook returnValue = Shared.Database.PhoneBook.CreatePhoneBook();

			returnValue.Id = phoneBook.Id;
			returnValue.Name = phoneBook.Name;

			foreach (PhoneBookEntry phoneBookEntry in phoneBook.PhoneBookEntries)
			{
				returnValue.PhoneBookEntries.Add(PhoneBookEntry.ToPhoneBookEntry(phoneBookEntry));
			}

			return returnValue;
		}

		#endregion
	}
}
