using System.Windows.Media;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Tools;

namespace zalnomex.CallIt.Frontend.Components
{
  public class ThemeManager
  {
    public const string WindowsAccentColorName = "Windows";

    /// <summary>
    /// Lazily created with double-checked locking. The volatile field keeps other threads from
    /// seeing a partly constructed instance.
    /// </summary>
    public static ThemeManager Current
    {
      get
      {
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

    public Color GetWindowsAccentColor()
    {
      return UxThemeHelper.GetImmersiveStartSelectionBackgroundColor();
    }

    public void UpdateColors()
    {
      var applicationColors = ConfigurationManager.Instance.GetSetting<ApplicationSettings>().Colors;
      UpdateColors(applicationColors);
    }

    /// <summary>
    /// Each configured colour name is converted and unboxed to Color. Anything other than a boxed
    /// Color from the converter makes the cast throw.
    /// </summary>
    public void UpdateColors(ApplicationColors applicationColors)
    {
      WpfContext.Settings.Theme.SettingsAccentColor = (Color) ColorNameToColorConverter.Convert(applicationColors.AccentColor);
      WpfContext.Settings.Theme.TollFreeAccentColor = (Color)ColorNameToColorConverter.Convert(applicationColors.TollFreeColor);
      WpfContext.Settings.Theme.LongDistanceAccentColor = (Color)ColorNameToColorConverter.Convert(applicationColors.LongDistanceColor);
      WpfContext.Settings.Theme.InternationalAccentColor = (Color)ColorNameToColorConverter.Convert(applicationColors.InternationalColor);
      WpfContext.Settings.Theme.LocalAccentColor = (Color)ColorNameToColorConverter.Convert(applicationColors.LocalColor);
    }

    /// <summary>
    /// Private, so Current is the only way to get an instance.
    /// </summary>
    private ThemeManager() { }

    private static volatile ThemeManager _instance;
    private static readonly object _syncLock = new object();
  }
}
