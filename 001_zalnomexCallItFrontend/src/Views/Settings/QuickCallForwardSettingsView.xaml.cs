using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    /// <summary>
    /// Interaction Logic: QuickCallForwardSettingsView.xaml
    /// </summary>
    public partial class QuickCallForwardSettingsView : UserControl
    {
        /// <summary>
        /// Creates a new settings view for the quick call forward module.
        /// </summary>
        public QuickCallForwardSettingsView()
        {
            // Loads the markup; its x:Class must keep this namespace, not the Modules folder one.
            InitializeComponent();
        }
    }
}
