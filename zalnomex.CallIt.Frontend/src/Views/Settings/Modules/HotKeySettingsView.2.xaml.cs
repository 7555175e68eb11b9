/*
 * Code-behind for a user control that, when loaded, selects the first hotkey setting in its grid
 * if its data context is a HotKeySettingsViewModel.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Settings;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
	/// <summary>
	/// Interaction logic for HotKeySettingsView.xaml
	/// </summary>
	public partial class HotKeySettingsView : UserControl
	{
		public HotKeySettingsView ()
		{
			InitializeComponent();
		}


		private void HotKeySettingsView_OnLoaded(object sender, RoutedEventArgs e)
		{
			var vm = DataContext as HotKeySettingsViewModel;

			if (vm == null) { return; }


			// An empty list gives null, leaving nothing selected.
			this.HotKeyGrid.SelectedItem = vm.HotkeySettings.FirstOrDefault();
		}
	}
}
