/*
 * Lets the user edit contact-transfer phone book settings and see how they format up to ten sample
 * phone numbers. Initialize clones the stored settings, subscribes to their change events and
 * builds the first preview. Each later property change rebuilds the preview, and Save writes the
 * edited object back and asks the manager to reload. Dispose unsubscribes from the settings set by
 * Initialize, so it needs Initialize to have run first.
 */
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.ContactTransfer.Handlers;
using zalnomex.CallIt.Frontend.ContactTransfer.Models;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace zalnomex.CallIt.Frontend.ViewModels.ContactTransfer
{
    public class ContactTransferSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Created once in Initialize and then only cleared and refilled, so a bound view follows
        /// the changes through collection notifications.
        /// </summary>
        private ObservableCollection<PhoneBookSampleEntry> phoneBookSampleEntries;
        private ContactTransferPhoneBookSettings phoneBookSettings;

        public ContactTransferSettingsViewModel() { }

        public ObservableCollection<PhoneBookSampleEntry> PhoneBookSampleEntries { get { return this.phoneBookSampleEntries; } }

        public ContactTransferPhoneBookSettings PhoneBookSettings
        {
            get { return phoneBookSettings; }
            set { phoneBookSettings = value; }
        }

        public override void Dispose()
        {
            base.Dispose();
            this.PhoneBookSettings.PropertyChanged -= PropertyChangedHandler;
        }

        public override void Initialize()
        {
            base.Initialize();
            // Edits go to the object returned by Clone rather than the stored settings object,
            // until Save assigns it back.
            this.PhoneBookSettings = (ContactTransferPhoneBookSettings)PhoneBook.Current.GetSetting<ContactTransferSettings>().PhoneBookSettings.Clone();
            this.phoneBookSampleEntries = new ObservableCollection<PhoneBookSampleEntry>();

            this.PhoneBookSettings.PropertyChanged += PropertyChangedHandler;

            PreviewPhoneBook();
        }

        public void Save()
        {
            // The stored settings now refer to this same instance, which stays subscribed to the
            // preview handler until Dispose.
            PhoneBook.Current.GetSetting<ContactTransferSettings>().PhoneBookSettings = this.PhoneBookSettings;

            ContactTransferManager.Instance.ReloadSettings();
        }

        private void PropertyChangedHandler(object d, PropertyChangedEventArgs e)
        {
            PreviewPhoneBook();
        }

        private void PreviewPhoneBook()
        {
            // Contacts whose NeverTransfer is null count as transferable. Take(10) counts numbers
            // across all contacts, so one contact with twelve numbers fills the whole preview. The
            // query is deferred and runs in the foreach, after Clear.
            var search = ContactRepository.GetAll().Where(d => !d.NeverTransfer.GetValueOrDefault())
                                                           .SelectMany(d => d.PhoneNumbers)
                                                           .Take(10)
                                                           .Select(d =>
                                                           {
                                                               // Only label, speed-dial key and never-transfer flag
                                                               // are copied, which is all the formatting and sample
                                                               // entry use.
                                                               var contact = new TransferableContact();
                                                               contact.Label = d.Contact.Label;
                                                               contact.SpeeddialKey = d.Contact.SpeeddialKey;
                                                               contact.NeverTransfer = d.Contact.NeverTransfer;
                                                               return (TransferablePhoneNumber)new PhoneSearchResult(contact, d.Number, d.NumberType);
                                                           });

            this.phoneBookSampleEntries.Clear();

            foreach (var result in search)
            {
                var newSampleEntry = new PhoneBookSampleEntry();
                // Formatted with the current edited settings, so the text reflects unsaved
                // changes.
                newSampleEntry.Text = result.Format(this.PhoneBookSettings);
                newSampleEntry.Label = result.Contact.Label;
                newSampleEntry.SpeeddialKey = result.Contact.SpeeddialKey;
                newSampleEntry.NeverTransfer = result.Contact.NeverTransfer;
                newSampleEntry.NumberType = EnumHelper.GetDescription(result.NumberType);
                this.phoneBookSampleEntries.Add(newSampleEntry);
            }
        }
    }
}
