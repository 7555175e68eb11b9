/*
 * Main window view model that holds the contacts, call, call-log and callback view models given to
 * its constructor, tracks which view is shown, and turns menu commands into dialogs, external
 * processes or background operations. Initialize loads the dial settings that StartCall reads and
 * registers this instance with Tools.MessageQueue. The view-switching methods post the target View
 * on that queue and then raise a change notification for SelectedView. Backup creation, backup
 * restore and phone manager reset each run as an AsyncOperation whose Run call is given a callback
 * that starts a matching Activity.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.IO;

using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Frontend.ViewModels.Call;
using zalnomex.CallIt.Frontend.ViewModels.CallBack;
using zalnomex.CallIt.Frontend.ViewModels.CallLog;
using zalnomex.CallIt.Frontend.ViewModels.Contacts;
using zalnomex.CallIt.Frontend.Views.ContactTransfer;
using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Frontend.Views.Configuration;
using zalnomex.CallIt.Frontend.Views.Settings;

using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Activities;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Localization;

using Microsoft.Win32;

using NLog;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    /// <summary>
    /// Exposes the child view models as read-only properties so the main view can bind to them, and
    /// offers one public method per menu or toolbar command.
    /// </summary>
    public class MainViewModel : ViewModelBase
    {
        private static readonly Logger _logger = LogManager.GetLogger(typeof(MainViewModel).FullName);
        private readonly CallBackViewModel _callBackViewModel;
        private readonly CallLogViewModel _callLogViewModel;
        private readonly CallViewModel _callViewModel;
        private readonly ContactsViewModel _contactsViewModel;
        private readonly PhoneManager _phoneManager;
        /// <summary>
        /// Stays null until Initialize runs; StartCall reads AutoCallOnIncommingCall from it.
        /// </summary>
        private DialSettings _dialSettings;
        private View _selectedView;


        public MainViewModel(ContactsViewModel contactsViewModel, CallViewModel callViewModel, CallLogViewModel callLogViewModel, CallBackViewModel callBackViewModel, PhoneManager phoneManager)
        {
            _contactsViewModel = contactsViewModel;
            _callViewModel = callViewModel;
            _callLogViewModel = callLogViewModel;
            _callBackViewModel = callBackViewModel;
            _phoneManager = phoneManager;
            // Contacts is the view selected when the window first appears.
            _selectedView = View.Contacts;
        }


        public CallBackViewModel CallBackViewModel
        {
            get
            {
                return _callBackViewModel;
            }
        }

        public CallLogViewModel CallLogViewModel
        {
            get
            {
                return _callLogViewModel;
            }
        }

        public CallViewModel CallViewModel
        {
            get
            {
                return _callViewModel;
            }
        }

        public ContactsViewModel ContactsViewModel
        {
            get
            {
                return _contactsViewModel;
            }
        }

        public View SelectedView
        {
            get
            {
                return _selectedView;
            }
            set
            {
                // Raises PropertyChanged only when the value really changes, so assigning the
                // current view again does not refresh bindings.
                if (value != _selectedView)
                {
                    _selectedView = value;
                    OnPropertyChanged("SelectedView");
                }
            }
        }

        public void CheckForUpdate()
        {
            InstallerHelper.CheckForUpdate();
        }

        public void Close()
        {
            Application.Current.Shutdown();
        }

        public void CreateBackup()
        {
            var saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Resources.CallIt_Backup_FileType;
            // The resource format gets the current date in year-month-day form, so each day's
            // backup gets its own suggested file name.
            saveFileDialog.FileName = string.Format(Resources.CallIt_Backup_FileName, DateTime.Now.ToString("yyyy-MM-dd"));
            saveFileDialog.DefaultExt = Resources.CallIt_Backup_FileExtension;

            bool? saveOperationResult = saveFileDialog.ShowDialog();

            // ShowDialog returns false or null when the user cancels or closes the dialog; only a
            // true result starts the backup.
            if (saveOperationResult.HasValue && saveOperationResult.Value)
            {
                var activity = new Activity(_logger.Name, Resources.Backup_CreateBackupOperation_Title);
                // Declared before it is assigned so the OnFinished lambda below can capture the
                // variable and read the operation's Id.
                AsyncOperation asyncOperation = null;
                // FileName is read inside the lambda, that is, when the operation executes, not
                // when it is built.
                asyncOperation = new AsyncOperation(d => BackupManager.GetInstance().CreateBackup(saveFileDialog.FileName));

                // The finish handler is attached before Run, and it removes the activity by the
                // operation's Id.
                asyncOperation.OnFinished(() =>
                    {
                        ActivityManager.CleanUpActivity(asyncOperation.Id);
                    });

                // The activity is started through the callback that Run receives.
                asyncOperation.Run(() => activity.Start());
            }
        }

        /// <summary>
        /// Disposes the contacts, call and call-log view models.
        /// </summary>
        public override void Dispose()
        {
            _contactsViewModel.Dispose();
            _callViewModel.Dispose();
            _callLogViewModel.Dispose();
        }

        public override void Initialize()
        {
            // The settings are read once here and kept in _dialSettings for StartCall.
            _dialSettings = ConfigurationManager.GetInstance().GetSetting<DialSettings>();

            // The call view model is initialized before this instance registers on the message
            // queue.
            _callViewModel.Initialize();

            Tools.MessageQueue.Register(this);
        }

        public void OpenConfigurationView()
        {
            // On a mobile network connection, the Windows dial-up phonebook program is launched
            // with arguments naming the CallIt entry. Every other connection type gets the
            // configuration dialog, resolved through DependencyResolver and shown modally.
            if (CallIt.DeviceConnectionType == DeviceConnectionType.MobileNetwork)
            {
                Process.Start(@"C:\Windows\System32\rasphone.exe", "-a CallIt");
            }
            else
            {
                var configurationView = DependencyResolver.Resolve<ConfigurationView>();
                configurationView.ShowDialog();
            }

        }

        public void OpenContactManagerView()
        {
            var contactsView = DependencyResolver.Resolve<ContactManagerView>();
            contactsView.ShowDialog();
        }

        public void OpenContactTransferView()
        {
            var contactTransferView = new ContactTransferView();
            contactTransferView.ShowDialog();
        }

        public void OpenImportExportView()
        {
            FeatureHelper.ShowNotAvailable();
        }

        public void OpenManual()
        {
            // The manual is expected one level above the assembly directory. For example, an
            // assembly in C:\App\bin gives C:\App\Manual plus the localized manual file name,
            // which Process.Start then opens.
            var execDirectoryPath = Path.GetDirectoryName(typeof(MainViewModel).Assembly.Location);
            var execDirectory = new DirectoryInfo(execDirectoryPath);
            var parentDirectory = execDirectory.Parent;
            var manualDirectoryPath = Path.Combine(parentDirectory.ToString(), "Manual");
            var ManualPath = Path.Combine(manualDirectoryPath, Resources.Manual_FileName.ToString());
            var startProcess = Process.Start(ManualPath);
        }

        public void OpenProfileManagerView()
        {
            FeatureHelper.ShowNotAvailable();
        }

        public void OpenReport(string reportName)
        {
            FeatureHelper.ShowReportNotAvailable();
        }

        public void OpenSettingsView()
        {
            var settingsView = new SettingsView();
            settingsView.ShowDialog();
        }

        public void OpenChangeDeviceConnectionView()
        {
            var view = new ChangeDeviceConnectionView();
            // The branch below depends on the view's HasDeviceConnectionChanged flag, not on how
            // the dialog was closed.
            bool? result = view.ShowDialog();

            if (view.HasDeviceConnectionChanged)
            {
                string message = Resources.DeviceConnection_Changed_Description;
                string title = Resources.DeviceConnection_Changed_Title;

                // The user acknowledges the change in a modal box first, then the same description
                // is posted as an information activity.
                var getMessage = MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information);

                ActivityManager.StartInformationActivity(Resources.DeviceConnection_Changed_Description);
            }
        }

        public void OpenSpeedCallManagerView()
        {
            FeatureHelper.ShowNotAvailable();
        }

        public void OpenWebsite()
        {
            Process.Start(Constants.Url_CallIt.ToString());
        }

        public void ResetPhoneManager()
        {
            // PhoneManager builds and returns the reset operation; the activity is named after the
            // PhoneManager type, not after this view model's logger.
            var activity = new Activity(typeof(PhoneManager).Name, Resources.PhoneManager_Reset_Title);
            var asyncOperation = _phoneManager.Reset();

            asyncOperation.Run(() => activity.Start());
        }

        public void RestoreBackup()
        {
            var openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = Resources.CallIt_Backup_FileType;
            openFileDialog.DefaultExt = Resources.CallIt_Backup_FileExtension;

            bool? openOperationResult = openFileDialog.ShowDialog();

            if (openOperationResult.HasValue && openOperationResult.Value)
            {
                var message = Resources.Backup_StartRestoreOperation_Description;
                // Restoring needs an explicit Yes; No or closing the box returns before any
                // operation is created.
                var messageBoxButton = MessageBox.Show(message, Resources.Backup_StartRestoreOperation_Title, MessageBoxButton.YesNo, MessageBoxImage.Warning);

                if (messageBoxButton != MessageBoxResult.Yes)
                {
                    return;
                }

                var activity = new Activity(_logger.Name, Resources.Backup_RestoreBackupOperation_Title);
                AsyncOperation asyncOperation = null;
                // Same pattern as CreateBackup: the operation is captured for the cleanup handler,
                // and the chosen file name is read when it executes.
                asyncOperation = new AsyncOperation(d => BackupManager.GetInstance().RestoreBackup(openFileDialog.FileName));

                asyncOperation.OnFinished(() =>
                {
                    ActivityManager.CleanUpActivity(asyncOperation.Id);
                });

                asyncOperation.Run(() => activity.Start());
            }
        }

        public void ShowAboutView()
        {
            var aboutView = new AboutView();
            aboutView.ShowDialog();
        }

        public void ShowCall()
        {
            // Posts the call view on the message queue, selects the first entry in the call view,
            // then tells bindings to re-read SelectedView.
            Tools.MessageQueue.Send(this, View.Call);

            _callViewModel.SelectFirstItem();

            OnPropertyChanged("SelectedView");
        }

        public void ShowContacts()
        {
            Tools.MessageQueue.Send(this, View.Contacts);

            OnPropertyChanged("SelectedView");
        }

        public void ShowIncommingCallsView()
        {
            FeatureHelper.ShowNotAvailable();
        }

        /// <summary>
        /// Switches to the call view and enters the number, but dials only when a dial is forced or
        /// auto-call is set, and the call view reports the number as dialable. For example,
        /// forceDirectCall=false with AutoCallOnIncommingCall=false only fills in the number. With
        /// forceDirectCall=true the || short-circuits and _dialSettings is not read. With it false,
        /// Initialize must already have run.
        /// </summary>
        public void StartCall(string number, bool forceDirectCall)
        {
            Tools.MessageQueue.Send(this, View.Call);

            _callViewModel.DialNumber(number);

            OnPropertyChanged("SelectedView");

            if (forceDirectCall || _dialSettings.AutoCallOnIncommingCall)
            {
                if (_callViewModel.IsDialable)
                {
                    _callViewModel.Dial();
                }
            }
        }

        public void StartPagingCall()
        {
            FeatureHelper.ShowNotAvailable();
        }

        /// <summary>
        /// Needs two separate Yes answers. No or Cancel at the first prompt stops at "Point 0", and
        /// at the second prompt stops at "Point 1", each logged at Trace before returning. Warn
        /// messages are written only when that level is enabled.
        /// </summary>
        public void ResetToFactoryDefaults()
        {
            if (_logger.IsEnabled(LogLevel.Warn))
            {
                _logger.Log(LogLevel.Warn, "Reset To Factory Defaults triggered.");
            }
            if (_logger.IsEnabled(LogLevel.Warn))
            {
                _logger.Log(LogLevel.Warn, "ToDo: Stop all OS default Call Operations.");
            }

            // First confirmation; any result other than Yes returns immediately.
            var messageBoxButton = MessageBox.Show(Resources.ResetToFactoryDefaults_Confirmation_Description, Resources.ResetToFactoryDefaults_Confirmation_Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

            if (messageBoxButton != MessageBoxResult.Yes)
            {
                if (_logger.IsEnabled(LogLevel.Trace))
                {
                    _logger.Log(LogLevel.Trace, "Reset To Factory Defaults was interrupted at Point 0.");
                }

                return;
            }

            if (_logger.IsEnabled(LogLevel.Warn))
            {
                _logger.Log(LogLevel.Warn, "Reset To Factory Defaults passed Point 0.");
            }
            if (_logger.IsEnabled(LogLevel.Warn))
            {
                _logger.Log(LogLevel.Warn, "ToDo: Show Rebooting Window");
            }

            // Second confirmation, reached only after a Yes at the first.
            var messageBoxButton2 = MessageBox.Show(Resources.ResetToFactoryDefaults_SecondConfirmation_Description, Resources.ResetToFactoryDefaults_SecondConfirmation_Title, MessageBoxButton.YesNoCancel, MessageBoxImage.Warning);

            if (messageBoxButton2 != MessageBoxResult.Yes)
            {
                if (_logger.IsEnabled(LogLevel.Trace))
                {
                    _logger.Log(LogLevel.Trace, "Reset To Factory Defaults was interrupted at Point 1.");
                }

                return;
            }

            if (_logger.IsEnabled(LogLevel.Warn))
            {
                _logger.Log(LogLevel.Warn, "Reset To Factory Defaults passed Point 0 and Point 1.");
            }
            if (_logger.IsEnabled(LogLevel.Warn))
            {
                _logger.Log(LogLevel.Warn, "ToDo: Delete user generated content.");
            }

            // Reached only after both confirmations; shows a success box and then posts an
            // information activity.
            var successMessage = MessageBox.Show(Resources.ResetToFactoryDefaults_Success_Description, Resources.ResetToFactoryDefaults_Title_Success, MessageBoxButton.OK, MessageBoxImage.Information);
            ActivityManager.StartInformationActivity("Factory Reset completed!");
        }
    }
}
