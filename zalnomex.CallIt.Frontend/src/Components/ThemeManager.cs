/*
 * A lazily created singleton that writes five accent colors from the application settings into
 * Application.Current.Resources. Each setting is either a color string or the literal "Windows",
 * which is replaced by the system window glass color.
 */
using System.Windows;
using System.Windows.Media;
using Telerik.Windows.Controls;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Tools;

namespace zalnomex.CallIt.Frontend.Components
{
  public class ThemeManager
  {
    public const string WindowsAccentColorName = "Windows";

    public static ThemeManager Current
    {
      get
      {
        // The outer null test skips the lock once an instance exists. The inner test stops two
        // threads that both saw null from each creating an instance. The volatile field makes the
        // stored reference visible to other threads.
        if (_instance == null)
        {
          lock (_syncLock)
          {
            if (_instance == null)
            {
              _instance = new ThemeManager();
            }
          }
        }
        return _instance;
      }
    }

    /// <summary>
    /// The Telerik theme the application starts with (the configuration names none).
    /// </summary>
    public static Theme GetThemeFromConfiguration()
    {
      return new Theme();
    }

    public Color GetWindowsAccentColor()
    {
      return SystemParameters.WindowGlassColor;
    }

    public void UpdateColors()
    {
      var applicationColors = ConfigurationManager.Instance.GetSetting<ApplicationSettings>().Colors;
      UpdateColors(applicationColors);
    }

    public void UpdateColors(ApplicationColors applicationColors)
    {
      Application.Current.Resources["SettingsAccentColor"] = ToColor(applicationColors.AccentColor);
      Application.Current.Resources["TollFreeAccentColor"] = ToColor(applicationColors.TollFreeColor);
      Application.Current.Resources["LongDistanceAccentColor"] = ToColor(applicationColors.LongDistanceColor);
      Application.Current.Resources["InternationalAccentColor"] = ToColor(applicationColors.InternationalColor);
      Application.Current.Resources["LocalAccentColor"] = ToColor(applicationColors.LocalColor);
    }

    private Color ToColor(string colorName)
    {
      // Any other string goes through ColorConverter, so "#FF0000" and "Red" both give red. An
      // unparseable string throws, which leaves the later resources in UpdateColors unwritten.
      return colorName == WindowsAccentColorName ? GetWindowsAccentColor() : (Color)ColorConverter.ConvertFromString(colorName);
    }

    private ThemeManager() { }

    private static volatile ThemeManager _instance;
    private static readonly object _syncLock = new object();
  }
}
