/*
 * Shows the contacts settings page; its constructor only loads the markup's controls.
 */
using System.Data.Entity;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    public partial class ContactsSettingsView : UserControl
    {
        public ContactsSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
