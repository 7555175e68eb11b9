/*
 * Mirrors the shared database phone book as a backup type, copying Id and Name directly and
 * converting each entry through PhoneBookEntry, so the entry list is rebuilt rather than shared.
 */
namespace zalnomex.CallIt.Frontend.Backup
{
    using System;
    using zalnomex.CallIt.Shared.Database;

    using System.Linq.Expressions;

    public class PhoneBook
    {
        /// <summary>
        /// An empty entry list lets FromPhoneBook add converted entries without a null check.
        /// </summary>
        public PhoneBook()
        {
            PhoneBookEntries = new PhoneBookEntryList();
        }

        public Guid Id { get; set; }

        public string Name { get; set; }

        public PhoneBookEntryList PhoneBookEntries { get; set; }

        public static PhoneBook FromPhoneBook(zalnomex.CallIt.Shared.Database.PhoneBook phoneBook)
        {
            var result = new PhoneBook();
            result.Id = phoneBook.Id;
            result.Name = phoneBook.Name;

            foreach (var phoneBookEntry in phoneBook.PhoneBookEntries)
            {
                result.PhoneBookEntries.Add(PhoneBookEntry.FromPhoneBookEntry(phoneBookEntry));
            }

            return result;
        }

        /// <summary>
        /// Entries keep the source's enumeration order; a null phone book or a null
        /// PhoneBookEntries throws NullReferenceException.
        /// </summary>
        public static zalnomex.CallIt.Shared.Database.PhoneBook ToPhoneBook(PhoneBook phoneBook)
        {
            var result = new zalnomex.CallIt.Shared.Database.PhoneBook();
            result.Id = phoneBook.Id;
            result.Name = phoneBook.Name;

            foreach (var phoneBookEntry in phoneBook.PhoneBookEntries)
            {
                result.PhoneBookEntries.Add(PhoneBookEntry.ToPhoneBookEntry(phoneBookEntry));
            }

            return result;
        }
    }
}
