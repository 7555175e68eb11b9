/*
 * Mirrors the shared database contact as a backup type and converts in both directions by copying
 * the scalar properties one by one, then converting each phone number in turn. The nested list is
 * rebuilt with newly converted items rather than shared with the source. FromContact and ToContact
 * copy the same eleven scalar properties, so a contact survives a round trip with its Id and
 * SyncIdentifier unchanged.
 */
namespace zalnomex.CallIt.Frontend.Backup
{
    using zalnomex.CallIt.Shared.Database;
    using System;
    using System.Runtime.CompilerServices;

    public class Contact
    {
        /// <summary>
        /// Starting with an empty list lets FromContact add phone numbers without a null check.
        /// </summary>
        public Contact()
        {
            PhoneNumbers = new PhoneNumberList();
        }

        public string Categories { get; set; }

        public string City { get; set; }

        public string CompanyName { get; set; }

        public string FirstName { get; set; }

        public Guid Id { get; set; }

        public string LastName { get; set; }

        public PhoneNumberList PhoneNumbers { get; set; }

        public string Source { get; set; }

        public string Street { get; set; }

        public string SyncIdentifier { get; set; }

        public string Title { get; set; }

        public string ZipCode { get; set; }

        /// <summary>
        /// Scalar properties are copied first, then phone numbers are appended in the source's
        /// enumeration order; a null argument throws NullReferenceException.
        /// </summary>
        public static Contact FromContact(zalnomex.CallIt.Shared.Database.Contact contact)
        {
            var result = new Contact();
            result.Categories = contact.Categories;
            result.City = contact.City;
            result.CompanyName = contact.CompanyName;
            result.FirstName = contact.FirstName;
            result.Id = contact.Id;
            result.LastName = contact.LastName;
            result.Source = contact.Source;
            result.Street = contact.Street;
            result.SyncIdentifier = contact.SyncIdentifier;
            result.Title = contact.Title;
            result.ZipCode = contact.ZipCode;

            foreach (var pn in contact.PhoneNumbers)
            {
                result.PhoneNumbers.Add(PhoneNumber.FromPhoneNumber(pn));
            }

            return result;
        }

        public static zalnomex.CallIt.Shared.Database.Contact ToContact(Contact contact)
        {
            var result = new zalnomex.CallIt.Shared.Database.Contact();
            result.Categories = contact.Categories;
            result.City = contact.City;
            result.CompanyName = contact.CompanyName;
            result.FirstName = contact.FirstName;
            result.Id = contact.Id;
            result.LastName = contact.LastName;
            result.Source = contact.Source;
            result.Street = contact.Street;
            result.SyncIdentifier = contact.SyncIdentifier;
            result.Title = contact.Title;
            result.ZipCode = contact.ZipCode;

            // If PhoneNumbers was set to null on the backup contact, this loop throws
            // NullReferenceException.
            foreach (var pn in contact.PhoneNumbers)
            {
                result.PhoneNumbers.Add(PhoneNumber.ToPhoneNumber(pn));
            }

            return result;
        }
    }
}
