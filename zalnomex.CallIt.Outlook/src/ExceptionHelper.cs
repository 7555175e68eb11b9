/*
 * Catches unhandled exceptions from the app domain, Windows Forms threads and the WPF dispatcher,
 * and sends each one through HandleException. That method formats the exception with
 * GetExceptionDetails, logs it at Error level via NLog, and queues an ExceptionDialog with the
 * text through ThreadDispatcher. Initialize must run before any handler can fire, and on the
 * thread whose dispatcher should be watched.
 */
namespace zalnomex.CallIt.Outlook
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Windows.Threading;

    using NLog;

    public static class ExceptionHelper
    {
        private static readonly Logger logger;

        static ExceptionHelper()
        {
            logger = LogManager.GetLogger("ExceptionHelper");
        }

        /// <summary>
        /// Takes object rather than Exception because the app-domain event supplies a plain object.
        /// The log entry is written before the dialog is queued.
        /// </summary>
        public static void HandleException(object exception)
        {
            var exceptionDetails = new StringBuilder();
            exceptionDetails.AppendLine(GetExceptionDetails(exception));
            exceptionDetails.AppendLine();
            exceptionDetails.AppendLine();

            LogException(exception);

            ShowExceptionDialog(exceptionDetails.ToString());
        }

        private static void ShowExceptionDialog(string details)
        {
            // The dialog is queued through ThreadDispatcher rather than built inline, because
            // these handlers can fire on threads other than the UI thread.
            ThreadDispatcher.BeginInvoke(
                () =>
                {
                    var dlg = new ExceptionDialog(details);
                    dlg.Show();
                });
        }

        public static void Initialize()
        {
            var debugTraceListener = Trace.Listeners.OfType<DefaultTraceListener>().FirstOrDefault();
            if (debugTraceListener != null)
            {
                // With this off, a failed Debug or Trace assert no longer pops up a message box.
                debugTraceListener.AssertUiEnabled = false;
            }

            AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
            System.Windows.Forms.Application.ThreadException += ApplicationOnThreadException;
            // Dispatcher.CurrentDispatcher belongs to the calling thread, so this hook only sees
            // exceptions from that thread's dispatcher.
            Dispatcher.CurrentDispatcher.UnhandledException += CurrentDispatcherOnUnhandledException;
        }

        private static void CurrentDispatcherOnUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs dispatcherUnhandledExceptionEventArgs)
        {
            HandleException(dispatcherUnhandledExceptionEventArgs.Exception);
            // Marking the exception handled stops WPF from rethrowing it, so the dispatcher keeps
            // running.
            dispatcherUnhandledExceptionEventArgs.Handled = true;
        }

        private static void ApplicationOnThreadException(object sender, ThreadExceptionEventArgs args)
        {
            HandleException(args.Exception);
        }

        private static void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs args)
        {
            HandleException(args.ExceptionObject);
        }

        public static string GetExceptionDetails(object exceptionObject)
        {
            var exceptionDetails = new StringBuilder();
            exceptionDetails.AppendFormat("An unhandled Exception occured at {0} in {1}", DateTime.Now, BuildInfo.GetBuildFullName(typeof(AddinModule).Assembly));
            exceptionDetails.AppendLine();

            if (exceptionObject == null)
            {
                exceptionDetails.AppendLine("Exception Object was null!");
            }
            else if (exceptionObject is Exception)
            {
                var exception = exceptionObject as Exception;

                // For example, an exception wrapping one inner exception gives blocks headed Inner
                // Level 0 and then Inner Level 1.
                int innerLevel = 0;

                while (exception != null)
                {
                    exceptionDetails.AppendLine(string.Format("Exception (Inner Level {0})", innerLevel));
                    exceptionDetails.AppendLine("-------------------------------------------------------");
                    exceptionDetails.AppendLine(exception.ToString());
                    exceptionDetails.AppendLine("-------------------------------------------------------");

                    exception = exception.InnerException;
                    innerLevel++;
                }
            }
            else
            {
                // Objects that are not Exceptions, which the app-domain event can deliver, are
                // written using their own ToString.
                exceptionDetails.AppendLine(exceptionObject.ToString());
            }

            return exceptionDetails.ToString();
        }

        public static void LogException(object exceptionObject)
        {
            // The level check skips building the detail string when Error logging is off.
            if (logger.IsEnabled(LogLevel.Error))
            {
                logger.Log(LogLevel.Error, GetExceptionDetails(exceptionObject));
            }
        }
    }
}
