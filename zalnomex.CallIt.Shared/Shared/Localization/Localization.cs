// The string table of the product (Resources/Strings.resx, German in Strings.de.resx) for the current UI language.
namespace zalnomex.CallIt.Shared.Localization
{
    using System.Globalization;
    using System.Resources;
    using System.Threading;

    public static class Localization
    {
        private static readonly ResourceManager Table = new ResourceManager("zalnomex.CallIt.Shared.Resources.Strings", typeof(Localization).Assembly);

        /// <summary>Two-letter code of the UI language ("de", "en" …).</summary>
        public static string Language
        {
            get { return Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName; }
            set { Thread.CurrentThread.CurrentUICulture = CultureInfo.DefaultThreadCurrentUICulture = new CultureInfo(value); }
        }

        /// <summary>The table's text for the key in the UI language (English when it has none), or null.</summary>
        public static string Lookup(string key)
        {
            return string.IsNullOrEmpty(key) ? null : Table.GetString(key, Thread.CurrentThread.CurrentUICulture);
        }

        public static string Format(string key, params object[] args)
        {
            string format = Lookup(key) ?? key;
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}

namespace zalnomex.CallIt.Shared.Localization
{
    public static class LocalizationExtensions
    {
        /// <summary>The string table's text for this text (used as key), else the text itself.</summary>
        public static string Localize(this string text, string comment)
        {
            return Localization.Lookup(text) ?? text;
        }
    }
}
