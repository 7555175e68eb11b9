using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    /// <summary>
    /// Interaction logic for ContactCrawlerSettingsView.xaml
    /// </summary>
    public partial class ContactCrawlerSettingsView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ContactCrawlerSettingsView"/> class.
        /// </summary>
        public ContactCrawlerSettingsView()
        {
            this.InitializeComponent();
            // Same list as the call settings page: the key is shown, and the value is carried in
            // DataContext. This must follow InitializeComponent, which creates CountryComboBox.
            foreach (var countryCode in zalnomex.CallIt.Shared.Phone.PhoneNumberHelper.CountryCodes)
            {
                var item = new Telerik.Windows.Controls.ZalnomexComboBoxItem { Content = countryCode.Key, DataContext = countryCode.Value };
                this.CountryComboBox.Items.Add(item);
            }
        }
    }
}
