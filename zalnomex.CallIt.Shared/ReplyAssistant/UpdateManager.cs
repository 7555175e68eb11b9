// Update check: reads the update file (a ProductUpdate XML with a Version attribute) at an address, compares versions, remembers an ignored version.
namespace zalnomex.ReplyAssistant.Core.Tools.Updates
{
    using System;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Xml.Linq;

    public class UpdateCheckEventArgs : EventArgs
    {
        /// <summary>Asked for by the user (shown even when nothing is new or the version is ignored).</summary>
        public bool Explicit { get; set; }

        public bool CheckFailed { get; set; }

        public bool IsUpdateAvailable { get; set; }

        public Version AvailableVersion { get; set; }

        /// <summary>The update file as read, for the caller to show its change logs.</summary>
        public string UpdateXml { get; set; }
    }

    public class UpdateManager
    {
        private static UpdateManager current = new UpdateManager();

        public UpdateManager()
        {
            System.Reflection.Assembly entry = System.Reflection.Assembly.GetEntryAssembly();
            CurrentVersion = entry != null ? entry.GetName().Version : new Version(0, 0);
            IgnoreFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CallIt", "IgnoredUpdate.txt");
        }

        public static UpdateManager Current
        {
            get { return current; }
            set { current = value; }
        }

        public Uri UpdateAddress { get; set; }

        public Version CurrentVersion { get; set; }

        public string IgnoreFile { get; set; }

        /// <summary>Raised (on a worker thread) after a check that found something to report.</summary>
        public event EventHandler<UpdateCheckEventArgs> UpdateCheckCompleted;

        public Version IgnoredVersion
        {
            get
            {
                Version version;
                return File.Exists(IgnoreFile) && Version.TryParse(File.ReadAllText(IgnoreFile).Trim(), out version) ? version : null;
            }
        }

        public void IgnoreUpdate(Version version)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(IgnoreFile));
            File.WriteAllText(IgnoreFile, version.ToString());
        }

        public void CheckForUpdateAtStartup()
        {
            ThreadPool.QueueUserWorkItem(_ => Report(Check(false)));
        }

        public void CheckForUpdateExplicit()
        {
            ThreadPool.QueueUserWorkItem(_ => Report(Check(true)));
        }

        /// <summary>Reads the update file and compares its version with the running one.</summary>
        public UpdateCheckEventArgs Check(bool isExplicit)
        {
            var result = new UpdateCheckEventArgs { Explicit = isExplicit };
            try
            {
                using (var client = new WebClient())
                {
                    result.UpdateXml = client.DownloadString(UpdateAddress);
                }
                result.AvailableVersion = new Version((string)XDocument.Parse(result.UpdateXml).Root.Attribute("Version"));
                result.IsUpdateAvailable = result.AvailableVersion > CurrentVersion
                    && (isExplicit || result.AvailableVersion != IgnoredVersion);
            }
            catch (Exception)
            {
                result.CheckFailed = true;
            }
            return result;
        }

        private void Report(UpdateCheckEventArgs result)
        {
            if (result.Explicit || result.IsUpdateAvailable)
            {
                UpdateCheckCompleted?.Invoke(this, result);
            }
        }
    }
}
