/*
 * Drives the main call window. On load it restores the saved window rectangle and builds the tray
 * icon and its menu. Closing or minimizing only hides the window to the tray, and the window
 * really closes only after an explicit exit. On first activation a one-time setup runs, and for a
 * preconfigured install it waits for the device controller to initialize. It then checks dial
 * settings and contacts, showing a chain of notices in which each step waits for the previous one.
 * The model's SelectedView and the tab control are kept in step both ways, and the window is 200
 * wider while the call log tab is shown.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Threading;
using Holders;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Frontend.Components.Activities;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Components.Notices;
using zalnomex.CallIt.Frontend.ViewModels.Main;
using zalnomex.CallIt.Frontend.Views.Calling;
using zalnomex.CallIt.Frontend.Views.ContactTransfer;
using zalnomex.CallIt.Frontend.Views.Settings;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.CommandLine;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using NLog;
using zalnomex.CallIt.Frontend.Profiles;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Persistence.Storage;
using MessageBox = System.Windows.MessageBox;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace zalnomex.CallIt.Frontend.Views.Main
{
    /// <summary>
    /// Interaction logic for MainView.xaml
    /// </summary>
    public partial class MainView : Window
    {
        #region Variables

        /// <summary>
        /// Shared by all instances; its name comes from the same resource string that later names
        /// every notice this window posts.
        /// </summary>
        private static readonly Logger logger;

        /// <summary>
        /// Created in the constructor but only started in ModelOnInitialized, after the command
        /// line has been handled.
        /// </summary>
        private readonly Activity activity;
        private readonly MainViewModel model;
        /// <summary>
        /// Gate for MainView_OnClosing: while false, a close request only hides the window.
        /// CloseView and TrialSessionEnded set it before calling Close.
        /// </summary>
        private bool close;
        /// <summary>
        /// Set only by CloseView; once true, ShowView does nothing, so a late tray click or
        /// notification cannot bring back a window that is shutting down.
        /// </summary>
        private bool closeView;
        /// <summary>
        /// Limits the tray balloon in HideView to the first hide of this window instance.
        /// </summary>
        private bool isHideToolTipShowed;
        /// <summary>
        /// Set under initializationLock so InitializeWindow, which is queued on every activation,
        /// does its work only once.
        /// </summary>
        private bool isInializationFinished;
        /// <summary>
        /// Null until MainView_OnLoaded fills it. ActivateUnlessMinimized and MainView_OnClosing
        /// read it, so they rely on Loaded having run first.
        /// </summary>
        private MainViewSettings mainViewSettings;
        /// <summary>
        /// The lock object is static while the flag it guards is per instance; the lock only
        /// serializes the check-and-set in InitializeWindow.
        /// </summary>
        private static readonly object initializationLock;
        #endregion

        #region Constructors

        static MainView()
        {
            initializationLock = new object();

            logger = LogManager.GetLogger(ResourceStrings.GetString(88222));
        }

        /// <summary>
        /// Order matters: the model is resolved and bound before InitializeComponent, and the named
        /// controls used below exist only after InitializeComponent.
        /// </summary>
        public MainView()
        {
            this.model = DependencyResolver.Resolve<MainViewModel>();

            MvvmHelper.BindViewWithViewModel(this, this.model);

            this.InitializeComponent();

            // No delay while the window starts up; InitializeWindow later raises it to 200 ms.
            this.activitiesPanel.Delay = TimeSpan.Zero;
            this.notificationBorder.Visibility = Visibility.Collapsed;
            this.Title = String.Format(ResourceStrings.GetString(115536), LicenseChecker.LicenseDescription);

            #region Initializing activity

            var settings = new LocString();
            settings.Text = "1_Dialling";
            settings.Hint = "2_Calling_2";
            settings.Description = settings.Hint;

            this.activity = new Activity("3_Gerätetreiber_bitte_warten", settings.ToString());

            #endregion

            // Subscribed here so the model's Initialized event, which triggers command line
            // handling and storage loading, is not missed.
            this.model.Initialized += ModelOnInitialized;
            this.model.PropertyChanged += ModelOnPropertyChanged;

            // Starts on the call tab. The tab selection handler only resizes when an old tab was
            // also selected, so this first selection leaves the width alone.
            this.mainTabControl.SelectedItem = this.callTabItem;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be assigned by the creator before the window loads, because MainView_OnLoaded reads
        /// its Profiles collection without a null check.
        /// </summary>
        public ProfileManager ProfileManager { get; set; }

        #endregion

        #region Methods

        private void OpenConfigurationProfile(ConfigurationProfile profile)
        {
            // Opening is handed to ProfileManager; this method only connects a profile menu entry
            // to it.
            var asyncOperation = this.ProfileManager.OpenProfile(profile);
        }

        /// <summary>
        /// The explicit exit path. Isolated storage is saved first, and both flags are set before
        /// Close so that MainView_OnClosing lets the close through. The tray icon is disposed so it
        /// does not stay in the notification area after exit.
        /// </summary>
        public void CloseView()
        {
            var isolatedStorageProvier = new IsolatedStorageProvider();

            isolatedStorageProvier.SaveToStorage();

            this.closeView = true;
            this.close = true;

            ApplicationUtils.GetApplicationNotificationIcon().Dispose();

            this.Close();
        }

        /// <summary>
        /// Sends the window to the tray. It minimizes, hides and removes the taskbar button;
        /// ShowView reverses each of these steps.
        /// </summary>
        public void HideView()
        {
            this.WindowState = WindowState.Minimized;
            this.Hide();
            this.ShowInTaskbar = false;

            // Show a notification to inform the user that the application runs in tray mode
            if (this.isHideToolTipShowed == false)
            {
                var notifyIcon = ApplicationUtils.GetApplicationNotificationIcon();
                var timeout = 1000;
                var tipTitle = new LocString(); tipTitle.Text = "1_Rückwärtssuche_2"; tipTitle.Hint = "9_CallIt_wurde_in_die_Windows_Taskleiste_9_verkleinert"; tipTitle.Description = tipTitle.Hint;
                var tipText = new LocString(); tipText.Text = "2_CallIt_kann_über_das_Info_Bereich_der_Windows_Taskleiste_aufgerufen_werden"; tipText.Hint = "Call_iT_wurde_2_in_die_Windows_Taskleiste_2_verkleinert"; tipText.Description = tipText.Hint;
                var tipIcon = System.Windows.Forms.ToolTipIcon.Info;

                notifyIcon.ShowBalloonTip(timeout, tipTitle.ToString(), tipText.ToString(), tipIcon);

                this.isHideToolTipShowed = true;
            }
        }

        /// <summary>
        /// Only the first command line entry is used. If its key matches one resource string, the
        /// window is shown. If it matches a second one, its value is stripped of marker substrings
        /// and dialled. Any other key, or a null key, is ignored.
        /// </summary>
        public void ProcessCommandLineArguments()
        {
            if (logger.IsTraceEnabled)
                logger.Trace("Processing command line");

            var commandline = CommandLineUtil.GetCommandLine();

            if (commandline == null || commandline.Count == 0)
            {
                if (logger.IsTraceEnabled)
                    logger.Trace("No command line arguments detected");

                return;
            }

            if (logger.IsTraceEnabled)
                logger.Trace(String.Format("Command line arguments detected {0}.", String.Join(", ", commandline.Select(item => String.Format("[{0}, {1}]", item.Key, item.Value)).ToArray())));

            var startupCommand = commandline.First();
            var key = startupCommand.Key;

            if (key == null)
                return;

            // This key only brings the window to the front; nothing is dialled.
            if (key == ResourceStrings.GetString(110608))
            {
                this.ShowView();
                return;
            }

            if (key != ResourceStrings.GetString(38986))
                return;

            var value = startupCommand.Value;

            // The checks are exclusive: if the value contains both markers, only the first set of
            // replacements is applied. The value is then trimmed so leftover spaces do not reach
            // the dial call.
            if (value.Contains(ResourceStrings.GetString(110617)))
            {
                value = value.Replace(ResourceStrings.GetString(110630), "");
                value = value.Replace(ResourceStrings.GetString(38971), "");
                value = value.Trim();
            }

            else if (value.Contains(ResourceStrings.GetString(110649)))
            {
                value = value.Replace(ResourceStrings.GetString(110656), "");
                value = value.Replace(ResourceStrings.GetString(38995), "");
                value = value.Trim();
            }

            // Dials whatever remains of the value, whether or not a marker was found.
            this.model.Call(value, false);
        }

        public void ShowView()
        {
            this.ShowView(null);
        }

        /// <summary>
        /// Runs through Dispatcher.Invoke, so it can be called from the tray icon, menu and
        /// notification handlers as well as from the UI thread. Setting Topmost to true and then
        /// false brings the window in front of other windows without leaving it pinned there.
        /// </summary>
        public void ShowView(View? view)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (this.closeView)
                    return;

                // The selected tab is captured before Show and restored afterwards when no view is
                // requested, so reopening from the tray keeps the tab the user left.
                var tabItem = this.mainTabControl.SelectedItem as ZalnomexTabItem;

                this.Topmost = true;
                this.Show();
                this.WindowState = WindowState.Normal;

                var activated = this.Activate();

                this.Topmost = false;
                this.ShowInTaskbar = true;

                // With a view, the model is switched, and its PropertyChanged event moves the tab
                // through UpdateTabControl.
                if (view.HasValue)
                    model.SelectedView = view.Value;
                else
                    this.mainTabControl.SelectedItem = tabItem;
            }));
        }

        /// <summary>
        /// Queued by MainView_OnActivated on every activation; the flag check under the lock makes
        /// all activations after the first return at once.
        /// </summary>
        private void InitializeWindow()
        {
            lock (initializationLock)
            {
                if (this.isInializationFinished)
                    return;

                if (logger.IsTraceEnabled)
                    logger.Trace("Initializing window.");

                this.isInializationFinished = true;
            }

            var applicationSettings = ConfigurationUtils.GetApplicationConfigurationService().GetSetting<ApplicationSettings>();

            var activitySettings = new LocString();
            activitySettings.Text = ResourceStrings.GetString(110710);
            activitySettings.Hint = ResourceStrings.GetString(110757);
            activitySettings.Description = activitySettings.Hint;

            // A second activity with its own texts, separate from the one created in the
            // constructor.
            var startActivity = new Activity("3_Gerätetreiber_bitte_warten", activitySettings.ToString());

            // The profile activity starts through AsyncOperation; StartProfile posts its UI work
            // back with Dispatcher.BeginInvoke rather than touching the window directly.
            var asyncOperation = AsyncOperation.Start(operation => this.StartProfile(startActivity));

            this.model.OnInitialized();

            // For a preconfigured install, dial parameters can only be read once the device
            // controller has initialized, so setup waits for that event.
            if (applicationSettings.IsPreconfigured)
            {
                DispatcherHelper.DoEvents();

                EventHandler handler = null;
                // The handler removes itself before doing anything, so ApplyDialSettings runs at
                // most once even if Initialized fires again. It is marshalled to the dispatcher
                // because the event may not be raised on the UI thread.
                handler = (sender, args) =>
                {
                    DeviceControllerUtils.GetDeviceController().Initialized -= handler;

                    this.Dispatcher.BeginInvoke(new Action(() => this.ApplyDialSettings(applicationSettings)));
                };

                DeviceControllerUtils.GetDeviceController().Initialized += handler;
            }

            TrialSessionUtils.GetTrialSession().ProcessTrialNotifications();

            this.activitiesPanel.Delay = TimeSpan.FromMilliseconds(200);

            // Queued at Background priority, so the activation check runs after pending layout and
            // loading work.
            var dispatcherOperation = this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(this.ActivateUnlessMinimized));
        }

        /// <summary>
        /// Reads whether profiles are configured before starting the activity. The profile notice
        /// is posted only when they are not.
        /// </summary>
        private void StartProfile(Activity startActivity)
        {
            var skipNotice = ConfigurationUtils.GetProfileConfigurationService().IsConfigured;

            startActivity.Start();

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!skipNotice)
                    this.ShowProfileNotice();
            }));
        }

        /// <summary>
        /// Posts a notice whose title and body come from resource strings. Only StartProfile calls
        /// it, when profiles are not yet configured.
        /// </summary>
        private void ShowProfileNotice()
        {
            DispatcherHelper.DoEvents();

            var noticeTracker = NoticeTracker.Instance;
            var notice = new Notice
                {
                    Name = ResourceStrings.GetString(88222)
                };

            var title = new LocString();
            title.Text = ResourceStrings.GetString(145642);
            title.Hint = ResourceStrings.GetString(145699);
            title.Description = title.Hint;

            notice.Title = title.ToString();

            var content = new LocString();
            content.Text = ResourceStrings.GetString(55863);
            content.Hint = ResourceStrings.GetString(56503);
            content.Description = content.Hint;

            notice.Content(content);

            noticeTracker.Add(notice);
        }

        /// <summary>
        /// Skips activation when the saved settings say the window starts minimized, so a tray-only
        /// start does not take focus.
        /// </summary>
        private void ActivateUnlessMinimized()
        {
            DispatcherHelper.DoEvents();

            if (!this.mainViewSettings.Minimized)
            {
                var activated = this.Activate();
            }
        }

        /// <summary>
        /// Copies the device's outside line prefix and area code into DialSettings, each formatted
        /// through a resource string. Each value is copied only when it is non-empty. The setup
        /// counts as configured only when both are present; otherwise a dial settings notice comes
        /// first and the contact check waits for it. Example: a prefix with an empty area code
        /// updates only the prefix, isConfigured stays false, and the notice is shown.
        /// </summary>
        private void ApplyDialSettings(ApplicationSettings applicationSettings)
        {
            var dialParameters = DeviceControllerUtils.GetDeviceController().DialParameters;
            var isConfigured = false;

            if (dialParameters != null)
            {
                var dialSettings = ConfigurationUtils.GetApplicationConfigurationService().GetSetting<DialSettings>();

                if (!String.IsNullOrEmpty(dialParameters.OutsideLinePrefix))
                    dialSettings.OutsideLinePrefix = String.Format(ResourceStrings.GetString(145752), dialParameters.OutsideLinePrefix);

                if (!String.IsNullOrEmpty(dialParameters.AreaCode))
                    dialSettings.AreaCode = String.Format(ResourceStrings.GetString(29908), dialParameters.AreaCode);

                isConfigured = !String.IsNullOrEmpty(dialParameters.OutsideLinePrefix) && !String.IsNullOrEmpty(dialParameters.AreaCode);
            }

            if (isConfigured)
                ConfigurationUtils.GetProfileConfigurationService().Save();

            if (!isConfigured)
            {
                // The notice cannot be closed directly, so this operation completes only after the
                // user follows its link and the settings dialog returns. Only then does
                // CheckContacts run.
                var asyncOperation = this.ShowDialSettingsNotice();
                var continuation = asyncOperation.ContinueWith(this.CheckContacts);
            }
            else
            {
                this.CheckContacts();
            }

            // Cleared right away, without waiting for the notice chain, so the preconfigured path
            // is not taken again on the next start.
            applicationSettings.IsPreconfigured = false;
            ConfigurationUtils.GetProfileConfigurationService().Save();
        }

        /// <summary>
        /// Checks whether any contact exists, disposing the data service before any notice is
        /// shown. With no contacts, the start notice waits until the contact transfer notice has
        /// closed; otherwise it is shown at once.
        /// </summary>
        private void CheckContacts()
        {
            bool hasContacts;

            using (var dataService = new DataService())
            {
                hasContacts = dataService.CreateQuery<Contact>().Any();
            }

            if (!hasContacts)
            {
                var asyncOperation = this.ShowContactTransferNotice();
                var continuation = asyncOperation.ContinueWith(this.ShowStartNotice);
                return;
            }

            this.ShowStartNotice();
        }

        /// <summary>
        /// Last step of the preconfigured setup chain; it posts a notice and does not wait for it.
        /// </summary>
        private void ShowStartNotice()
        {
            var noticeTracker = NoticeTracker.Instance;
            var notice = new Notice
                {
                    Name = ResourceStrings.GetString(88222)
                };

            var title = new LocString();
            title.Text = ResourceStrings.GetString(112057);
            title.Hint = ResourceStrings.GetString(112066);
            title.Description = title.Hint;

            notice.Title = title.ToString();

            var content = new LocString();
            content.Text = ResourceStrings.GetString(112073);
            content.Hint = ResourceStrings.GetString(112907);
            content.Description = content.Hint;

            notice.Content(content);

            noticeTracker.Add(notice);
        }

        /// <summary>
        /// Returns an operation that completes only when the hyperlink action has closed the notice
        /// and the modal SettingsView has returned. Because CanClose is false, the link is the only
        /// way to finish it.
        /// </summary>
        private AsyncOperation ShowDialSettingsNotice()
        {
            var operation = new AsyncOperation();
            var notice = new Notice();

            notice.CanClose = false;
            notice.Name = ResourceStrings.GetString(88222);

            var title = new LocString();
            title.Text = ResourceStrings.GetString(111053);
            title.Hint = ResourceStrings.GetString(111088);
            title.Description = title.Hint;

            notice.Title = title.ToString();

            var text = new LocString();
            text.Text = ResourceStrings.GetString(111117);
            text.Hint = ResourceStrings.GetString(111605);
            text.Description = text.Hint;

            var instance = HyperlinkUtils.NewHyperlink(text.ToString(), new Action[] { () =>
            {
                notice.Close();

                // Hidden from the taskbar so only the main window's button shows while the modal
                // dialog is open.
                var settingsView = new SettingsView();
                settingsView.ShowInTaskbar = false;

                var dialogResult = settingsView.ShowDialog();

                operation.Complete();
            }});

            notice.Content(instance);

            NoticeTracker.Instance.Add(notice);

            return operation;
        }

        /// <summary>
        /// Unlike the dial settings notice, completion is tied to the notice's Closed event and not
        /// to the link action. Any way the notice closes therefore continues the chain; the link
        /// just closes it after the transfer dialog returns.
        /// </summary>
        private AsyncOperation ShowContactTransferNotice()
        {
            var operation = new AsyncOperation();
            var notice = new Notice
                {
                    Name = ResourceStrings.GetString(88222)
                };

            var title = new LocString();
            title.Text = ResourceStrings.GetString(113615);
            title.Hint = ResourceStrings.GetString(113660);
            title.Description = title.Hint;

            notice.Title = title.ToString();

            var text = new LocString();
            text.Text = ResourceStrings.GetString(113701);
            text.Hint = ResourceStrings.GetString(114043);
            text.Description = text.Hint;

            var instance = HyperlinkUtils.NewHyperlink(text.ToString(), new Action[] { () =>
            {
                var view = new ContactTransferView();
                var dialogResult = view.ShowDialog();

                notice.Close();
            }});

            notice.Content(instance);
            notice.Closed += (sender, args) => operation.Complete();

            NoticeTracker.Instance.Add(notice);

            return operation;
        }

        #endregion

        #region Eventhandlers

        private void CloseMenuItemOnClick(object sender, EventArgs args)
        {
            this.CloseView();
        }

        /// <summary>
        /// A view's close notification hides the window to the tray instead of closing it.
        /// </summary>
        private void CloseNotification_OnNotified(object sender, ViewNotificationEventArgs args)
        {
            this.HideView();
        }

        /// <summary>
        /// Opens the link target with the shell's default handler.
        /// </summary>
        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

        private void MainView_OnActivated(object sender, EventArgs e)
        {
            // Activated fires on every focus change; the work is deferred to Loaded priority, and
            // InitializeWindow itself makes sure it runs once.
            var dispatcherOperation = this.Dispatcher.BeginInvoke(new Action(this.InitializeWindow), DispatcherPriority.Loaded);
        }

        private void MainView_OnClosed(object sender, EventArgs e)
        {
            // Releases the single-instance hold only once the window has really closed, which
            // happens only after MainView_OnClosing lets the close through.
            ApplicationUtils.GetSingleInstance().Release();
        }

        /// <summary>
        /// Without the close flag the request is cancelled and the window is only hidden, so the
        /// title bar close button sends the app to the tray.
        /// </summary>
        private void MainView_OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.close == false)
            {
                this.Hide();

                e.Cancel = true;

                return;
            }

            // The rectangle is saved only in the normal state, so minimized or maximized bounds
            // are never stored.
            if (this.WindowState == WindowState.Normal)
            {
                // The call log tab adds 200 to the width, so that amount is taken off again and
                // the stored width is the base width. Example: base width 800 shows as 1000 on the
                // call log tab, and 800 is saved.
                if (this.model.SelectedView == View.CallLog)
                    this.mainViewSettings.Window = new System.Windows.Rect(this.Left, this.Top, this.Width - 200, Height);
                else
                    this.mainViewSettings.Window = new System.Windows.Rect(this.Left, this.Top, this.Width, Height);
            }
        }

        /// <summary>
        /// Restores the saved rectangle, sets up the tray icon and its menu, applies the saved
        /// minimized state and builds the profile menu. ProfileManager must already be set here.
        /// </summary>
        private void MainView_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.mainViewSettings = ConfigurationUtils.GetApplicationConfigurationService().GetSetting<MainViewSettings>();

            WindowUtils.SetWindowRect(this, this.mainViewSettings.Window);

            var notifyIcon = ApplicationUtils.GetApplicationNotificationIcon();

            notifyIcon.Icon = new System.Drawing.Icon(Application.GetResourceStream(new Uri(ResourceStrings.GetString(110802), UriKind.Absolute)).Stream);
            // The tray icon text is limited to 63 characters, so longer titles are cut. Example:
            // an 80-character title keeps its first 63.
            notifyIcon.Text = this.Title.Substring(0, Math.Min(63, this.Title.Length));
            notifyIcon.Show();

            // A click on the tray icon brings the window back through ShowView.
            notifyIcon.MouseClick += NotifyIconOnMouseClick;

            #region Initializing context menu for taskbar

            var closeSettings = new LocString();
            closeSettings.Text = "4_Call_it_beenden";
            closeSettings.Hint = "5_Call_iT_beenden";
            closeSettings.Description = closeSettings.Hint;

            var closeMenuItem = new System.Windows.Forms.MenuItem(closeSettings.ToString());
            closeMenuItem.Click += CloseMenuItemOnClick;

            var showSettings = new LocString();
            showSettings.Text = "6_Call_iT_anzeigen";
            showSettings.Hint = "7_Call_iT_anzeigen";
            showSettings.Description = showSettings.Hint;

            var showMenuItem = new System.Windows.Forms.MenuItem(showSettings.ToString());
            showMenuItem.Click += ShowMenuItemOnClick;

            // Menu order is show, then a plain text entry taken from a resource string, then exit.
            notifyIcon.ContextMenu = new System.Windows.Forms.ContextMenu();

            notifyIcon.ContextMenu.MenuItems.Add(showMenuItem);
            notifyIcon.ContextMenu.MenuItems.Add(ResourceStrings.GetString(67639));
            notifyIcon.ContextMenu.MenuItems.Add(closeMenuItem);

            #endregion

            if (this.mainViewSettings.Minimized)
            {
                this.WindowState = WindowState.Minimized;
            }

            if (logger.IsTraceEnabled)
                logger.Trace("MainView.Loaded");

            var speedCallSettings = ConfigurationUtils.GetApplicationConfigurationService().GetSetting<SpeedCallViewSettings>();

            if (speedCallSettings.IsActive)
                SpeedCallView.ShowInstance();

            // The profile menu is rebuilt whenever the profile collection changes, and once now
            // for the current contents.
            this.ProfileManager.Profiles.CollectionChanged += (o, args) => this.UpdateProfileMenuItems();
            this.UpdateProfileMenuItems();

            // The profiles menu is hidden for this connection type.
            if (DeviceConnectionUtils.GetDeviceConnectionType() == DeviceConnectionType.ConnectedFasCard)
                this.profilesMenuItem.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Minimizing in any way hides the window to the tray. Restoring to normal while hidden
        /// makes it visible again.
        /// </summary>
        private void MainView_OnStateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Normal)
            {
                if (this.Visibility == Visibility.Hidden)
                {
                    this.Visibility = Visibility.Visible;
                }
            }

            if (this.WindowState == WindowState.Minimized)
            {
                this.Hide();
            }
        }

        /// <summary>
        /// Marshalled to the dispatcher because the model may raise Initialized from another
        /// thread. Within the posted action, command line handling comes first, then the incoming
        /// calls view, the constructor's activity and the stored layout load.
        /// </summary>
        private void ModelOnInitialized(object sender, EventArgs args)
        {
            var asyncOperation2 = this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ProcessCommandLineArguments();

                DependencyResolver.Resolve<IncommingCallsView>().Initialize();

                this.activity.Start();

                var isolatedStorageProvider = new IsolatedStorageProvider();

                // Loads persisted state that CloseView saves on exit.
                isolatedStorageProvider.LoadFromStorage(ResourceStrings.GetString(114483));
            }));
        }

        private void ModelOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Only the property named by this resource string moves the tab. Other model changes
            // are ignored here.
            if (propertyChangedEventArgs.PropertyName == ResourceStrings.GetString(76429))
                this.UpdateTabControl();
        }

        private void NotifyIconOnMouseClick(object sender, System.Windows.Forms.MouseEventArgs args)
        {
            this.ShowView();
        }

        /// <summary>
        /// Maps the model's view to its tab. Any view value not listed throws, so a new View member
        /// needs a case here.
        /// </summary>
        private void UpdateTabControl()
        {
            switch (this.model.SelectedView)
            {
                case View.Contacts:
                    this.mainTabControl.SelectedItem = this.contactsTabItem;
                    break;
                case View.Call:
                    this.mainTabControl.SelectedItem = this.callTabItem;
                    break;
                case View.CallLog:
                    this.mainTabControl.SelectedItem = this.callLogTabItem;
                    break;
                case View.CallBack:
                    this.mainTabControl.SelectedItem = this.callBackTabItem;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The tray menu's show entry behaves like clicking the tray icon.
        /// </summary>
        private void ShowMenuItemOnClick(object sender, EventArgs args)
        {
            this.ShowView();
        }

        private void ShowNotification_OnNotified(object sender, ViewNotificationEventArgs args)
        {
            this.ShowView();
        }

        /// <summary>
        /// Runs on the main thread. After the message box is dismissed, close is set so
        /// MainView_OnClosing lets the window really close instead of hiding it.
        /// </summary>
        private void TrialSessionEnded(object sender, EventArgs eventArgs)
        {
            DispatcherHelper.InvokeOnMainThread(() =>
            {
                var message = new LocString();
                message.Text = ResourceStrings.GetString(114522);
                message.Hint = ResourceStrings.GetString(114884);
                message.Description = message.Hint;

                var caption = new LocString();
                caption.Text = ResourceStrings.GetString(115174);
                caption.Hint = ResourceStrings.GetString(115213);
                caption.Description = caption.Hint;

                MessageBoxResult messageBoxResult = MessageBox.Show(message.ToString(), caption.ToString());

                this.close = true;

                this.Close();
            });
        }

        /// <summary>
        /// Rewrites the trial time text on the main thread, formatting UsageTracker.TimeLeft into
        /// the resource template.
        /// </summary>
        private void TrialSessionTimeLeftChanged(object sender, EventArgs eventArgs)
        {
            DispatcherHelper.InvokeOnMainThread(() =>
            {
                TextBlock textBlock = this.trialTimeLeftText;

                var settings = new LocString();
                settings.Text = ResourceStrings.GetString(115252);
                settings.Hint = ResourceStrings.GetString(115400);
                settings.Description = settings.Hint;

                textBlock.Text = settings.Format(UsageTracker.TimeLeft.ToString());
            });
        }

        private void UpdateProfileMenuItems()
        {
            // Only ZalnomexMenuItems other than newProfileMenuItem are removed. The new-profile entry
            // stays where it is.
            var itemsToDrop = this.profilesMenuItem.Items.OfType<ZalnomexMenuItem>().Where(
                item => !Object.ReferenceEquals(item, this.newProfileMenuItem)).ToList();

            foreach (var item in itemsToDrop)
                this.profilesMenuItem.Items.Remove(item);

            // Profiles are walked in descending text order, and each is inserted at index 0, so
            // the menu ends up ascending above the items kept. Example: C, B, A are inserted in
            // turn, giving A, B, C followed by the new profile entry.
            foreach (var profile in this.ProfileManager.Profiles.OrderByDescending((item) => item.ToString()))
            {
                // Each click lambda captures this per-iteration local, so every entry opens its
                // own profile.
                var profile2 = profile;

                var menuItem = new ZalnomexMenuItem();

                var settings = new LocString();
                settings.Text = ResourceStrings.GetString(114329);
                settings.Hint = ResourceStrings.GetString(114358);
                settings.Description = settings.Hint;

                menuItem.Header = settings.Format(profile.ToString());

                menuItem.Click += (object sender, ZalnomexRoutedEventArgs e) => this.OpenConfigurationProfile(profile2);
                this.profilesMenuItem.Items.Insert(0, menuItem);
            }
        }

        #endregion

        /// <summary>
        /// SelectionChanged is a routed event that also bubbles up from selectors nested inside the
        /// tabs, so only events raised by the main tab control itself are handled.
        /// </summary>
        private void TabControl_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs args)
        {
            if (!object.Equals(args.Source, this.mainTabControl))
                return;

            var newTabItem = args.AddedItems.OfType<ZalnomexTabItem>().FirstOrDefault();
            var oldTabItem = args.RemovedItems.OfType<ZalnomexTabItem>().FirstOrDefault();

            // The width changes only on a switch between two tabs, so the first selection does not
            // resize. Entering the call log tab adds 200 and leaving it subtracts 200, keeping the
            // base width stable.
            if (newTabItem != null && oldTabItem != null)
            {
                if (object.Equals(newTabItem, this.callLogTabItem))
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { this.Width = Width + 200; }));

                if (object.Equals(oldTabItem, this.callLogTabItem))
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => { this.Width = Width - 200; }));
            }

            // Pushes the chosen tab into the model. The resulting property change maps back
            // through UpdateTabControl to the tab that is already selected.
            if (newTabItem != null && this.model != null)
            {
                if (object.Equals(newTabItem, this.contactsTabItem))
                    this.model.SelectedView = View.Contacts;
                else if (object.Equals(newTabItem, this.callTabItem))
                    this.model.SelectedView = View.Call;
                else if (object.Equals(newTabItem, this.callLogTabItem))
                    this.model.SelectedView = View.CallLog;
                else if (object.Equals(newTabItem, this.callBackTabItem))
                    this.model.SelectedView = View.CallBack;
            }
        }
    }
}
