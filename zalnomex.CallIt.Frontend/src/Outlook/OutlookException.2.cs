/*
 * Exception type carrying a message and, optionally, the inner exception that caused it, both
 * passed unchanged to Exception.
 */
using System;

namespace zalnomex.CallIt.Frontend.Outlook
{
    public class OutlookException : Exception
    {
        public OutlookException(string message)
            : base(message)
        {
        }

        public OutlookException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
