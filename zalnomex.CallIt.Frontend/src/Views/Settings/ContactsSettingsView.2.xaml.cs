using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
	/// <summary>
	/// Interaction logic for ContactsSettingsView.xaml
	/// </summary>
	public partial class ContactsSettingsView : UserControl
	{
		/// <summary>
		/// Named elements such as LayoutGrid are null until InitializeComponent runs.
		/// </summary>
		public ContactsSettingsView ()
		{
			InitializeComponent();
		}
	}
}
