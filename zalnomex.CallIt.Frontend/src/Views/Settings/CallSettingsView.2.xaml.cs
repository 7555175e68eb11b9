/*
 * Builds the call settings view: once the XAML components exist, it fills the country selector
 * from the phone number helper's country codes and the status selector from every SkypeStatus
 * value, then hides the device controls when the configured connection type is PBX.
 */
using System.Windows.Controls;
using Telerik.Windows.Controls;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Phone;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    /// <summary>
    /// Interaction logic for CallSettingsView.xaml
    /// </summary>
    public partial class CallSettingsView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CallSettingsView"/> class.
        /// </summary>
        public CallSettingsView()
        {
            this.InitializeComponent();

            foreach (var countryCode in PhoneNumberHelper.CountryCodes)
            {
                // Each item shows the code's key as its text and carries the matching value as its
                // DataContext.
                this.CountryComboBox.Items.Add(new ZalnomexComboBoxItem { Content = countryCode.Key, DataContext = countryCode.Value });
            }
            this.StatusComboBox.ItemsSource = System.Enum.GetValues(typeof(zalnomex.CallIt.Configuration.SkypeStatus));

            // Handle PBX settings
            if (zalnomex.CallIt.Configuration.Configuration.DeviceConnectionType == zalnomex.CallIt.Configuration.DeviceConnectionType.PBX)
            {
                // Collapsed rather than hidden, so the label and selector take no layout space.
                DeviceLabel.Visibility = System.Windows.Visibility.Collapsed;
                DeviceSelector.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
    }
}
