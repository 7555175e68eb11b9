using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Settings.Modules;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
    /// <summary>
    /// Interaction logic for SendMailSettingsView.xaml
    /// </summary>
    public partial class SendMailSettingsView : UserControl
    {
        public SendMailSettingsView()
        {
            // Loads the XAML and wires FirstCheckBox and SecondCheckBox.
            InitializeComponent();
        }

        private void SendTestEmailButton_OnClick(object sender, RoutedEventArgs e)
        {
            ((SendMailSettingsViewModel)DataContext).SendTestEmail();
        }
    }
}
