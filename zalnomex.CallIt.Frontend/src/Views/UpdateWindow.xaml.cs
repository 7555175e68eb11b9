/*
 * Presents the outcome of an update check that the caller assigns to UpdateCheckResult before the
 * window loads. On load it moves RootGrid into one of three visual states: check failed, update
 * available with its change log shown in ChangeLogBrowser, or no update. Each button closes the
 * dialog with DialogResult true. Ignoring first records the offered version with UpdateManager,
 * and the two link buttons open the update URL.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using zalnomex.CallIt.Frontend.Tools.Updates;
using zalnomex.ReplyAssistant.Core.Tools.Updates;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views
{
    /// <summary>
    /// Interaction logic for UpdateWindow.xaml
    /// </summary>
    public partial class UpdateWindow : Window
    {
        public UpdateWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read in OnLoaded and IgnoreUpdateButton_OnClick without a null check, so it must be set
        /// before the window is shown.
        /// </summary>
        public UpdateCheckResult UpdateCheckResult { get; set; }

        
		private void IgnoreUpdateButton_OnClick(object sender, RoutedEventArgs e)
        {
			UpdateManager.Current.IgnoreUpdate( UpdateCheckResult.AvailableUpdate.Version );
			// Setting DialogResult closes a window that was opened with ShowDialog.
			this.DialogResult = true;
        }

        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A failed check takes precedence over the other flags.
            if (this.UpdateCheckResult.CheckFailed)
            {
                VisualStateManager.GoToElementState(this.RootGrid, this.FirstVisualState.Name, true);
                return;
            }

            if (this.UpdateCheckResult.IsUpdateAvailable)
            {
                // Picks the change log whose Language equals the UI culture's two-letter code
                // (de-DE gives "de"), else the one marked IsDefault, else the first; First throws
                // if ChangeLogs is empty.
                ProductChangeLog log = UpdateCheckResult.AvailableUpdate.ChangeLogs.FirstOrDefault(d => d.Language == Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)
                    ?? UpdateCheckResult.AvailableUpdate.ChangeLogs.FirstOrDefault(d => d.IsDefault)
                    ?? UpdateCheckResult.AvailableUpdate.ChangeLogs.First();

                this.ChangeLogGrid.DataContext = UpdateCheckResult.AvailableUpdate;
                var content = GenerateFullPage(log);
                this.ChangeLogBrowser.NavigateToString(content);
                VisualStateManager.GoToElementState(this.RootGrid, this.SecondVisualState.Name, true);
            }
            else
            {
                VisualStateManager.GoToElementState(this.RootGrid, this.ThirdVisualState.Name, true);
            }
        }

        private string GenerateFullPage(ProductChangeLog log)
        {
            // Wraps the log's HTML fragment in a page with a font rule; Content is inserted as
            // given.
            return "<html><head>"
                + "<style>body {font-family: Verdana, Helvetica, Sans;}</style>"
                + "</head><body>"
                + log.Content
                + "</body></html>";
        }

        private void OpenWebsiteButton_OnClick(object sender, RoutedEventArgs e)
        {
            Process.Start(Constants.Url_Update.ToString());
            this.DialogResult = true;
        }

		private void UpdateButton_OnClick(object sender, RoutedEventArgs e)
		{
			Process.Start( Constants.Url_Update.ToString() );
			this.DialogResult = true;
		}
    }
}
