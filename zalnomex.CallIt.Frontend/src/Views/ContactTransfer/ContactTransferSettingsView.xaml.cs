/*
 * Code-behind for the contact transfer settings dialog, bound to a
 * ContactTransferSettingsViewModel that is built and initialized before the XAML is loaded. On
 * load it selects the combo box item whose text matches the saved phone book entry name format, or
 * falls back to Custom, while m_isLoaded makes the selection handler ignore that change. When the
 * user picks a template, its value is copied into the format unless it is Custom. UpdateUi then
 * shows the free-text box and its hint only for Custom. Okay saves and then closes, and every
 * close disposes the view model.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Telerik.Windows.Controls;
using zalnomex.CallIt.ActionExecution;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.ViewModels.ContactTransfer;
using zalnomex.CallIt.Shared.Contacts;
using zalnomex.CallIt.Shared.Extensions;

namespace zalnomex.CallIt.Frontend.Views.ContactTransfer
{
    public partial class ContactTransferSettingsView
    {
        private readonly ContactTransferSettingsViewModel m_viewModel;
        /// <summary>
        /// True only while OnLoaded sets the initial selection, so that selection change does not
        /// overwrite Format.
        /// </summary>
        private bool m_isLoaded;

        public ContactTransferSettingsView()
        {
            m_viewModel = new ContactTransferSettingsViewModel();
            m_viewModel.Initialize();
            DataContext = m_viewModel;

            // The DataContext is set first, so bindings created from the XAML find an initialized
            // view model.
            InitializeComponent();
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void EntryNameTemplateComboBox_OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (m_isLoaded)
            {
                return;
            }

            // Choosing Custom keeps the current Format rather than storing the word Custom as a
            // template.
            if (Convert.ToString(EntryNameTemplateComboBox.SelectedValue) != ContactFolderEntry.Custom)
            {
                m_viewModel.PhoneBookSettings.Format = Convert.ToString(EntryNameTemplateComboBox.SelectedValue);
            }

            UpdateUi();
        }

        private void OkayButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Save runs before Close, because closing disposes the view model in OnClosing.
            m_viewModel.Save();
            this.Close();
        }

        private void OnClosing(object sender, CancelEventArgs e)
        {
            // Runs for Okay, Cancel and any other way the window closes.
            m_viewModel.Dispose();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            m_isLoaded = true;

            // Matching is by item Content text, so a saved format equal to a predefined template's
            // text selects that item.
            var inputItem = EntryNameTemplateComboBox.Items.OfType<ZalnomexComboBoxItem>().FirstOrDefault(item => Convert.ToString(item.Content) == m_viewModel.PhoneBookSettings.Format);
            if (inputItem != null)
            {
                EntryNameTemplateComboBox.SelectedItem = inputItem;
            }
            else
            {
                // This covers a saved format that matches no predefined item.
                EntryNameTemplateComboBox.Text = ContactFolderEntry.Custom;
            }

            // Cleared before UpdateUi, so later user selections update Format again.
            m_isLoaded = false;

            UpdateUi();
        }

        private void UpdateUi()
        {
            var selectedItem = Convert.ToString(EntryNameTemplateComboBox.SelectedValue);
            // Convert.ToString turns a null SelectedValue into an empty string, which counts as
            // not Custom and hides both fields.
            if (selectedItem.Equals(ContactFolderEntry.Custom))
            {
                EntryNameTextBox.Visibility = Visibility.Visible;
                EntryNameHintText.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden, unlike Collapsed, keeps the controls' layout space reserved.
                EntryNameTextBox.Visibility = Visibility.Hidden;
                EntryNameHintText.Visibility = Visibility.Hidden;
            }
        }
    }

    /// <summary>The template entry that lets the user type a template of his own.</summary>
    public static class ContactFolderEntry
    {
        /// <summary>
        /// Compared with both the combo box's selected value and the text set when no item matches.
        /// </summary>
        public const string Custom = "Custom";
    }
}
