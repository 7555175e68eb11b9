/*
 * Holds one snapshot of the program's data in a single object: the application name and version, a
 * creation time, configurations, and lists of contacts, call logs, phone books and speed-call
 * numbers. The constructor fills each list and the configurations with new empty instances. Each
 * property then reads or replaces its field directly, with no checks.
 */
using zalnomex.CallIt.Configuration;
using System;
using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Backup
{
    public class Backup
    {
        private string application;
        private string applicationVersion;
        /// <summary>
        /// Stays at DateTime's default value until a caller sets it, because the constructor does
        /// not stamp the current time.
        /// </summary>
        private DateTime createdAt;
        private Configurations configurations;
        private ContactList contacts;
        private CallLogList callLogs;
        private PhoneBookList phoneBooks;
        private SpeedCallPhoneNumberList speedCallPhoneNumbers;

        /// <summary>
        /// Starting from empty instances lets a fresh Backup be read or filled without null checks.
        /// A setter can still put null back, since no property rejects it.
        /// </summary>
        public Backup()
        {
            Contacts = new ContactList();
            CallLogs = new CallLogList();
            PhoneBooks = new PhoneBookList();
            SpeedCallPhoneNumbers = new SpeedCallPhoneNumberList();
            Configurations = new Configurations();
        }

        public string Application
        {
            get { return application; }
            set { application = value; }
        }

        public string ApplicationVersion
        {
            get { return applicationVersion; }
            set { applicationVersion = value; }
        }

        public DateTime CreatedAt
        {
            get { return createdAt; }
            set { createdAt = value; }
        }

        public Configurations Configurations
        {
            get { return configurations; }
            set { configurations = value; }
        }

        public ContactList Contacts
        {
            get { return contacts; }
            set { contacts = value; }
        }

        public CallLogList CallLogs
        {
            get { return callLogs; }
            set { callLogs = value; }
        }

        public PhoneBookList PhoneBooks
        {
            get { return phoneBooks; }
            set { phoneBooks = value; }
        }

        public SpeedCallPhoneNumberList SpeedCallPhoneNumbers
        {
            get { return speedCallPhoneNumbers; }
            set { speedCallPhoneNumbers = value; }
        }
    }
}
