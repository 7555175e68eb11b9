/*
 * Code-behind for the start-program settings panel, whose two buttons hand the choice of
 * executable for incoming and outgoing calls to the StartProgramSettingsViewModel in DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Settings.Modules;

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

        /// <summary>
        /// The cast assumes DataContext is a StartProgramSettingsViewModel; any other type throws
        /// InvalidCastException, and null throws NullReferenceException.
        /// </summary>
        private void ChooseIncommingButton_OnClick(object sender, RoutedEventArgs e)
        {
            ((StartProgramSettingsViewModel)DataContext).ChooseIncommingCallExecutable();
        }

        private void ChooseOutgoingButton_OnClick(object sender, RoutedEventArgs e)
        {
            ((StartProgramSettingsViewModel)DataContext).ChooseOutgoingCallExecutable();
        }
    }
}
