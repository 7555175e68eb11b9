/*
 * Shows a modal notice window. Its static Show builds a new instance and blocks on ShowDialog
 * until the user closes it. The hyperlink opens the upgrade address through Process.Start.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Components
{
    /// <summary>
    /// Interaction logic for EnterpriseEditionFeatureNoticeWindow.xaml
    /// </summary>
    public partial class EnterpriseEditionFeatureNoticeWindow : Window
    {
        public EnterpriseEditionFeatureNoticeWindow()
        {
            InitializeComponent();
        }

        private void UpgradeHyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            Process process = Process.Start(Constants.Url_Upgrade);
        }

        /// <summary>
        /// Declared new, so it hides Window.Show only when called statically on this type; an
        /// instance typed as Window still runs the base non-modal Show.
        /// </summary>
        public static new void Show()
        {
            var Window = new EnterpriseEditionFeatureNoticeWindow();

            bool? result = Window.ShowDialog();
        }

        private void CloseButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
