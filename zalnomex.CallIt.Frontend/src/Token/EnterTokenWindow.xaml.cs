/*
 * Runs a dialog where the user enters a token and a name, then checks them off the UI thread.
 * Typing in either box decides whether Next is enabled. Next disables the window, shows a busy
 * indicator and queues the check on the thread pool. The result comes back through the dispatcher
 * to AfterValidate, which restores the window and then either moves the layout to the second
 * visual state or shows a localized error box.
 */
namespace zalnomex.CallIt.Frontend.Token {
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using Telerik.Windows.Controls;
    using zalnomex.CallIt.Configuration;
    using zalnomex.CallIt.Shared.Localization;
    using InstanceHolders;
    using Holders;

    /// <summary>
    /// Interaction logic for EnterTokenWindow.xaml
    /// </summary>
    public partial class EnterTokenWindow : Window {
        public EnterTokenWindow() {
            InitializeComponent();
            // Runs after InitializeComponent, once the elements declared in XAML have been
            // created.
            LocalizationHelper.Localize(this, this);
        }

        /// <summary>
        /// Runs on the UI thread through the dispatcher callback in Validate. It clears the
        /// disabled and busy state first, so the window is usable again whichever branch follows.
        /// </summary>
        private void AfterValidate(Level tokenState) {
            IsEnabled = true;
            BusyIndicator.IsBusy = false;
            switch(tokenState) {
                // Only Level6 moves forward. It formats the machine count for the entered token
                // into the notes text before switching to step 2.
                case Level.Level6:
                    Activation.Deactivate(TokenTextBox.Text);
                    var maximumMachines = Activation.GetMaximumMachines(TokenTextBox.Text);
                    NotesTextBlock.Text =
                        new LocString(LocalizationKeys.Notes_Token).Format(maximumMachines);
                    GotoStep(LocalizationKeys.State_Step2);
                    break;
                case Level.Level0:
                    ShowInvalidTokenMessageBox(new LocString(LocalizationKeys.ErrorMsg_NotLicensed).ToString());
                    break;
                case Level.Level1:
                    ShowInvalidTokenMessageBox(new LocString(LocalizationKeys.ErrorMsg_LicenseInvalid).ToString());
                    break;
                case Level.Level2:
                    ShowInvalidTokenMessageBox(new LocString(LocalizationKeys.ErrorMsg_ServingServer).ToString());
                    break;
                case Level.Level3:
                    ShowInvalidTokenMessageBox(new LocString(LocalizationKeys.ErrorMsg_Licensing).ToString());
                    break;
                case Level.Level4:
                    ShowInvalidTokenMessageBox(new LocString(LocalizationKeys.ErrorMsg_OtherError).ToString());
                    break;
                case Level.Level5:
                    ShowInvalidTokenMessageBox(new LocString(LocalizationKeys.ErrorMsg_Level5).ToString());
                    break;
                // Values without their own case reuse the Level0 reason.
                default:
                    ShowInvalidTokenMessageBox(new LocString(LocalizationKeys.ErrorMsg_NotLicensed).ToString());
                    break;
            }
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }

        private void FinishButton_OnClick(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }

        private void GotoStep(string step) {
            VisualStateManager.GoToState(LayoutRoot, step, true);
        }

        private void NameTextBox_OnTextChanged(object sender, TextChangedEventArgs e) {
            UpdateVisualState();
        }

        private void NextButton_OnClick(object sender, RoutedEventArgs e) {
            Validate();
        }

        private void OnLoaded(object sender, RoutedEventArgs e) {
            var name = L.Carrier;
            VersionTextBlock.Text = Shared.Localization.Localization.Format(Integration.APPLICATION_CONST_NAME,
                Integration.Version.ToString());
            // The header takes the major version number and the carrier value read above as its
            // format arguments.
            HeaderTextBlock.Text = new LocString(LocalizationKeys.Header_Token).Format(Integration.Version.Major, name);
        }

        private void OrderButton_OnClick(object sender, RoutedEventArgs e) {
            // Process.Start hands the link string to the shell, and the returned process is never
            // used.
            var widgetStarter = Process.Start(Constants.Url_Buy.ToString());
        }

        private void PasteButton_OnClick(object sender, RoutedEventArgs e) {
            try {
                if(Clipboard.ContainsText()) {
                    var clipboardText = Clipboard.GetText();
                    TokenTextBox.Text = clipboardText;
                }
            } catch(Exception) {} //don't show exceptions for this
        }

        /// <summary>
        /// Wraps the reason in the general invalid-token text and shows it with only an OK button.
        /// The result is discarded, so the user stays on the same step and can try again.
        /// </summary>
        private void ShowInvalidTokenMessageBox(string errorReason) {
            var errorMsg = new LocString(LocalizationKeys.ErrorMsg_InvalidToken).Format(errorReason);
            var caption = new LocString(LocalizationKeys.MsgBoxTokenInvalid_Caption).ToString();
            var result = MessageBox.Show(errorMsg, caption, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void TokenTextBox_OnTextChanged(object sender, TextChangedEventArgs e) {
            UpdateVisualState();
        }

        /// <summary>
        /// Next is enabled only when both boxes hold at least one character. For example, a token
        /// with an empty name keeps it disabled, while whitespace counts as text.
        /// </summary>
        private void UpdateVisualState() {
            NextButton.IsEnabled = !String.IsNullOrEmpty(TokenTextBox.Text) && (!String.IsNullOrEmpty(NameTextBox.Text));
        }

        private void Validate() {
            // Disabling the whole window blocks a second Next click and any edits while a check is
            // pending.
            IsEnabled = false;
            BusyIndicator.IsBusy = true;
            // Both values are read here on the UI thread, because WPF controls cannot be touched
            // from the thread-pool worker below.
            var token = TokenTextBox.Text;
            var name = NameTextBox.Text;
            ThreadPool.QueueUserWorkItem(state => {
                // Waits a random 400 to 999 milliseconds, since Random.Next excludes its upper
                // bound.
                Thread.Sleep(new Random().Next(400, 1000));
                var tokenState = Activation.CheckTokenIssuer(token, name);
                // BeginInvoke posts the result back to the UI thread without making the worker
                // wait.
                Dispatcher.BeginInvoke(new Action(() => AfterValidate(tokenState)));
            });
        }
    }
}
