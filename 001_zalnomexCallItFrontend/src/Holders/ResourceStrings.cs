// Reader of the obfuscator's string table: the table is not in the repository, so no string is found.
namespace Holders
{
    internal static class ResourceStrings
    {
        public static string GetString(int id)
        {
            throw new System.Resources.MissingManifestResourceException("String table entry " + id + " is not in the repository.");
        }
    }
}
