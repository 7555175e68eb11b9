using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
	/// <summary>
	/// Interaction logic for SendMailSettingsView.xaml
	/// </summary>
	public partial class SendMailSettingsView : UserControl
	{
		public SendMailSettingsView ()
		{
			// OptionOneCheckBox and OptionTwoCheckBox stay null until InitializeComponent runs.
			InitializeComponent();
		}
	}
}
