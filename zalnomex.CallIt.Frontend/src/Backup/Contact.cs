/*
 * Mirrors a database contact as a plain backup object and converts it back. FromContact copies ten
 * scalar fields, joins the category list into one semicolon-separated string and converts each
 * phone number through PhoneNumber.FromPhoneNumber. ToContact reverses each step onto a fresh
 * object from Shared.Database.Contact.CreateContact. Both methods copy the same fields, so a field
 * added in one direction must also be added in the other.
 */
using System;

namespace zalnomex.CallIt.Frontend.Backup
{
	public class Contact
	{
		#region Properties

		/// <summary>
		/// Categories are held as one semicolon-separated string, such as "Family;Work", which
		/// ToContact splits back into a list.
		/// </summary>
		public string Categories
		{
			get;
			set;
		}

		public string City
		{
			get;
			set;
		}

		public string CompanyName
		{
			get;
			set;
		}

		public string FirstName
		{
			get;
			set;
		}

		public Guid Id
		{
			get;
			set;
		}

		public string LastName
		{
			get;
			set;
		}

		public PhoneNumberList PhoneNumbers
		{
			get;
			set;
		}

		public string Source
		{
			get;
			set;
		}

		public string Street
		{
			get;
			set;
		}

		public string SyncIdentifier
		{
			get;
			set;
		}

		public string Title
		{
			get;
			set;
		}

		public string ZipCode
		{
			get;
			set;
		}

		#endregion

		#region Constructors

		/// <summary>
		/// PhoneNumbers starts as an empty list, so FromContact can add to it directly and
		/// ToContact can iterate a contact that has no numbers.
		/// </summary>
		public Contact()
		{
			PhoneNumbers = new PhoneNumberList();
		}

		#endregion

		#region Methods

		public static Contact FromContact(Shared.Database.Contact contact)
		{
			Contact returnValue = new Contact();

			returnValue.Id = contact.Id;
			returnValue.CompanyName = contact.CompanyName;
			returnValue.LastName = contact.LastName;
			returnValue.FirstName = contact.FirstName;
			returnValue.Title = contact.Title;
			returnValue.Street = contact.Street;
			returnValue.ZipCode = contact.ZipCode;
			returnValue.City = contact.City;
			returnValue.Source = contact.Source;
			returnValue.SyncIdentifier = contact.SyncIdentifier;
			returnValue.Categories = string.Join(";", contact.Categories);

			foreach (Shared.Database.PhoneNumber phoneNumber in contact.PhoneNumbers)
			{
				returnValue.PhoneNumbers.Add(PhoneNumber.FromPhoneNumber(phoneNumber));
			}

			return returnValue;
		}

		public static Shared.Database.Contact ToContact(Contact contact)
		{
			Shared.Database.Contact returnValue = Shared.Database.Contact.CreateContact();

			returnValue.Id = contact.Id;
			returnValue.CompanyName = contact.CompanyName;
			returnValue.LastName = contact.LastName;
			returnValue.FirstName = contact.FirstName;
			returnValue.Title = contact.Title;
			returnValue.Street = contact.Street;
			returnValue.ZipCode = contact.ZipCode;
			returnValue.City = contact.City;
			returnValue.Source = contact.Source;
			returnValue.SyncIdentifier = contact.SyncIdentifier;
			// A null Categories is treated as empty, and RemoveEmptyEntries drops blank pieces, so
			// "A;;B;" gives ["A", "B"] and null gives an empty list.
			returnValue.Categories = new System.Collections.Generic.List<string>((contact.Categories ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));

			foreach (PhoneNumber phoneNumber in contact.PhoneNumbers)
			{
				returnValue.PhoneNumbers.Add(PhoneNumber.ToPhoneNumber(phoneNumber));
			}

			return returnValue;
		}

		#endregion
	}
}
