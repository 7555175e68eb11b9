/*
 * Runs the program as a single instance: the first launch runs OnStartup, and later launches are
 * handed to the running process through OnStartupNextInstance. OnStartup takes data in a fixed
 * order: splash screen, command line, data service, configuration with a culture-based language
 * identifier, translation service, theme, operating-system version check, activation, services,
 * and finally the WPF App. A failure at the data service, version check or activation step exits
 * the process before the App is created. The App instance is kept in a field so that a later
 * launch can bring its main view forward.
 */
using System;
using System.Threading;
using NLog;
using Telerik.Windows.Controls;
using Microsoft.VisualBasic.ApplicationServices;
using InstanceHolders;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Token;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Frontend.Views;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend
{
    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        #region Fields

        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();
        private App app;

        #endregion

        #region Constructor

        /// <summary>
        /// Windows authentication mode takes the user principal from the Windows identity, and
        /// IsSingleInstance makes a second launch signal this process instead of starting its own.
        /// </summary>
        public SingleInstanceManager()
            : base(AuthenticationMode.Windows)
        {
            IsSingleInstance = true;
        }

        #endregion

        #region Event triggers

        /// <summary>
        /// Every path returns false, which stops the base class from entering its own Windows Forms
        /// message loop; the blocking app.Run call at the end carries the application's lifetime
        /// instead.
        /// </summary>
        protected override bool OnStartup(StartupEventArgs e)
        {
            // First time app is launched
            SplashScreenWindow.ShowSplashScreen();

            if (s_logger.IsTraceEnabled) s_logger.Trace("OnStartup");
            Program.CommandLineArguments = Program.ExtractCommandLineArguments(e.CommandLine);
            if (!ApplicationManager.Current.InitializeDataService())
            {
                Environment.Exit(0);
                return false;
            }

            // Set the selected language from the current culture
            ApplicationManager.Current.LoadConfiguration();
            // If no ApplicationSettings exist, the language step is skipped and nothing is saved.
            ApplicationSettings config = ApplicationManager.Current.Configuration.GetSetting<ApplicationSettings>();
            if (config != null)
            {
                System.Globalization.CultureInfo cultureInfo = Thread.CurrentThread.CurrentUICulture;
                // The language identifier is overwritten from the UI culture at every start; for
                // example de-AT gives "de" and the German key, while fr-FR falls through to the
                // automatic detection key.
                if (cultureInfo.TwoLetterISOLanguageName == "de")
                {
                    config.LanguageIdentifier = "GeneralViewGermanTranslationKey";
                }
                else if (cultureInfo.TwoLetterISOLanguageName == "en")
                {
                    config.LanguageIdentifier = "GeneralViewEnglishTranslateKey";
                }
                else
                {
                    config.LanguageIdentifier = "GeneralViewAutomaticDetectionTranslationKey";
                }

                ApplicationManager.Current.SaveConfiguration();
            }

            // Runs only after the language identifier has been set and saved.
            ApplicationManager.Current.InitializeTranslationService();
            StyleManager.ApplicationTheme = Components.ThemeManager.GetThemeFromConfiguration();
            AnimationManager.IsGlobalAnimationEnabled = false;

            // A version below 6.0 or above 6.2, by Version comparison, shows the matching
            // unsupported dialog and exits; the splash screen is closed before each modal dialog.
            Version version = OSVersionHelper.GetOperatingSystemVersion();

            if (version < new Version(6, 0))
            {
                SplashScreenWindow.CloseSplashScreen();
                new WindowsVersionNotSupportedWindow
                    {
                        IsWindowsToNew = false,
                        IsWindowsToOld = true
                    }.ShowDialog();
                Environment.Exit(0);
                return false;
            }

            if (version > new Version(6, 2))
            {
                SplashScreenWindow.CloseSplashScreen();
                new WindowsVersionNotSupportedWindow
                {
                    IsWindowsToNew = true,
                    IsWindowsToOld = false
                }.ShowDialog();
                Environment.Exit(0);
                return false;
            }

            // The first failed activation lets the user enter a token; the second check decides,
            // and a repeated failure exits without starting the App.
            if (!Activation.TryActivate())
            {
                SplashScreenWindow.CloseSplashScreen();
                new EnterTokenWindow().ShowDialog();
            }

            if (!Activation.TryActivate())
            {
                SplashScreenWindow.CloseSplashScreen();
                Environment.Exit(0);
                return false;
            }

            // Services start only once activation has succeeded.
            ApplicationManager.Current.InitializeServices();
            ApplicationManager.Current.InitializeDeviceConfigurationChangedListener();

            // app.Run blocks until the WPF application ends, so the field is set before any later
            // launch can use it.
            app = new App();
            app.Run();
            return false;
        }

        /// <summary>
        /// Runs in the first process when another launch is made; e.CommandLine carries that
        /// launch's arguments, and a failed activation here ends the already running process.
        /// </summary>
        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs e)
        {
            // subsequent launches
            if (!Activation.TryActivate())
            {
                Environment.Exit(0);
                return;
            }

            if (s_logger.IsTraceEnabled) s_logger.Trace("OnStartupNextInstance");
            Program.CommandLineArguments = Program.ExtractCommandLineArguments(e.CommandLine);
            base.OnStartupNextInstance(e);
            // app stays null until OnStartup reaches the run step, and in that case only the
            // arguments are updated.
            if (app != null)
            {
                app.ShowMainView();
            }
        }

        #endregion
    }
}
