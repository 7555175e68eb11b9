/*
 * Modal notice with a hyperlink that starts a process for the upgrade URL constant and a close
 * button, and the static Show opens a fresh instance.
 */
using System.Windows;

namespace zalnomex.CallIt.Frontend.Components 
{
    /// <summary>
    /// Interaktionslogik für EnterpriseEditionFeatureNoticeWindow.xaml
    /// </summary>
    public partial class EnterpriseEditionFeatureNoticeWindow : Window 
    {
        public EnterpriseEditionFeatureNoticeWindow()
        {
            InitializeComponent();
        }

        private void UpgradeHyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(Constants.Url_Upgrade.ToString());
        }

        /// <summary>
        /// Declared new to hide the inherited instance Show, and it blocks until the dialog closes.
        /// </summary>
        public static new void Show()
        {
            var w = new EnterpriseEditionFeatureNoticeWindow();
            w.ShowDialog();
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
