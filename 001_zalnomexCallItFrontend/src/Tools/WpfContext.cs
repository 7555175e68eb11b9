using System.Windows;
using System.Windows.Media;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// The application's theme colours; each is kept in the application resources under its own
    /// name, where the styles find it.
    /// </summary>
    public static class WpfContext
    {
        private static readonly WpfContextSettings settings = new WpfContextSettings();

        public static WpfContextSettings Settings
        {
            get { return settings; }
        }
    }

    public class WpfContextSettings
    {
        private readonly ThemeSettings theme = new ThemeSettings();

        public ThemeSettings Theme
        {
            get { return theme; }
        }
    }

    public class ThemeSettings
    {
        public Color SettingsAccentColor { get { return Get("SettingsAccentColor"); } set { Set("SettingsAccentColor", value); } }
        public Color TollFreeAccentColor { get { return Get("TollFreeAccentColor"); } set { Set("TollFreeAccentColor", value); } }
        public Color LongDistanceAccentColor { get { return Get("LongDistanceAccentColor"); } set { Set("LongDistanceAccentColor", value); } }
        public Color InternationalAccentColor { get { return Get("InternationalAccentColor"); } set { Set("InternationalAccentColor", value); } }
        public Color LocalAccentColor { get { return Get("LocalAccentColor"); } set { Set("LocalAccentColor", value); } }

        private static Color Get(string key)
        {
            object value = Application.Current == null ? null : Application.Current.Resources[key];
            return value is Color ? (Color)value : default(Color);
        }

        private static void Set(string key, Color value)
        {
            if (Application.Current != null)
            {
                Application.Current.Resources[key] = value;
                Application.Current.Resources[key + "Brush"] = new SolidColorBrush(value);
            }
        }
    }
}
