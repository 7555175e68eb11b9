/*
 * Code-behind for the call panel. On load it takes the CallViewModel held by the resolved
 * MainViewModel, makes it the data context, reads the hotkey and quick-forward settings, and
 * subscribes to device, call-log and settings events. OnUnloaded removes those subscriptions
 * again. The internal-call, transfer and redial menus and the forward toggles are each cleared and
 * rebuilt from current data whenever a matching event fires, with the rebuild run through the
 * Dispatcher. The preview key handler maps hotkeys and tone keys. A Space in the number box starts
 * a contact lookup whose results appear as a popup menu under the box.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Crawler;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.Localization;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Strings;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    /// <summary>
    /// Interaktionslogik für CallView.xaml
    /// </summary>
    public partial class CallView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Loaded in OnLoaded; OnPreviewKeyDown reads it without a null check, so it relies on the
        /// view having loaded first.
        /// </summary>
        HotkeySettings hotkeySettings;
        /// <summary>
        /// Stays null until OnLoaded runs, which is why OnUnloaded checks it before detaching.
        /// </summary>
        CallViewModel model;
        /// <summary>
        /// Each entry becomes one toggle in wrapPanel, and CollectionChanged on this collection
        /// rebuilds them.
        /// </summary>
        QuickCallForwardSettings quickCallForwardSettings;

        public CallView()
        {
            InitializeComponent();
            // Attached in the constructor rather than in OnLoaded, so it stays attached across
            // load and unload cycles and is never removed.
            this.phoneNumberBox.KeyDown += this.NumberTextBox_OnKeyDown;
        }

        private void CallButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The button path asks the model first, so nothing is dialled when the model refuses.
            if (this.model.CanCall())
            {
                this.model.Call();
            }
        }

        private void HangupButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.model.Hangup();
        }

        private void CallInternalButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The menu is anchored to the button before opening so the popup appears next to it.
            this.callMenu.PlacementTarget = this.callInternalButton;
            this.callMenu.IsOpen = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The designer has no resolver, configuration or devices, so all wiring is skipped
            // there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Uses the instance held by MainViewModel rather than a new one, so this view and
            // MainViewModel work on the same call state.
            this.model = DependencyResolver.Resolve<MainViewModel>().CallViewModel;
            this.DataContext = this.model;
            // Lets the model ask the view for focus; see ModelOnViewNotified.
            this.model.ViewNotified += this.ModelOnViewNotified;

            this.hotkeySettings = ConfigurationManager.Current.GetSetting<HotkeySettings>();

            this.phoneNumberBox.Focus();
            this.quickCallForwardSettings = ConfigurationManager.Current.GetSetting<QuickCallForwardSettings>();
            // Adding or removing a quick forward setting rebuilds the toggles.
            this.quickCallForwardSettings.CollectionChanged += QuickCallForwardSettingsOnCollectionChanged;


            // Each subscription here has a matching removal in OnUnloaded; add or remove them in
            // pairs.
            DeviceManager.Current.DevicesChanged += this.OnDevicesChanged;
            DeviceManager.Current.MsnsChanged += this.OnMsnsChanged;
            DeviceManager.Current.CallForwardingsChanged += this.OnCallForwardingsChanged;

            DataService.DataChanged += DataServiceOnDataChanged;

            // Builds the menus once from the current state; later events rebuild them.
            this.InitDevicesContextMenu();
            this.InitContextMenu();
            this.InitQuickCallForwarding();
            this.InitFavoriteNumbersContextMenu();

            // In first-launch getting-started mode, the secondary toggle and three group boxes are
            // hidden. Hidden keeps their layout space, unlike Collapsed.
            if (SplitFlapBoard.GettingStartedMode == GettingStartedMode.FirstLaunch)
            {
                this.secondToggleButton.Visibility = System.Windows.Visibility.Hidden;
                this.firstGroupBox.Visibility = System.Windows.Visibility.Hidden;
                this.secondGroupBox.Visibility = System.Windows.Visibility.Hidden;
                this.thirdGroupBox.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        private void DataServiceOnDataChanged(object sender, DataChangedEventArgs dataChangedEventArgs)
        {
            // Only call log changes matter here, because the redial menu is built from outgoing
            // call log entries.
            if (Equals(dataChangedEventArgs.EntityType, "CallLog"))
            {
                // Invoke is synchronous, so the raising thread waits until the redial menu is
                // rebuilt.
                this.Dispatcher.Invoke(new Action(this.InitFavoriteNumbersContextMenu));
            }
        }

        private void OnCallForwardingsChanged(object sender, EventArgs eventArgs)
        {
            // BeginInvoke queues the rebuild on the UI thread and returns without waiting.
            this.Dispatcher.BeginInvoke((Action)this.InitQuickCallForwarding);
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Looks up a hotkey for the current modifier state plus the pressed key; null means
            // the key is not a configured hotkey.
            var currentHotkey = this.hotkeySettings.FindSetting(Keyboard.Modifiers, e.GetKey());
            if (currentHotkey != null)
            {
                switch (currentHotkey.Name)
                {
                    case "Call":
                        // The Call hotkey acts only when the number box is not focused and its
                        // text does not match the lookup pattern; otherwise the event stays
                        // unhandled and passes on.
                        if (!this.phoneNumberBox.IsFocused)
                        {
                            if (!CanCrawlContacts(this.phoneNumberBox.Text))
                            {
                                e.Handled = true;
                                this.model.Call();
                            }
                        }
                        // Returns in every case, so a Call hotkey never falls through to tone
                        // dialling below.
                        return;
                    case "Hangup":
                        e.Handled = true;
                        this.model.Hangup();
                        return;
                }
            }

            // Outside an active call, digit keys are left alone so they reach the focused control
            // normally.
            if (!this.model.IsCallActive)
            {
                return;
            }

            // Top-row and numpad digits send the same tone, and Handled keeps them from reaching
            // the text box. For example, NumPad7 and D7 both dial "7". OemPlus sends "+" and
            // Multiply sends "*".
            switch (e.Key)
            {
                case Key.NumPad0:
                case Key.D0:
                    e.Handled = true;
                    this.model.Dial("0");
                    break;
                case Key.NumPad1:
                case Key.D1:
                    e.Handled = true;
                    this.model.Dial("1");
                    break;
                case Key.NumPad2:
                case Key.D2:
                    e.Handled = true;
                    this.model.Dial("2");
                    break;
                case Key.NumPad3:
                case Key.D3:
                    e.Handled = true;
                    this.model.Dial("3");
                    break;
                case Key.NumPad4:
                case Key.D4:
                    e.Handled = true;
                    this.model.Dial("4");
                    break;
                case Key.NumPad5:
                case Key.D5:
                    e.Handled = true;
                    this.model.Dial("5");
                    break;
                case Key.NumPad6:
                case Key.D6:
                    e.Handled = true;
                    this.model.Dial("6");
                    break;
                case Key.NumPad7:
                case Key.D7:
                    e.Handled = true;
                    this.model.Dial("7");
                    break;
                case Key.NumPad8:
                case Key.D8:
                    e.Handled = true;
                    this.model.Dial("8");
                    break;
                case Key.NumPad9:
                case Key.D9:
                    e.Handled = true;
                    this.model.Dial("9");
                    break;
                case Key.OemPlus:
                    e.Handled = true;
                    this.model.Dial("+");
                    break;
                case Key.Multiply:
                    e.Handled = true;
                    this.model.Dial("*");
                    break;
            }
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            // Removes the handlers added in OnLoaded. DataService.DataChanged is a static event,
            // and while subscribed it keeps this view referenced.
            DeviceManager.Current.DevicesChanged -= this.OnDevicesChanged;
            DeviceManager.Current.MsnsChanged -= this.OnMsnsChanged;
            DeviceManager.Current.CallForwardingsChanged -= this.OnCallForwardingsChanged;

            this.quickCallForwardSettings.CollectionChanged -= QuickCallForwardSettingsOnCollectionChanged;

            DataService.DataChanged -= DataServiceOnDataChanged;
            // Guard in case the model was never assigned.
            if (this.model != null)
            {
                this.model.ViewNotified -= this.ModelOnViewNotified;
            }
        }

        private void ModelOnViewNotified(object sender, ViewNotificationEventArgs args)
        {
            // Only the "focusTextBox" key is acted on; other notification keys are ignored.
            if (args.Key == "focusTextBox")
            {
                bool success = this.phoneNumberBox.Focus();
            }
        }

        private void OnDevicesChanged(object sender, EventArgs e)
        {
            // Both menus list the same open devices, so one queued UI action rebuilds both.
            this.Dispatcher.BeginInvoke(
                new Action(
                    delegate
                    {
                        this.InitDevicesContextMenu();
                        this.InitContextMenu();
                    }));
        }

        private void OnMsnsChanged(object sender, System.EventArgs e)
        {
            // A change in MSNs rebuilds the forward toggles.
            this.Dispatcher.BeginInvoke((Action)this.InitQuickCallForwarding);
        }

        private void QuickCallForwardSettingsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Runs on whichever thread raised the collection change, without going through the
            // Dispatcher.
            this.InitQuickCallForwarding();
        }

        private void SetCallForwarding(QuickCallForwardSetting setting, bool enable)
        {
            bool enableBool = enable;
            string msnNo = setting.MsnNo;
            string destination = setting.Destination;
            QuickCallForwardMode forwardMode = setting.CallForwardMode;
            // Passes the setting's MSN, mode and destination through unchanged. The card type
            // argument is the same constant for every quick forward.
            model.SetCallForwarding(msnNo, NativeMethods.T3UCFCARDTYPE_abstract, enableBool, forwardMode, destination);
        }

        /// <summary>
        /// One toggle per quick call forward setting: checked switches the forward on, unchecked off.
        /// </summary>
        private void InitQuickCallForwarding()
        {
            // Clearing first drops the old toggles and their handlers, so a rebuild does not add
            // duplicates.
            this.wrapPanel.Children.Clear();
            foreach (var setting in this.quickCallForwardSettings)
            {
                var toggle = new ZalnomexToggleButton();
                toggle.Content = setting.Name;
                // A per-iteration copy so each lambda captures its own setting rather than the
                // loop variable.
                var quickCallForwardSetting = setting;
                // New toggles start unchecked, so nothing is sent until the user clicks. The
                // current forwarding state is not read here.
                toggle.Checked += (sender, args) => this.SetCallForwarding(quickCallForwardSetting, true);
                toggle.Unchecked += (sender, args) => this.SetCallForwarding(quickCallForwardSetting, false);
                this.wrapPanel.Children.Add(toggle);
            }
        }

        /// <summary>
        /// During a call a key sends its tone, otherwise it is typed into the number.
        /// </summary>
        private void KeypadButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The button's Content is the key text, for example "5"; a non-string Content throws
            // InvalidCastException.
            var key = (string)((ContentControl)sender).Content;
            if (this.model.IsCallActive)
            {
                this.model.Dial(key);
            }
            else
            {
                // Appends to the number, for example "030" plus "5" gives "0305".
                this.model.Number += key;
            }
        }

        private void TransferCallInternalButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The menu is anchored to the transfer button before opening.
            this.transferMenu.PlacementTarget = this.transferButton;
            this.transferMenu.IsOpen = true;
        }

        private void InitFavoriteNumbersContextMenu()
        {
            // Cleared before the query so stale entries disappear, even when the early return
            // below runs.
            this.recentCallsMenu.Items.Clear();

            using (var dataService = DataService.Create())
            {
                // Outgoing calls only, newest first, limited to 100 rows and projected to number
                // and date before the list is built.
                var recentNumbers = dataService.CreateQuery<CallLog>()
                    .Where(c => c.Direction == CallDirection.Outgoing)
                    .OrderByDescending(c => c.Date).Take(100)
                    .Select(c => new {c.ToNumber, c.Date}).ToList();

                // Reduced to distinct numbers, then capped at 15. For example, 100 rows holding 20
                // distinct numbers give 15 entries, and 4 distinct numbers give 4.
                recentNumbers = recentNumbers.Distinct(c => c.ToNumber).Take(15).ToList();

                // With no outgoing calls, the redial button is disabled and the menu stays empty.
                if (!recentNumbers.Any())
                {
                    this.redialButton.IsEnabled = false;
                    return;
                }

                this.redialButton.IsEnabled = true;

                foreach (var recentCall in recentNumbers)
                {
                    var toNumber = recentCall.ToNumber;

                    var name = ContactManager.Current.GetPhoneNumberDisplayName(toNumber);

                    var dateTime = recentCall.Date;
                    string dateTimeDisplay;
                    // Same-day check done by comparing short date strings in the current culture.
                    if (dateTime.ToShortDateString() == DateTime.Now.ToShortDateString())
                    {
                        var labelText = new LocString();
                        labelText.SetSetLocalizedValueBinding(CommonStr.Today);
                        // The localized Today text is a format string filled with the date, so its
                        // pattern decides what is shown.
                        dateTimeDisplay = string.Format(labelText.Original(), dateTime);
                    }
                    else if (DateTime.Compare(dateTime, DateTime.Now.Subtract(new TimeSpan(7, 0, 0, 0))) > 0)
                    {
                        // Dates strictly after now minus 7 days show the abbreviated weekday name,
                        // for example "Mon".
                        dateTimeDisplay = dateTime.ToString("ddd");
                    }
                    else
                    {
                        // Older calls show the full default date and time string.
                        dateTimeDisplay = dateTime.ToString();
                    }

                    // LastChildFill makes the last added child take up the remaining width.
                    var headerPanel = new DockPanel();
                    headerPanel.HorizontalAlignment = HorizontalAlignment.Stretch;
                    headerPanel.LastChildFill = true;

                    var nameTextBlock = new TextBlock();
                    nameTextBlock.Text = name;
                    Thickness textTickness = new Thickness();
                    textTickness.Left = 10;
                    textTickness.Top = 2;
                    textTickness.Right = 10;
                    textTickness.Bottom = 2;
                    nameTextBlock.Margin = textTickness;

                    var dateTextBlock = new TextBlock();
                    dateTextBlock.Text = dateTimeDisplay;
                    dateTextBlock.Opacity = 0.6;
                    dateTextBlock.HorizontalAlignment = HorizontalAlignment.Right;

                    DockPanel.SetDock(nameTextBlock, Dock.Left);
                    DockPanel.SetDock(dateTextBlock, Dock.Right);
                    // The date is added first and docked right, and the name is added last so it
                    // fills the rest. Swapping the order would break this layout.
                    headerPanel.Children.Add(dateTextBlock);
                    headerPanel.Children.Add(nameTextBlock);

                    var item = new ZalnomexMenuItem();
                    item.Header = headerPanel;
                    item.HorizontalContentAlignment = HorizontalAlignment.Stretch;
                    
                    var icon = new Path();
                    // Resource references make the icon follow theme changes.
                    icon.SetResourceReference(Path.DataProperty, ResourceHelper.IconKeys[CustomIcon.Hook1]);
                    icon.SetResourceReference(Path.FillProperty, ResourceHelper.BrushKeys.ApplicationIcon);
                    icon.Stretch = Stretch.Uniform;
                    item.Icon = icon;

                    // Each item captures its own toNumber; a click starts the call through
                    // App.MainViewModel rather than this.model.
                    item.Click += (sender, args) => App.MainViewModel.StartCall(toNumber);

                    this.recentCallsMenu.Items.Add(item);
                }
            }
        }


        private void InitContextMenu()
        {
            this.callMenu.Items.Clear();

            // Only open devices of the four listed types qualify; ToList evaluates the filter
            // once.
            var externalDeviceInfos = DeviceManager.Current.DeviceInfos.Where(d => ExternalDevice.IsOpen(d) && (d.Type == DeviceType.Hook1 || d.Type == DeviceType.MHook1 || d.Type == DeviceType.Hook2 || d.Type == DeviceType.AteqInternal)).ToList();
            // With no qualifying device, the menu gets a single message item with no click
            // handler, and the all-devices item is not added.
            if (externalDeviceInfos.Count() == 0)
            {
                var itemCollection = this.callMenu.Items;
                var header = new ZalnomexMenuItem();
                var labelText = new LocString();
                labelText.SetSetLocalizedValueBinding(CommonStr.CmbPrintMessageNoHookAvailable);
                header.Header = labelText;
                itemCollection.Add(header);
                return;
            }

            foreach (var externalDeviceInfo in externalDeviceInfos)
            {
                var item = new ZalnomexMenuItem();
                // Falls back to the localized device type when the device has no name.
                if (!String.IsNullOrEmpty(externalDeviceInfo.Name))
                {
                    item.Header = externalDeviceInfo.Name;
                }
                else
                {
                    item.Header = EnumLocalizer.GetEnumLocalization(externalDeviceInfo.Type);
                }

                var icon = new Path();
                icon.SetResourceReference(Path.DataProperty, ResourceHelper.IconKeys[CustomIcon.Hook1]);
                icon.SetResourceReference(Path.FillProperty, ResourceHelper.BrushKeys.ApplicationIcon);
                icon.Stretch = Stretch.Uniform;
                item.Icon = icon;

                // The call goes by device type, so two open devices of the same type trigger the
                // same call.
                item.Click += (sender, args) => this.model.CallInternal(externalDeviceInfo.Type);
                this.callMenu.Items.Add(item);
            }

            // Whenever at least one device qualifies, an item that calls all internal devices is
            // added at the end.
            var allDevicesItem = new ZalnomexMenuItem();
            var allDevicesHeaderLabelText = new LocString();
            allDevicesHeaderLabelText.SetSetLocalizedValueBinding(CommonStr.AtAllInternalDevices);
            allDevicesItem.Header = allDevicesHeaderLabelText;
            var allDevicesIcon = new Path();
            allDevicesIcon.SetResourceReference(Path.DataProperty, ResourceHelper.IconKeys[CustomIcon.Hook1]);
            allDevicesIcon.SetResourceReference(Path.FillProperty, ResourceHelper.BrushKeys.ApplicationIcon);
            allDevicesIcon.Stretch = Stretch.Uniform;
            allDevicesItem.Icon = allDevicesIcon;

            allDevicesItem.Click += (sender, args) => this.model.CallInternalAllDevices();
            this.callMenu.Items.Add(allDevicesItem);
        }

        private void InitDevicesContextMenu()
        {
            this.transferMenu.Items.Clear();

            // Same filter as InitContextMenu, so both menus list the same devices.
            var externalDeviceInfos = DeviceManager.Current.DeviceInfos.Where(d => ExternalDevice.IsOpen(d) && (d.Type == DeviceType.Hook1 || d.Type == DeviceType.MHook1 || d.Type == DeviceType.Hook2 || d.Type == DeviceType.AteqInternal))
                .ToList();
            if (externalDeviceInfos.Count() == 0)
            {
                var itemCollection = this.transferMenu.Items;
                var header = new ZalnomexMenuItem();
                var labelText = new LocString();
                labelText.SetSetLocalizedValueBinding(CommonStr.CmbPrintMessageNoHookAvailable);
                header.Header = labelText;
                itemCollection.Add(header);
                return;
            }

            foreach (var externalDeviceInfo in externalDeviceInfos)
            {
                var item = new ZalnomexMenuItem();
                var labelText = new LocString();
                labelText.SetSetLocalizedValueBinding(CommonStr.TransferTo);
                if (!String.IsNullOrEmpty(externalDeviceInfo.Name))
                {
                    // The localized TransferTo text is used as a format string with the device
                    // name as its argument.
                    item.Header = string.Format(labelText.Original(), externalDeviceInfo.Name);
                }
                else
                {
                    item.Header = string.Format(labelText.Original(), EnumLocalizer.GetEnumLocalization(externalDeviceInfo.Type));
                }

                item.Click += (sender, args) => this.model.TransferCallInternal(externalDeviceInfo.Type);
                this.transferMenu.Items.Add(item);
            }
        }

        private void NumberTextBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            var mod = Keyboard.Modifiers;

            // Only a plain Space triggers a lookup; Space with any modifier is ignored.
            if (mod == ModifierKeys.None)
            {
                if (e.Key == Key.Space)
                {
                    // Handled stays false, so the space still reaches the box as typed input.
                    if (this.CanCrawlContacts(this.phoneNumberBox.Text) == true)
                    {
                        CrawlContacts(this.phoneNumberBox.Text);
                    }
                }
            }
        }


        public void CrawlContacts(string text)
        {
            var contactCrawlerSettings = ConfigurationManager.Current.GetSetting<ContactCrawlerSettings>();

            // With auto-detect off, nothing happens, not even an activity entry.
            if (contactCrawlerSettings.AutoDetect == false)
            {
                return;
            }

            var displayText = text;
            var identifierText = new LocString();
            identifierText.SetSetLocalizedValueBinding(CommonStr.Identifier);

            // Matched against the localized Identifier pattern. Groups 1 and 2 are joined into the
            // query; on a failed match both values are empty strings.
            var match = Regex.Match(displayText, identifierText.Original());

            var areaCode = match.Groups[1].Value;
            var number = match.Groups[2].Value;

            var phoneFormattedText = new LocString();
            phoneFormattedText.SetSetLocalizedValueBinding(CommonStr.PhoneFormatted);
            // The activity is created before the crawl and completed in the callback whatever the
            // result.
            var activity = new Activity("ContactCrawler", string.Format(phoneFormattedText.Original(), text));

            // The continuation's thread is not fixed here, so all UI work inside it goes through
            // Dispatcher.Invoke.
            var crawl = ContactCrawler.Current.CrawlContactsAsync(areaCode + number);
            crawl.Completed(() =>
            {
                activity.Complete();
                var results = crawl.Result;
                // A null or empty result shows a single "no contacts found" item instead.
                if (results != null && results.Any())
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // A new menu on each lookup, anchored below the number box and at least as
                        // wide as the box.
                        var contextMenu = new ZalnomexContextMenu();
                        contextMenu.PlacementTarget = this.phoneNumberBox;
                        contextMenu.Placement = PlacementMode.Bottom;

                        foreach (var crawlerResult in results)
                        {
                            var item = new ZalnomexMenuItem();
                            item.Header = CreateCrawlResultItem(crawlerResult);
                            var icon = new Path();
                            icon.SetResourceReference(Path.DataProperty, ResourceHelper.IconKeys[CustomIcon.Hook1]);
                            icon.SetResourceReference(Path.FillProperty, ResourceHelper.BrushKeys.ApplicationIcon);
                            icon.Stretch = Stretch.Uniform;
                            item.Icon = icon;

                            item.Click += (o, eventArgs) =>
                            {
                                // Choosing a result replaces the number and sets the tooltip to
                                // "Name - number".
                                this.phoneNumberBox.Number = crawlerResult.PhoneNumber;
                                this.phoneNumberBox.ToolTip = crawlerResult.Name + " - " + crawlerResult.PhoneNumber;
                            };
                            contextMenu.Items.Add(item);
                        }

                        contextMenu.MinWidth = this.phoneNumberBox.ActualWidth;
                        contextMenu.IsOpen = true;
                    }));
                }
                else
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        var contextMenu = new ZalnomexContextMenu();
                        var item = new ZalnomexMenuItem();
                        var labelText = new LocString();
                        labelText.SetSetLocalizedValueBinding(CommonStr.NoContactsFound);
                        item.Header = labelText;
                        var icon = new Path();
                        icon.SetResourceReference(Path.DataProperty, ResourceHelper.IconKeys[CustomIcon.Hook1]);
                        icon.SetResourceReference(Path.FillProperty, ResourceHelper.BrushKeys.ApplicationIcon);
                        icon.Stretch = Stretch.Uniform;
                        item.Icon = icon;
                        contextMenu.Items.Add(item);
                        contextMenu.Placement = PlacementMode.Bottom;
                        contextMenu.PlacementTarget = this.phoneNumberBox;
                        contextMenu.MinWidth = this.phoneNumberBox.ActualWidth;
                        contextMenu.IsOpen = true;
                    }));
                }
            });
        }

        private FrameworkElement CreateCrawlResultItem(ContactCrawlerResult contactCrawlerResult)
        {
            // Builds one template instance per result; the DataContext lets the template's
            // bindings show the result's fields.
            var resultItem = ((DataTemplate)this.Resources["CrawlResultItemTemplate"]).LoadContent() as FrameworkElement;
            resultItem.DataContext = contactCrawlerResult;
            return resultItem;
        }

        /// <summary>
        /// True when the text matches the localized Identifier pattern. Both the Space lookup and
        /// the Call hotkey use it to treat such text as a lookup query rather than a number.
        /// </summary>
        public bool CanCrawlContacts(string text)
        {
            var displayText = text;
            var identifierText = new LocString();
            identifierText.SetSetLocalizedValueBinding(CommonStr.Identifier);
            var result = Regex.IsMatch(displayText, identifierText.Original());
            return result;
        }

        private void RedialingButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The menu is anchored to the redial button before opening.
            this.recentCallsMenu.PlacementTarget = this.redialButton;
            this.recentCallsMenu.IsOpen = true;
        }
    }
}
