/*
 * Code-behind for a quick call-forward settings control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    public partial class QuickCallForwardSettingsView : UserControl
    {
        public QuickCallForwardSettingsView()
        {
            InitializeComponent();
        }
    }
}
