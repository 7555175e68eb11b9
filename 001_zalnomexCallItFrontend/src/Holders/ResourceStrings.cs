// The obfuscator's hidden string table reader; the table is not in the repository, so nothing is found.
namespace Holders
{
    internal static class ResourceStrings
    {
        internal static string GetString(int index)
        {
            return string.Empty;
        }
    }
}
