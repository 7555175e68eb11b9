/*
 * Drives startup through the Visual Basic single-instance base class. OnStartup prepares language
 * and theme settings, exits on unsupported Windows versions or a missing license, initializes
 * status icon and frontend tools, then runs the WPF App until it exits. Later launches are
 * forwarded to the running process, where OnStartupNextInstance rechecks the license, processes
 * the new command line and notifies the stored App.
 */
using Holders;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Status;
using zalnomex.CallIt.Frontend.Token;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Frontend.Views;
using zalnomex.CallIt.Shared;
using System;
using System.Windows;
using System.Windows.Threading;

namespace zalnomex.CallIt.Frontend
{
    // Using VB bits to detect single instances and process accordingly:
    // * OnStartup is fired when the first instance loads
    // * OnStartupNextInstance is fired when the application is re-run again
    public class SingleInstanceManager : Microsoft.VisualBasic.ApplicationServices.WindowsFormsApplicationBase
    {
        static readonly NLog.Logger _logger = NLog.LogManager.GetLogger("SingleInstanceManager");
        private App _app;

        public SingleInstanceManager()
        {
            // This makes the base class route later launches to OnStartupNextInstance in this
            // process rather than starting over.
            IsSingleInstance = true;
        }

        protected override Boolean OnStartup(Microsoft.VisualBasic.ApplicationServices.StartupEventArgs e)
        {
            ApplicationEntryHelper.SetAssemblyExecutablePath();

            if (_logger.IsTraceEnabled)
            {
                _logger.Trace("-------------------- APPLICATION STARTING UP --------------------");
            }

            CommandLineProcessor.Process(new CommandLineArguments(e.CommandLine));

            // A failed check ends the process with exit code 1; the following return is never
            // reached.
            if (!LanguageManager.CheckAndHandleInvariantCultures(ApplicationSettingsFactory.GetApplicationSettings()))
            {
                Environment.Exit(1);
                return false;
            }

            WpfTheme.SetApplicationTheme(ApplicationSettingsFactory.GetApplicationSettings());

            // The stored language code is overwritten on each start from the thread culture and
            // then saved: fr-CA becomes fr-FR, it-CH becomes it-IT, and any other name, such as
            // de-DE, becomes en-US.
            var appSettings = ApplicationSettingsFactory.GetApplicationSettingsStore().GetSetting<ApplicationSettings>();
            if (appSettings != null)
            {
                var cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
                if (cultureInfo.Name.StartsWith("fr"))
                {
                    appSettings.LanguageCode = "fr-FR";
                }
                else if (cultureInfo.Name.StartsWith("it"))
                {
                    appSettings.LanguageCode = "it-IT";
                }
                else
                {
                    appSettings.LanguageCode = "en-US";
                }

                ApplicationSettingsFactory.GetApplicationSettings().SaveSettings();
            }

            LanguageManager.SetLanguage(ApplicationSettingsFactory.GetApplicationSettings());

            WpfHelpers.EnableCulture(LanguageManager.CurrentCulture);

            SessionManagementTools.CheckSessionManagementWindowDisplay(false);

            // Versions at or below 5.1 get the window flagged as XP; versions above that but below
            // 6.3, such as 6.1, get it flagged as Vista or later. Either way the process exits
            // with code 1 once the dialog closes.
            var version = WindowsVersionHelper.GetWindowsVersion();
            if (version <= new Version(5, 1))
            {
                WpfHelpers.CloseFrozenApplication();
                var w = new WindowsVersionNotSupportedWindow();
                w.IsWindowsVistaOrLater = false;
                w.IsWindowsXp = true;
                var result = w.ShowDialog();
                Environment.Exit(1);
                return false;
            }
            else if (version < new Version(6,3))
            {
                WpfHelpers.CloseFrozenApplication();
                var w = new WindowsVersionNotSupportedWindow();
                w.IsWindowsVistaOrLater = true;
                w.IsWindowsXp = false;
                var result = w.ShowDialog();
                Environment.Exit(1);
                return false;
            }

            // A failed refresh opens the token window modally; the second check below decides, so
            // closing it without a valid token ends the process.
            if (!LicenseChecker.TryRefreshLicense())
            {
                WpfHelpers.CloseFrozenApplication();
                var window = TokenManagerWindowFactory.EnterTokenWindow();
                var result = window.ShowDialog();
            }

            if (!LicenseChecker.TryRefreshLicense())
            {
                WpfHelpers.CloseFrozenApplication();
                Environment.Exit(1);
                return false;
            }

            StatusIconTools.Initialize(ApplicationSettingsFactory.GetApplicationSettings());

            FrontendTools.Initialize(ApplicationSettingsFactory.GetApplicationSettings());

            // Run blocks until the WPF application shuts down; returning false afterwards keeps
            // the base class from running its own message loop.
            _app = new App();

            _app.Run();

            return false;
        }

        /// <summary>
        /// Runs in the first process on each later launch, with e.CommandLine holding the new
        /// launch's arguments. A failed license refresh here exits that running process with code
        /// 1.
        /// </summary>
        protected override void OnStartupNextInstance(Microsoft.VisualBasic.ApplicationServices.StartupNextInstanceEventArgs e)
        {
            //Handle when the user tries to launch another instance of CALL iT!
            if (!LicenseChecker.TryRefreshLicense())
            {
                Environment.Exit(1);
                return;
            }

            if (_logger.IsTraceEnabled)
            {
                _logger.Trace("-------------------- DETECTED ANOTHER INSTANCE STARTUP --------------------");
            }

            CommandLineProcessor.Process(new CommandLineArguments(e.CommandLine));

            base.OnStartupNextInstance(e);

            // _app is still null if a launch arrives before OnStartup has created it; in that case
            // only the command line is processed.
            if (this._app != null)
            {
                this._app.PerformOnNextInstance();
            }
        }
    }
}
