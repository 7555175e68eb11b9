/*
 * Code-behind for the Outlook journal settings view; it holds no logic beyond loading its XAML
 * content.
 */
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
    /// <summary>
    /// Interaction logic for OutlookJournalSettingsView.xaml
    /// </summary>
    public partial class OutlookJournalSettingsView : UserControl
    {
        public OutlookJournalSettingsView()
        {
            InitializeComponent();
        }
    }
}
