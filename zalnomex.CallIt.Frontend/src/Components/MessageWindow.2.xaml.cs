namespace zalnomex.CallIt.Frontend.Components
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for MessageWindow.xaml
    /// </summary>
    public partial class MessageWindow
    {
        /// <summary>
        /// The don't show again result.
        /// </summary>
        private bool? _doNotShowAgainResult;

        /// <summary>
        /// The message window result.
        /// </summary>
        private MessageBoxResult? _messageWindowResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageWindow">MessageWindow</see> class.
        /// </summary>
        public MessageWindow()
        {
            this.InitializeComponent();
        }

        #region static

        #region properties

        #region Confirmation

        /// <summary>
        /// The confirmation property.
        /// </summary>
        public static DependencyProperty ConfirmationProperty = DependencyProperty.Register(
            "Confirmation",
            typeof (string),
            typeof (MessageWindow),
            new PropertyMetadata(string.Empty));


        #endregion Confirmation

        #region Header

        /// <summary>
        /// The header property.
        /// </summary>
        public static DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header",
            typeof (string),
            typeof (MessageWindow),
            new PropertyMetadata(string.Empty));


        #endregion Header

        #region Message

        /// <summary>
        /// The message property.
        /// </summary>
        public static DependencyProperty MessageProperty = DependencyProperty.Register(
            "Message",
            typeof (string),
            typeof (MessageWindow),
            new PropertyMetadata(string.Empty));


        #endregion Message

        #region MessageBoxButton

        /// <summary>
        /// The messsage box button property.
        /// </summary>
        public static DependencyProperty MesssageBoxButtonProperty = DependencyProperty.Register(
            "MesssageBoxButton",
            typeof (MessageBoxButton),
            typeof (MessageWindow), new PropertyMetadata(MessageBoxButton.OK));

        #endregion MessageBoxButton

        #region ShowDontShowAgainCheckBox

        /// <summary>
        /// The show don't show again check box property.
        /// </summary>
        public static DependencyProperty ShowDontShowAgainCheckBoxProperty =
            DependencyProperty.Register("ShowDontShowAgainCheckBox", typeof (bool), typeof (MessageWindow),
                                        new PropertyMetadata(false));

        #endregion ShowDontShowAgainCheckBox

        #endregion properties

        #region methods

        #region ShowWindow

        /// <summary>
        /// Shows the window with the specified message and caption and the specified <paramref name="button" />.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="header">The header.</param>
        /// <param name="button">The button.</param>
        /// <param name="confirmation">The confirmation.</param>
        /// <param name="showDontShowAgainCheckBox">if set to <c>true</c> [show do not show again check box].</param>
        /// <returns>the result of the message window</returns>
        public static MessageWindowResult ShowWindow(string message, string header,
                                                     MessageBoxButton button = MessageBoxButton.OK,
                                                     string confirmation = "", bool showDontShowAgainCheckBox = false)
        {
            // Calls from a non-UI thread are re-run on the application dispatcher, because a WPF
            // window may only be created and shown on that thread. Application.Current must be
            // set, so a running WPF application is required.
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // Dispatcher.Invoke is synchronous, so the calling thread blocks until the user
                // closes the dialog. The re-entrant call then passes the CheckAccess test and
                // takes the else branch.
                return
                    (MessageWindowResult)
                    Application.Current.Dispatcher.Invoke(
                        new System.Func<MessageWindowResult>(
                            () => ShowWindow(message, header, button, confirmation, showDontShowAgainCheckBox)));
            }
            else
            {
                // A new window is created for every call, so no choice or checkbox state carries
                // over between dialogs.
                MessageWindow messageWindow = new MessageWindow();
                messageWindow.Header = header;
                messageWindow.Message = message;
                messageWindow.MesssageBoxButton = button;
                messageWindow.Confirmation = confirmation;
                messageWindow.ShowDontShowAgainCheckBox = showDontShowAgainCheckBox;
                // Topmost keeps the dialog above other windows, including when it is shown for a
                // call from a worker thread.
                messageWindow.Topmost = true;
                messageWindow.ShowDialog();
                var result = messageWindow._messageWindowResult;
                // A missing result is reported as Cancel. The don't-show-again value stays null
                // when no result was recorded.
                return new MessageWindowResult(
                    (result != null ? result.Value : MessageBoxResult.Cancel), messageWindow._doNotShowAgainResult);
            }
        }

        #endregion ShowWindow

        #endregion methods

        #endregion static

        #region Properties

        #region Confirmation

        /// <summary>
        /// Gets or sets the Confirmation.
        /// </summary>
        public string Confirmation
        {
            get { return (string) GetValue(ConfirmationProperty); }
            set { SetValue(ConfirmationProperty, value); }
        }

        #endregion Confirmation

        #region Header

        /// <summary>
        /// Gets or sets the Header.
        /// </summary>
        public string Header
        {
            get { return (string) GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        #endregion Header

        #region Message

        /// <summary>
        /// Gets or sets the Message.
        /// </summary>
        public string Message
        {
            get { return (string) GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        #endregion Message

        #region MesssageBoxButton

        /// <summary>
        /// Gets or sets the Messsage Box.
        /// </summary>
        public MessageBoxButton MesssageBoxButton
        {
            // The registered name "MesssageBoxButton" must stay identical to this property name.
            // Renaming only one of them breaks XAML and binding lookup of the property.
            get { return (MessageBoxButton) GetValue(MesssageBoxButtonProperty); }
            set { SetValue(MesssageBoxButtonProperty, value); }
        }

        #endregion MesssageBoxButton

        #region ShowDontShowAgainCheckBox

        /// <summary>
        /// Gets or sets the <c>bool</c> value for the do not show again check box.
        /// </summary>
        public bool ShowDontShowAgainCheckBox
        {
            get { return (bool) GetValue(ShowDontShowAgainCheckBoxProperty); }
            set { SetValue(ShowDontShowAgainCheckBoxProperty, value); }
        }

        #endregion ShowDontShowAgainCheckBox

        #endregion Properties

        #region Methods

        #region Event Handlers

        #region CancelButton_OnClick

        /// <summary>
        /// Called when cancel button was clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">their <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The result must be stored before DialogResult is set. Setting DialogResult closes
            // the window at once, and OnClosing would otherwise see a null result and cancel the
            // close or overwrite the result.
            this._messageWindowResult = MessageBoxResult.Cancel;
            this._doNotShowAgainResult = this.dontShowAgainCheckBox.IsChecked == true;
            // Every button sets DialogResult to true. The caller reads the choice from
            // _messageWindowResult, never from the return value of ShowDialog.
            this.DialogResult = true;
        }

        #endregion CancelButton_OnClick

        #region ConfirmationCheckBox_OnChecked / _OnUnchecked

        /// <summary>
        /// Called when confirmation check box was checked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">their <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void ConfirmationCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            // Ticking or unticking the box re-evaluates whether OK and Yes may be pressed.
            SetButtonsState();
        }

        /// <summary>
        /// Called when confirmation check box was unchecked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">their <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void ConfirmationCheckBox_OnUnchecked(object sender, RoutedEventArgs e)
        {
            SetButtonsState();
        }

        #endregion ConfirmationCheckBox_OnChecked / _OnUnchecked

        #region NoButton_OnClick

        /// <summary>
        /// Called when 'No' button was clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">their <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void NoButton_OnClick(object sender, RoutedEventArgs e)
        {
            this._messageWindowResult = MessageBoxResult.No;
            this._doNotShowAgainResult = this.dontShowAgainCheckBox.IsChecked == true;
            this.DialogResult = true;
        }

        #endregion NoButton_OnClick

        #region OkayButton_OnClick

        /// <summary>
        /// Called when okay button was clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">their <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            this._messageWindowResult = MessageBoxResult.OK;
            this._doNotShowAgainResult = this.dontShowAgainCheckBox.IsChecked == true;
            this.DialogResult = true;
        }

        #endregion OkayButton_OnClick

        #region OnClosing

        /// <summary>
        /// Called when window is closing.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">their <see cref="System.ComponentModel.CancelEventArgs">CancelEventArgs</see> instance containing the event data.</param>
        private void OnClosing(object sender, CancelEventArgs e)
        {
            // A null result means the window is being closed by the title bar close button or
            // Alt+F4 rather than by a button, since every button handler records a result before
            // closing.
            if (this._messageWindowResult == null)
            {
                if (!string.IsNullOrEmpty(this.Confirmation))
                {
                    // While a confirmation text is set, closing without a button is always
                    // refused, even if the box is ticked. The user must press a button.
                    e.Cancel = true;
                    return;
                }
                // With only an OK button, closing the window counts as pressing OK. For every
                // other button set the close is refused, so the user has to make an explicit
                // choice.
                if (this.MesssageBoxButton == MessageBoxButton.OK)
                {
                    this._messageWindowResult = MessageBoxResult.OK;
                    this._doNotShowAgainResult = this.dontShowAgainCheckBox.IsChecked == true;
                }
                else
                {
                    e.Cancel = true;
                }
            }
        }

        #endregion OnClosing

        #region OnLoaded

        /// <summary>
        /// Called when window is loaded.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">their <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The properties are copied into the controls once, on load, because the XAML has no
            // bindings. Changing them after the window has loaded does not update what is shown.
            this.headerText.Text = this.Header;
            this.messageText.Text = this.Message;
            this.confirmationCheckBox.Content = this.Confirmation;
            // A null or empty confirmation hides the box. SetButtonsState uses the same test, so
            // OK and Yes are never locked behind a hidden box.
            this.confirmationCheckBox.Visibility = string.IsNullOrEmpty(this.Confirmation) ? Visibility.Collapsed : Visibility.Visible;
            this.dontShowAgainCheckBox.Visibility = this.ShowDontShowAgainCheckBox ? Visibility.Visible : Visibility.Collapsed;

            switch (this.MesssageBoxButton)
            {
                case MessageBoxButton.OK:
                    this.okayButton.Visibility = Visibility.Visible;
                    this.cancelButton.Visibility = Visibility.Collapsed;
                    this.noButton.Visibility = Visibility.Collapsed;
                    this.yesButton.Visibility = Visibility.Collapsed;
                    break;

                case MessageBoxButton.OKCancel:
                    this.okayButton.Visibility = Visibility.Visible;
                    this.cancelButton.Visibility = Visibility.Visible;
                    this.noButton.Visibility = Visibility.Collapsed;
                    this.yesButton.Visibility = Visibility.Collapsed;
                    break;

                case MessageBoxButton.YesNoCancel:
                    this.okayButton.Visibility = Visibility.Collapsed;
                    this.cancelButton.Visibility = Visibility.Visible;
                    this.noButton.Visibility = Visibility.Visible;
                    this.yesButton.Visibility = Visibility.Visible;
                    break;

                case MessageBoxButton.YesNo:
                    this.okayButton.Visibility = Visibility.Collapsed;
                    this.cancelButton.Visibility = Visibility.Collapsed;
                    this.noButton.Visibility = Visibility.Visible;
                    this.yesButton.Visibility = Visibility.Visible;
                    break;

                default:
                    // Only the four MessageBoxButton values handled above are supported. Any other
                    // value throws while the window is loading.
                    throw new System.ComponentModel.InvalidEnumArgumentException();
            }
            // This must run after the visibility setup. The confirmation box starts unticked, so
            // OK and Yes start disabled whenever a confirmation text is set.
            this.SetButtonsState();
        }

        #region SetButtonsState

        /// <summary>
        /// Sets the buttons state.
        /// </summary>
        private void SetButtonsState()
        {
            // Only OK and Yes depend on the confirmation box. Cancel and No always stay enabled,
            // so the user can still decline.
            if (!string.IsNullOrEmpty(this.Confirmation))
            {
                var isChecked = this.confirmationCheckBox.IsChecked == true;
                this.okayButton.IsEnabled = isChecked;
                this.yesButton.IsEnabled = isChecked;
            }
            else
            {
                this.okayButton.IsEnabled = true;
                this.yesButton.IsEnabled = true;
            }
        }

        #region YesButton_OnClick

        /// <summary>
        /// Called when Yes button was clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">their <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void YesButton_OnClick(object sender, RoutedEventArgs e)
        {
            this._messageWindowResult = MessageBoxResult.Yes;
            this._doNotShowAgainResult = this.dontShowAgainCheckBox.IsChecked == true;
            this.DialogResult = true;
        }

        #endregion YesButton_OnClick

        #endregion SetButtonsState

        #endregion OnLoaded

        #endregion Event Handlers

        #endregion Methods
    }
}
