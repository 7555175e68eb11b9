/*
 * Settings window that hands its state and actions to a view model. The constructor builds and
 * initialises the view model, sets it as DataContext, loads the XAML, then subscribes to the
 * "settings/close" notification, which closes the window. The Save and Cancel buttons and the
 * ShowNoticeOnSave property forward to the view model. On load, the window is fitted to the screen
 * and one tab is shown for one company ID.
 */
using System.Windows;
using NLog;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.ViewModels.Settings;
using zalnomex.CallIt.Shared;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    public partial class SettingsView : Window
    {
        /// <summary>
        /// Static, so every instance shares this single named logger.
        /// </summary>
        private static readonly Logger logger = LogManager.GetLogger("SettingsView");

        private readonly SettingsViewModel viewModel;

        public SettingsView()
        {
            // The view model is initialised and set as DataContext before InitializeComponent, so
            // bindings created while the XAML loads read initialised values.
            viewModel = new SettingsViewModel();
            viewModel.Initialize();

            DataContext = viewModel;

            InitializeComponent();
            // Closes this window whenever a "settings/close" notification is raised.
            Notification.Bind(this, "settings/close", CloseNotification_OnNotified);
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The window stays open here; it closes only through the close notification.
            viewModel.Save();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            viewModel.Cancel();
        }

        /// <summary>
        /// Has no backing field, so reads and writes go straight to the view model.
        /// </summary>
        public bool ShowNoticeOnSave
        {
            get
            {
                return viewModel.ShowNoticeOnSave;
            }
            set
            {
                viewModel.ShowNoticeOnSave = value;
            }
        }

        private void CloseNotification_OnNotified(object sender, ViewNotificationEventArgs e)
        {
            this.Close();
        }

        private void SettingsView_OnLoaded(object sender, RoutedEventArgs e)
        {
            this.FitToScreen();

            // The IsEnabled check skips the trace call when tracing is off.
            if (logger.IsEnabled(LogLevel.Trace)) logger.Trace("SettingsView loaded...");

            // ContentTab is collapsed in the XAML, so it stays hidden for every other company ID.
            if (UserInformation.CompanyID == 36) 
            {
                this.ContentTab.Visibility = Visibility.Visible;
            }
        }
    }
}
