/*
 * Code-behind for the dial configuration view: it loads its XAML and exposes a settable
 * DialViewModel through Model.
 */
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;

namespace zalnomex.CallIt.Frontend.Views.Configuration {

    public partial class DialView : UserControl {
        public DialView() {
            InitializeComponent();
        }

        public DialViewModel Model { get; set; }
    }

}
