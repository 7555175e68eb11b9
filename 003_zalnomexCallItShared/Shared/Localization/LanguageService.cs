// The translation service registered at start-up: sets the UI language the string table answers in.
namespace zalnomex.CallIt.Shared.Localization
{
    using System.Globalization;

    public class LanguageService
    {
        public LanguageService(string language)
        {
            if (!string.IsNullOrEmpty(language))
            {
                Localization.Language = language;
            }
        }
    }

    public static class LanguageHelper
    {
        /// <summary>The language of a configured language identifier ("de", "de-DE", "en" …); none gives the system's.</summary>
        public static string GetLanguageFile(string languageIdentifier)
        {
            return string.IsNullOrEmpty(languageIdentifier)
                ? CultureInfo.InstalledUICulture.TwoLetterISOLanguageName
                : new CultureInfo(languageIdentifier).TwoLetterISOLanguageName;
        }
    }
}
