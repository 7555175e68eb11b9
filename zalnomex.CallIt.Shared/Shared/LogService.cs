// Error logging of the client's view models through NLog.
namespace zalnomex.CallIt.Shared.Logging
{
    using System;
    using NLog;

    public static class LogService
    {
        private static readonly Logger Logger = LogManager.GetLogger("CallIt");

        public static void Error(Exception exception, params object[] context)
        {
            Logger.Error(exception, context.Length == 0 ? exception?.Message : string.Join(" ", context));
        }
    }
}
