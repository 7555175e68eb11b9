/*
 * Turns exceptions into text reports and routes them to the log and to an error dialog. Initialize
 * hooks the AppDomain and Windows Forms thread exception events, whose handlers only log.
 * HandleException is called directly: it logs the exception and shows a dialog whose text combines
 * GetExceptionDetails with the recent messages held by CacheLogTarget. GetExceptionDetails builds
 * the shared text for both paths.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using zalnomex.CallIt.Frontend.Views;
using zalnomex.CallIt.Shared;
using NLog;

namespace zalnomex.CallIt.Frontend.Tools
{
    public static class ExceptionHelper
    {
        #region Fields

        private static readonly Logger s_logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Handling

        /// <summary>
        /// The report holds the exception details, two blank lines, the cache size line and the
        /// cached log lines; the exception is logged before the dialog appears.
        /// </summary>
        public static void HandleException(object exception)
        {
            StringBuilder exceptionListView = new StringBuilder();

            exceptionListView.AppendLine(GetExceptionDetails(exception));
            exceptionListView.AppendLine();
            exceptionListView.AppendLine();

            // With no cache target configured, these lines read 20 and "No target initialized."
            exceptionListView.AppendLine(string.Format("LastXLineLoggerCacheSize: {0}", CacheLogTarget.GetMaxmimumMessagesToCache()));
            exceptionListView.AppendLine(CacheLogTarget.GetCachedLogMessages());

            LogException(exception);

            // This is only to see the actual exception message in the simplified dialog.
            string concreteExceptionMessage = "-";
            // A non-Exception object leaves "-" as the short message, while its ToString still
            // appears in the full report.
            if (exception is Exception)
            {
                concreteExceptionMessage = ((Exception) exception).Message;
            }

            DisplayException(concreteExceptionMessage, exceptionListView.ToString());
        }

        /// <summary>
        /// Dispatcher.Invoke runs synchronously on the UI thread, so a caller on a worker thread
        /// waits until the modal dialog is closed; it needs a running WPF Application.
        /// </summary>
        private static void DisplayException(string concreteExceptionMessage, string exceptionListView)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ExceptionDialog exceptionWindow = new ExceptionDialog(concreteExceptionMessage, exceptionListView);
                exceptionWindow.ShowDialog();
            }));
        }

        #endregion

        #region Registration

        /// <summary>
        /// Registers handler to catch thread and unhandled exceptions.
        /// </summary>
        public static void Initialize()
        {
            // Disables the assert dialog of the default listener, which triggers the debugger.
            DefaultTraceListener standardDebugHandler = Debug.Listeners.OfType<DefaultTraceListener>().FirstOrDefault();
            // With AssertUiEnabled off, a failed Debug.Assert no longer opens its dialog.
            if (standardDebugHandler != null)
            {
                standardDebugHandler.AssertUiEnabled = false;
            }

            // These handlers only write to the log; they neither show the dialog nor stop the
            // process from terminating.
            AppDomain.CurrentDomain.UnhandledException +=
                CurrentDomainUnhandledExceptionHandler;

            // ThreadException covers only unhandled exceptions on Windows Forms UI threads.
            System.Windows.Forms.Application.ThreadException += CurrentThreadExceptionHandler;
        }

        private static void CurrentThreadExceptionHandler(object sender, ThreadExceptionEventArgs e)
        {
            LogException(e.Exception);
        }

        private static void CurrentDomainUnhandledExceptionHandler(object sender, UnhandledExceptionEventArgs e)
        {
            LogException(e.ExceptionObject);
        }

        #endregion

        #region Helper

        /// <summary>
        /// The build info always comes first. Null gives "Empty exception". An
        /// Exception is written together with each inner exception in turn, numbered from 0 for the
        /// outermost. Any other object is written with its ToString.
        /// </summary>
        public static string GetExceptionDetails(object exceptionObject)
        {
            StringBuilder exceptionToText = new StringBuilder();

            AssemblyBuildInfo assemblyBuildInfo = AssemblyBuildInfo.Default;
            exceptionToText.Append(assemblyBuildInfo.ToString());
            exceptionToText.AppendLine();
            exceptionToText.AppendLine();

            if (exceptionObject == null)
            {
                exceptionToText.AppendLine("Empty exception");
            }
            else if (exceptionObject is Exception)
            {
                Exception ex = exceptionObject as Exception;
                int count = 0;
                // Exception.ToString already includes inner exceptions, so an exception with one
                // inner exception yields sections (0) and (1), with the inner text appearing in
                // both.
                while (ex != null)
                {
                    exceptionToText.AppendLine(string.Format("======= EXCEPTION ({0}) =======", count));
                    exceptionToText.AppendLine();
                    exceptionToText.AppendLine(ex.ToString());
                    exceptionToText.AppendLine();

                    ex = ex.InnerException;
                    count++;
                }
            }
            else
            {
                exceptionToText.AppendLine(exceptionObject.ToString());
            }

            return exceptionToText.ToString();
        }

        public static void LogException(object exceptionObject)
        {
            LogException(exceptionObject, null);
        }

        public static void LogException(object exceptionObject, string additionalMessage)
        {
            // When error logging is disabled, the details are not built at all; the additional
            // message, if any, goes out as a separate entry before the details.
            if (s_logger.IsErrorEnabled)
            {
                if (additionalMessage != null)
                {
                    s_logger.Error(additionalMessage);
                }
                s_logger.Error(GetExceptionDetails(exceptionObject));
            }
        }

        #endregion
    }
}
