/*
 * Carries one phone book entry's id, name and number. FromPhoneBookEntry copies them from a
 * database entry, and ToPhoneBookEntry copies them onto a new object from CreatePhoneBookEntry.
 */
using System;

namespace zalnomex.CallIt.Frontend.Backup
{
	public class PhoneBookEntry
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

		public String Number
		{
			get;
			set;
		}

		#endregion

		#region Methods

		public static PhoneBookEntry FromPhoneBookEntry(Shared.Database.PhoneBookEntry phoneBookEntry)
		{
			return new PhoneBookEntry()
			{
				Id = phoneBookEntry.Id,
				Name = phoneBookEntry.Name,
				Number = phoneBookEntry.Number
			};
		}

		/// <summary>
		/// Builds a new database entry on each call, so converting one backup entry twice yields
		/// two separate objects.
		/// </summary>
		public static Shared.Database.PhoneBookEntry ToPhoneBookEntry(PhoneBookEntry phoneBookEntry)
		{
			Shared.Database.PhoneBookEntry returnValue = Shared.Database.PhoneBookEntry.CreatePhoneBookEntry();

			returnValue.Id = phoneBookEntry.Id;
			returnValue.Name = phoneBookEntry.Name;
			returnValue.Number = phoneBookEntry.Number;

			return returnValue;
		}

		#endregion
	}
}
