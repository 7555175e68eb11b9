/*
 * Code-behind for a settings user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings
{
    public partial class GeneralSettingsView : UserControl
    {
        public GeneralSettingsView()
        {
            InitializeComponent();
        }
    }
}
