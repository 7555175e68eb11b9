/*
 * Wraps content behind an edition check. When the template is applied, it finds its named parts
 * and hooks the upgrade link to open the upgrade address. In enterprise edition it hides the
 * notice grid and shows the content enabled at full opacity. Otherwise it shows the notice and
 * disables the content, dimming it to half opacity.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace zalnomex.CallIt.Frontend.Components
{
    public class EnterpriseEditionFeatureNoticePanel : ContentControl
    {
        private Grid MainPanel;
        
        private ContentPresenter ContentOverlay;

        private Hyperlink UpgradeHyperlink;

        public EnterpriseEditionFeatureNoticePanel()
        {
            // Makes the control use the default style keyed on its own type, which supplies the
            // template whose parts are looked up below.
            DefaultStyleKey = typeof (EnterpriseEditionFeatureNoticePanel);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            UpgradeHyperlink = GetTemplateChild("UpgradeHyperlink") as Hyperlink;
            MainPanel = GetTemplateChild("MainPanel") as Grid;
            ContentOverlay = GetTemplateChild("ContentOverlay") as ContentPresenter;

            if (UpgradeHyperlink != null)
            {
                UpgradeHyperlink.Click += UpgradeHyperlinkOnClick;
            }

            // The template must define MainPanel and ContentOverlay, because both are used here
            // without a null check.
            if (ContentHelper.IsEnterpriseEdition())
            {
                MainPanel.Visibility = Visibility.Collapsed;
                ContentOverlay.IsEnabled = true;
                ContentOverlay.Opacity = 1.0;
            }
            else
            {
                MainPanel.Visibility = Visibility.Visible;
                ContentOverlay.IsEnabled = false;
                ContentOverlay.Opacity = 0.5;
            }
        }

        private void UpgradeHyperlinkOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            Process process = Process.Start(Constants.Url_Upgrade);
        }
    }
}
