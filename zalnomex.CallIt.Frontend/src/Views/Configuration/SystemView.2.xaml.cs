/*
 * Code-behind for the system configuration view: it loads its XAML and holds a SystemViewModel in
 * Model.
 */
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Views.Configuration {

    public partial class SystemView : UserControl {
        public SystemView() {
            InitializeComponent();
        }

        public SystemViewModel Model { get; set; }

    }

}
