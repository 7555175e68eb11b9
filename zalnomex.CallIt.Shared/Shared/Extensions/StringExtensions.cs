// String helpers the client calls as extensions.
namespace zalnomex.CallIt.Shared.Extensions
{
    using System.Globalization;

    public static class StringExtensions
    {
        public static string Formatted(this string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format, args);
        }
    }
}
