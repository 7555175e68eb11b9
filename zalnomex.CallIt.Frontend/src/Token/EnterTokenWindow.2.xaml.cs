/*
 * Runs the license-token entry dialog, in which the user types or pastes a token and a name and
 * then starts validation. The Next button is enabled only while both fields hold text, and the
 * text-changed handlers keep that state current. Validate reads the inputs on the UI thread,
 * disables the window, and checks the token on a thread-pool thread. AfterValidate then runs back
 * on the UI thread, and either activates the license and switches to the "Step2" visual state or
 * reports the failure in a message box.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Holders;
using zalnomex.CallIt.Frontend.Common;
using zalnomex.CallIt.Device.Support;
using zalnomex.CallIt.Shared.Helpers;

using MessageBox = System.Windows.MessageBox;

namespace zalnomex.CallIt.Frontend.Token
{
    public partial class EnterTokenWindow : Window
    {
        public EnterTokenWindow()
        {
            InitializeComponent();
            // Making the window its own DataContext lets XAML bindings resolve against the
            // window's own properties.
            DataContext = this;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var edition = " - Voice-Edition";
            // The version string appears twice: once in the version line, and once with the
            // edition suffix in the formatted step-1 header.
            VersionTextBlock.Text = string.Format("zalnomex CallIt {0} - Voice-Edition :", ReleaseHelper.GetVersion().ToVersionString());
            HeaderTextBlock.Text = TokenRc.EnterTokenWindow_Step1_Header_TitleIs.ToFormat(ReleaseHelper.GetVersion().ToVersionString() + edition);
        }

        #region UpdateVisualState
        private void UpdateVisualState()
        {
            // Whitespace-only input counts as empty, so Next stays disabled until both fields
            // contain visible characters.
            NextButton.IsEnabled = !String.IsNullOrWhiteSpace(TokenTextBox.Text) && !String.IsNullOrWhiteSpace(NameTextBox.Text);
        }
        #endregion

        #region Event Handlers
        private void PasteButton_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any exception from clipboard access is swallowed, and the token field then keeps
                // its previous text.
                if (Clipboard.ContainsText())
                {
                    var clipboardText = Clipboard.GetText();
                    // Assigning Text raises TokenTextBox_OnTextChanged, so the Next button state
                    // is re-evaluated after a paste.
                    TokenTextBox.Text = clipboardText;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Event when user clicks on the 'Next' button.
        /// </summary>
        private void NextButton_OnClick(object sender, RoutedEventArgs e)
        {
            Validate();
        }

        /// <summary>
        /// Event when user clicks on the 'Finish' button.
        /// </summary>
        private void FinishButton_OnClick(object sender, RoutedEventArgs e)
        {
            // When the window was opened with ShowDialog, setting DialogResult closes it, and
            // ShowDialog returns this value.
            DialogResult = true;
        }

        /// <summary>
        /// Event when user clicks on the 'Cancel' button.
        /// </summary>
        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Event when user clicks on the 'Open Shop' button.
        /// </summary>
        private void OrderButton_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(Constants.Url_Buy);
        }

        private void NameTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateVisualState();
        }

        private void TokenTextBox_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            UpdateVisualState();
        }
        #endregion

        #region Validate

        private void Validate()
        {
            // Get the current values for the thread
            var token = TokenTextBox.Text;
            var name = NameTextBox.Text;

            // Prepare UI for waiting for the result
            IsEnabled = false;
            BusyIndicator.IsBusy = true;

            // Start the thread which will wait shortly before starting the actual work
            ThreadPool.QueueUserWorkItem((state) =>
            {
                Random r = new Random();
                // Random.Next has an exclusive upper bound, so the delay is 400 to 1499
                // milliseconds.
                Thread.Sleep(r.Next(400, 1500));

                // This blocking check runs off the UI thread, so the busy indicator keeps
                // animating meanwhile.
                Level tokenState = LicenseChecker.ValidateProduct(token, name);

                // BeginInvoke queues AfterValidate on the window's dispatcher, because it touches
                // controls that belong to the UI thread.
                Dispatcher.BeginInvoke((Action)delegate
                {
                    AfterValidate(tokenState);

                });
            });
        }
        /// <summary>
        /// Called after the token validation is done, gets the resulting state
        /// </summary>
        /// <param name="tokenState">The result of the token validation.</param>
        private void AfterValidate(Level tokenState)
        {
            // The UI is restored before branching, so every outcome leaves the window usable
            // again.
            IsEnabled = true;
            BusyIndicator.IsBusy = false;

            switch (tokenState)
            {
                // Level6 is the only result that moves forward: it releases and then activates the
                // entered token. The count returned by activation is formatted into the notes text
                // before switching to Step2.
                case Level.Level6:
                    LicenseChecker.ReleaseLicense(TokenTextBox.Text);
                    var count = LicenseChecker.ActivateLicense(TokenTextBox.Text);
                    NotesTextBlock.Text = TokenRc.EnterTokenWindow_TokenState_TokenCorrect_TitleIs.ToFormat(count);
                    GotoStep("Step2");
                    break;
                case Level.Level0:
                    ShowInvalidTokenMessageBox(TokenRc.EnterTokenWindow_TokenState_WrongFormat_TitleIs.StringLabel());
                    break;
                case Level.Level1:
                    ShowInvalidTokenMessageBox(TokenRc.EnterTokenWindow_TokenState_WrongHostname_TitleIs.StringLabel());
                    break;
                case Level.Level2:
                    ShowInvalidTokenMessageBox(TokenRc.EnterTokenWindow_TokenState_IpAddressWrong_TitleIs.StringLabel());
                    break;
                case Level.Level3:
                    ShowInvalidTokenMessageBox(TokenRc.EnterTokenWindow_TokenState_DeviceNotFound_TitleIs.StringLabel());
                    break;
                case Level.Level4:
                    ShowInvalidTokenMessageBox(TokenRc.EnterTokenWindow_TokenState_ConnectionSocketException_TitleIs.StringLabel());
                    break;
                case Level.Level5:
                    ShowInvalidTokenMessageBox(TokenRc.EnterTokenWindow_TokenState_ConnectionGeneralException_TitleIs.StringLabel());
                    break;
                // Any Level value not listed above gets the same message as Level0.
                default:
                    ShowInvalidTokenMessageBox(TokenRc.EnterTokenWindow_TokenState_WrongFormat_TitleIs.StringLabel());
                    break;
            }
        }
        #endregion

        #region GotoStep
        private void GotoStep(string step)
        {
            // With useTransitions false the state switches at once. GoToState does nothing if
            // LayoutRoot defines no state with this name.
            VisualStateManager.GoToState(LayoutRoot, step, false);
        }
        #endregion

        #region ShowInvalidTokenMessageBox
        private void ShowInvalidTokenMessageBox(string errorReason)
        {
            // Construct the message text from the given error reason.
            var errorReasonText = TokenRc.EnterTokenWindow_TokenState_InvalidTokenMessageBox_Line1_MessageIs.ToFormat(errorReason);

            var caption = TokenRc.EnterTokenWindow_TokenState_InvalidTokenMessageBox_Caption_TitleIs.StringLabel();
            // The box is modal and the dialog stays on step 1, so the user can correct the input
            // and press Next again.
            MessageBoxResult result = MessageBox.Show(errorReasonText, caption, MessageBoxButton.OK, MessageBoxImage.Hand);
        }
        #endregion
    }
}
