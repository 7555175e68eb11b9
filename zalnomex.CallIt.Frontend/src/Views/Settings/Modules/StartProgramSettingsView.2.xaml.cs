using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
	/// <summary>
	/// Interaction logic for StartProgramSettingsView.xaml
	/// </summary>
	public partial class StartProgramSettingsView : UserControl
	{
		public StartProgramSettingsView ()
		{
			// EnableCheckBox stays null until InitializeComponent has built the XAML.
			InitializeComponent();
		}
	}
}
