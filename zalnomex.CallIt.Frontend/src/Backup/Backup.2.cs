/*
 * Holds one snapshot of the program's data as a plain container, with an application name, version
 * and creation time plus the configurations, contacts, call logs, phone books and speed-call
 * numbers that callers fill and read through its properties.
 */
using System;

namespace zalnomex.CallIt.Frontend.Backup
{
    public class Backup
    {
        string _application;
        string _version;
        /// <summary>
        /// Stays DateTime.MinValue until CreatedAt is set, because the constructor does not touch
        /// it.
        /// </summary>
        DateTime _createdat;
        zalnomex.CallIt.Configuration.Configurations _configurations;
        ContactList _contacts;
        CallLogList _calllogs;
        PhoneBookList _phonebooks;
        SpeedCallPhoneNumberList _speedcallphonenumbers;

        /// <summary>
        /// Creates every list and the configurations as new instances, so a fresh Backup can be
        /// filled or read without null checks, while the name, version and creation time stay
        /// unset.
        /// </summary>
        public Backup()
        {
            _contacts = new ContactList();
            _calllogs = new CallLogList();
            _phonebooks = new PhoneBookList();
            _speedcallphonenumbers = new SpeedCallPhoneNumberList();
            _configurations = new zalnomex.CallIt.Configuration.Configurations();
        }

        public string Application
        {
            get
            { return _application; }
            set
            { _application = value; }
        }

        public string ApplicationVersion
        {
            get
            { return _version; }
            set
            { _version = value; }
        }

        public DateTime CreatedAt
        {
            get
            { return _createdat; }
            set
            { _createdat = value; }
        }

        /// <summary>
        /// This setter and the ones below store whatever reference they are given, null included,
        /// replacing the instance the constructor made.
        /// </summary>
        public zalnomex.CallIt.Configuration.Configurations Configurations
        {
            get
            { return _configurations; }
            set
            { _configurations = value; }
        }

        public ContactList Contacts
        {
            get
            { return _contacts; }
            set
            { _contacts = value; }
        }

        public CallLogList CallLogs
        {
            get
            { return _calllogs; }
            set
            { _calllogs = value; }
        }

        public PhoneBookList PhoneBooks
        {
            get
            { return _phonebooks; }
            set
            { _phonebooks = value; }
        }

        public SpeedCallPhoneNumberList SpeedCallPhoneNumbers
        {
            get
            { return _speedcallphonenumbers; }
            set
            { _speedcallphonenumbers = value; }
        }
    }
}
