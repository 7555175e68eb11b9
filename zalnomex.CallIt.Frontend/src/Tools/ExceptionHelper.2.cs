/*
 * Reports errors in two ways. Initialize hooks the AppDomain unhandled exception event and the
 * Windows Forms thread exception event, and both handlers only log. HandleException also builds a
 * report from the exception details, the current time and the log lines cached by CacheLogTarget,
 * logs the exception, and shows the report in an ExceptionDialog on the WPF UI thread.
 */
using NLog;
using zalnomex.CallIt.Frontend.Views;
using zalnomex.CallIt.Shared;
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Threading;
 
namespace zalnomex.CallIt.Frontend.Tools
{
    public static class ExceptionHelper
    {
        static readonly Logger _logger = LogManager.GetLogger("ExceptionHelper");        
        
        /// <summary>
        /// The dialog's message is the exception's Message when an Exception is passed, otherwise a
        /// generic text; the full report goes in as the details.
        /// </summary>
        public static void HandleException(Object exception)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(GetExceptionDetails(exception));
            sb.AppendLine();
            sb.AppendLine();
            sb.Append(String.Format("Date: {0}", DateTime.Now));
            sb.Append(CacheLogTarget.GetCachedLogMessages());

            LogException(exception);

            String message = "An unexpected error occurred.";
            if (exception is Exception)
            {
                message = ((Exception)exception).Message;
            }

            DisplayException(message, sb.ToString());
        }

        private static void DisplayException(String message, String details)
        {
            Dispatcher dispatcherObject = System.Windows.Application.Current.Dispatcher;

            // When called off the UI thread, the dialog is created through the dispatcher at Send
            // priority, and Invoke blocks the caller until the dialog is closed.
            if (dispatcherObject.CheckAccess())
            {
                ExceptionDialog d = new ExceptionDialog(message, details);
                d.ShowDialog();
            }
            else
            {
                // Attempt to show it on the UI thread.
                dispatcherObject.Invoke(
                                        DispatcherPriority.Send,
                                        new System.Action(() =>
                                        {
                                            ExceptionDialog d = new ExceptionDialog(message, details);
                                            d.ShowDialog();
                                        }));
            }
        }

        public static void Initialize()
        {
            #region Hook-Up Exception Handlers

            // Turning off AssertUiEnabled keeps failed Debug assertions from opening a message box
            // through the default trace listener.
            DefaultTraceListener defaultTraceListener = Debug.Listeners.OfType<DefaultTraceListener>().FirstOrDefault();
            if (defaultTraceListener != null)
            {
                defaultTraceListener.AssertUiEnabled = false;
            }

            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomainUnhandledExceptionHandler);
            System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(ApplicationThreadExceptionHandler);

            #endregion
        }

        private static void ApplicationThreadExceptionHandler(Object sender, ThreadExceptionEventArgs e)
        {
            LogException(e.Exception);
        }

        private static void CurrentDomainUnhandledExceptionHandler(Object sender, UnhandledExceptionEventArgs e)
        {
            LogException(e.ExceptionObject);
        }

        /// <summary>
        /// Starts with the product name and build info, then writes one numbered block per
        /// exception in the InnerException chain; an exception with one inner exception yields
        /// levels 0 and 1.
        /// </summary>
        public static string GetExceptionDetails(Object exceptionObject)
        {
            StringBuilder sb = new StringBuilder();

            AssemblyBuildInfo ainfo = new AssemblyBuildInfo();
            sb.AppendFormat("{0} ({1}). ", AssemblyInfo.ProductName, ainfo.ToString());

            #region Traverse the stack trace and generate a human readable message

            sb.AppendLine();
            sb.AppendLine();

            if (exceptionObject == null)
            {
                sb.Append("Exception is null.");
            }
            else if (exceptionObject is Exception)
            {
                Exception ex = exceptionObject as Exception;

                int level = 0;

                while (ex != null)
                {
                    sb.Append(String.Format("Exception level: {0}", level));

                    sb.Append("--------------------");

                    sb.Append(ex.ToString());

                    sb.Append("--------------------");

                    ex = ex.InnerException;

                    level++;
                }
            }
            else
            {
                // UnhandledExceptionEventArgs.ExceptionObject is typed as object, so values that
                // are not Exceptions are written with their ToString.
                sb.Append(exceptionObject.ToString());
            }

            #endregion

            return sb.ToString();
        }

        public static void LogException(Object exceptionObject)
        {
            LogException(exceptionObject, null);
        }

        public static void LogException(Object exceptionObject, String additionalMessage)
        {
            // Nothing is logged when the Error level is disabled; an additional message, when
            // given, is logged as its own entry before the details.
            if (_logger.IsErrorEnabled)
            {
                if (additionalMessage != null)
                {
                    _logger.Error(additionalMessage);
                }

                _logger.Error(GetExceptionDetails(exceptionObject));
            }
        }
    }
}
