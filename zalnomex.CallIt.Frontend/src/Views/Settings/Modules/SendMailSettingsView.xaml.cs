/*
 * Code-behind for the mail settings panel: it fills three combo boxes with fixed choices and
 * forwards password edits and the test-send click to the SendMailSettingsViewModel in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Settings.Modules;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
    /// <summary>
    /// Interaction logic for SendMailSettingsView.xaml
    /// </summary>
    public partial class SendMailSettingsView : UserControl
    {
        public SendMailSettingsView()
        {
            // Loads the XAML and wires FirstCheckBox and SecondCheckBox.
            InitializeComponent();
            DirectionComboBox.ItemsSource = new[] { DirectionValues.Both, DirectionValues.Callee, DirectionValues.Caller };
            MissedComboBox.ItemsSource = new[] { DirectionValues.Both, MissedValues.Missed, MissedValues.Answered };
            // Lists every SmtpSecurity value without a hard-coded array.
            SecurityComboBox.ItemsSource = System.Enum.GetValues(typeof(zalnomex.CallIt.Configuration.SmtpSecurity));
        }

        /// <summary>
        /// PasswordBox.Password is not a dependency property and cannot be bound, so every change
        /// is copied here; a null DataContext makes this throw NullReferenceException.
        /// </summary>
        private void PasswordField_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            ((SendMailSettingsViewModel)DataContext).Password = PasswordField.Password;
        }

        private void SendTestEmailButton_OnClick(object sender, RoutedEventArgs e)
        {
            ((SendMailSettingsViewModel)DataContext).SendTestEmail();
        }
    }
}
