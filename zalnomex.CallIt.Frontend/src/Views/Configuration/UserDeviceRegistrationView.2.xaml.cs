/*
 * Code-behind for the user device registration view: the constructor loads its XAML, and Model is
 * a settable UserDeviceRegistrationViewModel that nothing in this class reads.
 */
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.ViewModels;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Views.Configuration {
    public partial class UserDeviceRegistrationView : UserControl {
        public UserDeviceRegistrationView() {
            InitializeComponent();
        }

        public UserDeviceRegistrationViewModel Model { get; set; }
    }
}
