/*
 * Builds the call settings view. After loading its markup, it fills the country combo box from the
 * shared country code list, and shows the device selector instead of the status text when the
 * process is not interactive.
 */
using zalnomex.CallIt.Shared.Phone;
using System.Windows.Controls;
using System.Windows;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    /// <summary>
    /// Interaction logic for CallSettingsView.xaml
    /// </summary>
    public partial class CallSettingsView : UserControl
    {
        public CallSettingsView()
        {
            this.InitializeComponent();
            // Each entry's key becomes the shown content and its value is kept in Tag.
            foreach (var item in PhoneNumberHelper.CountryCodes)
            {
                this.CountryComboBox.Items.Add(new ZalnomexComboBoxItem()
                    {
                        Content = item.Key,
                        Tag = item.Value
                    });
            }
            // UserInteractive is false when the process has no interactive desktop.
            if (System.Environment.UserInteractive == false)
            {
                StatusText.Visibility = Visibility.Collapsed;
                DeviceSelector.Visibility = Visibility.Visible;
            }
        }
    }
}
