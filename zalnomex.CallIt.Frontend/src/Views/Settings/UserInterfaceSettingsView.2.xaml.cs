/*
 * Code-behind for the user interface settings control; its constructor only loads the XAML markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
	/// <summary>
	/// Interaction logic for UserInterfaceSettingsView.xaml
	/// </summary>
	public partial class UserInterfaceSettingsView : UserControl
	{
		public UserInterfaceSettingsView ()
		{
			InitializeComponent();
		}
		private void UserInterfaceSettingsView_OnLoaded (object sender, System.Windows.RoutedEventArgs e)
		{
		}
	}
}
