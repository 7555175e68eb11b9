using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
	/// <summary>
	/// Interaction logic for OutlookJournalSettingsView.xaml
	/// </summary>
	public partial class OutlookJournalSettingsView : UserControl
	{
		public OutlookJournalSettingsView ()
		{
			// Named elements such as EnableCheckBox are null until this call.
			InitializeComponent();
		}
	}
}
