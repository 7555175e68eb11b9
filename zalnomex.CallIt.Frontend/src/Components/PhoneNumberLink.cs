using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Frontend.ViewModels;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Events;
using zalnomex.CallIt.Shared.Localization;
using DatabasePhoneNumber = zalnomex.CallIt.Shared.Database.PhoneNumber;

namespace zalnomex.CallIt.Frontend.Components
{
	/// <summary>
	/// This Class is a WPF control which acts like a WPF HyperlinkControl. 
	/// But when the user click on the Link, he gets the option to copy the Number to the clipboard.
	/// </summary>
	[TemplatePart(Name = "PART_CrawlingContactTextBlock", Type = typeof(TextBlock))]				// The VisualElement when a contact get crawled
	[TemplatePart(Name = "PART_RejectCallerPermanentlyButton", Type = typeof(Button))]				// The VisualElement to blacklist a caller
	[TemplatePart(Name = "PART_Popup", Type = typeof(Popup))]										// The VisualElement Popup which shout
	[TemplatePart(Name = "PART_CopyNumberButton", Type = typeof(Button))]							// The VisualElement to copy the number in the clipboard
	[TemplatePart(Name = "PART_OpenMapsButton", Type = typeof(Button))]								// The VisualElement to open maps
	[TemplatePart(Name = "PART_CreateContactButton", Type = typeof(Button))]							// The VisualElement to create a new contact
	[TemplatePart(Name = "PART_CrawlContactButton", Type = typeof(Button))]							// The VisualElement to crawl the display number
	[TemplatePart(Name = "PART_OpenContactButton", Type = typeof(Button))]							// The VisualElement to open a contact
	[TemplatePart(Name = "PART_CallbackButtonsContainer", Type = typeof(Panel))]					// The VisualElement for all context menu items
	[TemplatePart(Name = "PART_OpenCallLogReportButton", Type = typeof(Button))]				// The VisualElement for the calllog shortcut
	[TemplatePart(Name = "PART_LinkButton", Type = typeof(Button))]						            // The VisualElement for the hyperlink
	public partial class PhoneNumberLink : Control
    {
        private readonly static ContactCrawlerSettings contactCrawlerSettings;

        /// <summary>
        /// True while the contact for this Number is being crawled. It is set and cleared only by
        /// the crawling events.
        /// </summary>
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register("IsBusy", typeof(bool), typeof(PhoneNumberLink));

		/// <summary>
		/// Registers the PhoneNumberProperty Property
		/// </summary>
		public static readonly DependencyProperty NumberProperty = DependencyProperty.Register("Number", typeof(string), typeof(PhoneNumberLink), new PropertyMetadata(OnNumberPropertyChanged));

        /// <summary>
        /// The default is also the design-mode tooltip for an empty number. UpdateData sets Text to
        /// null when the number is empty.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(PhoneNumberLink), new UIPropertyMetadata("Number can not be rejected automatically"));

        private Panel _callbackButtonsContainer;
        private Button _copyNumberButton;
        private Button _crawlContactButton;
        private TextBlock _crawlingContactTextBlock;
        private Button _createContactButton;
        private Button _linkButton;
        private Button _openCallLogReportButton;
        private Button _openContactButton;
        private Button _openMapsButton;
        private DatabasePhoneNumber _phoneNumber;
        private Popup ctlPopup;
        private Button _rejectCallerPernamentlyButton;

		static PhoneNumberLink()
		{
            // Register the DefaultStyleKeyProperty
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PhoneNumberLink), new FrameworkPropertyMetadata(typeof(PhoneNumberLink)));

