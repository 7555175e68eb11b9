using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
    /// <summary>
    /// Interaction Logic: AutomaticCallRejectionSettingsView.xaml
    /// </summary>
    public partial class AutomaticCallRejectionSettingsView : UserControl
    {
        #region Constructor
        /// <summary>
        /// Creates a new settings view for the automatic call rejection.
        /// </summary>
        public AutomaticCallRejectionSettingsView()
        {
            // Loads the markup and attaches the Click handler of IsEnabledCheckBox; named controls
            // are null before this call.
            InitializeComponent();
        }
        #endregion
    }
}
