/*
 * Runs a wizard window for importing and exporting contacts and call logs: button clicks go to the
 * view model, and the window reacts to the model's property changes. Setting Model makes it the
 * DataContext and subscribes to its PropertyChanged. That handler shows or hides the import and
 * export option groups, moves RootGrid to a visual state named after the active step, and rebuilds
 * the mapping grid's columns on the review step. A "Close" notification from the model closes the
 * window.
 */
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Frontend.ViewModels.ImportExport;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Telerik.Windows.Controls;

namespace zalnomex.CallIt.Frontend.Views.ImportExport
{
	/// <summary>Interaction logic for ImportExportView.xaml</summary>
	public partial class ImportExportView : Window
	{
		#region fields

		private ImportExportViewModel _model;

		#endregion
		#region constructor

		public ImportExportView()
		{
			InitializeComponent();
			// When the model raises the "Close" notification, the handler calls Close on this
			// window.
			Notification.Bind(this, "Close", CloseNotification_OnNotified);
			// The resolver keeps the window it built; a closed window cannot be shown again.
			Closed += (sender, args) => zalnomex.CallIt.Shared.DependencyResolver.Release<ImportExportView>();
			// Assigning through the property, not the field, also sets DataContext and subscribes
			// ModelOnPropertyChanged.
			Model = new ImportExportViewModel();
		}

		#endregion
		#region properties

		public ImportExportViewModel Model
		{
			get { return _model; }
			set
			{
				_model = value;

				DataContext = _model;
				_model.PropertyChanged += ModelOnPropertyChanged;
			}
		}

		#endregion
		#region event handlers

		/// <summary>
		/// Both option groups start hidden after the model initializes; only later Mode or FileName
		/// changes make them visible.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
		{
			if (_model != null)
			{
				_model.Initialize();
			}
			ImportOptionsGroup.Visibility = Visibility.Collapsed;
			ExportOptionsGroup.Visibility = Visibility.Collapsed;
			this.FitToScreen();
		}

		private void NextButton_OnClick(object sender, RoutedEventArgs e)
		{
			_model.Next();
		}

		private void BackButton_OnClick(object sender, RoutedEventArgs e)
		{
			_model.Back();
		}

		private void StartButton_OnClick(object sender, RoutedEventArgs e)
		{
			_model.Start();
		}

		private void BrowseButton_OnClick(object sender, RoutedEventArgs e)
		{
			// Both export modes get a save dialog and every other mode an open dialog; for
			// example, Mode.ImportCallLogs yields an OpenFileDialog.
			Microsoft.Win32.FileDialog dialog = _model.Mode == Mode.ExportContacts || _model.Mode == Mode.ExportCallLogs ? (Microsoft.Win32.FileDialog)new Microsoft.Win32.SaveFileDialog() : new Microsoft.Win32.OpenFileDialog();
			// ShowDialog returns a nullable bool, so Cancel or null leaves FileName unchanged. A
			// new name raises the FileName branch of ModelOnPropertyChanged.
			if (dialog.ShowDialog(this) == true)
			{
				_model.FileName = dialog.FileName;
			}
		}

		private void CloseNotification_OnNotified(object sender, ViewNotificationEventArgs viewNotificationEventArgs)
		{
			Close();
		}

		#endregion
		#region methods

		private void ModelOnPropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// Any model change makes WPF query each command's CanExecute again, so enabled buttons
			// follow the new state.
			System.Windows.Input.CommandManager.InvalidateRequerySuggested();
			switch (args.PropertyName)
			{
				case nameof(_model.Mode):
					{
						// Only ExportContacts shows the export options; ExportCallLogs keeps them
						// collapsed.
						ExportOptionsGroup.Visibility = (_model.Mode == Mode.ExportContacts ? Visibility.Visible : Visibility.Collapsed);
						break;
					}
				case nameof(_model.FileName):
					{
						// For example, "people.VCF" has the extension ".VCF", which matches
						// case-insensitively and shows the group; "list.csv" or an empty name
						// collapses it.
						ImportOptionsGroup.Visibility = (!string.IsNullOrEmpty(_model.FileName) && Path.GetExtension(_model.FileName).EndsWith(".vcf", StringComparison.OrdinalIgnoreCase) ? Visibility.Visible : Visibility.Collapsed);
						break;
					}
				case nameof(_model.ActiveStep):
					{
						// ActiveStep is compared with the name of the ReviewState type, and the
						// columns are rebuilt before the visual state changes.
						if (_model.ActiveStep == nameof(ReviewState))
						{
							UpdateFieldMappings();
						}
						// The step is copied into a local, so the queued call uses the value
						// current at this change.
						string activeStep = _model.ActiveStep;
						// BeginInvoke queues the state change on the dispatcher instead of running
						// it inside the change notification.
						Dispatcher.BeginInvoke(new Action(() => VisualStateManager.GoToElementState(RootGrid, activeStep, true)));
						break;
					}
			}
		}


		/// <summary>Needs to be done from the ui "thread". Otherwise the other ui elements will never refresh.</summary>
		private void UpdateFieldMappings()
		{
			ZalnomexGridView grid = MappingGrid;
			// If MappingGrid is not available, nothing is rebuilt.
			if (grid == null)
			{
				return;
			}
			// The records are dictionaries (member → text), bound by indexer; the list is read anew on each Next.
			grid.Columns.Clear();
			grid.Items.Refresh();
			switch (_model.Mode)
			{
				case Mode.ImportContacts:
				case Mode.ImportCallLogs:
					{
						// On import, the header, indexer path and converter come from TargetField,
						// and mappings whose target is IgnoreField get no column.
						grid.Columns.AddRange(_model.FieldMappings.Where(d => d.TargetField != ImportExportViewModel.IgnoreField).Select(d =>
																																																																					 {
																																																																						 GridViewDataColumn column = new GridViewDataColumn();
																																																																						 column.Header = d.TargetField.DisplayName;
																																																																						 Binding binding = new Binding("[" + d.TargetField.MemberPath + "]");
																																																																						 binding.Converter = d.TargetField.Converter;
																																																																						 column.DataMemberBinding = binding;
																																																																						 return column;
																																																																					 }).ToList());
						break;
					}
				case Mode.ExportContacts:
				case Mode.ExportCallLogs:
					{
						// On export, columns use SourceField, but the filter still checks whether
						// TargetField is IgnoreField.
						grid.Columns.AddRange(_model.FieldMappings.Where(d => d.TargetField != ImportExportViewModel.IgnoreField).Select(d =>
																																																																					 {
																																																																						 GridViewDataColumn column = new GridViewDataColumn();
																																																																						 column.Header = d.SourceField.DisplayName;
																																																																						 Binding binding = new Binding("[" + d.SourceField.MemberPath + "]");
																																																																						 binding.Converter = d.SourceField.Converter;
																																																																						 column.DataMemberBinding = binding;
																																																																						 return column;
																																																																					 }).ToList());
						break;
					}
				default:
					{
						// Any mode other than the four import and export modes throws here.
						throw new ApplicationException();
					}
			}
		}

		#endregion

	}
}
