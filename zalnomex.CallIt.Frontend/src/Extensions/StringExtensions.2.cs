/*
 * String helpers for truncation, numbered abbreviations, null-tolerant emptiness and substring
 * checks, and a small percent-code escape scheme. GetAbbrivatedNameWithIndex builds on Shorten,
 * while Escape and Unescape both read the one mapping table filled by the static constructor, so
 * they translate the same six characters.
 */
namespace zalnomex.CallIt.Frontend.Extensions
{
    #region

    using System.Collections.Generic;
    using System.Linq;

    #endregion

    public static class StringExtensions
    {
        #region Static Fields

        /// <summary>
        /// Maps each character to its percent code; filled once in the static constructor and only
        /// read afterwards.
        /// </summary>
        private static readonly Dictionary<string, string> EscapeMappings;

        #endregion

        #region Constructors and Destructors

        static StringExtensions()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add("\"", "%22");
            dictionary.Add("@", "%40");
            dictionary.Add("$", "%24");
            dictionary.Add(":", "%3A");
            dictionary.Add("*", "%2A");
            dictionary.Add("+", "%2B");

            EscapeMappings = dictionary;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Tries suffixes 1, 2, 3 and so on, cutting the name so the space and number still fit in
        /// maximumLength, and returns the first result not in usedNames. Example: "Conference" with
        /// maximumLength 8 gives "Confer 1", or "Confer 2" if that is taken.
        /// </summary>
        public static string GetAbbrivatedNameWithIndex(
            this string name, int maximumLength, IEnumerable<string> usedNames)
        {
            int index = 1;
            while (true)
            {
                var abbrivatedName = name.Shorten(maximumLength - 1 - index.ToString().Length) + " " + index;
                if (usedNames.Contains(abbrivatedName))
                {
                    index++;
                    continue;
                }

                return abbrivatedName;
            }
        }

        /// <summary>
        /// Null or empty input yields an empty string, otherwise at most maximumLength characters;
        /// a negative maximumLength on non-empty input makes Substring throw.
        /// </summary>
        public static string Shorten(this string value, int maximumLength)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            if (value.Length < maximumLength)
            {
                return value;
            }

            return value.Substring(0, maximumLength);
        }

        public static bool IsNotEmpty(this string value)
        {
            return !value.IsEmpty();
        }

        public static bool IsEmpty(this string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Compares case-insensitively by upper-casing both sides; two null or empty values match,
        /// a single one does not.
        /// </summary>
        public static bool ContainsNullAware(this string text, string pattern)
        {
            if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(pattern))
            {
                return true;
            }

            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(pattern))
            {
                return false;
            }

            return text.ToUpperInvariant().Contains(pattern.ToUpperInvariant());
        }

        /// <summary>
        /// Unlike Escape, a null input yields an empty string here, not null.
        /// </summary>
        public static string Unescape(this string value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            foreach (var escapeMapping in EscapeMappings)
            {

                value = value.Replace(escapeMapping.Value, escapeMapping.Key);

            }
            return value;
        }

        public static string Escape(this string value)
        {
            if (value == null)
            {
                return null;
            }

            foreach (var escapeMapping in EscapeMappings)
            {

                value = value.Replace(escapeMapping.Key, escapeMapping.Value);

            }
            return value;
        }
        #endregion
    }
}
