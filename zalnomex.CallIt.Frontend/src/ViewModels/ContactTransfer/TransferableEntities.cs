/*
 * Plain data holders for moving contacts and phone book entries between sources. A contact owns a
 * list of phone numbers, and each number points back to its contact. A collection type groups any
 * of these items. A separate sample entry type carries its number type as text rather than as the
 * PhoneNumberType enum.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    using System;
    using System.Collections.Generic;

    using zalnomex.CallIt.Shared.Database;

    public class TransferableContact : ITransferable
    {
        /// <summary>
        /// Created once in the constructor and exposed only through a getter, so PhoneNumbers is
        /// never null, while Categories stays null until it is assigned.
        /// </summary>
        private readonly List<TransferablePhoneNumber> phoneNumbers;

        public TransferableContact()
        {
            this.phoneNumbers = new List<TransferablePhoneNumber>();
        }

        public List<string> Categories { get; set; }

        public string City { get; set; }

        public string CompanyName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public List<TransferablePhoneNumber> PhoneNumbers
        {
            get { return this.phoneNumbers; }
        }

        public string Source { get; set; }

        public string Street { get; set; }

        public string SyncIdentifier { get; set; }

        public string Title { get; set; }

        public string ZipCode { get; set; }

        public string Email { get; set; }
        
        public DateTime? BirthDay { get; set; }
    }

    /// <summary>
    /// Being both a list of ITransferable and an ITransferable itself, a collection can hold other
    /// collections as items.
    /// </summary>
    public class TransferableCollection : List<ITransferable>, ITransferable
    { }

    public class TransferablePhoneBookEntry : ITransferable
    {
        public string Name { get; set; }

        public string PhoneNumber { get; set; }
    }

    public class TransferablePhoneNumber : ITransferable
    {
        /// <summary>
        /// Only stores the back-reference; it does not add this number to the contact's
        /// PhoneNumbers list, so callers must add it there themselves.
        /// </summary>
        public TransferablePhoneNumber(TransferableContact contact, PhoneNumberType numberType, string phoneNumber)
        {
            this.Contact = contact;
            this.NumberType = numberType;
            this.PhoneNumber = phoneNumber;
        }

        public TransferableContact Contact { get; set; }

        public PhoneNumberType NumberType { get; set; }

        public string PhoneNumber { get; set; }
    }

    public class PhoneBookSampleEntry
    {
        public PhoneBookSampleEntry()
        {
        }

        public string Company { get; set; }

        public string EntryName { get; set; }

        public string Firstname { get; set; }

        public string Lastname { get; set; }

        public string NumberType { get; set; }
    }
}
