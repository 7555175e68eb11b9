/*
 * Handles button and checkbox events for a call-rejection settings control and passes phone-number
 * edits to the view model taken from its DataContext. Entered text goes to AddPhoneNumber, and the
 * list's selected item goes to RemovePhoneNumber only when CanRemovePhoneNumber allows it.
 * Checking the enable box shows a message box.
 */
using System.Windows;
using System.Windows.Controls;
using zalnomex.CallIt.Frontend.ViewModels.Settings.Modules;
using zalnomex.CallIt.Shared.Localization;

namespace zalnomex.CallIt.Frontend.Views.Settings.Modules
{
    public partial class AutomaticCallRejectionSettingsView : UserControl
    {
        public AutomaticCallRejectionSettingsView()
        {
            InitializeComponent();
        }

        private AutomaticCallRejectionSettingsViewModel ViewModel
        {
            // The cast throws if DataContext holds another type; when DataContext is null this
            // returns null and the first call on it fails.
            get { return (AutomaticCallRejectionSettingsViewModel)DataContext; }
        }

        private void AddButton_OnClick(object sender, RoutedEventArgs e)
        {
            ViewModel.AddPhoneNumber(valueTextBox.Text);
            // The text box is cleared after every click, whether or not the number was added.
            valueTextBox.Clear();
        }

        private void RemoveButton_OnClick(object sender, RoutedEventArgs e)
        {
            // This gives null when nothing is selected or the item is not a string, and
            // CanRemovePhoneNumber decides whether null can be removed.
            var number = rejectionListBox.SelectedItem as string;
            if (ViewModel.CanRemovePhoneNumber(number))
            {
                ViewModel.RemovePhoneNumber(number);
            }
        }

        private void IsEnabledCheckBox_OnClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable for a three-state box, so the message appears only when it is
            // checked, not when it is unchecked or indeterminate.
            if (enabledCheckBox.IsChecked != null && enabledCheckBox.IsChecked.Value)
            {
                var locString = new LocString();
                locString.AddString("caption_Important");
                locString.AddString("caption_NotSupportedInstantRemote");
                locString.AddString("caption_NotSupportedInstantRemote");
                var locString2 = locString.ToString();
                // A fresh LocString builds the caption separately from the message text.
                locString = new LocString();
                locString.AddString("caption_Important");
                locString.AddString("caption_NotSupportedInstantRemote");
                locString.AddString("caption_NotSupportedInstantRemote");
                var locString3 = locString.ToString();
                MessageBox.Show(locString2, locString3);
            }
        }
    }
}
