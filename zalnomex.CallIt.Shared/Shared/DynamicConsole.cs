// Writes diagnostic output of the product to the log.
namespace zalnomex.CallIt.Shared
{
    using System;
    using NLog;

    public static class DynamicConsole
    {
        private static readonly Logger Logger = LogManager.GetLogger("DynamicConsole");

        public static void WriteException(Exception exception)
        {
            Logger.Error(exception);
        }
    }
}
