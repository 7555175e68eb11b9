/*
 * An exception type that hands a message, and optionally a causing exception, straight to the base
 * Exception.
 */
using System;

namespace zalnomex.CallIt.Frontend.Outlook
{
    public class OutlookException : Exception
    {
        public OutlookException(String message)
            : base(message)
        {
        }
        /// <summary>
        /// Keeps the underlying failure reachable through InnerException.
        /// </summary>
        public OutlookException(String message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
