/*
 * Code-behind for an import/export view that shows or hides its group boxes and builds mapping
 * grid columns as the view model raises property changes. Loading asks the model for grid data and
 * sets the starting visibility, and the close notification runs the view settings cleanup. A
 * state-name change may rebuild the columns, then moves the root grid to the model's visual state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using Holders;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.ViewModels.ImportExport;
using zalnomex.CallIt.Helpers;

namespace zalnomex.CallIt.Frontend.Views.ImportExport
{
    public partial class ImportExportView
    {
        public ImportExportView()
        {
            InitializeComponent();
        }

        public ImportExportViewModel Model { get; set; }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // With no Model, data loading is skipped, but the visibility defaults below still
            // apply.
            if (Model != null)
            {
                Model.LoadGridData();
            }

            // Collapsed gives up the import box's layout space, while Hidden keeps space reserved
            // for the export log box.
            importGroupBox.Visibility = Visibility.Collapsed;
            exportLogGroupBox.Visibility = Visibility.Hidden;
            this.InitializeViewSettings();
        }

        private void CloseNotification_OnNotified(object sender, ViewNotificationEventArgs e)
        {
            this.CleanupViewSettings();
        }

        private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            ExtendedVB.DoEvents();

            switch (args.PropertyName)
            {
                case "Mode":
                    // Only ExportCallLogs shows the export log box, and any other mode hides it
                    // again.
                    exportLogGroupBox.Visibility = Model.Mode == Mode.ExportCallLogs ? Visibility.Visible : Visibility.Hidden;
                    break;

                case "CsvFilePath":
                    // The import box appears only for a non-empty path whose extension matches the
                    // resource string, ignoring case; otherwise it collapses.
                    importGroupBox.Visibility = !string.IsNullOrEmpty(Model.CsvFilePath) && string.Equals(Path.GetExtension(Model.CsvFilePath), ResourceStrings.GetString(65721), StringComparison.InvariantCultureIgnoreCase)
                                                      ? Visibility.Visible
                                                      : Visibility.Collapsed;
                    break;

                default:
                    if (args.PropertyName == ResourceStrings.GetString(65096))
                    {
                        // Columns are added only when the model enters this one state.
                        if (Model.CurrentState == ResourceStrings.GetString(65648))
                        {
                            populateDataToGridView();
                        }

                        // The state is copied before queuing, so the deferred call uses the value
                        // from this notification rather than whatever CurrentState holds when the
                        // dispatcher runs it; with transitions off, the switch is immediate.
                        var stateName = Model.CurrentState;
                        UiDispatcher.BeginInvoke(new Action(delegate
                            {
                                VisualStateManager.GoToElementState(rootGrid, stateName, false);
                            }));
                    }
                    break;
            }
        }

        private void populateDataToGridView()
        {
            var view = mappingGrid;
            if (view == null)
            {
                return;
            }

            // Import modes take each column's header and binding from ColumnField, and export
            // modes from ExportField. Both drop mappings whose ColumnField is IgnoreField, so an
            // export field paired with an ignored column gets no column.
            switch (Model.Mode)
            {
                case Mode.ImportContacts:
                case Mode.ImportCallLogs:
                    view.Columns.AddRange(Model.FieldMappings.Where(d => d.ColumnField != ImportExportViewModel.IgnoreField).Select(d =>
                        {
                            var column = new Telerik.Windows.Controls.GridViewDataColumn();
                            column.Header = d.ColumnField.Header;
                            var binding = new System.Windows.Data.Binding(d.ColumnField.PropertyName);
                            binding.Mode = d.ColumnField.BindingMode;
                            column.DataMemberBinding = binding;
                            return column;
                        }).ToList());
                    break;

                case Mode.ExportContacts:
                case Mode.ExportCallLogs:
                    view.Columns.AddRange(Model.FieldMappings.Where(d => d.ColumnField != ImportExportViewModel.IgnoreField).Select(d =>
                        {
                            var column = new Telerik.Windows.Controls.GridViewDataColumn();
                            column.Header = d.ExportField.Header;
                            var binding = new System.Windows.Data.Binding(d.ExportField.PropertyName);
                            binding.Mode = d.ExportField.BindingMode;
                            column.DataMemberBinding = binding;
                            return column;
                        }).ToList());
                    break;

                default:
                    // Any mode outside the four handled values throws.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
