using System.Windows.Media;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// Colours of the Metro palette.
    /// </summary>
    public static class MetroColors
    {
        public static Color Grape() { return Color.FromRgb(0x76, 0x60, 0x8A); }
        public static Color Lime() { return Color.FromRgb(0xA4, 0xC4, 0x00); }
        public static Color Cobalt() { return Color.FromRgb(0x00, 0x50, 0xEF); }
        public static Color Orange() { return Color.FromRgb(0xFA, 0x68, 0x00); }
        public static Color Steel() { return Color.FromRgb(0x64, 0x76, 0x87); }
    }
}
