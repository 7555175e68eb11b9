/*
 * View model for a screen that either writes the device configuration to a file or applies one
 * from a file, with Mode choosing which. ChooseFile fills FilePath through a file dialog, and
 * Start then asks DeviceConfigurationBackupManager for an asynchronous operation. The view model
 * keeps that operation and subscribes to its progress changes and completion callbacks. IsBusy is
 * set before an operation starts and cleared when it completes, which gates CanStart.
 * ProgressDescription shows the phase or outcome text, and Progress shows the percentage.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Async;
using AsyncOperation = zalnomex.CallIt.Shared.Async.AsyncOperation;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Logging;

namespace zalnomex.CallIt.Frontend.ViewModels.Configuration
{
	public class BackupViewModel : ViewModelBase
	{
		/// <summary>
		/// Selects which branch Start and ChooseFile take; the default value is Backup.
		/// </summary>
		public enum OperationMode
		{
			Backup,
			Restore
		}

		private readonly DeviceConfigurationBackupManager _backupManager;

		private OperationMode _mode;
		private string _filePath;
		private bool _isBusy;
		private double _progress;
		private string _progressDescription;
		/// <summary>
		/// The operation from the latest Backup or Restore call, replaced on each start and null
		/// until the first one; the completion handlers read its Progress and Exception.
		/// </summary>
		private AsyncOperation _currentBackupOperation;

		public BackupViewModel(DeviceConfigurationBackupManager backupManager)
		{
			_backupManager = backupManager;
		}

		public OperationMode Mode
		{
			get
			{
				return _mode;
			}

			set
			{
				// Notification is raised only on a real change, so assigning the current value
				// again does not refresh bindings; the other setters follow the same rule.
				if (value != _mode)
				{
					_mode = value;
					OnPropertyChanged("Mode");
				}
			}
		}

		public string FilePath
		{
			get
			{
				return _filePath;
			}

			set
			{
				if (value != _filePath)
				{
					_filePath = value;
					OnPropertyChanged("FilePath");
				}
			}
		}

		public bool IsBusy
		{
			get
			{
				return _isBusy;
			}

			set
			{
				if (value != _isBusy)
				{
					_isBusy = value;
					OnPropertyChanged("IsBusy");
				}
			}
		}

		public double Progress
		{
			get
			{
				return _progress;
			}

			set
			{
				if (value != _progress)
				{
					_progress = value;
					OnPropertyChanged("Progress");
				}
			}
		}

		public string ProgressDescription
		{
			get
			{
				return _progressDescription;
			}

			set
			{
				if (value != _progressDescription)
				{
					_progressDescription = value;
					OnPropertyChanged("ProgressDescription");
				}
			}
		}

		public void Start()
		{
			// The default branch is reached only if _mode holds a value outside the two named
			// members, for example an integer cast to the enum.
			switch (_mode)
			{
				case OperationMode.Backup:
					Backup();
					break;

				case OperationMode.Restore:
					Restore();
					break;

				default:
					throw new InvalidOperationException();
			}
		}

		public bool CanStart()
		{
			// Stays false until a file has been chosen and while an operation is running;
			// OnOperationCompleted makes it true again.
			return _filePath != null && !_isBusy;
		}

		public void Cancel()
		{
			_currentBackupOperation.Cancel();
		}

		public bool CanCancel()
		{
			// Before any start there is no operation to cancel; afterwards, cancelling is offered
			// only until the operation completes.
			if (_currentBackupOperation == null)
			{
				return false;
			}

			return !_currentBackupOperation.IsCompleted;
		}

		public void Backup()
		{
			var owner = this;
			var description = new LocString();
			description.German = "BackupManagerBackupWorking";
			description.English = "BackupManagerBackupWorking";
			description.French = "BackupManagerBackupWorking";
			owner.ProgressDescription = description.ToString();

			// IsBusy is raised before the operation is created, so CanStart turns false at once.
			IsBusy = true;
			_currentBackupOperation = _backupManager.CreateBackup(_filePath);
			_currentBackupOperation.PropertyChanged += OnCurrentOperationPropertyChanged;
			// The Completed handler only clears IsBusy; the three handlers that follow set the
			// success, cancel or failure text.
			_currentBackupOperation.Completed(OnOperationCompleted);
			_currentBackupOperation.OnComplete(OnBackupSucceeded);
			_currentBackupOperation.Canceled(OnBackupCanceled);
			_currentBackupOperation.Failed(OnBackupFailed);
		}

		public void Restore()
		{
			var owner = this;
			var description = new LocString();
			description.German = "BackupManagerRestoreWorking";
			description.English = "BackupManagerRestoreWorking";
			description.French = "BackupManagerRestoreWorking";
			owner.ProgressDescription = description.ToString();

			IsBusy = true;
			// Same sequence as Backup, but it uses ApplyBackup and the restore texts and handlers.
			_currentBackupOperation = _backupManager.ApplyBackup(_filePath);
			_currentBackupOperation.PropertyChanged += OnCurrentOperationPropertyChanged;
			_currentBackupOperation.Completed(OnOperationCompleted);
			_currentBackupOperation.OnComplete(OnRestoreSucceeded);
			_currentBackupOperation.Canceled(OnRestoreCanceled);
			_currentBackupOperation.Failed(OnRestoreFailed);
		}

		public void ChooseFile()
		{
			// Backup uses a save dialog because the file will be written; Restore uses an open
			// dialog for an existing file.
			switch (_mode)
			{
				case OperationMode.Backup:
					ChooseBackupFile();
					break;

				case OperationMode.Restore:
					ChooseRestoreFile();
					break;

				default:
					throw new InvalidOperationException();
			}
		}

		public void ChooseBackupFile()
		{
			var dialog = new SaveFileDialog();
			dialog.InitialDirectory = _filePath;
			dialog.Filter = "BackupFileFilter|*.*";
			var result = dialog.ShowDialog();
			// ShowDialog returns a nullable bool; only an explicit true, meaning the user
			// confirmed, replaces FilePath, and dismissing the dialog keeps the previous path.
			if (result.HasValue && result.Value)
			{
				FilePath = dialog.FileName;
			}
		}

		public void ChooseRestoreFile()
		{
			var dialog = new OpenFileDialog();
			dialog.InitialDirectory = _filePath;
			dialog.Filter = "BackupFileFilter|*.*";
			// As in ChooseBackupFile, only a confirmed choice changes FilePath.
			var result = dialog.ShowDialog();
			if (result.HasValue && result.Value)
			{
				FilePath = dialog.FileName;
			}
		}

		private void OnCurrentOperationPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only Progress changes are forwarded. The value is scaled by 100, so an operation
			// value of 0.25 is shown as 25.
			if (e.PropertyName == "Progress")
			{
				Progress = _currentBackupOperation.Progress * 100.0;
			}
		}

		private void OnOperationCompleted()
		{
			// Clearing IsBusy enables Start again for the next file or mode.
			IsBusy = false;
		}

		/// <summary>
		/// Each outcome handler replaces ProgressDescription, which overwrites the working text set
		/// by Backup.
		/// </summary>
		private void OnBackupSucceeded()
		{
			var owner = this;
			var description = new LocString();
			description.German = "BackupManagerBackupSucceeded";
			description.English = "BackupManagerBackupSucceeded";
			description.French = "BackupManagerBackupSucceeded";
			owner.ProgressDescription = description.ToString();
		}

		private void OnBackupCanceled()
		{
			var owner = this;
			var description = new LocString();
			description.German = "BackupManagerBackupCanceled";
			description.English = "BackupManagerBackupCanceled";
			description.French = "BackupManagerBackupCanceled";
			owner.ProgressDescription = description.ToString();
		}

		private void OnBackupFailed()
		{
			var owner = this;
			var description = new LocString();
			description.German = "BackupManagerBackupFailed";
			description.English = "BackupManagerBackupFailed";
			description.French = "BackupManagerBackupFailed";
			owner.ProgressDescription = description.ToString();
			// IO and access exceptions are logged together with FilePath, so the log names the
			// file involved; any other exception is logged on its own.
			switch (_currentBackupOperation.Exception)
			{
				case System.IO.IOException _:
				case UnauthorizedAccessException _:
					LogService.Error(_currentBackupOperation.Exception, _filePath);
					break;
				default:
					LogService.Error(_currentBackupOperation.Exception);
					break;
			}
		}

		private void OnRestoreSucceeded()
		{
			var owner = this;
			var description = new LocString();
			description.German = "BackupManagerRestoreSucceeded";
			description.English = "BackupManagerRestoreSucceeded";
			description.French = "BackupManagerRestoreSucceeded";
			owner.ProgressDescription = description.ToString();
		}

		private void OnRestoreCanceled()
		{
			var owner = this;
			var description = new LocString();
			description.German = "BackupManagerRestoreCanceled";
			description.English = "BackupManagerRestoreCanceled";
			description.French = "BackupManagerRestoreCanceled";
			owner.ProgressDescription = description.ToString();
		}

		/// <summary>
		/// Unlike the backup path, a restore failure logs the exception without the file path,
		/// whatever its type.
		/// </summary>
		private void OnRestoreFailed()
		{
			var owner = this;
			var description = new LocString();
			description.German = "BackupManagerRestoreFailed";
			description.English = "BackupManagerRestoreFailed";
			description.French = "BackupManagerRestoreFailed";
			owner.ProgressDescription = description.ToString();
			LogService.Error(_currentBackupOperation.Exception);
		}
	}
}
