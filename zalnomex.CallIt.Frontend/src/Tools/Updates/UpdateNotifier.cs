using System;
using System.Windows;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Views;
using zalnomex.ReplyAssistant.Core.Tools.Updates;

namespace zalnomex.CallIt.Frontend.Tools.Updates
{
    /// <summary>
    /// Points the UpdateManager at the update file, shows the UpdateWindow for each reported check
    /// and runs the start-up check when the settings ask for it.
    /// </summary>
    public static class UpdateNotifier
    {
        public static void Start()
        {
            UpdateManager.Current.UpdateAddress = GetUpdateAddress();
            UpdateManager.Current.UpdateCheckCompleted += OnUpdateCheckCompleted;
            if (ConfigurationManager.Current.GetSetting<UpdateSettings>().CheckForUpdatesOnStart)
                UpdateManager.Current.CheckForUpdateAtStartup();
        }

        public static Uri GetUpdateAddress()
        {
            string address = ConfigurationManager.Current.GetSetting<UpdateSettings>().UpdateAddress;
            return string.IsNullOrEmpty(address) ? Constants.Url_UpdateCheck : new Uri(address);
        }

        private static void OnUpdateCheckCompleted(object sender, UpdateCheckEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() => new UpdateWindow { UpdateCheckResult = UpdateCheckResult.FromCheck(e) }.ShowDialog()));
        }
    }
}
