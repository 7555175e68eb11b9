/*
 * Code-behind for the backup configuration view: the constructor loads the XAML through
 * InitializeComponent, and Model is a plain auto-property holding the BackupViewModel that this
 * class never reads.
 */
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.ComponentControls;
using zalnomex.CallIt.Frontend.Messages;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;
using zalnomex.CallIt.Shared.Localization;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Configuration {
    public partial class BackupView : UserControl {
        public BackupView() {
            InitializeComponent();
        }
        public BackupViewModel Model { get; set; }
    }

}
