/*
 * Lets the user pick one contact from the phone book in a dialog. OnLoaded and each search text
 * change rebuild the list: contacts sorted by display name, optionally limited by a setting to
 * Plantronics providers, then filtered by the search text. The Okay button is enabled only while a
 * list item is selected. Okay copies the selection into SelectedContact and closes with
 * DialogResult true, while Cancel closes with false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Plantronics;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.Components
{
    public partial class SelectContactWindow
    {
        // ===========================================================
        // Fields
        // ===========================================================

        private Contact _selectedContact;

        // ===========================================================
        // Constructors
        // ===========================================================

        public SelectContactWindow()
        {
            InitializeComponent();
            // Each SearchTextChanged event re-runs the full query, so the list always reflects the
            // current search text.
            this.SearchBox.SearchTextChanged += this.SearchTextBox_OnSearchTextChanged;
        }

        // ===========================================================
        // Properties
        // ===========================================================

        public Contact SelectedContact
        {
            get { return _selectedContact; }
            set { _selectedContact = value; }
        }

        // ===========================================================
        // Events Handling
        // ===========================================================

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ContactsListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.UpdateControlActivation();
        }

        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The as-cast yields null if the selected item is not a Contact.
            this.SelectedContact = this.ContactsListBox.SelectedItem as Contact;
            DialogResult = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // This runs while nothing is selected, so the Okay button starts disabled.
            this.UpdateControlActivation();
            this.UpdateContacts();
            this.ContactsListBox.Focus();
        }

        private void SearchTextBox_OnSearchTextChanged(object sender, EventArgs e)
        {
            this.UpdateContacts();
        }

        // ===========================================================
        // Methods
        // ===========================================================

        private void UpdateContacts()
        {
            // The query starts from the whole phone book on every call, so earlier filters never
            // pile up. Sorting comes first, and the later Where calls keep that order, so the
            // shown list stays alphabetical.
            var contacts = DataService.CallItPhoneBook.Contacts.OrderBy(_ => _.DisplayName).ToList();
            var settings = Singleton<SettingsProvider>.Instance.GetSetting<ContactsSettings>();

            if ( settings.ShowOnlyPlantronicsContactProviders )
            {
                // ContactProviderType is compared, as text, to the enum member's name.
                contacts = contacts.Where(_ => _.ContactProviderType == ContactProviderTypes.Plantronics.ToString()).ToList();
            }

            var search = this.SearchBox.SearchText;
            // A null or empty search skips filtering entirely. For example, "12" keeps a contact
            // if any of its phone numbers contains "12", even when none of its names does.
            if ( !string.IsNullOrEmpty(search) )
            {
                contacts = contacts.Where(_ => _.DisplayName.ContainsNullAware(search)
                                                || _.FirstName.ContainsNullAware(search)
                                                || _.LastName.ContainsNullAware(search)
                                                || _.PhoneNumbers.Any(n => n.Number.ContainsNullAware(search))).ToList();
            }

            this.ContactsListBox.ItemsSource = contacts;
        }

        private void UpdateControlActivation()
        {
            // This is re-evaluated on load and on every selection change.
            this.OkayButton.IsEnabled = this.ContactsListBox.SelectedItem != null;
        }
    }
}
