/*
 * Mirrors the shared database phone book entry as a separate frontend class holding a Guid id, a
 * name and a number. Its two static methods convert between the two types by copying these three
 * values into a newly created object.
 */
namespace zalnomex.CallIt.Frontend.Backup
{
    using System;

    public class PhoneBookEntry
    {
        private Guid iD;
        private string name;
        private string number;

        /// <summary>
        /// Leaves Id as Guid.Empty and Name and Number null until they are set.
        /// </summary>
        public PhoneBookEntry()
        {
        }

        /// <summary>
        /// Copies Id, Name and Number into a new frontend entry, so later edits to either object do
        /// not change the other.
        /// </summary>
        public static PhoneBookEntry FromPhoneBookEntry(zalnomex.CallIt.Shared.Database.PhoneBookEntry phoneBookEntry)
        {
            return new PhoneBookEntry { Id = phoneBookEntry.Id, Name = phoneBookEntry.Name, Number = phoneBookEntry.Number };
        }

        /// <summary>
        /// A null argument throws NullReferenceException when Id is read.
        /// </summary>
        public static zalnomex.CallIt.Shared.Database.PhoneBookEntry ToPhoneBookEntry(PhoneBookEntry phoneBookEntry)
        {
            return new zalnomex.CallIt.Shared.Database.PhoneBookEntry { Id = phoneBookEntry.Id, Name = phoneBookEntry.Name, Number = phoneBookEntry.Number };
        }

        public Guid Id
        {
            get
            {
                return this.iD;
            }
            set
            {
                this.iD = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
            }
        }
    }
}
