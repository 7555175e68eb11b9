using System;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Backup
{
	/// <summary>
	/// Backup copy of a contact's phone number, converted to and from the database record.
	/// </summary>
	public class PhoneNumber
	{
		public Guid Id { get; set; }

		public string Number { get; set; }

		public PhoneNumberType NumberType { get; set; }

		public string Name { get; set; }

		public bool IsBlocked { get; set; }

		public static PhoneNumber FromPhoneNumber(Shared.Database.PhoneNumber phoneNumber)
		{
			return new PhoneNumber { Id = phoneNumber.Id, Number = phoneNumber.Number, NumberType = phoneNumber.NumberType, Name = phoneNumber.Name, IsBlocked = phoneNumber.IsBlocked };
		}

		public static Shared.Database.PhoneNumber ToPhoneNumber(PhoneNumber phoneNumber)
		{
			Shared.Database.PhoneNumber returnValue = Shared.Database.PhoneNumber.CreatePhoneNumber(phoneNumber.Number, phoneNumber.NumberType);
			returnValue.Id = phoneNumber.Id;
			returnValue.Name = phoneNumber.Name;
			returnValue.IsBlocked = phoneNumber.IsBlocked;
			return returnValue;
		}
	}
}
