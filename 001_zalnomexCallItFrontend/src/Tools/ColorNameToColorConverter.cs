using System.Windows.Media;
using zalnomex.CallIt.Frontend.Components;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// Turns a stored colour name ("SteelBlue", "#FF336699" or "Windows" for the Windows accent
    /// colour) into a boxed Color.
    /// </summary>
    public static class ColorNameToColorConverter
    {
        public static object Convert(string colorName)
        {
            if (colorName == ThemeManager.WindowsAccentColorName)
            {
                return ThemeManager.Current.GetWindowsAccentColor();
            }

            return ColorConverter.ConvertFromString(colorName);
        }
    }
}
