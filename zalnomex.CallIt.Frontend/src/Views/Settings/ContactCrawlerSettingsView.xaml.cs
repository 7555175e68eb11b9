/*
 * Builds the contact crawler settings view, filling its country combo box from the shared country
 * code list, and passes add and delete clicks to the view model taken from DataContext.
 */
using zalnomex.CallIt.Shared.Phone;
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Settings;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    /// <summary>
    /// Interaction logic for ContactCrawlerSettingsView.xaml
    /// </summary>
    public partial class ContactCrawlerSettingsView : UserControl
    {
        public ContactCrawlerSettingsView()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent, which creates the named CountryComboBox that this
            // loop fills.
            foreach (var item in PhoneNumberHelper.CountryCodes)
            {
                this.CountryComboBox.Items.Add(new ZalnomexComboBoxItem()
                    {
                        Content = item.Key,
                        Tag = item.Value
                    });
            }
        }

        /// <summary>
        /// Casts DataContext on each access, so a DataContext of another type throws
        /// InvalidCastException, and a null one makes the click handlers throw.
        /// </summary>
        private ContactCrawlerSettingsViewModel ViewModel
        {
            get { return (ContactCrawlerSettingsViewModel)DataContext; }
        }

        private void AddButton_OnClick(object sender, RoutedEventArgs e)
        {
            ViewModel.AddProfile();
        }

        private void DeleteButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Deletes whatever the view model currently holds as SelectedProfile.
            ViewModel.DeleteProfile(ViewModel.SelectedProfile);
        }
    }
}
