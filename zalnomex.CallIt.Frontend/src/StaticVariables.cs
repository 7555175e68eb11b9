using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace zalnomex.CallIt.Frontend
{
    /// <summary>
    /// What the whole client shares: the dial windows that are open, and the closing of windows.
    /// </summary>
    public static class StaticVariables
    {
        /// <summary>The dial windows that are open.</summary>
        public static readonly List<Window> DialWindows = new List<Window>();

        /// <summary>
        /// When dial windows are open, tells the user that they are all closed now and closes them.
        /// </summary>
        public static void ShowCloseAllDialogsDialogIfAnyDialWindowsAreAvailable()
        {
            List<Window> windows;
            lock (DialWindows)
            {
                windows = DialWindows.ToList();
            }

            if (windows.Count == 0)
            {
                return;
            }

            MessageBox.Show("All open dial windows are closed now.", "Call It", MessageBoxButton.OK, MessageBoxImage.Information);
            foreach (Window window in windows)
            {
                CloseWindow(window);
            }
        }

        /// <summary>Closes the window and forgets it as a dial window.</summary>
        public static void CloseWindow(Window window)
        {
            lock (DialWindows)
            {
                DialWindows.Remove(window);
            }

            window.Close();
        }
    }
}
