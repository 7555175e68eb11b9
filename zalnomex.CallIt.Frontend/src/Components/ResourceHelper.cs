using System.Collections.Generic;

namespace zalnomex.CallIt.Frontend.Components
{
    public enum CustomIcon
    {
        Hook1
    }

    /// <summary>
    /// Keys of the theme's icon geometries and brushes, for SetResourceReference.
    /// </summary>
    public static class ResourceHelper
    {
        public static readonly Dictionary<CustomIcon, string> IconKeys = new Dictionary<CustomIcon, string> { { CustomIcon.Hook1, "Icon.Hook1" } };

        public static class BrushKeys
        {
            public const string ApplicationIcon = "Brush.ApplicationIcon";
        }
    }
}
