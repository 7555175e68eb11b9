namespace zalnomex.CallIt.Frontend
{
   #region Using Directives

   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using System.Data;
   using System.Diagnostics;
   using System.IO;
   using System.Linq;
   using System.Net;
   using System.Net.Security;
   using System.Reflection;
   using System.Runtime.CompilerServices;
   using System.Security.AccessControl;
   using System.Security.Cryptography.X509Certificates;
   using System.Text;
   using System.Threading;
   using System.Windows;
   using System.Windows.Threading;

   using CommandLine;

   using Components;

   using Crawler;

   using Device.Configuration;
   using Device.Events;
   using Device.Listener;

   using Extensions;
   using Model;
   using Modules;

   using NLog;

   using Outlook;

   using zalnomex.CallIt.Configuration;
   using Configuration = zalnomex.CallIt.Configuration.Configuration;

   using Reports;

   using Shared;
   using Shared.Database;
   using Shared.Localization;
   using Shared.Messages;
   using Shared.Phones.Ozeki;

   using Telerik.Windows.Controls;
   using Telerik.Windows.Persistence.Services;

   using Tools;

   using Views;

   using Writers;

   #endregion

   /// <summary>
   /// The application manager.
   /// </summary>
   public class ApplicationManager
   {
      #region Static Fields

      /// <summary>
      /// Gets the Singleton instance of the application manager.
      /// </summary>
      private static readonly ApplicationManager current = new ApplicationManager();

      /// <summary>
      /// The logger used in this class.
      /// </summary>
      private static readonly Logger logger = LogHelper.GetLogger(typeof(ApplicationManager).Name);

      /// <summary>
      /// The certificate validation callback used for https requests.
      /// </summary>
      private static RemoteCertificateValidationCallback customCertificateValidation;

      #endregion

      #region Fields

      /// <summary>
      /// The event called before the application exits.
      /// </summary>
      public EventHandler BeforeShutdown;

      #endregion

      #region Constructors and Destructors

      /// <summary>
      /// Prevents a default instance of the <see cref="ApplicationManager"/> class from being created.
      /// Initializes a new instance of the <see cref="ApplicationManager"/> class.
      /// </summary>
      private ApplicationManager()
      {
      }

      #endregion

      #region Public Properties

      /// <summary>
      /// Gets the Singleton instance of the application manager.
      /// </summary>
      /// <value>The Singleton instance of the application manager.</value>
      public static ApplicationManager Current
      {
         get
         {
            // The single instance is created when the type is initialized. The private constructor
            // prevents any other instance.
            return current;
         }
      }

      public static Version ApplicationVersion
      {
         get { return typeof(ApplicationManager).Assembly.GetName().Version; }
      }

      public Version Version
      {
         get { return ApplicationVersion; }
      }

      public ApplicationType Type
      {
         get { return ApplicationType.Standard; }
      }

      public Configuration Configuration
      {
         get { return Configuration.Current; }
      }

      public Configuration ApplicationSettings
      {
         get { return Configuration.Current; }
      }

      #endregion

      #region Public Methods and Operators

      /// <summary>
      /// The connection type whose admin set-up the start must run (the configured one).
      /// </summary>
      public static DeviceConnectionType GetRunAsAdmin(string executablePath)
      {
         return Configuration.DeviceConnectionType;
      }

      /// <summary>
      /// Initializes the value converters.
      /// </summary>
      public void InitializeConverterts()
      {
         // ResourceDictionary.Add throws on a duplicate key, so this can run only once per
         // application.
         Application.Current.Resources.Add("contactConverter", new Model.ContactConverter());
         Application.Current.Resources.Add("phoneConverter", new Model.PhoneNumberConverter());
      }

      /// <summary>
      /// Initializes the data service.
      /// </summary>
      /// <returns>
      /// <c>true</c> if the data service could be initialized, <c>false</c> otherwise.
      /// </returns>
      public bool InitializeDataService()
      {
         try
         {
            // Create data if doesnt exist
            DataService.CreateDataStore();
            // Creating the store can succeed and still return false: that happens whenever phone
            // data is kept in File mode.
            return Configuration.PhoneStorageMode != PhoneStorageModes.File;
         }
         catch (DatabaseVersionToNewException)
         {
            LocString locString = new LocString("DatabaseVersionErrorCaption");
            Debug.Assert(locString != null, "locString != null");
            locString.AddReplacement("@@@APPNAME@@@", AssemblyExtensions.GetAssemblyProduct());
            locString.AddReplacement("{{newversion}}", DataService.DatabaseVersionError.GetNewVersionString());
            locString.AddReplacement("{{oldversion}}", DataService.DatabaseVersionError.GetOldVersionString());
            string s = Shared.Localization.Localization.Format("DatabaseVersionErrorText", locString);

            LocString locString2 = new LocString("DatabaseVersionErrorWindowCaption");
            Debug.Assert(locString2 != null, "locString2 != null");
            locString2.AddReplacement("@@@APPNAME@@@", AssemblyExtensions.GetAssemblyProduct());
            MessageBoxResult result = MessageBox.Show(
               s,
               Shared.Localization.Localization.Format("DatabaseVersionErrorWindowCaption", locString2),
               MessageBoxButton.YesNo,
               MessageBoxImage.Question);

            // Yes lets the caller go on although the database version does not match, and No
            // returns false. Exceptions of any other type are not caught here.
            return result == MessageBoxResult.Yes;
         }
      }

      /// <summary>
      /// Initializes the device configuration changed event listener.
      /// </summary>
      public void InitializeDeviceConfigurationChangedListener()
      {
         // Attach the event handlers
         ConfigurationManager.Current.DevicesChanged += this.Current_DevicesChanged;
      }

      /// <summary>
      /// Initializes the phone manager.
      /// </summary>
      /// <returns></returns>
      public bool InitializePhoneManager()
      {
         if (logger.IsTraceEnabled)
         {
            logger.Trace("Initializing PhoneManager.");
         }

         // Check for the --simulate commandline switch
         if (Configuration.DeviceConnectionType == DeviceConnectionType.TapiDevice)
         {
            // Applies only in TAPI mode with the --simulate argument, and pauses half a second
            // before the phone manager is initialized.
            if (Program.CommandLineArguments.ContainsKey("--simulate"))
            {
               if (logger.IsTraceEnabled)
               {
                  logger.Trace("Set HasMissingDevice to true to start the application in simulation mode.");
               }

               Thread.Sleep(500);
            }
         }

         // The caller gets the phone manager's own initialization result.
         return DependencyResolver.Resolve<PhoneManager>(@"PhoneManager").Initialize();
      }

      /// <summary>
      /// Initializes all services of this application.
      /// </summary>
      public void InitializeServices()
      {
         if (logger.IsTraceEnabled)
         {
            logger.Trace("Initializing services.");
         }

         // The delegate is cached in a static field so that repeated calls assign the same
         // instance. The callback is process-wide and replaces any callback set earlier.
         if (customCertificateValidation == null)
         {
            customCertificateValidation = CustomCertificateValidation;
         }

         // Set the certificate validation callback used for https requests.
         ServicePointManager.ServerCertificateValidationCallback = customCertificateValidation;

         // Reports use live data only in File storage mode, the same mode for which
         // InitializeDataService returns false.
         ReportManager.Current.UseLiveData = Configuration.PhoneStorageMode == PhoneStorageModes.File;

         DependencyResolver.AddDependency<IConfigurationManager>(ConfigurationManager.Current);
         Device.Manager.PhoneManager corePhoneManager = new Device.Manager.PhoneManager();
         DependencyResolver.AddDependency(corePhoneManager);
         PhoneManager phoneManager = new PhoneManager(corePhoneManager);
         DependencyResolver.AddDependency(phoneManager);
         DependencyResolver.AddDependency(@"PhoneManager", phoneManager);
         DependencyResolver.AddDependency(new ModuleManager(
            new List<IModule> { new AutomaticCallRejectionModule(), new HotKeyModule(), new OutlookJournalModule(), new SendMailModule(), new StartProgramModule(), new VariousModule() },
            phoneManager));

         ConfigurationManager.Current.InitializeDevices();

         this.InitializeConverterts();
         this.InitializeOutlookService();
         this.InitializeModuleManager();
         this.InitializeDialSettings();
         this.InitializeContactCrawlerService();

         if (logger.IsTraceEnabled)
         {
            logger.Trace("Services initialized.");
         }
      }

      /// <summary>
      /// Initializes the translation service.
      /// </summary>
      public void InitializeTranslationService()
      {
         // Add language service
         DependencyResolver.AddDependency(
            GlobalConstants.Language,
            new LanguageService(LanguageHelper.GetLanguageFile(Configuration.GetConfiguration().GetSetting<ApplicationSettings>().LanguageIdentifier)));

         if (logger.IsTraceEnabled)
         {
            logger.Trace("Language translation service loaded.");
         }
      }

      /// <summary>
      /// Loads the application configuration.
      /// The configuration is parsed and cached in memory.
      /// </summary>
      public void LoadConfiguration()
      {
         if (logger.IsTraceEnabled)
         {
            logger.Trace("Loading configuration.");
         }

         DataService dataService = DataService.Create();

         try
         {
            // Load intern settings from file
            // Editable settings like ApplicationSettings, PhoneSettings, DeviceSettings, etc...
            Setting configSetting = dataService.CreateQuery<Setting>().Where(setting => setting.Name == "config").FirstOrDefault();

            // On first start the current in-memory configuration is stored under the name
            // "config", so the deserialize below always gets a value.
            if (configSetting == null)
            {
               if (logger.IsTraceEnabled)
               {
                  logger.Trace("No configuration could be found on the database. Creating new empty configuration.");
               }

               configSetting = new Setting();
               configSetting.Prepare("config");
               configSetting.Value = Configuration.GetConfiguration().Serialize();
               dataService.AddEntity(configSetting);
               dataService.SaveChanges();
            }

            // Load configuration from the saved settings...
            Configuration.GetConfiguration().Deserialize(configSetting.Value);
         }
         finally
         {
            // The data service is disposed even if the query, save or deserialize throws.
            if (dataService != null)
            {
               dataService.Dispose();
            }
         }
      }

      /// <summary>
      /// Resets the application configuration to the factory defaults.
      /// </summary>
      public void ResetToFactoryDefaults()
      {
         Configuration.Reset();
      }

      /// <summary>
      /// Restarts this application using the specified command line arguments.
      /// </summary>
      /// <param name="commandLineArguments">
      /// The command line arguments.
      /// </param>
      public void RestartApplication(string commandLineArguments)
      {
         string assemblyPath = typeof(Program).Assembly.GetAssemblyPath();
         ProcessStartInfo processStartInfo = new ProcessStartInfo();
         processStartInfo.Arguments = commandLineArguments;
         processStartInfo.FileName = assemblyPath;
         // The new process starts while this one is still running. Shutdown is only requested on
         // the next line, not waited for.
         Process.Start(processStartInfo);
         Application.Current.Shutdown();
      }

      /// <summary>
      /// Saves the current configuration of this application.
      /// </summary>
      public void SaveConfiguration()
      {
         string xml = Configuration.GetConfiguration().Serialize();

         DataService dataService = DataService.Create();

         try
         {
            // Update intern settings from file
            // Editable settings like ApplicationSettings, PhoneSettings, DeviceSettings, etc...
            Setting configSetting = dataService.CreateQuery<Setting>().Where(setting => setting.Name == "config").FirstOrDefault();

            if (configSetting == null)
            {
               configSetting = new Setting();
               configSetting.Prepare("config");
               dataService.AddEntity(configSetting);
            }

            // The whole configuration is kept as one serialized value in a single "config" row,
            // and an existing row is overwritten.
            configSetting.Value = xml;
            dataService.SaveChanges();
         }
         finally
         {
            if (dataService != null)
            {
               dataService.Dispose();
            }
         }

         // The dial validator and contact crawler are refreshed from the configuration just saved,
         // so changes take effect without a restart.
         this.InitializeDialSettings();
         this.InitializeContactCrawlerService();
      }

      /// <summary>
      /// Shuts down this application.
      /// </summary>
      public void Shutdown()
      {
         // The dialog about open dial windows is shown only in TAPI mode.
         if(Configuration.DeviceConnectionType == DeviceConnectionType.TapiDevice)
            StaticVariables.ShowCloseAllDialogsDialogIfAnyDialWindowsAreAvailable();

         // A local copy is taken before the null check so that a handler removed in between cannot
         // lead to a call on null. The sender passed is null.
         EventHandler beforeShutdown = this.BeforeShutdown;
         if (beforeShutdown != null)
         {
            beforeShutdown(null, EventArgs.Empty);
         }

         if (logger.IsTraceEnabled)
         {
            logger.Trace("Shutting down services.");
         }

         // Detach the device configuration changed listener
         ConfigurationManager.Current.DevicesChanged -= this.Current_DevicesChanged;

         // Stop all modules
         DependencyResolver.Resolve<ModuleManager>().Dispose();

         // Reset the tapi services
         DependencyResolver.Resolve<PhoneManager>(@"PhoneManager").Dispose();

         // Close the incoming calls view if its open
         StaticVariables.CloseWindow(DependencyResolver.Resolve<IncommingCallsView>());

         // Save configuration before shutdonw
         this.SaveConfiguration();

         // Destroy the local smtp server
         try
         {
            // This runs after the phone manager has been disposed, and resolves it again. Any
            // failure here is only logged so that shutdown still completes.
            OzekiServerManager.DestroyServerInstance(
               DependencyResolver.Resolve<PhoneManager>(@"PhoneManager").TapiInterfaceManager);

            DependencyResolver.Resolve<PhoneManager>(@"PhoneManager").TapiInterfaceManager.UnInitializeDevices();
         }
         catch (Exception exception)
         {
            if (logger.IsErrorEnabled)
            {
               logger.Error(
                  String.Format(
                     "Failed to shutdown local smtp server. {0}",
                     exception.Message));
            }
         }
      }

      /// <summary>
      /// Waits for other application instances to exit.
      /// </summary>
      /// <param name="progressText">
      /// The progress text.
      /// </param>
      public void WaitForOtherApplicationProcessesToExit(string progressText)
      {
         System.Reflection.Assembly assembly = typeof(Program).Assembly;
         string text = assembly.GetAssemblyPath();
         string processName = Path.GetFileNameWithoutExtension(text);
         Process process = Process.GetCurrentProcess();
         if (logger.IsTraceEnabled)
         {
            logger.Trace("Start waiting actively for processes (Name='{0}').", processName);
         }

         ProgressWindow window = null;
         ManualResetEvent manualResetEvent = new ManualResetEvent(false);
         // The progress window gets its own STA thread and dispatcher so it keeps painting while
         // this thread sleeps in the polling loop.
         Thread thread = new Thread(
            () =>
            {
               window = new ProgressWindow();
               window.Activity = progressText;
               window.Show();
               manualResetEvent.Set();

               // Run the context
               Dispatcher.Run();
            });

         thread.SetApartmentState(ApartmentState.STA);
         // As a background thread, its dispatcher loop does not keep the process alive once the
         // foreground threads end.
         thread.IsBackground = true;
         thread.Start();
         // Blocks until the other thread has created and shown the progress window, so `window` is
         // already assigned when the polling loop and the null check below read it.
         bool isSet = manualResetEvent.WaitOne();
         // Other copies are found by the executable's file name without extension, and only this
         // process is excluded by Id. The loop polls every 500 ms and has no timeout, so it waits
         // as long as any other process with that name is running.
         while (Process.GetProcessesByName(processName).Any(process1 => process1.Id != process.Id))
         {
            if (logger.IsTraceEnabled)
            {
               logger.Trace("Found other process with the same file name '{0}' running.", processName);
            }

            Thread.Sleep(500);
         }

         if (window != null)
         {
            Dispatcher dispatcher = window.Dispatcher;
            // The window belongs to the other thread's dispatcher, so closing it must be posted
            // there. The wait handle is closed in the same call because the wait on it has already
            // returned.
            dispatcher.BeginInvoke(
               new Action(
                  () =>
                  {
                     StaticVariables.CloseWindow(window);
                     manualResetEvent.Close();
                     dispatcher.BeginInvokeShutdown(DispatcherPriority.Background);
                  }));
         }

         if (logger.IsTraceEnabled)
         {
            logger.Trace("Stop waiting actively for processes (Name='{0}').", processName);
         }
      }

      #endregion

      #region Methods

      private void Current_DevicesChanged(object sender, EventArgs e)
      {
         DialSettings dialSettings =
            Configuration.GetConfiguration().GetSetting<DialSettings>();

         // Runs when no TAPI device matches the stored dial device id, including when there are no
         // TAPI devices at all. Example: stored id "A" with TAPI devices "B" and "C" makes "B" the
         // dial device. With no TAPI device the setting stays unchanged.
         if (
            ConfigurationManager.Current.GetConfiguration().Where(d => d.IsTapiDevice)
               .All(d => d.StringUniqeId != dialSettings.DeviceStringUniqueId))
         {
            ReadOnlyCollection<DeviceInfo> devices =
               ConfigurationManager.Current.GetConfiguration();

            DeviceInfo device = devices.FirstOrDefault(d => d.IsTapiDevice);
            if (device != null)
            {
               dialSettings.DeviceStringUniqueId = device.StringUniqeId;
            }
         }
      }

      /// <summary>
      /// Initializes the module manager.
      /// </summary>
      private void InitializeModuleManager()
      {
         if (logger.IsTraceEnabled)
         {
            logger.Trace("Initializing ModuleManager.");
         }

         DependencyResolver.Resolve<ModuleManager>().Initialize();

         if (logger.IsTraceEnabled)
         {
            logger.Trace("ModuleManager Initialized.");
         }
      }

      /// <summary>
      /// Initializes the outlook service.
      /// </summary>
      private void InitializeOutlookService()
      {
         if (logger.IsTraceEnabled)
         {
            logger.Trace("Initializing outlook service.");
         }

         OutlookManager.Current.Initialize();

         if (logger.IsTraceEnabled)
         {
            logger.Trace("Outlook service Initialized.");
         }
      }

      /// <summary>
      /// Initializes the contact crawler service.
      /// </summary>
      private void InitializeContactCrawlerService()
      {
         ContactCrawlerSettings contactCrawlerSettings =
            Configuration.GetConfiguration().GetSetting<ContactCrawlerSettings>();

         // The profiles and the enabled flag come from the settings. This runs at startup and
         // again after every save.
         ContactCrawler.Current.Profiles = contactCrawlerSettings.Profiles;
         ContactCrawler.Current.IsEnabled = contactCrawlerSettings.IsEnabled;
      }

      private void InitializeDialSettings()
      {
         DialSettings dialSettings =
            Configuration.GetConfiguration().GetSetting<DialSettings>();

         DialValidator.Current.AddSettings(dialSettings);
      }

      /// <summary>
      /// Customs the certificate validation.
      /// </summary>
      /// <param name="sender">
      /// The sender.
      /// </param>
      /// <param name="certificate">
      /// The certificate.
      /// </param>
      /// <param name="chain">
      /// The chain.
      /// </param>
      /// <param name="sslPolicyErrors">
      /// The ssl policy errors.
      /// </param>
      /// <returns>
      /// <c>true</c> if the certificate has no policy errors.
      /// </returns>
      private static bool CustomCertificateValidation(
         object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
      {
         // Only a certificate with no SSL policy errors is accepted, for every HTTPS request in
         // the process.
         return sslPolicyErrors == SslPolicyErrors.None;
      }

      #endregion
   }
}