            // Read once per application for all instances; settings changed later are not seen
            // here. Design mode gets defaults because the manager cannot be resolved there.
            if (ViewModelBase.IsInDesignModeStatic)
                contactCrawlerSettings = new ContactCrawlerSettings();
            else
            {
                contactCrawlerSettings = ConfigurationManager.Current.GetSetting<ContactCrawlerSettings>();
            }
		}

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneNumberLink"/> class.
        /// </summary>
        public PhoneNumberLink()
        {
            // Abort in design mode
            if (ViewModelBase.IsInDesignModeStatic)return;

			// Subscribe to events
			Unloaded += OnUnloaded;
			Loaded += OnLoaded;
		}
        #endregion

        /// <summary>
        /// Gets or sets whether a contact is being crawled
        /// </summary>
        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

		/// <summary>
		/// Gets or sets the PhoneNumber
		/// </summary>
		public string Number
		{
			get { return (string)GetValue(NumberProperty); }
			set { SetValue(NumberProperty, value); }
		}

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

		/// <summary>
		/// Every Number change rebuilds tooltip, button states and call buttons. Before the
		/// template is applied this returns without effect.
		/// </summary>
		private static void OnNumberPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs args)
		{
			var t = o as PhoneNumberLink;

			if (t == null) return;

			t.UpdateData();
		}

		#region Methods
		/// <summary>
		/// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="M:System.Windows.Controls.Control.ApplyTemplate"/>. In simplest terms, this means the method is called just before a UI element displays in an application. For more information, see Remarks.
		/// </summary>
		public override void OnApplyTemplate()
		{
			// IMPORTANT always call the base fist
			base.OnApplyTemplate();
			
			_linkButton = GetTemplateChild("PART_LinkButton") as Button;
            _crawlingContactTextBlock = GetTemplateChild("PART_CrawlingContactTextBlock") as TextBlock;
            ctlPopup = GetTemplateChild("PART_Popup") as Popup;
            _callbackButtonsContainer = GetTemplateChild("PART_CallbackButtonsContainer") as Panel;
            _copyNumberButton = GetTemplateChild("PART_CopyNumberButton") as Button;
            _openMapsButton = GetTemplateChild("PART_OpenMapsButton") as Button;
            _openContactButton = GetTemplateChild("PART_OpenContactButton") as Button;
            _createContactButton = GetTemplateChild("PART_CreateContactButton") as Button;
            _crawlContactButton = GetTemplateChild("PART_CrawlContactButton") as Button;
            _openCallLogReportButton = GetTemplateChild("PART_OpenCallLogReportButton") as Button;
            _rejectCallerPernamentlyButton = GetTemplateChild("PART_RejectCallerPermanentlyButton") as Button;

		    if (ctlPopup != null)
				ctlPopup.CustomPopupPlacementCallback += (popupSize, targetSize, offset) => new CustomPopupPlacement[]
		        {
		            new CustomPopupPlacement(new Point(), PopupPrimaryAxis.Horizontal)
		        };

			// Setup the context menu
			if (_linkButton != null)
				_linkButton.Click += LinkButtonOnClick;
			
			if (_copyNumberButton != null)
				_copyNumberButton.Click += CopyNumberButtonOnClick;
			
			if (_openCallLogReportButton != null)
				_openCallLogReportButton.Click += OpenCallLogReportButtonOnClick;

			if (_openContactButton != null)
				_openContactButton.Click += OpenContactButtonOnClick;
			
			if (_openMapsButton != null)
				_openMapsButton.Click += OpenMapsButtonOnClick;

			if (_createContactButton != null)
				_createContactButton.Click += CreateContactButtonOnClick;

		    if (_crawlContactButton != null)
                _crawlContactButton.Click += CrawlContactButtonOnClick;

		    if (_rejectCallerPernamentlyButton != null)
                _rejectCallerPernamentlyButton.Click += RejectCallerPermanentlyButtonOnClick;

            this.MouseLeave += OnMouseLeave;

            UpdateData();
        }

		private void CurrentOnCrawledContact(object sender, ContactCrawlingEventArgs args)
		{
			// Runs on the UI thread because it changes IsBusy and a template part. Crawls for
			// other numbers are ignored by the exact string match.
			Dispatcher.Invoke(new Action(() =>
			{
				// Hide the Crawling message when the contact crawling is finished
				if (Number != null && string.Equals(Number, args.CrawledPhoneNumber))
				{
				    IsBusy = false;
				    _crawlingContactTextBlock.Visibility = Visibility.Collapsed;
				}
			}));
		}

		private void CurrentOnCrawlingContact(object sender, ContactCrawlingEventArgs args)
		{
			// Busy state lasts from CrawlingContact to the matching CrawledContact for the same
			// number.
			Dispatcher.Invoke(new Action(() =>
			{
				// Show the Crawling message when the contact crawling is starts
                if (Number != null && string.Equals(Number, args.CrawledPhoneNumber))
				{
					_crawlingContactTextBlock.Visibility = Visibility.Visible;
                    IsBusy = true;
				}
			}));
		}

		/// <summary>
		/// Method invoked when the PhoneNumberLink has loaded
		/// </summary>
		/// <param name="sender">The object where the event handler is attached.</param>
		/// <param name="args">Event data for the event.</param>
		private void OnLoaded(object sender, RoutedEventArgs args)
		{
            // Subscribed on Loaded and removed on Unloaded so the manager does not keep a removed
            // control alive. The pairing also keeps one subscription when the control is loaded
            // again. Removal only works if Resolve returns the same manager instance.
            DataService.DataChanged += DataServiceOnDataChanged;

            // Hookup the crawling events
            ContactManager.Current.CrawlingContact += CurrentOnCrawlingContact;
            ContactManager.Current.CrawledContact += CurrentOnCrawledContact;
		}

		/// <summary>
		/// Method invoked when the PhoneNumberLink has unloaded
		/// </summary>
		/// <param name="sender">The object where the event handler is attached.</param>
		/// <param name="args">Event data for the event.</param>
		private void OnUnloaded(object sender, RoutedEventArgs args)
		{
            DataService.DataChanged -= DataServiceOnDataChanged;

            // Unhook the crawling events
            ContactManager.Current.CrawlingContact -= CurrentOnCrawlingContact;
            ContactManager.Current.CrawledContact -= CurrentOnCrawledContact;
		}

		/// <summary>
		/// Method invoked when data of the data service has changed
		/// </summary>
		/// <param name="sender">The object where the event handler is attached.</param>
		/// <param name="args">Event data for the event.</param>
		private void DataServiceOnDataChanged(object sender, DataChangedEventArgs args)
		{
			if (args.EntityType == typeof(DatabasePhoneNumber).Name || args.EntityType == typeof(Contact).Name)
			{
			    // UpdateData touches template parts, so it runs on the control's dispatcher.
			    // Invoke blocks the raising thread until the refresh is done. Only phone book
			    // changes trigger it.
			    Dispatcher.Invoke(new Action(UpdateData));
			}
		}

		/// <summary>
		/// When the mouse leave the control
		/// </summary>
		/// <param name="sender">The object where the event handler is attached.</param>
		/// <param name="args">Event data for the event.</param>
		private void OnMouseLeave(object sender, MouseEventArgs args)
		{
		    // PART_Popup is used without a null check here and in every button handler, so the
		    // template must contain it.
		    ctlPopup.IsOpen = false;
		}

		/// <summary>
		/// Invoked when the link button is clicked
		/// </summary>
		/// <param name="sender">The object where the event handler is attached.</param>
		/// <param name="args">Event data for the event.</param>
		private void LinkButtonOnClick(object sender, RoutedEventArgs args)
		{
            ctlPopup.IsOpen = true;
		}
		/// <summary>
		/// when the copy button be clicked
		/// </summary>
		/// <param name="sender">The object where the event handler is attached.</param>
		/// <param name="routedEventArgs">Event data for the event.</param>
		private void CopyNumberButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			// Close the popup
            ctlPopup.IsOpen = false;
			
			try
			{
				// Copy the number to the clipboard
			    Clipboard.SetText(Number);
			}
			catch (COMException)
			{
				// Happen if the clipboard are locked by an other application
				// Parse the Localized Messagebox Text
                LocString copyNumberErrorHeader = new LocString();
				copyNumberErrorHeader.German = "Fehler beim kopieren der Nummer";
				copyNumberErrorHeader.English = "Copy Number Error";
                copyNumberErrorHeader.French = "Copy Number Error";

				// Both texts are converted to string before MessageBox.Show, since it takes plain
				// strings.
				string localizedCaption = copyNumberErrorHeader;
				
                LocString copyNumberErrorBody = new LocString();
				copyNumberErrorBody.German = "Die Nummer konnte nicht in die Zwischenablage kopiert werden. Dies passiert, wenn die Zwischenablage-Ressource von einem anderen Programm verwendet werden.";
				copyNumberErrorBody.English = "Could not copy the number to the Clipboard. This may occur when the clipboard was locked by an other Process.";
                copyNumberErrorBody.French = "Could not copy the number to the Clipboard. This may occur when the clipboard was locked by an other Process.";

				string localizedContent = copyNumberErrorBody;
				
				// Show a messagebox
				MessageBoxResult result = MessageBox.Show(localizedContent, localizedCaption);
			}
		}

		private void CrawlContactButtonOnClick(object sender, RoutedEventArgs args)
		{
		    ctlPopup.IsOpen = false;

            // Get the contact information
		    GetContact();
		}

        private void CreateContactButtonOnClick(object sender, RoutedEventArgs args)
        {
            ctlPopup.IsOpen = false;
            ContactManager.Current.CreateContact(Number);
        }

		/// <summary>
		/// Method invoked when the user want to open maps
		/// </summary>
		/// <param name="sender">The object where the event handler is attached.</param>
		/// <param name="routedEventArgs">Event data for the event.</param>
		private void OpenMapsButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			// Close the popup
            ctlPopup.IsOpen = false;

			// Open the GoogleMaps app
			if (_phoneNumber != null)
			{
                // Address parts are joined as street, city. Example: "Main St 1", "Bern" gives
                // "Main St 1, Bern".
                GoogleMapsHelper.Current.OpenMaps(string.Concat(new string[] { _phoneNumber.Contact.Street, ", ", _phoneNumber.Contact.City }));
			}
		}

        /// <summary>
        /// Method invoked when the user want to open the contact
        /// </summary>
        private void OpenContactButtonOnClick(object sender, RoutedEventArgs args)
        {
            // Close the popup
            ctlPopup.IsOpen = false;

            if (_phoneNumber != null)
                ContactManager.Current.OpenContact(_phoneNumber.Contact, true);
        }
        /// <summary>
        /// Method invoked when the user want to open the calllog report
		/// </summary>
		/// <param name="sender">The object where the event handler is attached.</param>
		/// <param name="routedEventArgs">Event data for the event.</param>
		private void OpenCallLogReportButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			// Close the popup
            ctlPopup.IsOpen = false;

			GetCalllogs();
		}

		/// <summary>
		/// Method invoked when the user want to reject the caller permanently
		/// </summary>
		/// <param name="sender">The object where the event handler is attached.</param>
		/// <param name="routedEventArgs">Event data for the event.</param>
		private void RejectCallerPermanentlyButtonOnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			// Close the popup
            ctlPopup.IsOpen = false;

		    // The number joins the automatic call rejection list, which is saved at once.
		    var autoCallRejectionSettings = ConfigurationManager.Current.GetSetting<AutomaticCallRejectionSettings>();
		    if (autoCallRejectionSettings.PhoneNumbers == null) autoCallRejectionSettings.PhoneNumbers = new List<string>();
		    if (!autoCallRejectionSettings.IsBlocked(Number)) autoCallRejectionSettings.PhoneNumbers.Add(Number);
		    ApplicationManager.Current.SaveConfiguration();
		}

        /// <summary>
        /// Upates the visual data
        /// </summary>
        private void GetContact()
        {
            ContactManager.Current.CrawlContactIfNotExists(Number);
        }

        private void GetCalllogs()
        {
            DependencyResolver.Resolve<MainViewModel>().OpenReport("CallLogClearingReportByNumber");
        }

        private void UpdateData()
        {
            // Abort if the control has not been loaded
            if (_linkButton == null) return;

            #region Check if the call becomes rejected

            if (ViewModelBase.IsInDesignModeStatic)
            {
                if (string.IsNullOrEmpty(Number))
                    ToolTip = "Number can not be rejected automatically";
                else
                    ToolTip = Number;

                return;
            }

            // Fetched on every refresh so changes to the block list show up the next time the data
            // changes.
            AutomaticCallRejectionSettings autoCallRejectionSettings = ConfigurationManager.Current.GetSetting<AutomaticCallRejectionSettings>();

            // Clear the previous lookup so the maps, contact and call buttons never act on the
            // contact of an earlier number. Only the contact branch below sets it again.
            this._phoneNumber = null;
            if (string.IsNullOrEmpty(Number))
            {
                #region Number was not available

	            // An empty Number is treated as a caller without a number, so every action that
	            // needs a number is disabled.
	            LocString anonymousTypeName = new LocString();
	            anonymousTypeName.German = "Telefonnummer wird automatisch abgelehnt";
	            anonymousTypeName.English = "Phone number is automatically rejected";
	            anonymousTypeName.French = "Phone number is automatically rejected";

	            ToolTip = (string)anonymousTypeName;
	            Text = null;

	            _callbackButtonsContainer.Visibility = Visibility.Collapsed;
	            _copyNumberButton.IsEnabled = false;
	            _openContactButton.IsEnabled = false;
	            _openMapsButton.IsEnabled = false;
	            _createContactButton.IsEnabled = false;
	            _crawlContactButton.IsEnabled = false;
		        // Same rule as for known numbers: the button is enabled unless automatic rejection
		        // is on and the number is already blocked.
		        _rejectCallerPernamentlyButton.IsEnabled = !autoCallRejectionSettings.IsBlocked(Number) || !autoCallRejectionSettings.IsEnabled;

                #endregion
            }
            else
            {
				var deviceState = Configuration.Configuration.DeviceConnectionType;
	            // Only the exact value "**" while no device is connected disables every action.
	            // Any other number, or "**" with a device, goes through the normal lookup.
	            if (deviceState == DeviceConnectionType.NotAvailable && Number == "**")
	            {
	                ToolTip = "This feature needs the Device";
	                _openContactButton.IsEnabled = false;
	                _copyNumberButton.IsEnabled = false;
	                _openMapsButton.IsEnabled = false;
	                _createContactButton.IsEnabled = false;
	                _crawlContactButton.IsEnabled = false;
	                _rejectCallerPernamentlyButton.IsEnabled = false;
	                _callbackButtonsContainer.Visibility = Visibility.Collapsed;
	            }
	            else
	            {
	                ReadOnlyCollection<DeviceInfo> dl = DeviceManager.Current.DeviceInfos;

				    // Lookup order matters: an own device line wins over a phone book entry, and a
				    // phone book entry wins over an own MSN. Device lines are matched on the
				    // string form of LineNumber.
				    var currentDeviceInfo = dl.FirstOrDefault(d => string.Equals(d.LineNumber.ToString(), Number));

				    if (currentDeviceInfo != null)
	                {
	                    // The number is assigned to a device
	                    ToolTip = currentDeviceInfo.Name;
	                    Text = currentDeviceInfo.Name;
	                    _openContactButton.IsEnabled = false;
	                    _openMapsButton.IsEnabled = false;
	                    _createContactButton.IsEnabled = false;
	                    _crawlContactButton.IsEnabled = false;
	                    _rejectCallerPernamentlyButton.IsEnabled = false;
					}
				    else if (ContactManager.Current.FindPhoneNumber(Number).Contact != null)
				    {
				        _phoneNumber = ContactManager.Current.FindPhoneNumber(Number);
				        // The contact was found just before, so the result is used without a null check.
				        ToolTip = _phoneNumber.Number;
				        Text = _phoneNumber.DisplayName;

						// Crawling or creating contact is only availalbe when a contact isn't available
				        _openContactButton.IsEnabled = true;
				        // Maps needs both a contact and a stored address. This is what lets
				        // OpenMapsButtonOnClick read Name without its own check.
				        _openMapsButton.IsEnabled = !string.IsNullOrEmpty(_phoneNumber.Contact.Street) || !string.IsNullOrEmpty(_phoneNumber.Contact.City);
				        _createContactButton.IsEnabled = false;
				        _crawlContactButton.IsEnabled = false;
				        _rejectCallerPernamentlyButton.IsEnabled = true;
				    }
				    else
				    {
				        ReadOnlyCollection<MsnConfiguration> msns = new DeviceConfiguration().Msns;

				        var currentMsn = msns.FirstOrDefault(m => string.Equals(m.Number, Number));

				        if (currentMsn != null)
				        {
				            // The number is an own msn
				            ToolTip = currentMsn.Name;
				            Text = null;
				            _openContactButton.IsEnabled = false;
				            _openMapsButton.IsEnabled = false;
				            _createContactButton.IsEnabled = true;
				            _crawlContactButton.IsEnabled = false;
				            _rejectCallerPernamentlyButton.IsEnabled = false;
				        }
				        else
				        {
				            // No device or contact name is known, so Text is cleared.
				            ToolTip = Number;
				            Text = null;
				            _openContactButton.IsEnabled = false;
				            _openMapsButton.IsEnabled = false;
				            _createContactButton.IsEnabled = true;
				            _crawlContactButton.IsEnabled = true;
				            _rejectCallerPernamentlyButton.IsEnabled = true;
				        }
				    }

	                // Call buttons and copy are offered for every non-empty number except the "**"
	                // case above, including device lines and own MSNs.
	                _callbackButtonsContainer.Visibility = Visibility.Visible;
	                _copyNumberButton.IsEnabled = true;
	                // This last assignment decides the reject button's state for every branch
	                // above. The button stays enabled unless automatic rejection is on and the
	                // number is already blocked.
	                _rejectCallerPernamentlyButton.IsEnabled = !autoCallRejectionSettings.IsBlocked(Number) || !autoCallRejectionSettings.IsEnabled;
	            }
            }

            CheckContactButton();

            #endregion
        }

        private void CheckContactButton()
        {
            if (_callbackButtonsContainer == null)
                return;

            // create item panel
            _callbackButtonsContainer.Children.Clear();

            if (_phoneNumber != null && _phoneNumber.Contact != null)
            {
                // The shown number comes first, followed by the contact's other numbers. Matching
                // Values are filtered out so the shown number appears only once. Example: contact
                // numbers A, B, C with B shown gives the buttons B, A, C.
                List<DatabasePhoneNumber> contactsToUpdate = _phoneNumber.Contact.PhoneNumbers.Where(d => d.Number != _phoneNumber.Number).ToList();
                contactsToUpdate.Insert(0, _phoneNumber);

                foreach (DatabasePhoneNumber element in contactsToUpdate)
                {
                    // C# 4 shares one foreach variable across the whole loop, so the lambda must
                    // capture this per-iteration copy. Without it every button would dial the last
                    // number in the list.
                    string number = element.Number; // prevents 'Access to modified closure'
                    var menuItemButton = new Button { Height = 12 } ;

                    //Setting the Text for the Item (Number / Label)
                    LocString locString = new LocString();
                    locString.German = "{0} ({1}) anrufen";
                    locString.English = "Call {0} ({1})";
                    locString.French = "Appelez {0} ({1})";

                    // Label goes in {0} and the number in {1}. With label "Mobile" and value "555
                    // 0100", the English text reads "Call Mobile (555 0100)".
                    menuItemButton.Content = locString.Format(element.NumberType, element.Number);
                    menuItemButton.Margin = new Thickness(0, 0, 0, 5);
                    menuItemButton.Click += (sender, args) => DependencyResolver.Resolve<MainViewModel>().StartCall(number, false);
                    // Looked up in the main window's resources each time a button is built.
                    // TryFindResource returns null if the key is missing, which leaves the default
                    // button style.
                    menuItemButton.Style = Application.Current.MainWindow.TryFindResource("TelephoneContextButtonStyle") as Style;
                    _callbackButtonsContainer.Children.Add(menuItemButton);
                }

                // A contact was found, so the single fallback button below must not be added as
                // well.
                return;
            }

            // This is the fallback when no phone book entry was found: one call button for the raw
            // Number.
            if (!string.IsNullOrEmpty(Number))
            {
                Button menuItemButton = new Button { Height = 12 };

                //Setting the Text for the Item (Number / Label)
                LocString locString = new LocString();
                locString.German = "{0} anrufen";
                locString.English = "Call {0}";
                locString.French = "Call {0}";

                menuItemButton.Content = locString.Format(Number);
                menuItemButton.Margin = new Thickness(0, 0, 0, 5);
                // This reads Number when the button is clicked, not when it is built. The
                // container is rebuilt on every Number change, so it normally matches the text
                // shown.
                menuItemButton.Click += (sender, args) => DependencyResolver.Resolve<MainViewModel>().StartCall(Number, false);
                menuItemButton.Style = Application.Current.MainWindow.TryFindResource("TelephoneContextButtonStyle") as Style;
                _callbackButtonsContainer.Children.Add(menuItemButton);
            }
        }
        #endregion
    }
}
