// A text shown to the user: its key in the string table, texts per language, default text and replacements.
namespace zalnomex.CallIt.Shared.Localization
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    public class LocString
    {
        private readonly Dictionary<string, string> texts = new Dictionary<string, string>();
        private readonly List<KeyValuePair<string, string>> replacements = new List<KeyValuePair<string, string>>();
        private readonly List<LocString> parts = new List<LocString>();
        private readonly Dictionary<string, LocString> named = new Dictionary<string, LocString>();
        private string fallbackLanguage = "en";

        public LocString()
        {
        }

        public LocString(string key)
        {
            Key = key;
        }

        #region Key and texts

        public string Key { get; set; }

        public string Category { get; set; }

        public string DefaultText { get; set; }

        public string FallbackKey { get; set; }

        #region Other texts and setters used by callers

        /// <summary>Sets the key only when none is set yet (the first key given wins).</summary>
        public string StringCode { get { return Key; } set { Key = Key ?? value; } }

        public string Language { get; set; }

        public string Description { get; set; }

        public string WithCaption { get; set; }

        public string WithMessage { get; set; }

        public string WithValue { get; set; }

        public string AltLanguage { get; set; }

        public void SetDefaultValue(string text) { DefaultText = text; }

        public void SetGermanValue(string text) { SetLocalization("de", text); }

        public void SetFinnishValue(string text) { SetLocalization("fi", text); }

        public void SetDetail(string text) { Description = text; }

        public void SetEnd(string text) { WithValue = text; }

        public void SetAbortMessage(string text) { WithMessage = text; }

        public void SetSetLocalizedValueBinding(object text) { Text = text == null ? null : text.ToString(); }

        public void TryAddPhrase(string key) { Key = key; }

        public void TryAddFallbackPhrase(string key) { FallbackKey = key; }

        /// <summary>Default text from a "scope:text" phrase.</summary>
        public void TryAddDefaultPhrase(string phrase) { DefaultText = PhraseText(phrase); }

        private static string PhraseText(string phrase)
        {
            return phrase == null ? null : phrase.Substring(phrase.IndexOf(':') + 1);
        }

        #endregion

        /// <summary>A text that wins over the string table.</summary>
        public string Text { get; set; }

        public string German
        {
            get { return TextIn("de"); }
            set { SetLocalization("de", value); }
        }

        public string English
        {
            get { return TextIn("en"); }
            set { SetLocalization("en", value); }
        }

        public string French
        {
            get { return TextIn("fr"); }
            set { SetLocalization("fr", value); }
        }

        public void SetLocalization(string language, string text)
        {
            texts[language ?? string.Empty] = text;
        }

        public void SetLocalization(LangCode language, string text)
        {
            SetLocalization(language.ToString().ToLowerInvariant(), text);
        }

        /// <summary>The language whose text is shown when there is none in the UI language.</summary>
        public void By(string language)
        {
            fallbackLanguage = language.ToLowerInvariant();
        }

        public void ByZero(string text)
        {
            SetLocalization("zero", text);
        }

        public void SetEnglish(string text)
        {
            SetLocalization("en", text);
        }

        public void SetInvariant(string text)
        {
            SetLocalization(string.Empty, text);
        }

        public void AddReplacement(string placeholder, object value)
        {
            replacements.Add(new KeyValuePair<string, string>(placeholder, value == null ? string.Empty : value.ToString()));
        }

        #endregion

        #region Building from parts

        public void Append(string text)
        {
            parts.Add(new LocString { Text = text });
        }

        /// <summary>A named text (e.g. a title) kept beside the main one, read with GetString(name).</summary>
        public void Add(string name, string key)
        {
            named[name] = new LocString(key);
        }

        public string GetString(string name)
        {
            LocString text;
            return named.TryGetValue(name, out text) ? text.ToString() : null;
        }

        public void Append(string category, string key)
        {
            parts.Add(new LocString(key) { Category = category });
        }

        public void AddString(string key)
        {
            parts.Add(new LocString(key));
        }

        public void AppendDefault(string phrase)
        {
            parts.Add(new LocString(phrase) { DefaultText = PhraseText(phrase) });
        }

        /// <summary>A child text whose key is this key and the name.</summary>
        public LocString Descentant(string name)
        {
            return new LocString(Key + "." + name) { DefaultText = name };
        }

        #endregion

        #region Reading

        /// <summary>Takes key and default text from a "key:default" phrase (the first one given wins).</summary>
        public string Get(string phrase)
        {
            int colon = phrase.IndexOf(':');
            Key = Key ?? (colon < 0 ? phrase : phrase.Substring(0, colon));
            DefaultText = DefaultText ?? (colon < 0 ? null : phrase.Substring(colon + 1));
            return ToString();
        }

        private string TextIn(string language)
        {
            string text;
            return texts.TryGetValue(language, out text) ? text : null;
        }

        /// <summary>The text before replacements: own text in the UI language, else the table's, else English / invariant, else the default.</summary>
        public string Original()
        {
            if (parts.Count > 0)
            {
                return string.Concat(parts.Select(p => p.ToString()));
            }
            return TextIn(Localization.Language) ?? Text ?? Localization.Lookup(Key) ?? Localization.Lookup(FallbackKey) ?? TextIn(fallbackLanguage) ?? TextIn(string.Empty) ?? DefaultText ?? Key ?? string.Empty;
        }

        public string Format(params object[] args)
        {
            return string.Format(ToString(), args);
        }

        /// <summary>The table's text for this key joined with the suffix, else the suffix.</summary>
        public string GetFormatted(string suffix)
        {
            return Localization.Lookup(Key + suffix) ?? suffix;
        }

        public override string ToString()
        {
            var result = new StringBuilder(Original());
            foreach (KeyValuePair<string, string> replacement in replacements)
            {
                result.Replace(replacement.Key, replacement.Value);
            }
            return result.ToString();
        }

        public static implicit operator string(LocString value)
        {
            return value == null ? null : value.ToString();
        }

        #endregion
    }
}
