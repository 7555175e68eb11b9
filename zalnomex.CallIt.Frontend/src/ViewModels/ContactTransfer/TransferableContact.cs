/*
 * Mutable contact record holding names, company, title, address, email, birthday, categories, a
 * source and a sync identifier, together with the contact's phone numbers.
 */
namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    using System;
    using System.Collections.Generic;

    public class TransferableContact : ITransferable
    {
        public TransferableContact()
        {
            // PhoneNumbers starts empty and has a private setter, so callers add to this list
            // rather than replace it; Categories is never initialized here and stays null until
            // assigned.
            this.PhoneNumbers = new List<TransferablePhoneNumber>();
        }

        public List<string> Categories { get; set; }

        public string City { get; set; }

        public string CompanyName { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public List<TransferablePhoneNumber> PhoneNumbers { get; private set; }

        public string Source { get; set; }

        public string Street { get; set; }

        public string SyncIdentifier { get; set; }

        public String Title { get; set; }

        public string ZipCode { get; set; }
        
        public string Email { get; set; }

        public DateTime? BirthDay { get; set; }
    }
}
