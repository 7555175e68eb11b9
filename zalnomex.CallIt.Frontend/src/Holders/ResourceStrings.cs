// The obfuscator's string table is not in the repository: every look-up finds nothing.
namespace Holders
{
    internal static class ResourceStrings
    {
        public static string GetString(int index)
        {
            return null;
        }
    }
}
