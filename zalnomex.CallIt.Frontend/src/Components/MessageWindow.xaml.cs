/*
 * Shows a modal message dialog whose header, message text, confirmation checkbox, don't-show-again
 * checkbox and set of buttons come from dependency properties. ShowWindow is the entry point. It
 * moves onto the application's dispatcher thread if needed, fills those properties on a new
 * window, blocks in ShowDialog, and packs the two stored result fields into a MessageWindowResult.
 * When the window loads, OnLoaded copies the properties into the named controls and picks which
 * buttons are visible. Loading and each toggle of the confirmation checkbox call ActivateOkButton.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow : Window
    {
        #region Confirmation

        /// <summary>
        /// Defaults to an empty string, which OnLoaded treats as "no confirmation", so the
        /// confirmation checkbox stays collapsed unless a caller supplies text.
        /// </summary>
        public static readonly DependencyProperty ConfirmationProperty = DependencyProperty.Register("Confirmation",
                                                                                                     typeof (string),
                                                                                                     typeof (
                                                                                                         MessageWindow),
                                                                                                     new PropertyMetadata
                                                                                                         (String.Empty));

        public string Confirmation
        {
            get { return (string) GetValue(ConfirmationProperty); }
            set { SetValue(ConfirmationProperty, value); }
        }

        #endregion

        #region Header

        /// <summary>
        /// Read only once, in OnLoaded, into headerTextBlock, so changing it after the window has
        /// loaded does not update the displayed header.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof (string),
                                                                                               typeof (MessageWindow),
                                                                                               new PropertyMetadata(
                                                                                                   String.Empty));

        public string Header
        {
            get { return (string) GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        #endregion

        #region Message

        /// <summary>
        /// Like Header, this is copied into messageTextBlock only when the window loads.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof (string),
                                                                                                typeof (MessageWindow),
                                                                                                new PropertyMetadata(
                                                                                                    String.Empty));

        public string Message
        {
            get { return (string) GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        #endregion

        #region MesssageBoxButton

        /// <summary>
        /// Defaults to OK, which shows only the OK button. Any value other than OK, OKCancel,
        /// YesNoCancel or YesNo makes OnLoaded throw.
        /// </summary>
        public static readonly DependencyProperty MesssageBoxButtonProperty = DependencyProperty.Register("MesssageBoxButton", typeof(MessageBoxButton),
                                                                                                typeof(MessageWindow),
                                                                                                new PropertyMetadata(
                                                                                                    MessageBoxButton.OK));

        public MessageBoxButton MesssageBoxButton
        {
            get { return (MessageBoxButton)GetValue(MesssageBoxButtonProperty); }
            set { SetValue(MesssageBoxButtonProperty, value); }
        }
        #endregion

        #region ShowDontShowAgainCheckBox

        /// <summary>
        /// Defaults to false, so the don't-show-again checkbox is collapsed unless a caller asks
        /// for it.
        /// </summary>
        public static readonly DependencyProperty ShowDontShowAgainCheckBoxProperty = DependencyProperty.Register("ShowDontShowAgainCheckBox", typeof(bool),
                                                                                                typeof(MessageWindow),
                                                                                                new PropertyMetadata(
                                                                                                    false));

        public bool ShowDontShowAgainCheckBox
        {
            get { return (bool)GetValue(ShowDontShowAgainCheckBoxProperty); }
            set { SetValue(ShowDontShowAgainCheckBoxProperty, value); }
        }
        #endregion

        /// <summary>
        /// Nullable, so "not set" stays distinct from false. ShowWindow passes it to
        /// MessageWindowResult unchanged.
        /// </summary>
        private bool? _dontShowAgain;
        /// <summary>
        /// Null means no result was stored before the dialog closed; ShowWindow reports that case
        /// as MessageBoxResult.None.
        /// </summary>
        private MessageBoxResult? _messageBoxResult;

        public MessageWindow()
        {
            InitializeComponent();
        }

        public static MessageWindowResult ShowWindow(string message, string header,
                                                     MessageBoxButton button = MessageBoxButton.OK,
                                                     string confirmation = "",
                                                     bool showDontShowAgainCheckBox = false)
        {
            // A call from a thread other than the UI thread re-enters this same method through
            // Dispatcher.Invoke. Invoke waits for the dialog to close, so the caller still gets
            // its result synchronously, and the window is always created and shown on the
            // application's dispatcher thread.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                return (MessageWindowResult) Application.Current.Dispatcher.Invoke(
                    new Func<MessageWindowResult>(
                        () => ShowWindow(message, header, button, confirmation, showDontShowAgainCheckBox)));
            }

            // All properties are set before ShowDialog, so they are already in place when OnLoaded
            // reads them.
            var window = new MessageWindow();
            window.Header = header;
            window.Message = message;
            window.MesssageBoxButton = button;
            window.Confirmation = confirmation;
            window.ShowDontShowAgainCheckBox = showDontShowAgainCheckBox;

            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // ShowDialog blocks until the window closes, and the result fields are read only after
            // that.
            window.ShowDialog();

            // For example, if the window closes with no result stored and the checkbox flag never
            // set, this returns None with a null dont-show-again value.
            return new MessageWindowResult(window._messageBoxResult ?? MessageBoxResult.None,
                                           window._dontShowAgain);
        }

        /// <summary>
        /// Checking and unchecking both re-run ActivateOkButton, so it sees every change of the
        /// confirmation checkbox.
        /// </summary>
        private void ConfirmationCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            ActivateOkButton();
        }

        private void ConfirmationCheckBox_OnUnchecked(object sender, RoutedEventArgs e)
        {
            ActivateOkButton();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            headerTextBlock.Text = Header;
            messageTextBlock.Text = Message;

            confirmationCheckBox.Content = Confirmation;
            // Both a null and an empty Confirmation collapse the checkbox; any other text shows it
            // with that text as its content.
            confirmationCheckBox.Visibility = String.IsNullOrEmpty(Confirmation) ? Visibility.Collapsed : Visibility.Visible;

            dontShowAgainCheckBox.Visibility = ShowDontShowAgainCheckBox ? Visibility.Visible : Visibility.Collapsed;

            // Visible buttons by value: OK shows OK; OKCancel shows OK and Cancel; YesNoCancel
            // shows Yes, No and Cancel; YesNo shows Yes and No. Every button is set explicitly in
            // every case, so no visibility from the XAML carries over.
            switch (MesssageBoxButton)
            {
                case MessageBoxButton.OK:
                    okayButton.Visibility = Visibility.Visible;
                    cancelButton.Visibility = Visibility.Collapsed;
                    yesButton.Visibility = Visibility.Collapsed;
                    noButton.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.OKCancel:
                    okayButton.Visibility = Visibility.Visible;
                    cancelButton.Visibility = Visibility.Visible;
                    yesButton.Visibility = Visibility.Collapsed;
                    noButton.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNoCancel:
                    okayButton.Visibility = Visibility.Collapsed;
                    cancelButton.Visibility = Visibility.Visible;
                    yesButton.Visibility = Visibility.Visible;
                    noButton.Visibility = Visibility.Visible;
                    break;
                case MessageBoxButton.YesNo:
                    okayButton.Visibility = Visibility.Collapsed;
                    cancelButton.Visibility = Visibility.Collapsed;
                    yesButton.Visibility = Visibility.Visible;
                    noButton.Visibility = Visibility.Visible;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Called last, so it runs only after every control above has its content and
            // visibility.
            ActivateOkButton();
        }
    }
}
