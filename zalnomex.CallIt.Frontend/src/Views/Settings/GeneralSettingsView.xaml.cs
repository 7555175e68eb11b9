using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    /// <summary>
    /// Interaction Logic: GeneralSettingsView.xaml
    /// </summary>
    public partial class GeneralSettingsView : UserControl
    {
        #region Constructor
        /// <summary>
        /// Creates a new general settings view.
        /// </summary>
        public GeneralSettingsView()
        {
            // Loads GeneralSettingsView.xaml; named fields such as LayoutGrid stay null until this
            // has run.
            InitializeComponent();
            OutlookDetectionComboBox.ItemsSource = System.Enum.GetValues(typeof(zalnomex.CallIt.Configuration.OutlookDetectionType));
        }
        #endregion
    }
}
