/*
 * Code-behind for the contact transfer settings dialog. It creates and loads its view model before
 * InitializeComponent, so the bindings see the loaded settings. OK saves and then closes, Cancel
 * only closes, and the closing handler unloads the view model. The entry name template combo box
 * offers named templates plus "custom". Choosing a named one writes its ShortName into the
 * settings, while "custom" shows the custom name text box and label.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.ContactTransfer
{
    public partial class ContactTransferSettingsView
    {
        private readonly zalnomex.CallIt.Frontend.ViewModels.ContactTransfer.ContactTransferSettingsViewModel _contactTransferSettingsViewModel;
        /// <summary>
        /// True only while OnLoaded sets the first selection. This stops the selection handler from
        /// writing that preselected template back into the settings.
        /// </summary>
        private bool _loaded;

        public ContactTransferSettingsView()
        {
            _contactTransferSettingsViewModel = new zalnomex.CallIt.Frontend.ViewModels.ContactTransfer.ContactTransferSettingsViewModel();
            _contactTransferSettingsViewModel.Load();

            DataContext = _contactTransferSettingsViewModel;

            InitializeComponent();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void EntryNameTemplateComboBox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_loaded)
            {
                return;
            }

            // With "custom" the settings keep whatever template string they already hold.
            if (((zalnomex.CallIt.Shared.Localization.LanguageItem)EntryNameTemplateComboBox.SelectedItem).ShortName != "custom")
            {
                _contactTransferSettingsViewModel.Settings.EntryNameTemplate = ((zalnomex.CallIt.Shared.Localization.LanguageItem)EntryNameTemplateComboBox.SelectedItem).ShortName;
            }

            UpdateCustomControls();
        }

        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            _contactTransferSettingsViewModel.Save();
            Close();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            _contactTransferSettingsViewModel.Unload();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _loaded = true;
            // Looks for the item whose ShortName equals the stored template. A stored value that
            // matches no item, such as a user-written template, selects "custom" instead.
            var comboBoxItem = EntryNameTemplateComboBox.Items.OfType<Telerik.Windows.Controls.ZalnomexComboBoxItem>().FirstOrDefault(t => ((zalnomex.CallIt.Shared.Localization.LanguageItem)t.Content).ShortName == _contactTransferSettingsViewModel.Settings.EntryNameTemplate);

            if (comboBoxItem != null)
            {
                EntryNameTemplateComboBox.SelectedItem = comboBoxItem;
            }
            else
            {
                EntryNameTemplateComboBox.SelectedValue = "custom";
            }

            _loaded = false;
            // Called here because the selection handler returned early while _loaded was true.
            UpdateCustomControls();
        }

        private void UpdateCustomControls()
        {
            string shortName = ((zalnomex.CallIt.Shared.Localization.LanguageItem)EntryNameTemplateComboBox.SelectedItem).ShortName;
            if (shortName == "custom")
            {
                CustomNameTextBox.Visibility = Visibility.Visible;
                CustomNameLabel.Visibility = Visibility.Visible;
            }
            else
            {
                CustomNameTextBox.Visibility = Visibility.Collapsed;
                CustomNameLabel.Visibility = Visibility.Collapsed;
            }
        }
    }
}
