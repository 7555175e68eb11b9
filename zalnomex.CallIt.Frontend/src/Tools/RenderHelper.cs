using System;
using System.Runtime.InteropServices;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// Decides once per process whether WPF layout rounding is used, based on the primary display
    /// DPI.
    /// </summary>
    public static class RenderHelper
    {
        private const int LOGPIXELSX = 88;

        private static readonly bool isDPIScalingEnabled;

        [DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hdc, int index);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hdc);

        static RenderHelper()
        {
            // Computed once here, so a DPI change while the application runs is not seen.
            isDPIScalingEnabled = IsDPIScalingEnabled();
        }

        private static bool IsDPIScalingEnabled()
        {
            try
            {
                IntPtr desktop = GetDesktopWindow();
                IntPtr screen = GetDC(desktop);
                int dpiX = GetDeviceCaps(screen, LOGPIXELSX);
                ReleaseDC(desktop, screen);
                // 96 DPI is 100% scaling; at 125% the query returns 120, which counts as scaled.
                if (dpiX > 96)
                {
                    return true;
                }
            }
            catch (Exception)
            {

            }

            // Any failure of the native calls also lands here, so layout rounding stays on.
            return false;
        }

        /// <summary>
        /// True only at 96 DPI or below, or when the DPI query failed.
        /// </summary>
        public static bool UseLayoutRounding
        {
            get
            {
                if (isDPIScalingEnabled)
                    return false;

                return true;
            }
        }
    }
}
