/*
 * Runs application startup and shutdown as a single process-wide instance. Services come from
 * DependencyResolver, and the persisted Configuration is stored as an XML Setting row that
 * LoadConfiguration reads and SaveConfiguration writes. Saving pushes the dial and contact-crawler
 * settings to their services, the same two updates InitializeServices makes after permissions and
 * modules. A DeviceConfigurationChanged handler keeps the selected device configuration on a
 * matching entry, and Shutdown detaches it before disposing the module and phone managers.
 * WaitForOtherApplicationProcessesToExit shows a progress window on its own STA thread while it
 * polls for other processes of the same executable.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using NLog;
using NLog.Targets;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Converters;
using zalnomex.CallIt.Frontend.Modules;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Frontend.Views;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Device;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Modules;
using zalnomex.CallIt.Shared.Services;
using zalnomex.CallIt.Shared.Tools;
using ManagedWinapi;

namespace zalnomex.CallIt.Frontend
{
  public class ApplicationManager
  {
    
    private static readonly Logger _logger = LogManager.GetLogger("FrontendApp");
    /// <summary>
    /// Created when the type is first used; Current always returns this one object.
    /// </summary>
    private static readonly ApplicationManager _instance = new ApplicationManager();

    /// <summary>
    /// Raised by Shutdown with a null sender, after the backlight is switched on and before the
    /// managers are disposed, so handlers can still reach them.
    /// </summary>
    public event EventHandler BeforeShutdown;

    /// <summary>
    /// An explicit static constructor, even an empty one, keeps the compiler from marking the type
    /// beforefieldinit, so _instance is built on first access to the type.
    /// </summary>
    static ApplicationManager()
    {
    }

    /// <summary>
    /// Private, so other code reaches the manager only through Current.
    /// </summary>
    private ApplicationManager() 
    {
    }

    public static ApplicationManager Current
    {
      get
      {
        return _instance;
      }
    }

    /// <summary>
    /// Adds the new converters dynamically, we do not need to create them staticly in the xaml file.
    /// </summary>
    public void InitializeConverterts()
    {
      // Each converter is keyed by its type name so XAML can find it as a static resource by that
      // name; ResourceDictionary.Add throws if the key exists, so this may run only once.
      Application.Current.Resources.Add(typeof(ManagedWindowStyleToInteropBoolConverter).Name, new ManagedWindowStyleToInteropBoolConverter());
      Application.Current.Resources.Add(typeof(ManagedWindowStateToInteropBoolConverter).Name, new ManagedWindowStateToInteropBoolConverter());
    }

    /// <summary>
    /// Initializes the local data service.
    /// </summary>
    /// <returns></returns>
    public bool InitializeDataService()
    {
      try
      {
        // Resolving builds the data service, and the instance is discarded; only the version
        // exception is handled here, and any other exception reaches the caller.
        DependencyResolver.Resolve<IDataService>();
        return true;
      }
      catch (DatabaseVersionToNewException eception)
      {
        LocString locMessage = new LocString();
        locMessage.Key = "Error_UnableToInitializeLocalDataService";
        locMessage.DefaultValue = "DatabaseVersionToNew";
        locMessage.Description = "DatabaseVersionToNew";
        // The exception message, expected version and current version fill the localized text's
        // format placeholders in that order.
        string message = locMessage.Format(eception.Message, eception.ExpectedVersion, eception.CurrentVersion);

        LocString locTitle = new LocString();
        locTitle.Key = "Application_Title";
        locTitle.DefaultValue = "CallIt";
        locTitle.Description = "CallIt";

        MessageBoxResult result = MessageBox.Show(message, locTitle.ToString(), MessageBoxButton.OK, MessageBoxImage.Error);
        // False tells the caller the data service could not be used.
        return false;
      }
    }

    /// <summary>
    /// Initializes the device configuration changed listener.
    /// </summary>
    public void InitializeDeviceConfigurationChangedListener()
    {
      // Shutdown removes the handler with a new delegate for the same method and instance;
      // delegates with equal target and method compare equal, so the removal matches.
      DependencyResolver.Resolve<ConfigurationManager>().DeviceConfigurationChanged += new EventHandler(ApplicationManager_DeviceConfigurationChanged);
    }

    /// <summary>
    /// Initializes the phone manager.
    /// </summary>
    /// <returns></returns>
    public bool InitializePhoneManager()
    {
      _logger.Trace("ApplicationManager.InitializePhoneManager");

      // The wait applies only to a direct device connection where the device named "CallIt" is
      // present; otherwise the phone manager starts at once.
      if (SettingsManager.Current.DeviceType == DeviceConnectionType.Device)
      {
        if (DeviceFactory.Current.IsDeviceAvailable("CallIt"))
        {
          _logger.Trace("ApplicationManager.InitializePhoneManager, device found");
          //we must give the device some time to start 
          //sholn't be needed, but giving it a delay because usb enumeration can take more time then a reboot on some systems
          AppHelper.Delay(10000);
        }
      }

      // The phone manager's own Initialize result is passed back unchanged.
      return DependencyResolver.Resolve<PhoneManager>("PhoneManager").Initialize();
    }

    /// <summary>
    /// Initializes the services.
    /// </summary>
    public void InitializeServices()
    {
      _logger.Trace("ApplicationManager.InitializeServices");

      // This callback replaces the process-wide one for every ServicePointManager request and
      // accepts a server certificate only when no SSL policy error is reported.
      ServicePointManager.ServerCertificateValidationCallback = delegate(Object obj, System.Security.Cryptography.X509Certificates.X509Certificate X509certificate, System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors errors)
      {
        return errors == SslPolicyErrors.None;
      };
      // Requests with a body send an Expect: 100-continue header and wait for the server's interim
      // reply before sending the body.
      ServicePointManager.Expect100Continue = true;

      // Resolved only to create the service; the instance is not kept.
      DependencyResolver.Resolve<IDimmNotificationService>();
      DependencyResolver.Resolve<IScreenRegionDetectionService>().Start();
      DependencyResolver.Resolve<IPanelExpandService>().Initialize(this);

      // Permissions come before modules, then the dial and crawler settings held by
      // SettingsManager are pushed out, so the configuration is expected to be loaded before this
      // runs.
      InitializePermissions();
      InitializeModules();
      UpdateDialSettings();
      UpdateContactCrawlerConfigurationFilter();

      _logger.Trace("ApplicationManager.InitializeServices finished");
    }

    /// <summary>
    /// Initializes the translation service.
    /// </summary>
    public void InitializeTranslationService()
    {
      // The language setting must be a culture name the CultureInfo constructor accepts, or it
      // throws.
      DependencyResolver.Resolve<ITranslationService>().Configure(new CultureInfo(SettingsManager.Current.GetSetting<ApplicationSettings>().Language));
      _logger.Trace("ApplicationManager.InitializeTranslationService ready");
    }

    /// <summary>
    /// Loads the configuration.
    /// </summary>
    public void LoadConfiguration()
    {
      _logger.Trace("ApplicationManager.LoadConfiguration");

      IDataService dataService = DependencyResolver.Resolve<IDataService>();
      try
      {
        // The configuration row is identified by the full type name of Configuration.
        Setting configSetting = dataService.CreateQuery<Setting>().FirstOrDefault(s => s.Name == typeof(Configuration).FullName);
        if (configSetting == null)
        {
          // On first start a default configuration is serialized and stored, so later loads and
          // saves find the row.
          _logger.Trace("ApplicationManager.LoadConfiguration create configuration");

          Configuration config = new Configuration();
          configSetting = new Setting();
          configSetting.Name = typeof(Configuration).FullName;
          configSetting.Content = config.ToXml();

          dataService.AddEntity(configSetting);
          dataService.SubmitChanges();
        }

        SettingsManager.Current.LoadConfiguration(configSetting.Content);
      }
      finally
      {
        // The data service is released even when the query or save throws.
        if (dataService != null)
        {
          DependencyResolver.Release(dataService);
        }
      }
    }

    /// <summary>
    /// Resets to factory defaults.
    /// </summary>
    public void ResetToFactoryDefaults()
    {
      DataService.ResetToFactoryDefaults();
    }

    /// <summary>
    /// Restarts the application.
    /// </summary>
    /// <param name="commandLineArguments">The command line arguments.</param>
    public void RestartApplication(string commandLineArguments)
    {
      // The new process starts before this one shuts down, so for a while both exist at once.
      string assemblyFile = typeof(Program).Assembly.Location;
      ProcessStartInfo info = new ProcessStartInfo();
      info.Arguments = commandLineArguments;
      info.FileName = assemblyFile;
      Process newProcess = Process.Start(info);
      Application.Current.Shutdown();
    }

    /// <summary>
    /// Saves the configuration.
    /// </summary>
    public void SaveConfiguration()
    {
      // Serialized before the data service is resolved, so a serialization error leaves no service
      // to release.
      string configurationXml = SettingsManager.Current.Configuration.ToXml();

      IDataService dataService = DependencyResolver.Resolve<IDataService>();
      try
      {
        Setting configSetting = dataService.CreateQuery<Setting>().FirstOrDefault(s => s.Name == typeof(Configuration).FullName);
        // Unlike LoadConfiguration, a missing row gets no default content, only the current
        // configuration.
        if (configSetting == null)
        {
          configSetting = new Setting();
          configSetting.Name = typeof(Configuration).FullName;
          dataService.AddEntity(configSetting);
        }
        configSetting.Content = configurationXml;
        dataService.SubmitChanges();
      }
      finally
      {
        if (dataService != null)
        {
          DependencyResolver.Release(dataService);
        }
      }

      // Pushes the saved values to the crawler and device services so they match what was stored.
      UpdateContactCrawlerConfigurationFilter();
      UpdateDialSettings();
    }

    /// <summary>
    /// Shutdowns this instance.
    /// </summary>
    public void Shutdown()
    {
      if (SettingsManager.Current.DeviceType == DeviceConnectionType.Device)
      {
        DeviceFactory.Current.GetDevice().BackLight.On();
      }

      if (BeforeShutdown != null)
      {
        BeforeShutdown(null, EventArgs.Empty);
      }

      _logger.Trace("ApplicationManager.ShutDown");

      // Removes the handler added by InitializeDeviceConfigurationChangedListener, so
      // configuration changes no longer update dial settings after shutdown begins.
      DependencyResolver.Resolve<ConfigurationManager>().DeviceConfigurationChanged -= new EventHandler(ApplicationManager_DeviceConfigurationChanged);

      // Modules are disposed before the phone manager, then the incoming calls view is closed and
      // this instance is released from the resolver.
      DependencyResolver.Resolve<ModuleManager>().Dispose();
      DependencyResolver.Resolve<PhoneManager>("PhoneManager").Dispose();
      DependencyResolver.Resolve<IncommingCallsView>().Close();
      DependencyResolver.Release(this);
    }

    /// <summary>
    /// Waits for other application processes to exit.
    /// </summary>
    /// <param name="progressText">The progress text.</param>
    public void WaitForOtherApplicationProcessesToExit(string progressText)
    {
      string assemblyFile = typeof(Program).Assembly.Location;
      // GetProcessesByName matches the executable name without extension, for example "App" for
      // "App.exe".
      string processName = Path.GetFileNameWithoutExtension(assemblyFile);
      Process currentProcess = Process.GetCurrentProcess();

      _logger.Trace("ApplicationManager.WaitForOtherApplicationProcessesToExit {0}", processName);

      ProgressWindow progressWindow = null;
      // The calling thread blocks on this event until the window has been shown on its own thread.
      ManualResetEvent processExitEvent = new ManualResetEvent(false);
      Thread thread = new Thread(new ThreadStart(delegate()
        {
          progressWindow = DependencyResolver.Resolve<ProgressWindow>();
          progressWindow.ProgressText = progressText;
          progressWindow.Show();
          bool res = processExitEvent.Set();
          // Pumps messages for the progress window until BeginInvokeShutdown below stops this
          // dispatcher.
          Dispatcher.Run();
        }));
      // WPF windows need an STA thread; as a background thread it does not keep the process alive.
      thread.SetApartmentState(ApartmentState.STA);
      thread.IsBackground = true;
      thread.Start();
      bool shown = processExitEvent.WaitOne();

      // Polls every 500 ms and skips this process by id; if two other instances exist, the loop
      // runs until both have exited.
      while (Process.GetProcessesByName(processName).Any(p => p.Id != currentProcess.Id))
      {
        _logger.Trace("ApplicationManager.WaitForOtherApplicationProcessesToExit {0} still exists", processName);
        AppHelper.Delay(500);
      }

      if (progressWindow != null)
      {
        // The window belongs to the other thread, so closing it goes through that thread's
        // dispatcher; shutting the dispatcher down lets Dispatcher.Run return and the thread end.
        progressWindow.Dispatcher.BeginInvoke(new Action(() =>
          {
            progressWindow.Close();
            processExitEvent.Close();
            progressWindow.Dispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
          }));
      }

      _logger.Trace("ApplicationManager.WaitForOtherApplicationProcessesToExit {0} processes are closed", processName);
    }

    private void ApplicationManager_DeviceConfigurationChanged(object sender, EventArgs e)
    {
      // If the selected id matches no entry with IdsMatch set, the first entry with IdsMatch is
      // selected. For example, with selected id 5 and entries 3 (IdsMatch) and 5 (no IdsMatch), id
      // 3 is selected. With no match the selection is kept. Only the in-memory settings change
      // here; nothing is saved.
      DialSettings dialSettings = SettingsManager.Current.GetSetting<DialSettings>();
      //nothing to do if a matching device configuration is already selected
      if (!DependencyResolver.Resolve<ConfigurationManager>().DeviceConfigurationInfos.Any(d =>
        d.IdsMatch && d.Id == dialSettings.SelectedDeviceConfigurationId))
      {
        DeviceInfo deviceConfigurationInfo = DependencyResolver.Resolve<ConfigurationManager>().DeviceConfigurationInfos.FirstOrDefault(d => d.IdsMatch);
        if (deviceConfigurationInfo != null)
        {
          dialSettings.SelectedDeviceConfigurationId = deviceConfigurationInfo.Id;
        }
      }
    }

    /// <summary>
    /// Initializes the modules.
    /// </summary>
    private void InitializeModules()
    {
      _logger.Trace("ApplicationManager.InitializeModules");
      DependencyResolver.Resolve<ModuleManager>().Initialize();
      _logger.Trace("ApplicationManager.InitializeModules finished");
    }

    /// <summary>
    /// Initializes the permissions.
    /// </summary>
    private void InitializePermissions()
    {
      _logger.Trace("ApplicationManager.InitializePermissions");
      DependencyResolver.Resolve<IPermissionProvider>().Initialize();
      _logger.Trace("ApplicationManager.InitializePermissions finished");
    }

    /// <summary>
    /// Updates the configuration filter.
    /// </summary>
    private void UpdateContactCrawlerConfigurationFilter()
    {
      ContactCrawlerSettings contactCarawlerSettings = SettingsManager.Current.GetSetting<ContactCrawlerSettings>();
      // Both filters are read from the crawler settings in the current configuration.
      DependencyResolver.Resolve<CrawlingService>().SetNumberFilter(contactCarawlerSettings.NumberFilter);
      DependencyResolver.Resolve<CrawlingService>().SetApplicationFilter(contactCarawlerSettings.ApplicationFilter);
    }

    /// <summary>
    /// Updates the dial settings.
    /// </summary>
    private void UpdateDialSettings()
    {
      DialSettings dialSettings = SettingsManager.Current.GetSetting<DialSettings>();
      DependencyResolver.Resolve<IDeviceManager>().UpdateDialSettings(dialSettings);
    }
  }
}
