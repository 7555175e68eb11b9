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
        /// <summary>The language of a configured language identifier ("de", "de-DE", "en" … or the start's translation key); none or automatic detection gives the system's.</summary>
        public static string GetLanguageFile(string languageIdentifier)
        {
            languageIdentifier = languageIdentifier == "GeneralViewGermanTranslationKey" ? "de" : languageIdentifier == "GeneralViewEnglishTranslateKey" ? "en"
                : languageIdentifier == "GeneralViewAutomaticDetectionTranslationKey" ? null : languageIdentifier;
            return string.IsNullOrEmpty(languageIdentifier)
                ? CultureInfo.InstalledUICulture.TwoLetterISOLanguageName
                : new CultureInfo(languageIdentifier).TwoLetterISOLanguageName;
        }
    }
}
