using System;
using System.Runtime.InteropServices;
using System.Windows.Media;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// Reads the Windows accent colour (the start menu's selection colour) from uxtheme.
    /// </summary>
    public static class UxThemeHelper
    {
        [DllImport("uxtheme.dll", EntryPoint = "#95")]
        private static extern uint GetImmersiveColorFromColorSetEx(uint colorSet, uint colorType, bool ignoreHighContrast, uint highContrastCacheMode);

        [DllImport("uxtheme.dll", EntryPoint = "#96")]
        private static extern uint GetImmersiveColorTypeFromName(IntPtr name);

        [DllImport("uxtheme.dll", EntryPoint = "#98")]
        private static extern uint GetImmersiveUserColorSetPreference(bool forceCheckRegistry, bool skipCheckOnFail);

        public static Color GetImmersiveStartSelectionBackgroundColor()
        {
            IntPtr name = Marshal.StringToHGlobalUni("ImmersiveStartSelectionBackground");
            try
            {
                uint abgr = GetImmersiveColorFromColorSetEx(GetImmersiveUserColorSetPreference(false, false), GetImmersiveColorTypeFromName(name), false, 0);
                return Color.FromArgb((byte)(abgr >> 24), (byte)abgr, (byte)(abgr >> 8), (byte)(abgr >> 16));
            }
            finally
            {
                Marshal.FreeHGlobal(name);
            }
        }
    }
}
