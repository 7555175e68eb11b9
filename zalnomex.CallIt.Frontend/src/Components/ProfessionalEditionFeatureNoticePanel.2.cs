/*
 * A content wrapper that gates its content on CIApplication.RevisionStatus. When that is true, the
 * content is fully usable. Otherwise the content is disabled and shown at half opacity beneath an
 * upgrade panel, whose link opens the upgrade address.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace zalnomex.CallIt.Frontend.Components
{
    public class ProfessionalEditionFeatureNoticePanel : ContentControl
    {
        private Grid m_upgradeGrid;
        private ContentPresenter m_contentPresenter;
        private Hyperlink m_upgradeHyperlink;

        public ProfessionalEditionFeatureNoticePanel()
        {
            // Binds Style as a dynamic resource reference keyed by this type, so the template that
            // supplies the named parts below comes from that style.
            this.SetResourceReference(StyleProperty, typeof(ProfessionalEditionFeatureNoticePanel));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.m_upgradeHyperlink = this.Template.FindName("upgradeHyperlink", this) as Hyperlink;
            this.m_upgradeGrid = this.Template.FindName("upgradeGrid", this) as Grid;
            this.m_contentPresenter = this.Template.FindName("contentPresenter", this) as ContentPresenter;

            // Only the hyperlink is optional here. The template must also contain upgradeGrid and
            // contentPresenter, because both are used below without a null check.
            if(this.m_upgradeHyperlink != null)
            {
                this.m_upgradeHyperlink.Click += UpgradeHyperlinkOnClick;
            }

            if(CIApplication.RevisionStatus)
            {
                this.m_upgradeGrid.Visibility = Visibility.Collapsed;
                this.m_contentPresenter.IsEnabled = true;
                this.m_contentPresenter.Opacity = 1;

                return;
            }

            this.m_upgradeGrid.Visibility = Visibility.Visible;
            this.m_contentPresenter.IsEnabled = false;
            this.m_contentPresenter.Opacity = 0.5;
        }

        private void UpgradeHyperlinkOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            System.Diagnostics.Process.Start(Constants.Url_Upgrade);
        }
    }
}
