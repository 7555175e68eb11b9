/*
 * Dialog telling the user that the Windows version is not supported. The caller sets
 * IsWindowsToOld or IsWindowsToNew before showing it, and the Loaded handler then picks the
 * message text and whether the update button is shown. Both buttons close the dialog with a true
 * result.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Resources;
using Trans = zalnomex.CallIt.Shared.Localization.Trans;

namespace zalnomex.CallIt.Frontend.Views
{
    /// <summary>
    /// Interaktionslogik für WindowsVersionNotSupportedWindow.xaml
    /// </summary>
    public partial class WindowsVersionNotSupportedWindow : Window
    {
        public WindowsVersionNotSupportedWindow()
        {
            this.InitializeComponent();
        }

        public bool IsWindowsToOld { get; set; }
        public bool IsWindowsToNew { get; set; }

        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true.
            DialogResult = true;
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Too old is checked first, so if both flags are set the too-old text wins and the
            // update button is hidden. If neither flag is set, the text and button keep their XAML
            // defaults.
            if (IsWindowsToOld)
            {
                MessageTextBlock.Text = Trans.WINDOWS_VERSION_NOT_SUPPORTED_CONTENT;

                UpdateButton.Visibility = Visibility.Collapsed;
                return;
            }
            if (IsWindowsToNew)
            {
                MessageTextBlock.Text = Trans.WINDOWS_VERSION_NOT_SUPPORTED_TO_RECENT_CONTENT;
                UpdateButton.Visibility = Visibility.Visible;
            }
        }

        private void UpdateButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the product URL with Process.Start, then closes the dialog the same way the OK
            // button does.
            var process = Process.Start(Constants.Url_CallIt.ToString());
            DialogResult = true;
        }
    }
}
