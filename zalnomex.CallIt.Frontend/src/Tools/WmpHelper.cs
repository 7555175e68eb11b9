using System;
using System.Runtime.InteropServices;
using zalnomex.CallIt.Configuration;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// Pauses and resumes the media player with the media play/pause key.
    /// </summary>
    public static class WmpHelper
    {
        private const byte VK_MEDIA_PLAY_PAUSE = 0xB3;
        private const uint KEYEVENTF_KEYUP = 0x2;
        private static bool isPaused;

        [DllImport("user32.dll")]
        private static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, UIntPtr dwExtraInfo);

        public static void Pause(ConfigurationManager configuration)
        {
            if (!isPaused)
            {
                PressPlayPause();
                isPaused = true;
            }
        }

        public static void Unpause(ConfigurationManager configuration)
        {
            if (isPaused)
            {
                PressPlayPause();
                isPaused = false;
            }
        }

        private static void PressPlayPause()
        {
            keybd_event(VK_MEDIA_PLAY_PAUSE, 0, 0, UIntPtr.Zero);
            keybd_event(VK_MEDIA_PLAY_PAUSE, 0, KEYEVENTF_KEYUP, UIntPtr.Zero);
        }
    }
}
