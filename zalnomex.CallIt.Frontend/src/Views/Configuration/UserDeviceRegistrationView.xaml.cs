/*
 * Code-behind for device registration. The Model setter binds the view model as data context, and
 * the two buttons call into it. Unregistering is guarded by the view model's own check.
 */
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Configuration
{
    /// <summary>
    /// Interaction logic for UserDeviceRegistrationView.xaml
    /// </summary>
    public partial class UserDeviceRegistrationView : UserControl
    {
        private UserDeviceRegistrationViewModel _model;

        public UserDeviceRegistrationView()
        {
            InitializeComponent();
        }

        //not the best way to implement MVVM but currently the ËasiesT
        public UserDeviceRegistrationViewModel Model
        {
            get { return _model; }
            set
            {
                _model = value;
                DataContext = _model;
            }
        }

        private void RegisterButton_OnClick(object sender, RoutedEventArgs e)
        {
            _model.RegisterDevice();
        }

        private void UnregisterButton_OnClick(object sender, RoutedEventArgs e)
        {
            // If CanUnregisterDevice returns false, the click does nothing and no message is
            // shown.
            if (_model.CanUnregisterDevice())
                _model.UnregisterDevice();
        }
    }
}
