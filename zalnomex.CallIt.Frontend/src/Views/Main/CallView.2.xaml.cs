/*
 * Code-behind for the call screen. On load it binds the CallViewModel taken from the
 * MainViewModel, subscribes to device, MSN, call-forwarding, quick-forward settings and
 * data-change events, and builds the transfer, internal-call and redial menus. OnUnloaded removes
 * the same handlers. Device, MSN and call-forwarding changes queue their menu rebuilds with
 * Dispatcher.BeginInvoke, while favorite data changes use a blocking Invoke. Digit, * and #
 * keystrokes are sent to the view model's cursor insertion, and menu items call back into the view
 * model with the device or number they were built for.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Crawler;
using zalnomex.CallIt.Frontend.DataTemplateSelectors;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Services;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensions;
using zalnomex.CallIt.Shared.Localization;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Main
{
	/// <summary>
	/// Interaction logic for CallView.xaml
	/// </summary>
	public partial class CallView
	{
		/// <summary>
		/// Set in OnLoaded and read by the key and unload handlers.
		/// </summary>
		private HotkeySettings _HotkeySettings;
		/// <summary>
		/// Null until OnLoaded runs, which is why OnPreviewKeyDown checks it before use.
		/// </summary>
		private CallViewModel _Model;
		/// <summary>
		/// Kept so that OnUnloaded detaches from the same settings instance it subscribed to.
		/// </summary>
		private QuickCallForwardSettings _QuickCallForwardSettings;

		public CallView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Opens the internal-call menu anchored to its button; the items come from
		/// CreateCallInternalContextMenu.
		/// </summary>
		private void CallInternalButton_OnClick(object sender, RoutedEventArgs e)
		{
			CallMenu.PlacementTarget = CallInternalButton;
			CallMenu.IsOpen = true;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// In the designer the resolver and the application singletons are not used, so loading
			// stops here; OnUnloaded returns on the same test, so subscriptions stay paired.
			if (DesignerProperties.GetIsInDesignMode(this))
				return;

			_Model = DependencyResolver.Resolve<MainViewModel>().CallViewModel;
			DataContext = _Model;
			_Model.ViewNotified += ModelOnViewNotified;

			_HotkeySettings = ApplicationContext.Instance.GetSetting<HotkeySettings>();
			bool focus = phoneNumberTextBox.Focus();

			_QuickCallForwardSettings = ApplicationContext.Instance.GetSetting<QuickCallForwardSettings>();
			_QuickCallForwardSettings.CollectionChanged += QuickCallForwardSettingsOnCollectionChanged;

			ProcessHandler.Instance.DevicesChanged += OnDevicesChanged;
			ProcessHandler.Instance.MsnsChanged += OnMsnsChanged;
			ProcessHandler.Instance.CallForwardingsChanged += OnCallForwardingsChanged;
			DataService.DataChanged += DataServiceOnDataChanged;

			// The menus are built after the event handlers are attached, so a change that arrives
			// during loading only queues another rebuild.
			CreateTransferContextMenu();
			CreateCallInternalContextMenu();
			BuildQuickCallForwards();
			CreateFavoritesContextMenu();

			// For an RTP connection these groups are hidden; BuildQuickCallForwards also returns
			// early for RTP, so the MSN group box is not touched twice.
			if (ApplicationContext.Instance.ConnectionType == DeviceConnectionType.Rtp)
			{
				SecondToggleButton.Visibility = Visibility.Collapsed;
				FirstGroupBox.Visibility = Visibility.Collapsed;
				SecondGroupBox.Visibility = Visibility.Collapsed;
				MsnGroupBox.Visibility = Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Only changes to the Fwp type rebuild the redial menu; Invoke blocks the raising thread
		/// until the rebuild finishes on the UI thread.
		/// </summary>
		private void DataServiceOnDataChanged(object sender, DataChangedEventArgs dataChangedEventArgs)
		{
			if (EqualityComparer<Type>.Default.Equals(dataChangedEventArgs.Type, typeof(Fwp)))
				Dispatcher.Invoke(new Action(CreateFavoritesContextMenu));
		}

		private void OnCallForwardingsChanged(object sender, EventArgs eventArgs)
		{
			Action action = BuildQuickCallForwards;
			DispatcherOperation dispatcherOperation = Dispatcher.BeginInvoke(action);
		}

		/// <summary>
		/// Runs before the text box sees the key. Setting Handled stops the text box's own input,
		/// so each digit is inserted once, through the view model, at its cursor. For example, both
		/// D5 and NumPad5 insert "5". Any other key passes through unchanged.
		/// </summary>
		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (_Model != null)
				switch (e.Key)
				{
					case Key.D0:
					case Key.NumPad0:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("0");	
						break;
					case Key.D1:
					case Key.NumPad1:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("1");
						break;
					case Key.D2:
					case Key.NumPad2:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("2");
						break;
					case Key.D3:
					case Key.NumPad3:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("3");
						break;
					case Key.D4:
					case Key.NumPad4:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("4");
						break;
					case Key.D5:
					case Key.NumPad5:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("5");
						break;
					case Key.D6:
					case Key.NumPad6:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("6");
						break;
					case Key.D7:
					case Key.NumPad7:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("7");
						break;
					case Key.D8:
					case Key.NumPad8:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("8");
						break;
					case Key.D9:
					case Key.NumPad9:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("9");
						break;
					case Key.Multiply:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("*");
						break;
					case Key.Oem2:
						e.Handled = true;
						_Model.InsertCharacterAtCursor("#");
						break;
				}
		}

		/// <summary>
		/// Detaches every handler attached in OnLoaded; if the view loads again, OnLoaded attaches
		/// them afresh.
		/// </summary>
		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			if (DesignerProperties.GetIsInDesignMode(this))
				return;

			ProcessHandler.Instance.DevicesChanged -= OnDevicesChanged;
			ProcessHandler.Instance.MsnsChanged -= OnMsnsChanged;
			ProcessHandler.Instance.CallForwardingsChanged -= OnCallForwardingsChanged;
			_QuickCallForwardSettings.CollectionChanged -= QuickCallForwardSettingsOnCollectionChanged;
			DataService.DataChanged -= DataServiceOnDataChanged;
			_Model.ViewNotified -= ModelOnViewNotified;
		}

		/// <summary>
		/// Only Focus notifications are acted on; the focus result is ignored.
		/// </summary>
		private void ModelOnViewNotified(object sender, ViewNotificationEventArgs args)
		{
			if (args.Type == ViewNotificationType.Focus)
			{
// ReSharper disable once UnusedVariable
				bool focus = phoneNumberTextBox.Focus();
			}
		}

		/// <summary>
		/// Both device menus use the same active-device filter, so they are rebuilt together.
		/// </summary>
		private void OnDevicesChanged(object sender, EventArgs e)
		{
			Action action = () =>
				{
					CreateTransferContextMenu();
					CreateCallInternalContextMenu();
				};
			DispatcherOperation dispatcherOperation = Dispatcher.BeginInvoke(action);
		}

		private void OnMsnsChanged(object sender, EventArgs e)
		{
			Action action = BuildQuickCallForwards;
			DispatcherOperation dispatcherOperation = Dispatcher.BeginInvoke(action);
		}

		/// <summary>
		/// Unlike the ProcessHandler events, this rebuild runs directly on the thread that raised
		/// the collection change.
		/// </summary>
		private void QuickCallForwardSettingsOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
		{
			BuildQuickCallForwards();
		}

		/// <summary>
		/// Passes the setting's contact name, mode and target number, plus the enable flag, to the
		/// view model; the second argument is always 0 here.
		/// </summary>
		private void QuickCallForwardButtonOnClick(QuickCallForwardSetting setting, bool enable)
		{
			bool value = enable;
			string destinationDisplayName = setting.ContactName;
			string destinationNumber = setting.ToNumber;
			QuickCallForwardMode useUserIdAsNumber = setting.Mode;

			_Model.ActivateDeactivateQuickCallForward(destinationDisplayName, 0, value, useUserIdAsNumber, destinationNumber);
		}

		private void TransferCallInternalButton_OnClick(object sender, RoutedEventArgs e)
		{
			TransferMenu.PlacementTarget = TransferCallButton;
			TransferMenu.IsOpen = true;
		}

		/// <summary>
		/// Rebuilds the internal-call menu from scratch. Only active devices of the four listed
		/// types qualify. With none, the menu gets a single localized placeholder, and the ManAl
		/// entry is not added. Otherwise it gets one item per device and then the ManAl entry, so
		/// two matching devices give three items.
		/// </summary>
		private void CreateCallInternalContextMenu()
		{
			CallMenu.Items.Clear();

			var selectableDevices = ProcessHandler.Instance.Devices.Where(d => d.IsActive && (d.DeviceType == UserDeviceType.Mtg || d.DeviceType == UserDeviceType.Ud || d.DeviceType == UserDeviceType.Hi || d.DeviceType == UserDeviceType.Wi)).ToList();
			if (selectableDevices.Count() == 0)
			{
				var items = CallMenu.Items;
				var menuItem = new ZalnomexMenuItem();
				LocString noDevicesToTransferLocString = DependencyResolver.Resolve<LocString>();
				noDevicesToTransferLocString.SetKey("NoDevicesToTransferLocKey");
				noDevicesToTransferLocString.SetValue("NoDevicesToTransferLocKey");
				noDevicesToTransferLocString.SetValue("NoDevicesToTransferLocKey");
				menuItem.Header = noDevicesToTransferLocString;
				int num = items.Add(menuItem);
				return;
			}

			foreach (DeviceInfo device in selectableDevices)
			{
				var menuItem = new ZalnomexMenuItem();
				if (!string.IsNullOrEmpty(device.Alias))
					menuItem.Header = device.Alias;
				else
					menuItem.Header = device.Nid.GetLocString();
				// The icon geometry is looked up by the device type's name, so each selectable
				// type needs an application resource with that exact key.
				var path = new Path
					{
						Data = (Geometry)Application.Current.FindResource(device.DeviceType.ToString()),
						Width = 16,
						Height = 16,
						Fill = new SolidColorBrush(Windows8Palette.Palette.AccentColor),
						Stretch = Stretch.Uniform,
						Opacity = 0.8
					};
				menuItem.Icon = path;
				// A local copy gives each click handler its own device.
				DeviceInfo d = device;
				menuItem.Click += (sender, args) => _Model.CallInternal(d.Nid);
				var num = CallMenu.Items.Add(menuItem);
			}

			// Appended after the device items, so the ManAl transfer is always the last entry.
			var itemsToManuAlMenuItem = new ZalnomexMenuItem();
			LocString toManuAlLocString = DependencyResolver.Resolve<LocString>();
			toManuAlLocString.SetKey("ToManuAlLocKey");
			toManuAlLocString.SetValue("ToManuAlLocKey");
			toManuAlLocString.SetValue("ToManuAlLocKey");
			itemsToManuAlMenuItem.Header = toManuAlLocString;
			var toManuAlPath = new Path
				{
					Data = (Geometry)Application.Current.FindResource(UserDeviceType.ManAl.ToString()),
					Width = 16,
					Height = 16,
					Fill = new SolidColorBrush(Windows8Palette.Palette.AccentColor),
					Stretch = Stretch.Uniform,
					Opacity = 0.8
				};
			itemsToManuAlMenuItem.Icon = toManuAlPath;
			itemsToManuAlMenuItem.Click += (sender, args) => _Model.TransferCallToManAl();
			var itemsToManuAlMenuItemResult = CallMenu.Items.Add(itemsToManuAlMenuItem);
		}

		/// <summary>
		/// Rebuilds the redial menu. It reads the 40 newest call log rows with Direction 1, reduces
		/// them to distinct numbers and keeps at most ten. An empty result disables the redial
		/// button and leaves the menu empty. The DataService is disposed when the using block ends.
		/// </summary>
		private void CreateFavoritesContextMenu()
		{
			RedialMenu.Items.Clear();

			using (var dataService = new DataService())
			{
				IQueryable<CallLog> favoriteCalls = dataService.CreateQuery<CallLog>().Where(c => c.Direction == 1).OrderByDescending(cl => cl.Date).Take(40);
				var tempData = favoriteCalls.Select(cl => new {cl.ToNumber, cl.Date}).ToList();
				var data = tempData.Distinct(t => t.ToNumber).Take(10).ToList();
				if (!data.Any())
				{
					RedialButton.IsEnabled = false;
					return;
				}

				RedialButton.IsEnabled = true;

				foreach (var favorite in data)
				{
					var menuItem = new ZalnomexMenuItem();
					string nameOrNumber = favorite.ToNumber;
					DateTime favoriteCallLogDate = favorite.Date;
					var favoriteNumber = PhoneAndVoIPNumberHelper.Instance.ToCanonicalNumber(nameOrNumber);
					DateTime now = DateTime.Now;
					string dateToShow;
					// Dates from today use the localized "today" format. Dates within the last
					// seven days, by IsOlderThan, show only the weekday abbreviation ("ddd").
					// Older dates use the default full date-time string.
					if (favoriteCallLogDate.Date == now.Date)
					{
						var dateLocString = DependencyResolver.Resolve<LocString>();
						dateLocString.SetKey("TodayOnlyLocKey");
						dateLocString.SetValue("TodayOnlyLocKey");
						dateLocString.SetValue("TodayOnlyLocKey");
						dateToShow = dateLocString.Format(favoriteCallLogDate);
					}
					else if (!favoriteCallLogDate.Date.IsOlderThan(TimeSpan.FromDays(7)))
						dateToShow = favoriteCallLogDate.ToString("ddd");
					else
						dateToShow = favoriteCallLogDate.ToString();

					// The date block is added first and docked right. Because LastChildFill is
					// set, the number block, added last, fills the rest of the width, which keeps
					// dates right-aligned.
					var dockPanel = new DockPanel
						{
							HorizontalAlignment = HorizontalAlignment.Stretch,
							LastChildFill = true
						};
					var tb1 = new TextBlock {Text = favoriteNumber, Margin = new Thickness(0, 0, 30, 0)};
					var tb2 = new TextBlock {Text = dateToShow, Opacity = 0.5};
					tb2.HorizontalAlignment = HorizontalAlignment.Right;
					DockPanel.SetDock(tb1, Dock.Left);
					DockPanel.SetDock(tb2, Dock.Right);
					var equal = dockPanel.Children.Add(tb2);
					var add = dockPanel.Children.Add(tb1);
					menuItem.Header = dockPanel;
					menuItem.HorizontalContentAlignment = HorizontalAlignment.Stretch;
					var path = new Path
						{
							Data = (Geometry)Application.Current.FindResource("EndCall"),
							Width = 16,
							Height = 16,
							Fill = new SolidColorBrush(Windows8Palette.Palette.AccentColor),
							Stretch = Stretch.Uniform,
							Opacity = 0.8
						};
					menuItem.Icon = path;
					// Dialing uses the raw stored number rather than the canonical number shown in
					// the menu, and resolves MainViewModel when the item is clicked.
					menuItem.Click += (sender, args) => DependencyResolver.Resolve<MainViewModel>().Dial(nameOrNumber, false);
					var num = RedialMenu.Items.Add(menuItem);
				}
			}
		}

		/// <summary>
		/// With a non-RTP connection the MSN group box is collapsed here; with RTP, OnLoaded
		/// collapses it instead, so the box ends hidden in both cases.
		/// </summary>
		private void BuildQuickCallForwards()
		{
			if(ApplicationContext.Instance.ConnectionType == DeviceConnectionType.Rtp)
				return;

			MsnGroupBox.Visibility = Visibility.Collapsed;
		}

		/// <summary>
		/// Uses the same device filter as the internal-call menu, but each header goes through the
		/// StdPhoneDevice format string (alias, or else the Nid's localized name), and no ManAl
		/// entry is added.
		/// </summary>
		private void CreateTransferContextMenu()
		{
			TransferMenu.Items.Clear();

			var userDevices = ProcessHandler.Instance.Devices.Where(d => d.IsActive && (d.DeviceType == UserDeviceType.Mtg || d.DeviceType == UserDeviceType.Ud || d.DeviceType == UserDeviceType.Hi || d.DeviceType == UserDeviceType.Wi)).ToList();
			if (userDevices.Count() == 0)
			{
				var items = TransferMenu.Items;
				var menuItem = new ZalnomexMenuItem();
				LocString noDevicesToTransferLocString = DependencyResolver.Resolve<LocString>();
				noDevicesToTransferLocString.SetKey("NoDevicesToTransferLocKey");
				noDevicesToTransferLocString.SetValue("NoDevicesToTransferLocKey");
				noDevicesToTransferLocString.SetValue("NoDevicesToTransferLocKey");
				menuItem.Header = noDevicesToTransferLocString;
				int num = items.Add(menuItem);
				return;
			}

			foreach (DeviceInfo device in userDevices)
			{
				var menuItem = new ZalnomexMenuItem();
				LocString stdPhoneDeviceLocString = DependencyResolver.Resolve<LocString>();
				stdPhoneDeviceLocString.SetKey("StdPhoneDeviceLocKey");
				stdPhoneDeviceLocString.SetValue("StdPhoneDeviceLocKey");
				stdPhoneDeviceLocString.SetValue("StdPhoneDeviceLocKey");
				if (!string.IsNullOrEmpty(device.Alias))
					menuItem.Header = stdPhoneDeviceLocString.Format(device.Alias);
				else
					menuItem.Header = stdPhoneDeviceLocString.Format(device.Nid.GetLocString());
				DeviceInfo d = device;
				menuItem.Click += (sender, args) => _Model.TransferCall(d.Nid);
				var addedItem = TransferMenu.Items.Add(menuItem);
			}
		}

		/// <summary>
		/// Only Return triggers a dial, and only when CanDial accepts the current text.
		/// </summary>
		private void NumberTextBox_OnKeyDown(object sender, KeyEventArgs e)
		{
			ModifierKeys modifiers = Keyboard.Modifiers;

			if (e.Key == Key.Return)
			{
				if (this.CanDial(phoneNumberTextBox.Text))
					this.Dial(phoneNumberTextBox.Text);
			}
		}

		/// <summary>
		/// Only makes WPF re-evaluate command CanExecute states; the text argument is not used.
		/// </summary>
		public void CrawlContacts(string text)
		{
			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Instantiates the named DataTemplate resource and binds it to the crawler result; the
		/// resource must produce a FrameworkElement, or the DataContext assignment fails on null.
		/// </summary>
		private FrameworkElement BuildCrawlerResultDataTemplate(ContactCrawlerResult result)
		{
			var element = ((DataTemplate)Resources["CrawlerResultDataTemplateFrameworkElementFactory"]).LoadContent() as FrameworkElement;

			element.DataContext = result;

			return element;
		}

		/// <summary>
		/// True when the text contains the localized value for the "MSN" key.
		/// </summary>
		public bool CanCrawlContacts(string text)
		{
			string ss = text;
			LocString msn = DependencyResolver.Resolve<LocString>();
			msn.SetKey("MSN");
			msn.SetValue("MSN");
			msn.SetValue("MSN");

			return ss.Contains(msn.GetValue());
		}

		/// <summary>
		/// Opens the redial menu built by CreateFavoritesContextMenu under its button; the button
		/// is disabled when that menu has no entries.
		/// </summary>
		private void RedialingButton_OnClick(object sender, RoutedEventArgs e)
		{
			RedialMenu.PlacementTarget = RedialButton;
			RedialMenu.IsOpen = true;
		}
	}
}
