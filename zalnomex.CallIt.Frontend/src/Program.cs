/*
 * Entry point of the frontend process. It first prepares the process: working directory, trust of
 * assembly files, global exception handlers and assertion dialogs. It then writes the configured
 * tool paths into process environment variables and reads them back to set up the run-as-admin
 * manager for the connection type found for the executable. Next it parses the arguments into
 * CommandLineArguments and picks one of three paths: the diagnostics window, a backup restore, or
 * a normal start through SingleInstanceManager with optional reset and waiting. Any exception
 * during all of this is written to standard error, shown in a German or English message box, and
 * then logged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Configuration.DataModel;
using zalnomex.CallIt.Frontend.Tools;
using NLog;
using zalnomex.CallIt.Frontend.Views.Diagnostics;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Frontend.Backup;

namespace zalnomex.CallIt.Frontend
{
    public static class Program
    {
        #region Constant, Delegate, Enum, Event declarations

        #endregion

        #region Static field declarations

        private static readonly Logger LOGGER = LogManager.GetCurrentClassLogger();

        #endregion

        #region Instance field declarations

        /// <summary>
        /// Stays null until Main assigns the parsed arguments in step g, so reading
        /// CommandLineArguments before that point yields null.
        /// </summary>
        private static Dictionary<String, String> cCommandLineArguments;

        #endregion

        #region Static property declarations

        public static Dictionary<String, String> CommandLineArguments
        {
            get { return cCommandLineArguments; }
            set { cCommandLineArguments = value; }
        }

        #endregion

        #region Event-like method declarations

        /// <summary>
        /// Setting Handled stops the exception from ending the dispatcher loop, so the UI keeps
        /// running after ExceptionHelper has dealt with it.
        /// </summary>
        private static void CurrentApp_DispatcherUnhandledException(Object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs args)
        {
            ExceptionHelper.HandleException(args.Exception);
            args.Handled = true;
        }

        /// <summary>
        /// An AppDomain-level exception cannot be marked handled here; the handler only passes it
        /// on to ExceptionHelper.
        /// </summary>
        private static void CurrentDomain_UnhandledException(Object sender, UnhandledExceptionEventArgs e)
        {
            ExceptionHelper.HandleException((Exception)e.ExceptionObject);
        }

        /// <summary>
        /// Receives exceptions raised inside a Windows Forms message loop, which would otherwise
        /// get the default Forms handling.
        /// </summary>
        private static void Application_ThreadException(Object sender, ThreadExceptionEventArgs e)
        {
            ExceptionHelper.HandleException(e.Exception);
        }

        #endregion

        #region Static method declarations

        /// <summary>
        /// Extracts the command line arguments and translates it into a dictionary
        /// </summary>
        public static Dictionary<String, String> ExtractCommandLineArguments(IEnumerable<String> args)
        {
            // Each argument becomes one entry. The long file prefix is tested before the short
            // one, and anything else must match ARG_PATTERN. An empty sequence gives an empty
            // dictionary. A repeated key, such as two file arguments, makes Dictionary.Add throw
            // an ArgumentException.
            Dictionary<String, String> dict = new Dictionary<String, String>();
            foreach (String itArg in args)
            {
                if (itArg.StartsWith(Constants.FILE_ARG))
                    dict.Add(Constants.FILE_KEY, itArg.Substring(Constants.FILE_ARG.Length));
                else if (itArg.StartsWith(Constants.FILE_ARG_SHORT))
                    dict.Add(Constants.FILE_KEY, itArg.Substring(Constants.FILE_ARG_SHORT.Length));
                else
                {
                    // A non-matching argument, for example a bare word, aborts the whole parse
                    // with "Invalid argument: ..." and ends up in Main's catch block.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(itArg, Constants.ARG_PATTERN))
                        throw new Exception(String.Format("Invalid argument: {0}", itArg));

                    System.Text.RegularExpressions.Match match = System.Text.RegularExpressions.Regex.Match(itArg, Constants.ARG_PATTERN);
                    // Group 1 is the key and group 2 the value. Every double quote in the value is
                    // removed, not only the outer ones, so a value given as "a b" in quotes is
                    // stored as a b.
                    dict.Add(match.Groups[1].ToString(), match.Groups[2].ToString().Replace("\"", String.Empty));
                }
            }

            return dict;
        }

        /// <summary>
        /// This and the three getters below read back values that Main wrote earlier in this
        /// process. Each throws when its variable is missing or empty.
        /// </summary>
        private static String GetRunAsAdminPath()
        {
            String path = Environment.GetEnvironmentVariable("CALLIT_RUNASADMIN_PATH");
            if (String.IsNullOrEmpty(path))
                throw new Exception(String.Format("Environment variable not set: {0}", "CALLIT_RUNASADMIN_PATH"));

            if (LOGGER.IsTraceEnabled)
                LOGGER.Trace("RunAsAdmin path: " + path);

            return path;
        }

        private static String GetBackupPath()
        {
            String path = Environment.GetEnvironmentVariable("CALLIT_BACKUP_PATH");
            if (String.IsNullOrEmpty(path))
                throw new Exception(String.Format("Environment variable not set: {0}", "CALLIT_BACKUP_PATH"));

            if (LOGGER.IsTraceEnabled)
                LOGGER.Trace("Backup tool found at " + path);

            return path;
        }

        private static String GetExecutablePath()
        {
            String path = Environment.GetEnvironmentVariable("CALLIT_EXECUTABLE_PATH");
            if (String.IsNullOrEmpty(path))
                throw new Exception(String.Format("Environment variable not set: {0}", "CALLIT_EXECUTABLE_PATH"));

            if (LOGGER.IsTraceEnabled)
                LOGGER.Trace("Executable found at " + path);

            return path;
        }

        private static String GetDriverPath()
        {
            String path = Environment.GetEnvironmentVariable("CALLIT_DRIVER_PATH");
            if (String.IsNullOrEmpty(path))
                throw new Exception(String.Format("Environment variable not set: {0}", "CALLIT_DRIVER_PATH"));

            if (LOGGER.IsTraceEnabled)
                LOGGER.Trace("Driver found at " + path);

            return path;
        }

        /// <summary>
        /// WPF windows and the error MessageBox are created on this thread, which requires a
        /// single-threaded apartment.
        /// </summary>
        [STAThread()]
        public static void Main(String[] args)
        {
            // Every failure in setup or in the chosen task lands in the single catch below, and
            // Main then returns normally instead of rethrowing.
            try
            {
                #region 1. Initialize environment

                // a. Ensure the current directory is the same as that exe
                Assembly.EnsureCurrentDirectoryIsUserWritable();

                // b. Remove all url blockings on temp files
                Assembly.EnsureAssemblyFilesAreFullTrusted(System.Reflection.Assembly.GetExecutingAssembly());

                // c. Register for unhandled exceptions
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                // CurrentDispatcher belongs to the main thread, so this handler only sees
                // exceptions from that thread's dispatcher loop.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.UnhandledException += new System.Windows.Threading.DispatcherUnhandledExceptionEventHandler(CurrentApp_DispatcherUnhandledException);
                System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

                // d. disable assertion dialogs
                DefaultTraceListener consoleTarget = System.Diagnostics.Trace.Listeners.OfType<DefaultTraceListener>().FirstOrDefault();
                // The default listener may be absent, for example if it was removed through
                // configuration; in that case assertion dialogs are left as they are.
                if (consoleTarget != null)
                    consoleTarget.AssertUiEnabled = false;

                if (LOGGER.IsDebugEnabled)
                {
                    // Build info is gathered only when debug logging is on, so the cost is skipped
                    // otherwise.
                    AssemblyBuildInfo info = Assembly.GetAssemblyBuildInfo();
                    LOGGER.Debug("Starting application");
                    LOGGER.Debug(info.ToString());
                    LOGGER.Debug("Command line arguments: {0}", String.Join(Constants.ARGSEP, args));
                }

                if (LOGGER.IsDebugEnabled)
                    LOGGER.Debug("CallIt started.");

                // e. check for connection manager
                LOGGER.LogHighlight2(Tools.Configuration.GetConnectionManagerPath());

                // The values written here are read below and inherited by a process started from
                // this one. An empty value removes the variable, and the getters below then throw for it.
                Environment.SetEnvironmentVariable("CALLIT_EXECUTABLE_PATH", System.Reflection.Assembly.GetEntryAssembly().Location);
                Environment.SetEnvironmentVariable("CALLIT_DRIVER_PATH", Tools.Configuration.GetDriverPath() ?? "");
                Environment.SetEnvironmentVariable("CALLIT_BACKUP_PATH", Tools.Configuration.GetBackupToolPath() ?? "");
                Environment.SetEnvironmentVariable("CALLIT_RUNASADMIN_PATH", Tools.Configuration.GetRunAsAdminToolPath() ?? "");

                // f. Check for autorun / RunAsAdmin
                String executablePath = GetExecutablePath();
                // Returns the entry assembly location written just above, so it only throws if
                // that location is empty.
                DeviceConnectionType runAsAdmin = ApplicationManager.GetRunAsAdmin(executablePath);

                // All three handled cases call GetRunAsAdminPath, so a missing run-as-admin tool
                // path fails startup in each of them. The admin case also needs the backup path
                // and the observer case needs the driver path. Any other enum value calls none of
                // the getters.
                switch (runAsAdmin)
                {
                    case DeviceConnectionType.CallItAdmin:
                        Shared.RunAdmin.RunAdminManager.RunAsAdmin(GetBackupPath());
                        Shared.RunAdmin.RunAdminManager.SetWorkDir(GetRunAsAdminPath());
                        break;

                    case DeviceConnectionType.CallObserverAdmin:
                        Shared.RunAdmin.RunAdminManager.SetDriverPath(GetDriverPath());
                        Shared.RunAdmin.RunAdminManager.SetWorkDir(GetRunAsAdminPath());
                        break;

                    case DeviceConnectionType.None:
                        Shared.RunAdmin.RunAdminManager.SetWorkDir(GetRunAsAdminPath());
                        break;
                }

                // g. Extract command line arguments if any
                CommandLineArguments = Program.ExtractCommandLineArguments(args);

                #endregion

                #region 2. Run Task

                // The checks run in a fixed order: the backup key wins over restore, and only when
                // neither is present does the normal start run. The reset and run-as-admin keys
                // can both apply there.
                if (CommandLineArguments.ContainsKey(Constants.BACKUP_ARG))
                {
                    // The backup key leads to the diagnostics window rather than to any backup
                    // step in this method.
                    ShowSystemDiagnostics();
                }
                else if (CommandLineArguments.ContainsKey(Constants.RESTORE_ARG))
                {
                    // If the data service fails to start, the process exits quietly without
                    // restoring anything.
                    if (!ApplicationManager.Current.InitializeDataService())
                        return;

                    // Configuration is loaded before the restore. The file to restore is the value
                    // stored under the restore key.
                    ApplicationManager.Current.LoadConfiguration();       // independent of user type
                    BackupManager.Current.RestoreBackupFile(CommandLineArguments[Constants.RESTORE_ARG]);
                }
                else
                {
                    // The wait comes before the factory reset, and the reset completes before the
                    // single-instance start below.
                    if (CommandLineArguments.ContainsKey(Constants.RESET_ARG))
                    {
                        if (LOGGER.IsTraceEnabled)
                            LOGGER.Trace("Reset to factory defaults requested, waiting for other processes to exit...");

                        ApplicationManager.Current.WaitForOtherApplicationProcessesToExit(new LocString { Key = "Reset_WaitForOtherProcesses", DefaultText = "Please close all other running instances of the application to reset the configuration." }.ToString());
                        ApplicationManager.Current.ResetToFactoryDefaults();
                    }

                    // This key only adds the wait; startup then continues on the same path as
                    // without it.
                    if (CommandLineArguments.ContainsKey(Constants.RUN_AS_ADMIN_ARG))
                    {
                        if (LOGGER.IsTraceEnabled)
                            LOGGER.Trace("Restart as administrator requested, waiting for other processes to exit...");

                        ApplicationManager.Current.WaitForOtherApplicationProcessesToExit(new LocString { Key = "RunAsAdmin_WaitForOtherProcesses", DefaultText = "Please close all other running instances of the application to continue." }.ToString());
                    }

                    // The manager receives the raw argument array, not the parsed dictionary.
                    SingleInstanceManager manager = new SingleInstanceManager();
                    manager.Run(args);
                }
                #endregion
                
            }
            catch (Exception ex)
            {
                // Standard error gets the full exception before the modal box blocks the thread.
                Console.Error.WriteLine("========== Unhandled Exception ==========");
                Console.Error.WriteLine(ex.ToString());

                // Only the UI culture's two-letter language decides the text, so de-DE and de-AT
                // both give German and every other culture gives English.
                CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
                String output = "";
                String info = "";
                if (culture.TwoLetterISOLanguageName == "de")
                {
                    output = output + "Ein unbehandelter Fehler ist aufgetreten." + Environment.NewLine;
                    info = "Anwendungsfehler";
                }
                else
                {
                    output = output + "An unhandled exception occured." + Environment.NewLine;
                    info = "Application Error";
                }

                // The message reads: headline, blank line, the exception message between dashed
                // lines, blank line, then the full exception text including the stack trace.
                output = output + Environment.NewLine;
                output = output + "----------" + Environment.NewLine;
                output = output + ex.Message + Environment.NewLine;
                output = output + "----------" + Environment.NewLine;
                output = output + Environment.NewLine;
                output = output + ex.ToString();

                // The call blocks until the user presses OK; logging happens only after that.
                System.Windows.MessageBoxResult result = System.Windows.MessageBox.Show(output, info, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);

                if (LOGGER.IsErrorEnabled)
                {
                    LOGGER.Error("========== Unhandled Exception ==========");
                    LOGGER.Error(ex.ToString());
                }
            }
        }
        
        /// <summary>
        /// Uses the same data-service guard as the restore path and returns quietly if it fails.
        /// After that it loads configuration and translations before any window exists. It builds a
        /// WPF Application, merges the standard style dictionary into its resources so the view can
        /// resolve its styles, then runs the diagnostics view as the main window. app.Run blocks
        /// until that window closes.
        /// </summary>
        private static void ShowSystemDiagnostics()
        {
            if (!ApplicationManager.Current.InitializeDataService())
                return;

            ApplicationManager.Current.LoadConfiguration ();       // independent of user type
            ApplicationManager.Current.InitializeTranslationService ();     // independent of user type

            Application app = new Application();
            Collection<ResourceDictionary> dictionary = app.Resources.MergedDictionaries;

            ResourceDictionary d = new ResourceDictionary ();
            // RelativeOrAbsolute lets the style constant be either a relative pack path or an
            // absolute URI.
            d.Source = new Uri(Constants.PATH_STYLE_STANDARD, UriKind.RelativeOrAbsolute);
            dictionary.Add(d);

            SystemDiagnosticView dlg = new SystemDiagnosticView ();
            app.Run(dlg);
        }
        
        #endregion
    }
}
