/*
 * Code-behind for the quick call forward settings view. Both button handlers pass a number to the
 * view model taken from DataContext: the add handler passes the text box entry, and the remove
 * handler passes the selected list item.
 */
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Settings;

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
            InitializeComponent();
        }

        /// <summary>
        /// DataContext is cast on every access, so a DataContext of another type throws
        /// InvalidCastException.
        /// </summary>
        private QuickCallForwardSettingsViewModel ViewModel
        {
            get { return (QuickCallForwardSettingsViewModel)DataContext; }
        }

        private void AddButton_OnClick(object sender, RoutedEventArgs e)
        {
            ViewModel.AddIncommingCallsViewDeflectCallToNumber(ForwardTextBox.Text);
            // The text box is cleared after its text is handed over.
            ForwardTextBox.Clear();
        }

        private void RemoveButton_OnClick(object sender, RoutedEventArgs e)
        {
            // This is null when nothing is selected; the view model's check decides whether
            // removal proceeds.
            var number = ForwardListBox.SelectedItem as string;
            if (ViewModel.CanRemoveIncommingCallsViewDeflectCallToNumber(number))
            {
                ViewModel.RemoveIncommingCallsViewDeflectCallToNumber(number);
            }
        }
    }
}
