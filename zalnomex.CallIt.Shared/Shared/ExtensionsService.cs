// Shared values of the client's filter lists.
namespace zalnomex.CallIt.Shared.Extensions
{
    public static class ExtensionsService
    {
        /// <summary>The choice of a filter list that lets every value pass.</summary>
        public const string ALL_STRING = "*";
    }
}
