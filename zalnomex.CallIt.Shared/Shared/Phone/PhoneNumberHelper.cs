// Country dialing codes for the settings pages and the one written form of a phone number.
namespace zalnomex.CallIt.Shared.Phone
{
    using System.Collections.Generic;
    using System.Text;

    public static class PhoneNumberHelper
    {
        /// <summary>Country name and its dialing code, in display order.</summary>
        public static readonly IList<KeyValuePair<string, string>> CountryCodes = new[]
        {
            new KeyValuePair<string, string>("Deutschland", "49"),
            new KeyValuePair<string, string>("Österreich", "43"),
            new KeyValuePair<string, string>("Schweiz", "41"),
            new KeyValuePair<string, string>("Belgien", "32"),
            new KeyValuePair<string, string>("Dänemark", "45"),
            new KeyValuePair<string, string>("Frankreich", "33"),
            new KeyValuePair<string, string>("Italien", "39"),
            new KeyValuePair<string, string>("Liechtenstein", "423"),
            new KeyValuePair<string, string>("Luxemburg", "352"),
            new KeyValuePair<string, string>("Niederlande", "31"),
            new KeyValuePair<string, string>("Polen", "48"),
            new KeyValuePair<string, string>("Spanien", "34"),
            new KeyValuePair<string, string>("Tschechien", "420"),
            new KeyValuePair<string, string>("United Kingdom", "44"),
            new KeyValuePair<string, string>("USA", "1")
        };

        /// <summary>Keeps the digits (and a leading '+', also written as "00"); drops spaces, dashes, slashes, brackets.</summary>
        public static string Normalize(string number)
        {
            if (string.IsNullOrEmpty(number))
            {
                return string.Empty;
            }
            var result = new StringBuilder();
            string trimmed = number.Trim();
            if (trimmed.StartsWith("+"))
            {
                result.Append('+');
            }
            foreach (char c in trimmed)
            {
                if (char.IsDigit(c))
                {
                    result.Append(c);
                }
            }
            if (result.Length > 2 && result[0] == '0' && result[1] == '0')
            {
                result.Remove(0, 2).Insert(0, '+');
            }
            return result.ToString();
        }
    }
}

namespace zalnomex.CallIt.Shared
{
    using System.Linq;

    public static class PhoneNumberExtensions
    {
        /// <summary>Only the characters a phone dials: digits, '+', '*' and '#'.</summary>
        public static string PhoneDigitsOnly(this string number)
        {
            return new string((number ?? string.Empty).Where(c => char.IsDigit(c) || c == '+' || c == '*' || c == '#').ToArray());
        }
    }
}
