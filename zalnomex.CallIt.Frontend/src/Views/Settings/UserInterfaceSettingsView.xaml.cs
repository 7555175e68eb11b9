/*
 * Code-behind that stores its UserInterfaceSettingsViewModel when the view loads and passes the
 * reset-colors button click on to it.
 */
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Settings;
using Telerik.Windows.Controls.GridView;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    /// <summary>
    /// Interaction logic for UserInterfaceSettingsView.xaml
    /// </summary>
    public partial class UserInterfaceSettingsView : UserControl
    {
        private UserInterfaceSettingsViewModel viewModel;

        public UserInterfaceSettingsView()
        {
            InitializeComponent();
        }

        private void UserInterfaceSettingsView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The direct cast throws if DataContext is another type, and a null DataContext leaves
            // the field null.
            viewModel = (UserInterfaceSettingsViewModel)DataContext;
        }

        private void ResetColorsButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Needs Loaded to have stored the view model before the button is clicked.
            viewModel.ResetColorsToDefault();
        }
    }
}
