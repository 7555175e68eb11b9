/*
 * Shows a dialog saying the running Windows version is not supported. Callers set IsWindowsToOld
 * or IsWindowsToNew before the window loads, and OnLoaded then picks the matching localized
 * message and shows or hides the update button. Either button closes the dialog with a true
 * result, and the update button first passes Constants.Url_CallIt to Process.Start.
 */
using System.Diagnostics;
using System.Windows;

using Telerik.Windows.Controls;

using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Views
{
    /// <summary>
    /// Interaction logic for UpgradeView.xaml
    /// </summary>
    public partial class WindowsVersionNotSupportedWindow
    {
        /// <summary>
        /// Read only in OnLoaded, so changes made after the window loads have no effect.
        /// </summary>
        public bool IsWindowsToOld { get; set; } = false;
        public bool IsWindowsToNew { get; set; } = false;

        public WindowsVersionNotSupportedWindow()
        {
            InitializeComponent();
        }

        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (IsWindowsToOld)
            {
                var messageTextBlock = MessageTextBlock;
                var message = new LocString();
                message.Key = "WinVersionisTooOld";
                message.Text = "WinVersionisTooOldWarning";
                message.DefaultText = "WinVersionisTooOldWarning";
                messageTextBlock.Text = message.Value;
                UpdateButton.Visibility = Visibility.Collapsed;
                // Returning here means the too-old case wins when both flags are true.
                return;
            }
            // When neither flag is set, the text and button keep their XAML defaults.
            if (IsWindowsToNew)
            {
                var messageTextBlock = MessageTextBlock;
                var message = new LocString();
                message.Key = "WinVersionisTooModern";
                message.Text = "WinVersionisTooModerWarning";
                message.DefaultText = "WinVersionisTooModerWarning";
                messageTextBlock.Text = message.Value;
                UpdateButton.Visibility = Visibility.Visible;
            }
        }

        private void UpdateButton_OnClick(object sender, RoutedEventArgs e)
        {
            var processWindow = Process.Start(Constants.Url_CallIt);
            // Setting DialogResult closes the dialog, reporting true to ShowDialog.
            DialogResult = true;
        }
    }
}
