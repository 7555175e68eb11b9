using System.Windows;
using System.Windows.Media;
using zalnomex.CallIt.Frontend.Base;

namespace zalnomex.CallIt.Frontend.Controller
{
    public static class ResourceController
    {
        public static LocStringList GetLocString()
        {
            return new LocStringList();
        }

        public static Color GetSolidColorBrush()
        {
            return SystemColors.HighlightColor;
        }
    }
}
