// Paths of the helper tools: appSettings of CallIt.exe.config, relative to the executable's folder; null where none is set
// (the run-as-admin work folder is then the executable's own).
namespace zalnomex.CallIt.Frontend.Tools
{
    using System;
    using System.IO;

    public static class Configuration
    {
        public static string GetConnectionManagerPath()
        {
            return GetToolPath("ConnectionManagerPath");
        }

        public static string GetDriverPath()
        {
            return GetToolPath("DriverPath");
        }

        public static string GetBackupToolPath()
        {
            return GetToolPath("BackupToolPath");
        }

        public static string GetRunAsAdminToolPath()
        {
            return GetToolPath("RunAsAdminToolPath") ?? AppDomain.CurrentDomain.BaseDirectory;
        }

        private static string GetToolPath(string key)
        {
            string path = System.Configuration.ConfigurationManager.AppSettings[key];
            return String.IsNullOrEmpty(path) ? null : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }
    }
}
