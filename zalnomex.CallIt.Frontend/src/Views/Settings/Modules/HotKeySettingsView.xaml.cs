/*
 * Code-behind for the hot-key settings view: once loaded, it selects the first hot-key setting in
 * the grid.
 */
using System.Linq;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Settings;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
    /// <summary>
    /// Interaction logic for HotKeySettingsView.xaml
    /// </summary>
    public partial class HotKeySettingsView : UserControl
    {
        public HotKeySettingsView()
        {
            InitializeComponent();
        }

        private void HotKeySettingsView_OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            var viewModel = this.DataContext as HotKeySettingsViewModel;
            // Without a HotKeySettingsViewModel as DataContext, the grid is left without a
            // selection.
            if (viewModel == null)
                return;

            // FirstOrDefault yields null for an empty Settings list, which leaves no row selected
            // instead of throwing.
            this.HotKeyGrid.SelectedItem = viewModel.Settings.FirstOrDefault();
        }
    }
}
