/*
 * Code-behind for the ISDN configuration view: it only loads its XAML and carries an ISDNViewModel
 * in a settable Model property.
 */
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.ComponentControls;
using zalnomex.CallIt.Frontend.ViewModels.Configuration;

namespace zalnomex.CallIt.Frontend.Views.Configuration {
    public partial class ISDNView : UserControl {
        public ISDNView() {
            InitializeComponent();
        }
        public ISDNViewModel Model { get; set; }
    }

}
