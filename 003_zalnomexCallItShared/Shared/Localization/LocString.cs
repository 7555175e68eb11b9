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

        public LocString()
        {
        }

        public LocString(string key)
        {
            Key = key;
        }

        public static LocString Create()
        {
            return new LocString();
        }

        #region Key and texts

        public string Key { get; set; }

        public string Category { get; set; }

        public string DefaultValue { get; set; }

        public string DefaultText
        {
            get { return DefaultValue; }
            set { DefaultValue = value; }
        }

        /// <summary>A text that wins over the string table.</summary>
        public string Text { get; set; }

        public string German
        {
            get { return Get("de"); }
            set { SetLocalization("de", value); }
        }

        public string English
        {
            get { return Get("en"); }
            set { SetLocalization("en", value); }
        }

        public string French
        {
            get { return Get("fr"); }
            set { SetLocalization("fr", value); }
        }

        public void SetLocalization(string language, string text)
        {
            texts[language ?? string.Empty] = text;
        }

        public void SetGerman(string text)
        {
            SetLocalization("de", text);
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

        public void Add(string text)
        {
            parts.Add(new LocString { Text = text });
        }

        public void Append(string text)
        {
            Add(text);
        }

        public void AppendString(string key)
        {
            parts.Add(new LocString(key));
        }

        #endregion

        #region Reading

        private string Get(string language)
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
            return Get(Localization.Language) ?? Text ?? Localization.Lookup(Key) ?? Get("en") ?? Get(string.Empty) ?? DefaultValue ?? Key ?? string.Empty;
        }

        public string Get()
        {
            return ToString();
        }

        public string GetString()
        {
            return ToString();
        }

        public string Format(params object[] args)
        {
            return string.Format(ToString(), args);
        }

        public string Replace(params object[] args)
        {
            return Format(args);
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
