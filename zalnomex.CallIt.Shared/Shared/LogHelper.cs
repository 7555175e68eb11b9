// NLog access of the product: named loggers and a highlighted log line.
namespace zalnomex.CallIt.Shared
{
    using NLog;

    public static class LogHelper
    {
        public static Logger GetLogger(string name)
        {
            return LogManager.GetLogger(name);
        }

        public static void LogHighlight2(this Logger logger, string message)
        {
            logger.Info("==== {0} ====", message);
        }
    }
}
