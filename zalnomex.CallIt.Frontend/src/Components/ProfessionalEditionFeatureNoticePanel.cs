/*
 * Wraps content in a templated panel that, outside the professional edition, covers the content
 * with a notice and an upgrade link. The template parts are looked up in OnApplyTemplate, which
 * decides visibility each time the template is applied.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Shared;

namespace zalnomex.CallIt.Frontend.Components
{
    public class ProfessionalEditionFeatureNoticePanel : ContentControl
    {
        public ProfessionalEditionFeatureNoticePanel()
        {
            // Points the control at its implicit style, which supplies the template holding the
            // named parts.
            DefaultStyleKey = typeof(ProfessionalEditionFeatureNoticePanel);
        }

        private Grid part_MainGrid;
        private ContentPresenter part_ContentPresenter;
        private System.Windows.Documents.Hyperlink part_Hyperlink;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            part_Hyperlink = GetTemplateChild("Part_Hyperlink") as System.Windows.Documents.Hyperlink;
            part_MainGrid = GetTemplateChild("Part_MainGrid") as Grid;
            part_ContentPresenter = GetTemplateChild("Part_ContentPresenter") as ContentPresenter;

            if (part_Hyperlink != null)
                part_Hyperlink.Click += UpgradeHyperlinkOnClick;

            // In the enabled edition the overlay is hidden and the content is fully usable;
            // otherwise the overlay shows while the content is dimmed to 10% opacity and ignores
            // mouse input.
            if (EditionHelper.ProfessionalEditionControlEnabled)
            {
                part_MainGrid.Visibility = Visibility.Hidden;
                part_ContentPresenter.IsHitTestVisible = true;
                part_ContentPresenter.Opacity = 1.0;
                return;
            }

            part_MainGrid.Visibility = Visibility.Visible;
            part_ContentPresenter.IsHitTestVisible = false;
            part_ContentPresenter.Opacity = 0.1;
        }

        private void UpgradeHyperlinkOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            // Opens the upgrade address by handing it to the operating system's default handler.
            var p = Process.Start(Constants.Url_Upgrade.ToString());
        }
    }
}
