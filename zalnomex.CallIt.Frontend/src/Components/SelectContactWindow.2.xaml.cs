/*
 * Fills a contact picker dialog. On load, and each time the search box raises SearchTextChanged
 * after its typing delay, it rebuilds the list from the database, sorted by display name. When the
 * settings turn global contacts off, it keeps only three domains, then filters by the search text.
 * Okay stays disabled until a contact is selected, and accepting stores it in SelectedContact.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Data;
using zalnomex.CallIt.Data.Settings;
using zalnomex.CallIt.Shared.Database;

#endregion

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    ///     Interaction logic for SelectContactWindow.xaml
    /// </summary>
    public partial class SelectContactWindow
    {
        /// <summary>
        ///     Constructor
        /// </summary>
        public SelectContactWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Gets or sets the selected contact.
        /// </summary>
        /// <value>The selected contact.</value>
        public Contact SelectedContact { get; set; }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window that was opened with ShowDialog and returns
            // this value to the caller.
            DialogResult = false;
        }

        private void AcceptSelectedContact()
        {
            // The as-cast gives null if the selected item is not a Contact, but the Okay button is
            // only enabled while an item is selected.
            SelectedContact = contactsListBox.SelectedItem as Contact;
            DialogResult = true;
        }

        private void ContactsListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateOkayButtonState();
        }

        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            AcceptSelectedContact();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs before the list is filled, so Okay starts disabled.
            UpdateOkayButtonState();

            UpdateContactsList();
        }

        private void SearchTextBox_OnSearchTextChanged(object sender, EventArgs e)
        {
            UpdateContactsList();
        }

        private void UpdateContactsList()
        {
            // Each refresh reads all contacts and sorts them in memory.
            List<Contact> contacts = DataService.CallItDatabase.Contacts.ToList()
                .OrderBy(d => d.DisplayName)
                .ToList();

            if (DataService.Settings.GetSetting<ContactsSettings>().ShowGlobalContacts == false)
            {
                contacts = contacts.Where(ShowContact).ToList();
            }

            // Apply the search text as a filter to the contact collection
            string lowerSearchString = searchTextBox.SearchText;
            // An empty or whitespace-only search applies no filter, so every remaining contact is
            // shown.
            if (string.IsNullOrWhiteSpace(lowerSearchString) == false)
            {
                // string.Contains is case-sensitive, so "ann" matches "Joanna" but not "Anna".
                contacts = contacts.Where(d => d.DisplayName.Contains(lowerSearchString) ||
                                               d.FirstName.Contains(lowerSearchString) ||
                                               d.LastName.Contains(lowerSearchString) ||
                                               d.Company.Contains(lowerSearchString) ||
                                               d.PhoneNumber.Contains(lowerSearchString))
                    .ToList();
            }

            contactsListBox.ItemsSource = contacts;
        }

        private void UpdateOkayButtonState()
        {
            okayButton.IsEnabled = (contactsListBox.SelectedItem != null);
        }

        /// <summary>
        /// Returns true only when Domain is exactly "Current user", "All users" or "Public".
        /// </summary>
        private static bool ShowContact(Contact contact)
        {
            // Only show global contacts when the user checked show global contacts
            if (contact.Domain != "Current user" && contact.Domain != "All users" && contact.Domain != "Public")
            {
                return false;
            }

            return true;
        }
    }
}
