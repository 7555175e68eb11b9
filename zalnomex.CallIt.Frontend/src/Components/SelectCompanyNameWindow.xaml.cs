using System.Linq;
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    ///     Select Company Name Window
    /// </summary>
    public partial class SelectCompanyNameWindow
    {
        #region Constructor

        /// <summary>
        ///     Constructor
        /// </summary>
        public SelectCompanyNameWindow()
        {
            InitializeComponent();
            this.SearchBox.SearchTextChanged += this.SearchTextBox_OnSearchTextChanged;
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Selected Company Name
        /// </summary>
        public string SelectedCompanyName { get; set; }

        #endregion

        #region EventHandling

        /// <summary>
        ///     On Cancel Button Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            // SelectedCompanyName is left unchanged, so callers should read it only after a true
            // result.
            DialogResult = false;
        }

        /// <summary>
        ///     On Okay Button Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            SelectOneItemAndClose();
        }

        /// <summary>
        ///     On Company Names List Box Selection Changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CompanyNamesListBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateSelectButton();
        }

        /// <summary>
        ///     Update Search Results
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SearchTextBox_OnSearchTextChanged(object sender, System.EventArgs e)
        {
            UpdateFilter();
        }

        /// <summary>
        ///     On Loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Nothing is selected yet, so this starts with OK disabled; the list is then filled
            // using the current search text.
            UpdateSelectButton();
            UpdateFilter();
            CompanyNamesListBox.Focus();
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Update Filter
        /// </summary>
        private void UpdateFilter()
        {
            // The cache is copied to a new list, and the whole list is rebuilt on every search
            // text change.
            var names = DataService.CallItPhoneBook.Contacts.ToList();

            // Hidden Contacts
            if (
                !App.ApplicationCore.ApplicationSettings.GetSetting<ContactsSettings>().ShowHiddenContactsInSearchLists)
            {
                // When the setting is off, contacts named exactly "?" or "Self (local)" are
                // dropped; the comparison is case-sensitive.
                names = names.Where(n => (n.CompanyName != "?") && (n.CompanyName != "Self (local)")).ToList();
            }

            // Convert to Names
            var distinct = names.Where(n => !string.IsNullOrEmpty(n.CompanyName)).Select(n => n.CompanyName).Distinct()
                .OrderBy(n => n);

            var filter = SearchBox.SearchText;

            // Filter
            var list = distinct.ToList();
            // A null or empty search text leaves the full sorted, distinct list in place.
            if (!string.IsNullOrEmpty(filter))
            {
                // Filter
                list = list.Where(n => n.ContainsNullAware(filter)).ToList();
            }

            // Set New Source
            CompanyNamesListBox.ItemsSource = list;
        }

        /// <summary>
        ///     Update Select Button
        /// </summary>
        private void UpdateSelectButton()
        {
            OkayButton.IsEnabled = CompanyNamesListBox.SelectedItem != null;
        }

        /// <summary>
        ///     Select One Item and Close
        /// </summary>
        private void SelectOneItemAndClose()
        {
            // This is null when nothing is selected, but the OK button is only enabled while an
            // item is selected.
            SelectedCompanyName = CompanyNamesListBox.SelectedItem as string;
            // Setting DialogResult closes a window shown with ShowDialog, and the caller gets
            // true.
            DialogResult = true;
        }

        #endregion
    }
}
