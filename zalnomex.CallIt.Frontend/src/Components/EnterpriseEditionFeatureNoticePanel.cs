/*
 * A content control that, once its template is applied, either shows its content enabled or
 * disables it behind the template's notice grid, depending on
 * EditionHelper.ProfessionalEditionControlEnabled. The notice's hyperlink hands the upgrade
 * constant's string to Process.Start.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace zalnomex.CallIt.Frontend.Components
{
	public class EnterpriseEditionFeatureNoticePanel : ContentControl
	{
		#region Fields

		private Grid m_grid;
		private ContentPresenter m_contentPresenter;
		private Hyperlink m_upgradeHyperlink;

		#endregion

		#region Constructor

		public EnterpriseEditionFeatureNoticePanel()
		{
			// Makes the control take its template from the theme style keyed to this type.
			DefaultStyleKey = typeof (EnterpriseEditionFeatureNoticePanel);
		}

		#endregion

		#region Methods

		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			m_upgradeHyperlink = GetTemplateChild("UpgradeHyperlink") as Hyperlink;
			m_grid = GetTemplateChild("Grid") as Grid;
			m_contentPresenter = GetTemplateChild("ContentPresenter") as ContentPresenter;

			if (m_upgradeHyperlink != null)
			{
				m_upgradeHyperlink.Click += UpgradeHyperlinkOnClick;
			}
			
			// The flag is read only here, so a later change shows up only after the template is
			// applied again.
			if (EditionHelper.ProfessionalEditionControlEnabled)
			{
				m_grid.Visibility = Visibility.Collapsed;
				m_contentPresenter.IsEnabled = true;
				m_contentPresenter.ContentTemplate = null;
			}
			else
			{
				m_grid.Visibility = Visibility.Visible;
				m_contentPresenter.IsEnabled = false;
				// This branch disables the content and swaps in a data template from the control's
				// resources.
				m_contentPresenter.ContentTemplate = Resources["DisableContentPresenterDataTemplate"] as DataTemplate;
			}
		}

		private void UpgradeHyperlinkOnClick(object sender, RoutedEventArgs routedEventArgs)
		{
			Process.Start(Constants.Url_Upgrade.ToString());
		}

		#endregion
	}
}
