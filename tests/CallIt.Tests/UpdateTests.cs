using System;
using System.IO;
using Xunit;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Tools.Updates;
using zalnomex.ReplyAssistant.Core.Tools.Updates;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class UpdateTests
    {
        private const string UpdateFile = "<ProductUpdate ProductName=\"Call It\" Version=\"9.1.0.0\" ReleaseDate=\"01/03/2026\"><ChangeLogs><ChangeLog CultureId=\"en\" IsDefault=\"true\">Faster dialling</ChangeLog></ChangeLogs></ProductUpdate>";

        [Fact]
        public void ANewerUpdateIsOfferedAndAnIgnoredOneIsNot()
        {
            string updateFile = Path.Combine(Path.GetTempPath(), "callit-update-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(updateFile, UpdateFile);
            var settings = ConfigurationManager.Current.GetSetting<UpdateSettings>();
            var manager = UpdateManager.Current;
            string ignoreFile = Path.Combine(Path.GetTempPath(), "callit-ignored-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                settings.UpdateAddress = new Uri(updateFile).AbsoluteUri;
                UpdateManager.Current = new UpdateManager { CurrentVersion = new Version(2, 0), IgnoreFile = ignoreFile };
                UpdateManager.Current.UpdateAddress = UpdateNotifier.GetUpdateAddress();

                var offered = UpdateCheckResult.FromCheck(UpdateManager.Current.Check(false));
                Assert.True(offered.IsUpdateAvailable);
                Assert.Equal(new Version(9, 1, 0, 0), offered.AvailableUpdate.Version);
                Assert.Equal("Faster dialling", offered.AvailableUpdate.ChangeLogs[0].Content);

                UpdateManager.Current.IgnoreUpdate(offered.AvailableUpdate.Version);
                Assert.False(UpdateManager.Current.Check(false).IsUpdateAvailable);
                Assert.True(UpdateManager.Current.Check(true).IsUpdateAvailable);
            }
            finally
            {
                settings.UpdateAddress = null;
                UpdateManager.Current = manager;
                File.Delete(updateFile);
                File.Delete(ignoreFile);
            }
        }
    }
}
