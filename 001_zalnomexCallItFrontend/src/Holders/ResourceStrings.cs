using System;

namespace Holders
{
    // The obfuscator's string table is not in the repository: every lookup finds nothing.
    internal static class ResourceStrings
    {
        internal static string GetString(int index)
        {
            return null;
        }
    }

    internal static class StaticHolder0942
    {
        internal static Exception Invoke()
        {
            return new NotSupportedException();
        }
    }
}
