/*
 * Starts the CallIt front end: it sets up logging and crash tracing, reads the connection
 * settings, parses the command line and then picks one of three start modes. Main reads the
 * configured connection type first and, depending on it, fills static properties of Dialer and
 * ModemConnection from configuration. It writes those values back to configuration before it
 * parses the arguments. The parsed arguments are kept in CommandLineArguments and choose the
 * server, client or default single-instance start. Any exception in Main ends in one catch block
 * that writes to the console, shows a message box and logs the error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Views.Diagnostics;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Logger;
using zalnomex.CallIt.Device.Connection;

// ReSharper disable InconsistentNaming

namespace zalnomex.CallIt.Frontend
{
    public static class Program
    {
        /// <summary>
        /// Built once, when the class is first used; trace and debug output only appears after Main
        /// has called LoggerHelper.Initialize.
        /// </summary>
        private static readonly Logger logger = LoggerHelper.GetLogger(Stuff.NamingColon + "Program");

        /// <summary>
        /// Null until Main assigns it after the connection setup; it holds whatever
        /// ExtractCommandLineArguments returned.
        /// </summary>
        public static Dictionary<string, string> CommandLineArguments { get; set; }

        /// <summary>
        /// Only writes the exception to trace; this handler cannot stop the process from ending.
        /// </summary>
        private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Trace.WriteLine(e.ExceptionObject);
        }

        /// <summary>
        /// Dispatcher unhandled exception.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DispatcherUnhandledExceptionEventArgs"/> instance containing the event data.</param>
        private static void CurrentDomainOnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Setting Handled marks the exception as dealt with, so the dispatcher keeps running
            // instead of ending the process.
            Trace.WriteLine(e.Exception);
            e.Handled = true;
        }

        /// <summary>
        /// Extracts the command line arguments.
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Argument could not be parsed</exception>
        public static Dictionary<string, string> ExtractCommandLineArguments(IEnumerable<string> args)
        {
            // An empty args sequence returns an empty dictionary; the first argument that matches
            // no form throws, so nothing is returned then.
            var result = new Dictionary<string, string>();

            foreach (var arg in args)
            {
                // Both the "--" and "-#" forms keep everything after their two-character prefix
                // under the same key. Because the indexer overwrites, the last such argument wins,
                // so "--a" then "-#b" leaves "b".
                if (arg.StartsWith("--"))
                {
                    result[Stuff.CliKeyClientName] = (arg.Substring(2));
                }
                else if (arg.StartsWith("-#"))
                {
                    result[Stuff.CliKeyClientName] = (arg.Substring(2));
                }
                else if (System.Text.RegularExpressions.Regex.IsMatch(arg, Stuff.CliPattern))
                {
                    // The pattern is run a second time to read its groups: group 1 is the key and
                    // group 2 the value, with CliQuote replaced by CliQuoteReplacement. A repeated
                    // key keeps the later value.
                    var match = System.Text.RegularExpressions.Regex.Match(arg, Stuff.CliPattern);
                    result[match.Groups[1].Value] = (match.Groups[2].Value.Replace(Stuff.CliQuote, Stuff.CliQuoteReplacement));
                }
                else
                {
                    // Main catches this and shows its invalid-parameter message box.
                    throw new ArgumentOutOfRangeException(string.Format(Stuff.CliUnableParse, arg));
                }
            }

            return result;
        }

        /// <exception cref="ArgumentOutOfRangeException">The setting is missing.</exception>
        private static string CreateMailAddressAdmin()
        {
            // This value ends up in Dialer.DefaultDialerLine. A missing or empty setting throws,
            // which stops startup in Main's catch block.
            var mailAdmin = ApplicationConfiguration.GetSetting(Stuff.CliDefaultMail);
            if (string.IsNullOrEmpty(mailAdmin))
            {
                throw new ArgumentOutOfRangeException(string.Format(Stuff.CliWrongCliParam, Stuff.CliDefaultMail));
            }
            if (logger.IsTraceEnabled)
            {
                logger.Trace(Stuff.CliMailAddr + mailAdmin);
            }
            return mailAdmin;
        }

        private static string CreateMailServer()
        {
            // Used for Dialer.SmtpServer by every connection type that the switch in Main handles.
            var mailUser = ApplicationConfiguration.GetSetting(Stuff.CliDefaultMailServer);
            if (string.IsNullOrEmpty(mailUser))
            {
                throw new ArgumentOutOfRangeException(string.Format(Stuff.CliWrongCliParam, Stuff.CliDefaultMailServer));
            }
            if (logger.IsTraceEnabled)
            {
                logger.Trace(Stuff.CliMailServer + mailUser);
            }
            return mailUser;
        }

        private static string CreateConnectionTypeName()
        {
            // Read before the other settings because its value decides which of the other Create
            // methods Main calls.
            var connectionTypeName = ApplicationConfiguration.GetSetting(Stuff.CliDefaultConnectionType);
            if (string.IsNullOrEmpty(connectionTypeName))
            {
                throw new ArgumentOutOfRangeException(string.Format(Stuff.CliWrongCliParam, Stuff.CliDefaultConnectionType));
            }
            if (logger.IsTraceEnabled)
            {
                logger.Trace(Stuff.CliConnectionType + connectionTypeName);
            }
            return connectionTypeName;
        }

        private static string CreateMailServerPassword()
        {
            // Its value is assigned to ModemConnection.ModemName for the UsbModem connection type.
            var mailPassword = ApplicationConfiguration.GetSetting(Stuff.CliDefaultMailPassword);
            if (string.IsNullOrEmpty(mailPassword))
            {
                throw new ArgumentOutOfRangeException(string.Format(Stuff.CliWrongCliParam, Stuff.CliDefaultMailPassword));
            }
            if (logger.IsTraceEnabled)
            {
                logger.Trace(Stuff.CliMailServerPassword + mailPassword);
            }
            return mailPassword;
        }

        /// <summary>
        /// Defines the entry point of the application.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                // Runs first so that the IsTraceEnabled and IsDebugEnabled checks below reflect
                // the configured logging.
                LoggerHelper.Initialize();

                AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
                Dispatcher.CurrentDispatcher.UnhandledException += CurrentDomainOnDispatcherUnhandledException;

                // Turning off AssertUiEnabled on the default listener stops a failed Debug or
                // Trace assertion from opening a dialog.
                var myTrace = Trace.Listeners.OfType<DefaultTraceListener>().FirstOrDefault();
                if (myTrace != null)
                {
                    myTrace.AssertUiEnabled = false;
                }

                // log empty line
                if (logger.IsDebugEnabled)
                {
                    var buildinfo = AssemblyBuildInfo.GetInstance();
                    logger.Debug(Stuff.LoggerEmptyLine);
                    logger.Debug(buildinfo.ToString());
                    logger.Debug(Stuff.CliMsgParameters, string.Join(Stuff.CliSeparator, args));
                }

                if (logger.IsDebugEnabled)
                {
                    logger.Debug(Stuff.CliArgumentParsing);
                }

                // Uses the UI culture, whereas the error path in the catch block picks its
                // language from CurrentCulture.
                Localizer.Instance.Culture = Thread.CurrentThread.CurrentUICulture;

                var connectionTypeName = CreateConnectionTypeName();
                var connectionType = Client.GetConnectionType(connectionTypeName);
                // Set before the switch, and read back later when the connection type name is
                // written to configuration.
                Client.CurrentConnectionType = connectionType;
                // For any enum value other than these three, none of the Dialer or ModemConnection
                // properties is assigned here.
                switch (connectionType)
                {
                    case DeviceConnectionType.Telephone:
                        Dialer.DefaultDialerLine = CreateMailAddressAdmin();
                        Dialer.SmtpServer = CreateMailServer();
                        break;
                    case DeviceConnectionType.UsbModem:
                        ModemConnection.ModemName = CreateMailServerPassword();
                        Dialer.SmtpServer = CreateMailServer();
                        break;
                    case DeviceConnectionType.None:
                        Dialer.SmtpServer = CreateMailServer();
                        break;
                }

                // Writes the values back in place of the ones just read. A property still null is
                // stored as an empty string, and the Create methods reject that empty string on
                // the next start.
                ApplicationConfiguration.SetSetting(Stuff.CliDefaultConnectionType, Client.GetConnectionTypeName(Client.CurrentConnectionType));
                ApplicationConfiguration.SetSetting(Stuff.CliDefaultMailPassword, ModemConnection.ModemName ?? "");
                ApplicationConfiguration.SetSetting(Stuff.CliDefaultMail, Dialer.DefaultDialerLine ?? "");
                ApplicationConfiguration.SetSetting(Stuff.CliDefaultMailServer, Dialer.SmtpServer ?? "");

                Telephone.InitializeCallItCore();
                // Parsed only after the settings are saved, so a bad argument throws after
                // configuration has already been written.
                CommandLineArguments = ExtractCommandLineArguments(args);
                // "_server" wins over "_client" when both are given; the key lookups use the
                // dictionary's default case-sensitive comparison.
                if (CommandLineArguments.ContainsKey("_server"))
                {
                    RunServerCommand();
                }
                else if (CommandLineArguments.ContainsKey("_client"))
                {
                    if (!ApplicationManager.Singleton().IsOnlyInstance())
                    {
                        // A second client start ends Main quietly, without an error.
                        return; //already running
                    }
                    ApplicationManager.Singleton().Initialize();
                    // The value given for the "_client" key is passed on unchanged.
                    HighLevelCore.Singleton().InitFromCli(CommandLineArguments["_client"]);
                }
                else
                {
                    // The "_actiononly" and CliKeyInfoOnly steps are not exclusive; both can run,
                    // and the single-instance run below follows either way.
                    if (CommandLineArguments.ContainsKey("_actiononly"))
                    {
                        if (logger.IsTraceEnabled)
                        {
                            logger.Trace(Stuff.CliActionOnly);
                        }

                        var me = ApplicationManager.Singleton();

                        var line = new LocString();
                        line.Key = Stuff.StartClientupAlreadyRunning;
                        line.DefaultText = Stuff.StartClientStart;
                        me.Logln(line);

                        // Runs the tasks already posted before the single-instance run starts.
                        ApplicationManager.Singleton().ProcessPostedTasks();
                    }

                    if (CommandLineArguments.ContainsKey(Stuff.CliKeyInfoOnly))
                    {
                        if (logger.IsTraceEnabled)
                        {
                            logger.Trace(Stuff.CliInfoOnly);
                        }

                        var me = ApplicationManager.Singleton();

                        var line = new LocString();
                        line.Key = Stuff.StartClientInfoKey;
                        line.DefaultText = Stuff.StartClientInfoText;
                        me.Logln(line);
                    }

                    // The default path, reached only when neither "_server" nor "_client" is
                    // present; the full raw args go to Run, not the parsed dictionary.
                    var singleInstanceManager = new SingleInstanceManager();
                    singleInstanceManager.Run(args);
                }
            }
            catch (Exception ex)
            {
                // The German text is shown when the culture's language is German; the English text
                // comes from Stuff.
                const string errorOccured = "Ein Fehler ist aufgetreten";
                const string unableToParseCallitParamters =
                    "Die Programmparameter, die für CallIt beim Starten übergeben werden, sind ungültig.\r\n" +
                    "Diese und andere Informationen stehen in der Logdatei von CallIt.\r\n";

                Console.Error.WriteLine(errorOccured);
                Console.Error.WriteLine(ex.ToString());
                var culture = Thread.CurrentThread.CurrentCulture;
                var message = "";
                var smallMessage = "";
                // With a German culture the message starts with the German text above and uses the
                // German caption; any other language gets the English message and caption.
                if (culture.TwoLetterISOLanguageName == Stuff.GermanLanguageCode)
                {
                    message = message + unableToParseCallitParamters + Environment.NewLine;
                    smallMessage = Stuff.StartErrorCaptionGerman;
                }
                else
                {
                    message = message + Stuff.StartErrorMessageEnglish + Environment.NewLine;
                    smallMessage = Stuff.StartErrorCaptionEnglish;
                }

                // The result is the intro, a blank line, the exception message between two
                // separator lines, another blank line, then the full exception with its stack
                // trace.
                message = message + Environment.NewLine;
                message = message + Stuff.StartErrorSeparator + Environment.NewLine;
                message = message + ex.Message + Environment.NewLine;
                message = message + Stuff.StartErrorSeparator + Environment.NewLine;
                message = message + Environment.NewLine;
                message = message + ex.ToString();

                // Modal, so Main only returns after the user closes the box; the error is logged
                // afterwards.
                MessageBox.Show(message, smallMessage, MessageBoxButton.OK, MessageBoxImage.Error);

                if (logger.IsErrorEnabled)
                {
                    logger.Error(errorOccured);
                    logger.Error(ex.ToString());
                }
            }
        }

        private static void UnhandledThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Trace.WriteLine(e.Exception);
        }

        private static void RunServerCommand()
        {
            // Same single-instance check as the client path: a second server start returns without
            // doing anything.
            if (!ApplicationManager.Singleton().IsOnlyInstance())
            {
                return; //already running
            }
            ApplicationManager.Singleton().Initialize();
            ApplicationManager.Singleton().StartServer();

            // The Application is created on the STA thread that Main's attribute requires. Its
            // resources are merged before the view is built so that the view can resolve the icon
            // dictionary.
            var application = new Application();
            var resources = application.Resources.MergedDictionaries;
            var dict = new ResourceDictionary
                           {
                               Source = new Uri(Stuff.DictZalnomexIcomoonSource, UriKind.RelativeOrAbsolute)
                           };
            resources.Add(dict);

            var view = new SystemDiagnosticView();
            // Blocks until the diagnostics window closes; Main returns only after that.
            application.Run(view);
        }
    }
}
