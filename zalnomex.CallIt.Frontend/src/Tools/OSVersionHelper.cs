/*
 * Reads the Windows version from the registry value CurrentVersion and falls back to
 * Environment.OSVersion when the key or value is missing or cannot be parsed. IsWindows8OrLater
 * compares the result against 6.2.
 */
using System;
using Microsoft.Win32;

namespace zalnomex.CallIt.Frontend.Tools
{
    public static class OSVersionHelper
    {
        public static bool IsWindows8OrLater()
        {
            var osVersion = GetOperatingSystemVersion();
            // Windows 8 reports version 6.2, so 6.2 and 6.3 both pass, while 6.1 fails.
            var windows8Version = new Version(6, 2);

            return osVersion >= windows8Version;
        }

        public static Version GetOperatingSystemVersion()
        {
            Version version = null;

            var registryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion");
            if (registryKey != null)
            {
                var currentVersionString = registryKey.GetValue("CurrentVersion") as string;

                if (!string.IsNullOrEmpty(currentVersionString))
                {
                    // On failure TryParse leaves version null, so the fallback below applies.
                    bool success = Version.TryParse(currentVersionString, out version);
                }

                registryKey.Dispose();
            }

            if (version == null)
                version = Environment.OSVersion.Version;

            return version;
        }
    }
}
