/*
 * View model for editing a single call log through its own DataService. LoadCallLog fetches the
 * record by id, and Save, Delete or Cancel then ends the edit by closing the workspace and
 * disposing the service.
 */
using System;
using System.Linq;
using System.Text;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
	public class EditCallLogViewModel : ViewModelBase
	{
		/// <summary>
		/// Created per instance; Save, Delete and Cancel each dispose it.
		/// </summary>
		private readonly DataService _dataService;

		private CallLog _callLog;

		public EditCallLogViewModel()
			: base()
		{
			_dataService = new DataService();
		}

		public CallLog CallLog
		{
			get { return _callLog; }
			set
			{
				// Skips the change notification when the same reference is assigned again.
				if (value != _callLog)
				{
					_callLog = value;
					NotifyPropertyChanged(() => CallLog);
				}
			}
		}

		public void Cancel()
		{
			this.CloseWorkspace();
			_dataService.Dispose();
		}

		public void Delete()
		{
			var deleteCaption = Localization.LocalizationManager.GetString(Localization.LocalizationKeys.MainView.DeleteConfirmationCaption);
			var deleteText = Localization.LocalizationManager.GetString(Localization.LocalizationKeys.MainView.DeleteCallLogText);

			var result = System.Windows.MessageBox.Show(
				deleteText,
				deleteCaption,
				System.Windows.MessageBoxButton.YesNoCancel,
				System.Windows.MessageBoxImage.Question);

			// No and Cancel both abort, leaving the log unchanged and the workspace open.
			if (result != System.Windows.MessageBoxResult.Yes)
				return;

			_dataService.DeleteObject(_callLog);
			_dataService.Save();

			this.CloseWorkspace();
			_dataService.Dispose();
		}

		public void LoadCallLog(Guid callLogId)
		{
			// First throws if no call log has this id.
			this.CallLog = _dataService.CreateQuery<CallLog>()
				.First(x => x.Id == callLogId);
		}

		public void Save()
		{
			_dataService.Save();

			this.CloseWorkspace();
			_dataService.Dispose();
		}
	}
}
