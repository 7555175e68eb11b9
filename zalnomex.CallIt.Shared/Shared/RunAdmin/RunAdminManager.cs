// Paths of the elevated helper tools and their start with administrator rights.
namespace zalnomex.CallIt.Shared.RunAdmin
{
    using System.Diagnostics;

    public static class RunAdminManager
    {
        public static string WorkDir { get; private set; }

        public static string DriverPath { get; private set; }

        public static void SetWorkDir(string path)
        {
            WorkDir = path;
        }

        public static void SetDriverPath(string path)
        {
            DriverPath = path;
        }

        public static void RunAsAdmin(string executable)
        {
            if (string.IsNullOrEmpty(executable))
            {
                return;
            }
            Process.Start(new ProcessStartInfo(executable) { Verb = "runas", UseShellExecute = true, WorkingDirectory = WorkDir ?? string.Empty });
        }
    }
}
