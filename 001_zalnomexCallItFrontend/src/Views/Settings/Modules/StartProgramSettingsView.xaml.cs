using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
    /// <summary>
    /// Interaction logic for StartProgramSettingsView.xaml
    /// </summary>
    public partial class StartProgramSettingsView : UserControl
    {
        public StartProgramSettingsView()
        {
            // Loads the XAML and wires named elements such as ProgramCheckBox.
            InitializeComponent();
        }
    }
}
