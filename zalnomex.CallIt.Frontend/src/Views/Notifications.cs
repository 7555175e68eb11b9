/*
 * Shows the app's user-facing prompts: a check that the dialing codes are set, and warnings about
 * files that are locked or cannot be written. The settings check reads DialSettings, may ask the
 * user and save the configuration, and reports whether the caller can go on. The two file warnings
 * build their text from embedded strings via LocString and queue the window on the WPF dispatcher.
 */
using System;
using System.IO;
using System.Windows;
using InstanceHolders;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Views.Settings;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Views
{
    public static class Notifications
    {
        /// <summary>
        /// As in Notifications.2.cs: without country and area code the user is asked to open the settings
        /// (unless "don't ask again" was ticked before); false when they were opened.
        /// </summary>
        public static bool EnsureDialSettingsAreComplete()
        {
            DialSettings setting = ConfigurationManager.Current.GetSetting<DialSettings>();
            // Both codes must be non-empty to skip the prompt; an earlier suppression also skips
            // it, even when the codes are missing.
            if ((!string.IsNullOrEmpty(setting.DialingCodesCountry) && !string.IsNullOrEmpty(setting.DialingCodesArea)) || setting.SuppressedSettingsQuestion)
            {
                return true;
            }

            MessageWindowResult result = MessageWindow.ShowWindow(Shared.Localization.Localization.Format("CALL_DIAL_SETTINGS_CONTENT"), Shared.Localization.Localization.Format("CALL_DIAL_SETTINGS_HEADER"), MessageBoxButton.YesNo, "", true);
            // The suppression is saved before the answer is handled, so ticking it and choosing
            // Yes still opens the settings this time but skips the question later.
            if (result.DontShowAgain == true)
            {
                setting.SuppressedSettingsQuestion = true;
                ApplicationManager.Current.SaveConfiguration();
            }

            // Only Yes returns false, after the modal SettingsView closes; No returns true, so the
            // caller goes on with incomplete codes.
            if (result.Result == MessageBoxResult.Yes)
            {
                new SettingsView().ShowDialog();
                return false;
            }

            return true;
        }

        public static void ShowFileLockedMessage(string filePath)
        {
            // BeginInvoke queues the window on the UI thread and returns at once, so worker
            // threads do not block and get no result back.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LocString locString = new LocString();
                locString.AddString(EmbeddedStringReader.ReadString(152014));
                locString.Append(EmbeddedStringReader.ReadString(152222));
                locString.Append(EmbeddedStringReader.ReadString(152222));
                // The full path is the only format argument here.
                string message = locString.Format(filePath);

                LocString titleString = new LocString();
                titleString.AddString(EmbeddedStringReader.ReadString(152396));
                titleString.Append(EmbeddedStringReader.ReadString(152467));
                titleString.Append(EmbeddedStringReader.ReadString(152467));

                MessageWindowResult result = MessageWindow.ShowWindow(message, titleString.ToString(), MessageBoxButton.OK, "", EmbeddedBinaryReader.ReadInt32(22304) != 0);
            }));
        }

        public static void ShowFileWriteDeniedMessage(string filePath)
        {
            // Both path parts are computed before queuing, e.g. "C:\data\log.txt" gives folderPath
            // "C:\data" and fileName "log.txt", and Format receives them in that order.
            string fileName = Path.GetFileName(filePath);
            string folderPath = Path.GetDirectoryName(filePath);
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                LocString locString = new LocString();
                locString.AddString(EmbeddedStringReader.ReadString(152514));
                locString.Append(EmbeddedStringReader.ReadString(153008));
                locString.Append(EmbeddedStringReader.ReadString(153008));
                string message = locString.Format(folderPath, fileName);

                // The title is built from the same embedded strings as in ShowFileLockedMessage.
                LocString titleString = new LocString();
                titleString.AddString(EmbeddedStringReader.ReadString(152396));
                titleString.Append(EmbeddedStringReader.ReadString(152467));
                titleString.Append(EmbeddedStringReader.ReadString(152467));

                MessageWindowResult result = MessageWindow.ShowWindow(message, titleString.ToString(), MessageBoxButton.OK, "", EmbeddedBinaryReader.ReadInt32(22312) != 0);
            }));
        }
    }
}
