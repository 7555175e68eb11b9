/*
 * Main window code-behind: it binds to a resolved MainViewModel, keeps the tab control and the
 * model's SelectedView in step, and hides to the tray instead of closing until CloseView or the
 * trial-end handler approves the close. The constructor subscribes to model events. Loaded reads
 * MainViewSettings and builds the tray icon, its menu and the profile menu. Each activation queues
 * InitializeApplication at idle, but only its first run does any work: it starts phone-connection
 * setup, initializes the model and, on first start, chains the dial-settings, contacts and welcome
 * notices once the device reports ready. The model's Initialized event then handles command-line
 * arguments and restores persisted layout.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using InstanceHolders;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Frontend.Components.Notices;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.Profiles;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Frontend.Views.ContactTransfer;
using zalnomex.CallIt.Frontend.Views.Settings;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.ReplyAssistant.Core.Tools.Updates;
using System.Windows.Forms;
using zalnomex.CallIt.Frontend.Tools;
using Telerik.Windows.Persistence.Storage;
using Application=System.Windows.Application;
using ContextMenu=System.Windows.Forms.ContextMenu;
using MenuItem=System.Windows.Forms.MenuItem;
using MessageBox=System.Windows.MessageBox;
using SelectionChangedEventArgs=System.Windows.Controls.SelectionChangedEventArgs;
using Telerik.Windows.Controls;
using ToolTipIcon=System.Windows.Forms.ToolTipIcon;
using AsyncOperation=zalnomex.CallIt.Shared.Async.AsyncOperation;

namespace zalnomex.CallIt.Frontend.Views.Main
{
	public partial class MainView
	{
		private static readonly NLog.Logger logger=NLog.LogManager.GetLogger("");
		/// <summary>
		/// Guards the check-and-set of isInitializationStarted in InitializeApplication; being
		/// static, it is shared by every MainView instance.
		/// </summary>
		private static readonly object initializationLock=new object();
		/// <summary>
		/// Startup activity created in the constructor and completed in OnModelInitialized once the
		/// model has initialized.
		/// </summary>
		private readonly Activity activity;
		private readonly MainViewModel model;
		/// <summary>
		/// While false, MainView_OnClosing cancels any close and hides to the tray instead; only
		/// CloseView and TrialSessionEnded set it.
		/// </summary>
		private bool approveCloseView;
		/// <summary>
		/// Set by CloseView so that a ShowView arriving during shutdown does not show the window
		/// again.
		/// </summary>
		private bool isClosing;
		/// <summary>
		/// Limits the minimize balloon tip to the first HideView of this window instance.
		/// </summary>
		private bool isHideToolTipShowed;
		/// <summary>
		/// Set once under initializationLock; later calls to InitializeApplication return at the
		/// guard.
		/// </summary>
		private bool isInitializationStarted;
		/// <summary>
		/// Assigned in MainView_OnLoaded; MainView_OnClosing and CloseSplashScreenAndActivate
		/// dereference it, so both rely on Loaded having run.
		/// </summary>
		private MainViewSettings settings;

		public MainView()
		{
			model=DependencyResolver.Resolve<MainViewModel>();
			ProfileManager=DependencyResolver.Resolve<ProfileManager>();
			// DataContext is set before InitializeComponent, so bindings created while loading the
			// markup resolve against the model from the start.
			DataContext=model;
			InitializeComponent();
			// Lets the view model request a close ("Close") or bring the window forward ("Focus")
			// without holding a reference to the window.
			Components.Mvvm.Notification.Bind(this,"Close",CloseNotification_OnNotified);
			Components.Mvvm.Notification.Bind(this,"Focus",ShowNotification_OnNotified);
			// Zero delay while starting; InitializeApplication raises it to one second after
			// startup work has been handed off.
			ActivitiesSection.DisplayDelay=TimeSpan.Zero;
			StatusBorder.Visibility=Visibility.Collapsed;
			Title=string.Format("CallIt {0}",Activation.VersionText);
			var activityDescription=new LocString();
			activityDescription.SetLocalization("de","Anwendung wird gestartet...");
			activityDescription.SetLocalization("en","Starting application...");
			activityDescription.SetLocalization("it","Starting application...");
			activity=new Activity(@"INITIALIZING",activityDescription.ToString());
			// ModelOnInitialized only posts OnModelInitialized to the dispatcher, so the follow-up
			// work runs on the UI thread.
			model.Initialized+=ModelOnInitialized;
			model.PropertyChanged+=ModelOnPropertyChanged;
			// The Call tab is the start view.
			MainTabControl.SelectedItem=CallTab;
		}

		public ProfileManager ProfileManager{get;set;}

		/// <summary>
		/// Order matters: persisted control state is saved, the closing flags are set so
		/// MainView_OnClosing lets the close through and ShowView ignores late requests, the tray
		/// icon is closed, and Close then leads to MainView_OnClosed, which shuts the application
		/// down.
		/// </summary>
		public void CloseView()
		{
			// Counterpart of the LoadFromStorage call in OnModelInitialized.
			var provider=new IsolatedStorageProvider();
			provider.SaveToStorage();
			isClosing=true;
			approveCloseView=true;
			ApplicationNotificationIcon.Current.Close();
			Close();
		}

		/// <summary>
		/// Minimizes, hides and removes the window from the taskbar, leaving only the tray icon;
		/// reached from an unapproved close and from minimizing.
		/// </summary>
		public void HideView()
		{
			WindowState=WindowState.Minimized;
			Hide();
			ShowInTaskbar=false;

			if(!isHideToolTipShowed)
			{
				var icon=ApplicationNotificationIcon.Current;
				var timeoutMilliseconds=4000;
				var titleText=new LocString();
				titleText.SetLocalization("de","Programm minimiert");
				titleText.SetLocalization("en","Program minimized");
				titleText.SetLocalization("it","Program minimized");
				var title=titleText.ToString();
				var text=new LocString();
				text.SetLocalization("de",@"Das Fenster wurde minimiert. Das Programm kann über das Symbol im System-Tray wieder geöffnet werden.");
				text.SetLocalization("en",@"The window has been minimized. The program can be reopened via the icon in the system tray.");
				text.SetLocalization("it",@"The window has been minimized. The program can be reopened via the icon in the system tray.");
				var icontype=ToolTipIcon.Info;
				// Shows a 4000 ms info balloon; the flag below keeps it from appearing again.
				icon.ShowBalloonTip(timeoutMilliseconds,title,text.ToString(),icontype);
				isHideToolTipShowed=true;
			}
		}

		/// <summary>
		/// Only the first key/value pair is examined. "/show" shows the window, "/call" dials the
		/// value as given, "/action" dials a cleaned value, and any other key is ignored. Called
		/// from OnModelInitialized, so the model is already initialized.
		/// </summary>
		public void ProcessCommandLineArguments()
		{
			logger.Trace("ProcessCommandLineArguments");
			var arguments=Program.CommandLineArguments;

			if(arguments==null||arguments.Count==0)
			{
				logger.Trace("empty");
				return;
			}

			logger.Trace(string.Format("arguments: {0}",string.Join(";",arguments.Select(n=>string.Format("{0}={1}",n.Key,n.Value)).ToArray())));
			var pair=arguments.First();
			var action=pair.Key;

			if(action=="/show")
			{
				ShowView();
				return;
			}

			if(action=="/call")
			{
				model.StartCall(pair.Value,true);
				return;
			}

			if(action!="/action")
			{
				return;
			}

			var destination=pair.Value;

			// A value ending in a slash or backslash has every slash and backslash removed and is
			// then passed through PhoneDigitsOnly; e.g. "0301234/" becomes "0301234" before that
			// call. A value without a trailing slash is dialed unchanged.
			if(destination.EndsWith(@"\"))
			{
				destination=destination.Replace(@"\","");
				destination=destination.Replace(@"/","");
				destination=destination.PhoneDigitsOnly();
			}
			else if(destination.EndsWith(@"/"))
			{
				destination=destination.Replace(@"/","");
				destination=destination.Replace(@"\","");
				destination=destination.PhoneDigitsOnly();
			}

			model.StartCall(destination,true);
		}

		public void ShowView()
		{
			ShowView(null);
		}

		/// <summary>
		/// Dispatcher.Invoke lets any thread call this; the caller blocks until the window has been
		/// shown.
		/// </summary>
		public void ShowView(Nullable<Frontend.ViewModels.Main.View> view)
		{
			Dispatcher.Invoke(new Action(ApplyViewSelection));
			void ApplyViewSelection()
			{
				if(isClosing)
				{
					return;
				}

				// The selected tab is read before showing so it can be reselected when no view is
				// requested.
				var item=MainTabControl.SelectedItem as ZalnomexTabItem;
				// Setting Topmost true and then false pulls the window in front of other windows
				// without leaving it always on top.
				Topmost=true;
				Show();
				WindowState=WindowState.Normal;
				Activate();
				Topmost=false;
				ShowInTaskbar=true;

				if(view.HasValue)
				{
					// Setting SelectedView raises PropertyChanged, and ModelOnPropertyChanged then
					// selects the matching tab through SwitchViews.
					model.SelectedView=view.Value;
					return;
				}

				MainTabControl.SelectedItem=item;
			}
		}

		/// <summary>
		/// Called from the menu items built in UpdateProfiles; the returned task is not awaited
		/// here.
		/// </summary>
		private void ApplyProfile(ConfigurationProfile profile)
		{
			var task=ProfileManager.ApplyProfile(profile);
		}

		private void CloseMenuItemOnClick(object sender,EventArgs args)
		{
			CloseView();
		}

		private void CloseNotification_OnNotified(object sender,Components.Mvvm.ViewNotificationEventArgs e)
		{
			CloseView();
		}

		/// <summary>
		/// The main menu's entries name what they open in their Tag; any other Tag is a report name.
		/// </summary>
		private void MainMenuItem_OnClick(object sender,Telerik.Windows.ZalnomexRoutedEventArgs e)
		{
			// The Tag is cast to string; a sender that is not a FrameworkElement or a non-string
			// Tag throws InvalidCastException, and a null Tag falls through to OpenReport(null).
			var action=(string)((FrameworkElement)sender).Tag;
			switch(action)
			{
				case "ContactManager": model.OpenContactManagerView(); break;
				case "SpeedCall": SpeedCallView.ShowView(); break;
				case "SpeedCallManager": model.OpenSpeedCallManagerView(); break;
				case "ContactTransfer": model.OpenContactTransferView(); break;
				case "ImportExport": model.OpenImportExportView(); break;
				case "CreateBackup": model.CreateBackup(); break;
				case "RestoreBackup": model.RestoreBackup(); break;
				case "Settings": model.OpenSettingsView(); break;
				case "Configuration": model.OpenConfigurationView(); break;
				case "ProfileManager": model.OpenProfileManagerView(); break;
				case "ChangeDeviceConnection": model.OpenChangeDeviceConnectionView(); break;
				case "ResetToFactoryDefaults": model.ResetToFactoryDefaults(); break;
				case "CheckForUpdate": model.CheckForUpdate(); break;
				case "Manual": model.OpenManual(); break;
				case "Website": model.OpenWebsite(); break;
				case "About": model.ShowAboutView(); break;
				case "Debug": new DebugView().Show(); break;
				// Exit goes through CloseView, so the window really closes instead of hiding to
				// the tray.
				case "Exit": CloseView(); break;
				default: model.OpenReport(action); break;
			}
		}

		private void Hyperlink_OnRequestNavigate(object sender,RequestNavigateEventArgs e)
		{
			// The link URI is handed to Process.Start, which opens it with the shell's default
			// handler.
			var process=Process.Start(e.Uri.AbsoluteUri);
		}

		/// <summary>
		/// Queued at idle priority on every activation; the lock and flag ensure the body below
		/// runs once.
		/// </summary>
		private void InitializeApplication()
		{
			lock(initializationLock)
			{
				if(isInitializationStarted)
				{
					return;
				}

				logger.Trace("InitializeApplication");
				// Set inside the lock before any work, so a concurrent second call sees it and
				// returns.
				isInitializationStarted=true;
			}

			var appSettings=DependencyResolver.Resolve<IConfigurationManager>().GetSetting<ApplicationSettings>();
			var startupDescription=new LocString();
			startupDescription.SetLocalization("de","Telefonanbindung wird initialisiert...");
			startupDescription.SetLocalization("en","Initializing phone connection...");
			startupDescription.SetLocalization("it","Initializing phone connection...");
			var startupActivity=new Activity(@"INITIALIZING",startupDescription.ToString());
			// Initializes the phone manager and completes the startup activity, then posts to the
			// UI thread because notices are UI objects. On failure the splash screen is closed and
			// a global notice is added.
			var phoneManagerOperation=new AsyncOperation(operation=>
			{
				var phoneManagerReady=ApplicationManager.Current.InitializePhoneManager();
				startupActivity.Complete();
				Dispatcher.BeginInvoke(new Action(()=>
				{
					if(!phoneManagerReady)
					{
						SplashScreenWindow.CloseSplashScreen();
						var tracker=NoticeTracker.Current;
						var notice=new Notice();
						notice.Scope="global";
						var title=new LocString();
						title.SetLocalization("de","Telefonanbindung nicht verfügbar");
						title.SetLocalization("en","Phone connection not available");
						title.SetLocalization("it","Phone connection not available");
						notice.Title=title.ToString();
						var content=new LocString();
						content.SetLocalization("de","Die Telefonanbindung konnte nicht initialisiert werden. Bitte prüfen Sie die Einstellungen.");
						content.SetLocalization("en","The phone connection could not be initialized. Please check the settings.");
						content.SetLocalization("it","The phone connection could not be initialized. Please check the settings.");
						notice.Content=content;
						tracker.AddNotice(notice);
					}
				}));
			});
			// The model's Initialized event, subscribed in the constructor, is what leads to
			// OnModelInitialized.
			model.Initialize();

			// On first start the splash closes at once, and the dial-settings check waits for
			// DeviceController.Ready so that DialParameters can be read.
			if(appSettings.IsFirstStart)
			{
				SplashScreenWindow.CloseSplashScreen();
				// Initialized to null first so the lambda can refer to itself and unsubscribe,
				// making it a one-shot handler posted to the UI thread.
				EventHandler splashClosedHandler=null;
				splashClosedHandler=(sender,args)=>
				{
					DeviceController.Current.Ready-=splashClosedHandler;
					Dispatcher.BeginInvoke(new Action(()=>CheckDialSettings(appSettings)));
				};
				DeviceController.Current.Ready+=splashClosedHandler;
			}

			Tools.Updates.UpdateNotifier.Start();
			ActivitiesSection.DisplayDelay=TimeSpan.FromSeconds(1);
			// ApplicationIdle priority lets pending UI work finish before the splash closes and
			// the window is activated.
			Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,new Action(CloseSplashScreenAndActivate));
		}

		/// <summary>
		/// Copies the device's dial codes into DialSettings. Example: CountryCode "49" and AreaCode
		/// "30" give "+49" and "030", settings count as complete and CheckContacts runs directly.
		/// If either code is empty or DialParameters is null, the settings notice is shown first
		/// and CheckContacts follows when it completes.
		/// </summary>
		private void CheckDialSettings(ApplicationSettings appSettings)
		{
			var dialParameters=DeviceController.Current.DialParameters;
			var dialSettingsComplete=false;

			if(dialParameters!=null)
			{
				var dialSettings=DependencyResolver.Resolve<IConfigurationManager>().GetSetting<DialSettings>();

				if(!string.IsNullOrEmpty(dialParameters.CountryCode))
				{
					dialSettings.DialingCodesCountry=string.Format("+{0}",dialParameters.CountryCode);
				}

				if(!string.IsNullOrEmpty(dialParameters.AreaCode))
				{
					dialSettings.DialingCodesArea=string.Format("0{0}",dialParameters.AreaCode);
				}

				// Partial codes are still written: with only a CountryCode, DialingCodesCountry is
				// updated but the settings count as incomplete.
				dialSettingsComplete=!string.IsNullOrEmpty(dialParameters.CountryCode)&&!string.IsNullOrEmpty(dialParameters.AreaCode);
			}

			if(dialSettingsComplete)
			{
				ApplicationManager.Current.SaveConfiguration();
			}

			if(!dialSettingsComplete)
			{
				var continuation=ShowSettingsNotice().ContinueWith(CheckContacts);
			}
			else
			{
				CheckContacts();
			}

			// Cleared before the notice chain finishes, so the first-start chain runs once however
			// the user responds.
			appSettings.IsFirstStart=false;
			ApplicationManager.Current.SaveConfiguration();
		}

		private void CheckContacts()
		{
			bool hasContacts;

			// The data service is disposed before any notice is shown; only the existence of a
			// contact is queried.
			using(var dataService=new DataService())
			{
				hasContacts=dataService.CreateQuery<Contact>().Any();
			}

			if(!hasContacts)
			{
				var continuation=ShowContactTransferNotice().ContinueWith(ShowStartNotice);
				return;
			}

			ShowStartNotice();
		}

		private void MainView_OnActivated(object sender,EventArgs e)
		{
			// Activation fires often; InitializeApplication's guard turns every call after the
			// first into a no-op.
			Dispatcher.BeginInvoke(new Action(InitializeApplication),DispatcherPriority.ApplicationIdle);
		}

		private void MainView_OnClosed(object sender,EventArgs e)
		{
			// Any completed close ends the whole application.
			ApplicationManager.Current.Shutdown();
		}

		private void MainView_OnClosing(object sender,CancelEventArgs e)
		{
			// An unapproved close, such as the title-bar close button, is canceled and the window
			// goes to the tray instead.
			if(!approveCloseView)
			{
				HideView();
				e.Cancel=true;
				return;
			}

			// Bounds are stored only in the Normal state, so a maximized or minimized close keeps
			// the previous bounds.
			if(WindowState==WindowState.Normal)
			{
				// The CallLog tab widens the window by 200 (see TabControl_OnSelectionChanged), so
				// that amount is taken off to store the base width; e.g. 1000 wide on CallLog
				// stores 800.
				if(model.SelectedView==Frontend.ViewModels.Main.View.CallLog)
				{
					settings.Bounds=new Rect(Left,Top,ActualWidth-200,ActualHeight);
					return;
				}

				settings.Bounds=new Rect(Left,Top,ActualWidth,ActualHeight);
			}
		}

		private void MainView_OnLoaded(object sender,RoutedEventArgs e)
		{
			// Settings are loaded first because the fitting, the start state and later handlers
			// read them.
			settings=DependencyResolver.Resolve<IConfigurationManager>().GetSetting<MainViewSettings>();
			this.FitToScreen(settings.Bounds);
			// Themes/Images/ZalnomexGray.ico is not in the repository: the tray shows the program's own icon.
			ApplicationNotificationIcon.Current.Icon=System.Drawing.Icon.ExtractAssociatedIcon(System.Reflection.Assembly.GetEntryAssembly().Location);
			// Title is cut to at most 63 characters; e.g. a 70-character title keeps its first 63.
			ApplicationNotificationIcon.Current.Text=Title.Substring(0,Math.Min(63,Title.Length));
			ApplicationNotificationIcon.Current.Show();
			// Any click on the tray icon, with either button, shows the window.
			ApplicationNotificationIcon.Current.MouseClick+=NotifyIconOnMouseClick;

			var closeText=new LocString();
			closeText.SetLocalization("de","Beenden");
			closeText.SetLocalization("en","Exit");
			closeText.SetLocalization("it","Exit");
			var closeMenuItem=new MenuItem(closeText.ToString());
			closeMenuItem.Click+=CloseMenuItemOnClick;
			var showText=new LocString();
			showText.SetLocalization("de","Anzeigen");
			showText.SetLocalization("en","Show");
			showText.SetLocalization("it","Show");
			var showMenuItem=new MenuItem(showText.ToString());
			showMenuItem.Click+=ShowMenuItemOnClick;
			// The tray menu holds Show, a "-" separator and Exit; Exit goes through CloseView like
			// the main menu's Exit.
			ApplicationNotificationIcon.Current.ContextMenu=new ContextMenu();
			var showMenuItemIndex=ApplicationNotificationIcon.Current.ContextMenu.MenuItems.Add(showMenuItem);
			var separatorMenuItem=ApplicationNotificationIcon.Current.ContextMenu.MenuItems.Add("-");
			var closeMenuItemIndex=ApplicationNotificationIcon.Current.ContextMenu.MenuItems.Add(closeMenuItem);

			if(settings.StartMinimized)
			{
				// MainView_OnStateChanged reacts to Minimized by hiding the window to the tray.
				WindowState=WindowState.Minimized;
			}

			logger.Trace("MainView loaded");
			var speedCallViewSettings=DependencyResolver.Resolve<IConfigurationManager>().GetSetting<SpeedCallViewSettings>();

			if(speedCallViewSettings.OpenOnStartup)
			{
				SpeedCallView.ShowView();
			}

			// The profile menu is rebuilt on every change to the profile collection and once now
			// for the current contents.
			ProfileManager.Profiles.CollectionChanged+=(o,args) =>
			{
				UpdateProfiles();
			};
			UpdateProfiles();

			// The profiles menu is made visible only for a Professional license; otherwise it
			// keeps its markup visibility.
			if(Activation.LicenseType==LicenseType.Professional)
			{
				ProfilesMenu.Visibility=Visibility.Visible;
			}
		}

		private void MainView_OnStateChanged(object sender,EventArgs e)
		{
			// Restoring to Normal makes a hidden window visible again; minimizing in any way hides
			// it to the tray.
			if(WindowState==WindowState.Normal)
			{
				if(Visibility==Visibility.Hidden)
				{
					Visibility=Visibility.Visible;
				}
			}

			if(WindowState==WindowState.Minimized)
			{
				HideView();
			}
		}

		private void ModelOnInitialized(object sender,EventArgs args)
		{
			var task=Dispatcher.BeginInvoke(new Action(OnModelInitialized));
		}

		/// <summary>
		/// Only SelectedView is handled. With TabControl_OnSelectionChanged this forms a two-way
		/// sync, which stops because WPF does not raise SelectionChanged when the already selected
		/// tab is set again.
		/// </summary>
		private void ModelOnPropertyChanged(object sender,PropertyChangedEventArgs propertyChangedEventArgs)
		{
			if(propertyChangedEventArgs.PropertyName=="SelectedView")
			{
				SwitchViews();
			}
		}

		private void NotifyIconOnMouseClick(object sender,MouseEventArgs args)
		{
			ShowView();
		}

		private void SwitchViews()
		{
			// Maps each view to its tab; any other value throws ArgumentOutOfRangeException.
			switch(model.SelectedView)
			{
				case Frontend.ViewModels.Main.View.Contacts:
					MainTabControl.SelectedItem=ContactsTab;
					break;

				case Frontend.ViewModels.Main.View.Call:
					MainTabControl.SelectedItem=CallTab;
					break;

				case Frontend.ViewModels.Main.View.CallLog:
					MainTabControl.SelectedItem=CallLogTab;
					break;

				case Frontend.ViewModels.Main.View.CallBack:
					MainTabControl.SelectedItem=CallBackTab;
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private AsyncOperation ShowSettingsNotice()
		{
			var operation=new AsyncOperation();
			var notice=new Notice();
			// The user may dismiss the notice; the Closed handler then completes the operation at
			// once.
			notice.AllowUserClose=true;
			notice.Scope="global";
			var title=new LocString();
			title.SetLocalization("de","Wähleinstellungen prüfen");
			title.SetLocalization("en","Check dial settings");
			title.SetLocalization("it","Check dial settings");
			notice.Title=title.ToString();
			var text=new LocString();
			text.SetLocalization("de","Die Wähleinstellungen konnten nicht automatisch ermittelt werden. Bitte öffnen Sie die Einstellungen.");
			text.SetLocalization("en","The dial settings could not be determined automatically. Please open the settings.");
			text.SetLocalization("it","The dial settings could not be determined automatically. Please open the settings.");
			// From the hyperlink action the operation completes after the settings dialog has
			// returned. Closing the notice any other way completes it at once.
			var settingsOpened=false;
			notice.Content=HyperlinkTools.CreateTextBlockWithHyperlinks(text.ToString(),new Action[]
			{
				()=>
				{
					// Set before notice.Close() so that, if Closed is raised by that call, its
					// handler does not complete the operation ahead of the dialog.
					settingsOpened=true;
					notice.Close();
					// ShowDialog blocks until the settings dialog closes; only then is the
					// operation completed.
					var result=new SettingsView{ShowNoticeOnSave=false}.ShowDialog();
					operation.Complete();
				}
			});
			notice.Closed+=
				(o,a)=>
					{
						if(!settingsOpened)
						{
							operation.Complete();
						}
					};
			NoticeTracker.Current.AddNotice(notice);
			return operation;
		}

		private void ShowMenuItemOnClick(object sender,EventArgs args)
		{
			ShowView();
		}

		/// <summary>
		/// Final step of the first-start chain, reached whether or not contacts exist or the user
		/// acted on earlier notices.
		/// </summary>
		private void ShowStartNotice()
		{
			var tracker=NoticeTracker.Current;
			var box=new Notice();
			box.Scope="global";
			var title=new LocString();
			title.SetLocalization("de","Willkommen");
			title.SetLocalization("en","Welcome");
			title.SetLocalization("it","Welcome");
			box.Title=title.ToString();
			var content=new LocString();
			content.SetLocalization("de","Das Programm ist jetzt einsatzbereit.");
			content.SetLocalization("en","The program is now ready to use.");
			content.SetLocalization("it","The program is now ready to use.");
			box.Content=content;
			tracker.AddNotice(box);
		}

		private void ShowNotification_OnNotified(object sender,Components.Mvvm.ViewNotificationEventArgs e)
		{
			ShowView();
		}

		/// <summary>
		/// The operation completes on every close of the notice. The hyperlink action closes it
		/// only after the transfer dialog returns, so the welcome notice follows either way.
		/// </summary>
		private AsyncOperation ShowContactTransferNotice()
		{
			var operation=new AsyncOperation();
			var notice = new Notice();
			notice.Scope = @"global";
			var title=new LocString();
			title.SetLocalization("de","Adressbuch ist leer");
			title.SetLocalization("en","Address book is empty");
			title.SetLocalization("it","Address book is empty");
			notice.Title=title.ToString();
			var text=new LocString();
			text.SetLocalization("de","Ihr Adressbuch enthält noch keine Kontakte. Sie können vorhandene Kontakte übernehmen.");
			text.SetLocalization("en","Your address book does not contain any contacts yet. You can transfer existing contacts.");
			text.SetLocalization("it","Your address book does not contain any contacts yet. You can transfer existing contacts.");
			notice.Content=HyperlinkTools.CreateTextBlockWithHyperlinks(text.ToString(),new Action[]
			{
				()=>
				{
					var transferView=new ContactTransferView();
					var result=transferView.ShowDialog();
					notice.Close();
				}
			});
			notice.Closed+=
				(o,a)=>
					{
						operation.Complete();
					};
			NoticeTracker.Current.AddNotice(notice);
			return operation;
		}

		private void TabControl_OnSelectionChanged(object sender,SelectionChangedEventArgs e)
		{
			// SelectionChanged is a routed event that also bubbles from selectors nested inside
			// the tabs, so only the tab control's own changes are handled.
			if(e.Source!=MainTabControl)
			{
				return;
			}

			var selectedTab=e.AddedItems.OfType<ZalnomexTabItem>().FirstOrDefault();
			var notSelectedTab=e.RemovedItems.OfType<ZalnomexTabItem>().FirstOrDefault();

			// Width changes only when one tab replaces another, so the initial selection does not
			// resize. Example: 800 wide, Call to CallLog gives 1000, and back gives 800; idle
			// priority applies it after the selection's layout work.
			if(selectedTab!=null&&notSelectedTab!=null)
			{
				if(selectedTab==CallLogTab)
				{
					Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,new Action(()=>Width=Width+200));
				}

				if(notSelectedTab==CallLogTab)
				{
					Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle,new Action(()=>Width=Width-200));
				}
			}

			// Maps the new tab back to SelectedView; a tab outside these four leaves it unchanged.
			if(selectedTab!=null&&model!=null)
			{
				if(selectedTab==ContactsTab)
				{
					model.SelectedView=Frontend.ViewModels.Main.View.Contacts;
				}
				else if (selectedTab==CallTab)
				{
					model.SelectedView=Frontend.ViewModels.Main.View.Call;
				}
				else if(selectedTab==CallLogTab)
				{
					model.SelectedView=Frontend.ViewModels.Main.View.CallLog;
				}
				else if(selectedTab==CallBackTab)
				{
					model.SelectedView=Frontend.ViewModels.Main.View.CallBack;
				}
			}
		}

		private void TrialSessionEnded(object sender,EventArgs eventArgs)
		{
			// Marshals to the UI thread and blocks there until the message box is acknowledged,
			// then approves the close so MainView_OnClosed shuts the application down.
			Dispatcher.Invoke(new Action(()=>
			{
				var text=new LocString();
				text.SetLocalization("de","Der Testzeitraum ist abgelaufen. Das Programm wird jetzt beendet.");
				text.SetLocalization("en","The trial period has ended. The program will now be closed.");
				text.SetLocalization("it","The trial period has ended. The program will now be closed.");
				var caption=new LocString();
				caption.SetLocalization("de","Testzeitraum beendet");
				caption.SetLocalization("en","Trial period ended");
				caption.SetLocalization("it","Trial period ended");
				var result=MessageBox.Show(text.ToString(),caption.ToString());
				approveCloseView=true;
				Close();
			}));
		}

		private void TrialSessionTimeLeftChanged(object sender,EventArgs eventArgs)
		{
			Dispatcher.Invoke(new Action(()=>
			{
				var text=new LocString();
				text.SetLocalization("de","Testversion - verbleibende Zeit: {0}");
				text.SetLocalization("en","Trial version - time left: {0}");
				text.SetLocalization("it","Trial version - time left: {0}");
				// Format fills {0} with the string form of Activation.TrialTimeLeft.
				TrialTimeText.Text=text.Format(Activation.TrialTimeLeft.ToString());
			}));
		}

		/// <summary>
		/// Removes every ZalnomexMenuItem except FilterMenuItem, then inserts one item per profile
		/// at index 0. Descending order plus front insertion leaves the names ascending at the top:
		/// B, A, C gives C, B, A inserted in turn and ends as A, B, C.
		/// </summary>
		private void UpdateProfiles()
		{
			var menuItems=ProfilesMenu.Items
				.OfType<ZalnomexMenuItem>()
				.Where(i=>i!=FilterMenuItem)
				.ToList();

			// Removal iterates a copied list, so the Items collection is not changed while it is
			// being enumerated.
			foreach(var profileMenuItem in menuItems)
			{
				ProfilesMenu.Items.Remove(profileMenuItem);
			}

			foreach(var profile in ProfileManager.Profiles.OrderByDescending(p=>p.Name))
			{
				var menuItem=new ZalnomexMenuItem();
				var text=new LocString();
				text.SetLocalization(@"de",@"Profil ""{0}"" aktivieren");
				text.SetLocalization(@"en",@"Activate profile ""{0}""");
				text.SetLocalization(@"it",@"Activate profile ""{0}""");
				menuItem.Header=text.Format(profile.Name);
				// Since C# 5 each foreach iteration has its own profile variable, so each menu
				// item applies its own profile.
				menuItem.Click+=(o,e)=>
				{
					ApplyProfile(profile);
				};
				ProfilesMenu.Items.Insert(0,menuItem);
			}
		}

		private void CloseSplashScreenAndActivate()
		{
			SplashScreenWindow.CloseSplashScreen();

			// With StartMinimized the window is not activated and stays in the tray.
			if(!settings.StartMinimized)
			{
				var activated=Activate();
			}
		}

		private void OnModelInitialized()
		{
			// Runs on the UI thread after model initialization: arguments are handled with a ready
			// model, the incoming-calls view is initialized, the startup activity completes, and
			// the "MainView" layout saved by CloseView is restored.
			ProcessCommandLineArguments();
			DependencyResolver.Resolve<IncommingCallsView>().Initialize();
			activity.Complete();
			var provider=new IsolatedStorageProvider();
			provider.LoadFromStorage(new[]{@"MainView"});
		}
	}
}
