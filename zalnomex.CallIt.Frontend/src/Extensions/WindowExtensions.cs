using System.Windows;
using System.Windows.Forms;

namespace zalnomex.CallIt.Frontend.Extensions
{
    public static class WindowExtensions
    {
        public static void FitToScreen(this Window window)
        {
            FitToScreen(window, null);
        }

        public static void FitToScreen(this Window window, Rect? preferredBounds)
        {
            if (preferredBounds.HasValue && (preferredBounds.Value != Rect.Empty))
            {
                if (WindowStartsOnScreen(preferredBounds.Value))
                {
                    window.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;

                    window.Left = preferredBounds.Value.Left;
                    window.Top = preferredBounds.Value.Top;
                    window.Height = preferredBounds.Value.Height;
                    window.Width = preferredBounds.Value.Width;
                }
            }

            var area = GetWorkingArea();

            // constrain size to fit on primary screen
            if (window.Width > area.Width)
            {
                window.Left = 0;
                window.Width = area.Width;
            }

            if (window.Height > area.Height)
            {
                window.Top = 0;
                window.Height = area.Height;
            }
        }

        private static bool WindowStartsOnScreen(Rect preferred)
        {
            // test if window can be displayed in work area of primary screen
            return
                (preferred.Left >= 0) &&
                (preferred.Top >= 0) &&
                (preferred.Left + preferred.Width <= Screen.PrimaryScreen.WorkingArea.Width) &&
                (preferred.Top + preferred.Height <= Screen.PrimaryScreen.WorkingArea.Height);
        }

        private static System.Drawing.Rectangle GetWorkingArea()
        {
            return Screen.PrimaryScreen.WorkingArea;
        }
    }
}
