/*
 * Shows modal message windows about incomplete dial settings and about files that cannot be taken
 * over or written. EnsureDialSettingsAreComplete reads the dial settings from the configuration
 * service and may ask the user whether to open the settings view. It saves a "don't ask again"
 * choice, and its result tells the caller whether to go on. The two file messages run their window
 * through the application's dispatcher, so they can be called from any thread.
 */
using System;
using System.Windows;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Views.Settings;

namespace zalnomex.CallIt.Frontend.Views
{
    public static class Notifications
    {
        /// <summary>
        /// check if setup is valid and suppressen question about missing settings.
        /// </summary>
        public static bool EnsureDialSettingsAreComplete()
        {
            var setting = If
                .Container
                   .Resolve<IConfigurationService>()
                   .GetSetting<DialSettings>();

            // Returns true without asking when IsEnabled returns false for the setting or the
            // question was suppressed earlier; true lets the caller proceed.
            if (!Is.Setup.Ok.IsEnabled(setting) || setting.SuppressedSettingsQuestion)
            {
                return true;
            }

            MessageWindowResult result = MessageWindow.Show(Resources.Trans.CALL_DIAL_SETTINGS_CONTENT, Resources.Trans.CALL_DIAL_SETTINGS_HEADER, MessageBoxButton.YesNo, "", true);
            // IsChecked is compared with true, so a null value does not save. The suppression is
            // saved whichever button was pressed.
            if (result.IsChecked == true)
            {
                setting.SuppressedSettingsQuestion = true;
                If.Container.Resolve<IConfigurationService>().Save();
            }

            // After the settings view closes, false is returned so the caller stops; any answer
            // other than Yes returns true.
            if (result.Result == MessageBoxResult.Yes)
            {
                SettingsView view = ViewFactory.CreateSettingsView();
                view.ShowDialog();
                return false;
            }

            return true;
        }

        public static void ShowFileLockedMessage(string filePath)
        {
            // Invoke runs the delegate on the UI thread and waits until it returns.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MessageWindow.Show(string.Format(Resources.Trans.ERROR_CANNOT_TAKE_OVER_FILE_CONTENT, filePath), Resources.Trans.ERROR_CANNOT_TAKE_OVER_FILE_HEADER, MessageBoxButton.OK, "", false);
            }));
        }

        public static void ShowFileWriteDeniedMessage(string filePath)
        {
            // Directory and file name are split before dispatching so they reach the message as
            // two separate format arguments.
            string directoryName = System.IO.Path.GetDirectoryName(filePath);
            string fileName = System.IO.Path.GetFileName(filePath);
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MessageWindow.Show(string.Format(Resources.Trans.ERROR_CANNOT_WRITE_TO_FILE_CONTENT, directoryName, fileName), Resources.Trans.ERROR_CANNOT_WRITE_TO_FILE_HEADER, MessageBoxButton.OK, "", false);
            }));
        }
    }
}
