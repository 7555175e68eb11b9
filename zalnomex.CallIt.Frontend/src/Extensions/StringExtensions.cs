/*
 * String helpers for the frontend: entity escaping and unescaping driven by one shared mapping
 * table, whitespace-aware emptiness checks, case-insensitive matching, truncation, localization
 * lookup with fallback, and numbered names that fit a length limit and avoid names already in use.
 */
using System.Collections.Generic;
using System.Linq;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Maps each special character to its entity; Escape walks it in insertion order and
        /// Unescape walks it in reverse.
        /// </summary>
        private static readonly Dictionary<string, string> escapeCharacterMapping;
        
        static StringExtensions()
        {
            escapeCharacterMapping = new Dictionary<string, string>();

            escapeCharacterMapping.Add("&", "&amp;");  // Must be first, or we'll break the other escapings
            escapeCharacterMapping.Add("\"", "&quot;");
            escapeCharacterMapping.Add("\'", "&apos;");
            escapeCharacterMapping.Add("<", "&lt;");
            escapeCharacterMapping.Add(">", "&gt;");
        }

        public static string GetAbbrivatedNameWithIndex(this string name, int maximumLength, IEnumerable<string> usedNames)
        {
            int uniqueNameNumber = 1;
            string uniqueName;

            do
            {
                // The 3 reserves room for the space and parentheses, and the counter's digits are
                // subtracted as well; e.g. maximum 10 with counter 1 shortens "Conference Room" to
                // "Confer", giving "Confer (1)". The loop then tries 2, 3 and so on until the
                // result is not in usedNames.
                uniqueName = string.Format("{0} ({1})", name.Shorten(maximumLength - 3 - uniqueNameNumber.ToString().Length), uniqueNameNumber);
                uniqueNameNumber++;
            } while (usedNames.Contains(uniqueName));

            return uniqueName;
        }

        public static string Shorten(this string value, int maximumLength)
        {
            // Whitespace-only input also yields an empty string.
            if (value.IsEmpty())
            {
                return string.Empty;
            }

            if (value.Length < maximumLength)
            {
                return value;
            }

            return value.Substring(0, maximumLength);
        }

        public static string ToLocalized(this string key)
        {
            // Falls back to the key itself when no localized text is found.
            return zalnomex.CallIt.Shared.Localization.Localization.Lookup(key) ?? key;
        }

        public static bool IsNullOrEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        public static bool IsNotEmpty(this string value)
        {
            return string.IsNullOrWhiteSpace(value) == false;
        }

        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        public static bool ContainsNullAware(this string text, string pattern)
        {
            // Empty here means null, empty or whitespace; two empty values count as a match, while
            // one empty value never matches.
            if (text.IsEmpty() && pattern.IsEmpty())
            {
                return true;
            }

            if (text.IsEmpty() || pattern.IsEmpty())
            {
                return false;
            }

            return text.ToLowerInvariant().Contains(pattern.ToLowerInvariant());
        }

        public static string Unescape(this string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            // Reversed so that &amp; is decoded last; otherwise "&amp;lt;" would become "<"
            // instead of "&lt;".
            foreach (var mapping in escapeCharacterMapping.Reverse())
            {
                value = value.Replace(mapping.Value, mapping.Key);
            }

            return value;
        }

        public static string Escape(this string value)
        {
            if (value == null)
            {
                return null;
            }

            foreach (var mapping in escapeCharacterMapping)
            {
                value = value.Replace(mapping.Key, mapping.Value);
            }

            return value;
        }
    }
}
