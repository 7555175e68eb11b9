/*
 * Shows a live preview of how phone-book contacts would be named when transferred under the
 * current phone book settings. Initialize loads the settings from the application configuration,
 * subscribes to their PropertyChanged event and fills the sample list. Any later settings change
 * rebuilds the list. Save writes the settings back and persists the configuration, and Dispose
 * removes the subscription. Initialize must run before Dispose or PhoneBookSettings, because both
 * read PhoneBookSettings and the sample collection.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Database;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class ContactTransferSettingsViewModel : ViewModelBase
    {
        #region Fields

        private ObservableCollection<PhoneBookSampleEntry> _sampleEntries;

        #endregion

        #region Constructor

        public ContactTransferSettingsViewModel()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Null until Initialize creates the collection. The same instance is then kept and
        /// refilled, so views bound to it see changes without a property notification.
        /// </summary>
        public ObservableCollection<PhoneBookSampleEntry> PhoneBookSampleEntries { get { return _sampleEntries; } }

        #endregion

        #region ContactTransferPhoneBookSettings

        private ContactTransferPhoneBookSettings _phoneBookSettings = null;

        public ContactTransferPhoneBookSettings PhoneBookSettings
        {
            get { return _phoneBookSettings; }
            set
            {
                _phoneBookSettings = value;
            }
        }

        #endregion

        public override void Dispose()
        {
            base.Dispose();
            // Unsubscribing releases the settings object's reference to this view model.
            PhoneBookSettings.PropertyChanged -= host_PhoneBookSettings_PropertyChanged;
        }

        public override void Initialize()
        {
            base.Initialize();
            PhoneBookSettings = ApplicationManager.Current.Configuration.GetSetting<ContactTransferSettings>().GetTransferSettings();
            // The collection must exist before the first handler call or the
            // UpdatePhoneBookSampleEntries call below.
            _sampleEntries = new ObservableCollection<PhoneBookSampleEntry>();
            PhoneBookSettings.PropertyChanged += host_PhoneBookSettings_PropertyChanged;
            UpdatePhoneBookSampleEntries();
        }

        public void Save()
        {
            ApplicationManager.Current.Configuration.GetSetting<ContactTransferSettings>().SetTransferSettings(PhoneBookSettings);
            ApplicationManager.Current.SaveConfiguration();
        }

        private void host_PhoneBookSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any changed setting rebuilds the whole preview.
            UpdatePhoneBookSampleEntries();
        }

        private void UpdatePhoneBookSampleEntries()
        {
            var phoneBook = DataService.CallItPhoneBook.Contacts;

            // Takes the first 13 numbers across contacts in phone-book order. For example,
            // contacts with 5, 0 and 10 numbers give 5 entries from the first and 8 from the
            // third.
            var contacts = phoneBook.Where((d)=>d.PhoneNumbers.Count()>0).SelectMany(d => d.PhoneNumbers).Take(13);
            var phoneBookEntries = contacts.Select(d => new TransferablePhoneNumber(new TransferableContact() { FirstName = d.Contact.FirstName, LastName = d.Contact.LastName, CompanyName = d.Contact.CompanyName }, d.NumberType, d.Number));
            // Clear and refill rather than replace, so the bound instance stays the same.
            _sampleEntries.Clear();
            foreach (var phoneBookEntry in phoneBookEntries)
            {
                _sampleEntries.Add(new PhoneBookSampleEntry()
                {
                    EntryName = TransferTools.GetPhoneBookEntryName(phoneBookEntry, PhoneBookSettings),
                    Firstname = phoneBookEntry.Contact.FirstName,
                    Lastname = phoneBookEntry.Contact.LastName,
                    Company = phoneBookEntry.Contact.CompanyName,
                    NumberType = Frontend.Components.Converters.EnumTranslationConverter.Convert(phoneBookEntry.NumberType)
                });
            }
        }
    }
}
