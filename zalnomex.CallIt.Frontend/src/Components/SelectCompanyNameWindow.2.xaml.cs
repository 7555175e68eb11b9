/*
 * Shows a modal dialog for picking one company name taken from the loaded contacts. On load and on
 * every search-text change, the list is rebuilt: contacts are filtered by the hidden-contacts
 * setting, then their non-empty company names are deduplicated, sorted and narrowed by the search
 * text. The OK button tracks whether an item is selected. Confirming stores the selection in
 * SelectedCompanyName and sets DialogResult to true, which closes the dialog; cancelling sets it
 * to false.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Components
{
    public partial class SelectCompanyNameWindow : Window
    {
        private string _selectedCompanyName;

        public SelectCompanyNameWindow()
        {
            InitializeComponent();
        }

        public string SelectedCompanyName
        {
            get { return _selectedCompanyName; }
            set { _selectedCompanyName = value; }
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ConfirmDialog()
        {
            // Items are the plain strings from the company-name list, so the cast yields the
            // chosen name.
            SelectedCompanyName = CompanyNamesListBox.SelectedItem as string;
            DialogResult = true;
        }

        private void CompanyNamesListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateOkayButtonEnabled();
        }

        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            ConfirmDialog();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            UpdateOkayButtonEnabled();
            UpdateCompanyNamesList();
            CompanyNamesListBox.Focus();
        }

        private void SearchTextBox_OnSearchTextChanged(object sender, EventArgs e)
        {
            UpdateCompanyNamesList();
        }

        private void UpdateCompanyNamesList()
        {
            var contacts = CallIt.Instance.Model.Contacts.ToList();
            // Hidden contacts are those with the IsHidden flag bit set, and they are dropped
            // unless the setting includes them.
            if (!ConfiguratorApp.Instance.GetSetting <ContactsSettings>().IncludeHiddenContacts)
                contacts = contacts.Where(c => (c.ContactFlags & ContactFlags.IsHidden) == 0).ToList();

            // Null or empty company names are skipped, so contacts without a company add no blank
            // entry.
            var companyNames =
                contacts.Where(
                    c =>
                    !String.IsNullOrEmpty(c.Company)).Select(c => c.Company).Distinct().OrderBy(cn => cn).ToList();

            var text = SearchBox.SearchText;
            // Contains is case-sensitive, so "acme" does not match "Acme"; an empty search shows
            // every name.
            if (!String.IsNullOrEmpty(text))
                companyNames = companyNames.Where(cn => cn.Contains(text)).ToList();

            CompanyNamesListBox.ItemsSource = companyNames;
        }

        private void UpdateOkayButtonEnabled()
        {
            OkayButton.IsEnabled = CompanyNamesListBox.SelectedItem != null;
        }
    }
}
