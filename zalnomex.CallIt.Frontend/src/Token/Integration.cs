using System;

namespace zalnomex.CallIt.Frontend.Token
{
    internal static class Integration
    {
        public const string APPLICATION_CONST_NAME = "CallIt";

        public static Version Version
        {
            get { return typeof(Integration).Assembly.GetName().Version; }
        }
    }
}
