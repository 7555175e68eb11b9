using System.Windows.Media;
using zalnomex.CallIt.Configuration;
using Telerik.Windows.Controls;
using Colors = System.Windows.Media.Colors;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// Process-wide singleton that writes the configured colours into Telerik's current
    /// StylePalette.
    /// </summary>
    public class ThemeManager
    {
        public const string WindowsAccentColorName = "Windows";

        private static volatile ThemeManager _current;
        private static readonly object LockObject = new object();

        private ThemeManager()
        { }

        public static ThemeManager Current
        {
            get
            {
                // Double-checked locking: the volatile field keeps other threads from seeing a
                // half-built instance, and the lock allows only one construction.
                if (_current == null)
                {
                    lock (LockObject)
                    {
                        if (_current == null)
                        {
                            _current = new ThemeManager();
                        }
                    }
                }

                return _current;
            }
        }

        public Color GetWindowsAccentColor()
        {
            return AccentColorHelper.GetAccentColor();
        }

        public void UpdateColors()
        {
            var applicationColors = ApplicationSettings.Current.GetSetting<ApplicationSettings>().Colors;
            UpdateColors(applicationColors);
        }

        /// <summary>
        /// Each string must parse with ColorConverter, such as "#FF0078D7" or "Red". A bad value
        /// throws, and keys set before it keep their new colours.
        /// </summary>
        public void UpdateColors(ApplicationColors applicationColors)
        {
            StylePalette.CurrentPalette.SetValue(ColorStyleKeys.AccentBaseColorKey, (Color)ColorConverter.ConvertFromString(applicationColors.PrimaryAccent));
            StylePalette.CurrentPalette.SetValue(ColorStyleKeys.PrimaryLightColorKey, (Color)ColorConverter.ConvertFromString(applicationColors.PrimaryLight));
            StylePalette.CurrentPalette.SetValue(ColorStyleKeys.SecondaryAccentColorKey, (Color)ColorConverter.ConvertFromString(applicationColors.SecondaryAccent));
            StylePalette.CurrentPalette.SetValue(ColorStyleKeys.PrimaryDarkColorKey, (Color)ColorConverter.ConvertFromString(applicationColors.PrimaryDark));
            StylePalette.CurrentPalette.SetValue(ColorStyleKeys.StepAccentColorKey, (Color)ColorConverter.ConvertFromString(applicationColors.StepAccent));
        }
    }
}
