/*
 * Keeps a list of answer machine configurations, read and written through an adapter, and exposes
 * the list and one selected entry for binding. Initialize starts an asynchronous read through
 * PhoneManager. When it completes, the result is assigned on the UI dispatcher and the first entry
 * is selected. Saving and enabling a machine run asynchronously through the adapter and then
 * reload, which replaces the list with a fresh read. Change notifications from the list re-raise
 * both properties and may switch the selected entry to WAV announcements.
 */
using System.ComponentModel;
using System.IO;
using System.Windows.Threading;
using zalnomex.CallIt.Device.Configuration.AnswerMachine;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Async;
using AsyncOperation = zalnomex.CallIt.Shared.Async.AsyncOperation;

namespace zalnomex.CallIt.Frontend.ViewModels.Configuration
{
    /// <inheritdoc cref="IConfigurationViewModel" />
    /// <summary>
    ///     The answer machines view model.
    /// </summary>
    public class AnswerMachinesViewModel : ViewModelBase, IConfigurationViewModel
    {
        private readonly AnswerMachineConfigurationAdapter _configurationAdapter;

        private AnswerMachineConfigurations _configurations;
        private AnswerMachineConfiguration _selectedConfiguration;

        /// <inheritdoc />
        /// <summary>
        ///     Initializes a new instance of the <see cref="AnswerMachinesViewModel" /> class.
        /// </summary>
        /// <param name="configurationAdapter">The configuration adapter.</param>
        public AnswerMachinesViewModel(AnswerMachineConfigurationAdapter configurationAdapter)
        {
            _configurationAdapter = configurationAdapter;
            _configurations = new AnswerMachineConfigurations();
        }

        #region Properties

        public AnswerMachineConfigurations Configurations
        {
            get { return _configurations; }
            set
            {
                // Assigning the same instance returns early, so no notification is raised.
                if (value == _configurations)
                    return;

                // Detaching from the replaced list stops it from raising notifications on this
                // view model.
                if (_configurations != null)
                    _configurations.PropertyChanged -= OnConfigurationsPropertyChanged;

                _configurations = value;
                OnPropertyChanged(() => Configurations);

                if (_configurations == null)
                    return;

                _configurations.PropertyChanged += OnConfigurationsPropertyChanged;
            }
        }

        /// <summary>
        /// Any property change on the list re-raises both properties so bindings reread them. It
        /// then checks the announcement files of the selected entry.
        /// </summary>
        private void OnConfigurationsPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(() => Configurations);
            OnPropertyChanged(() => SelectedConfiguration);
            EnaleSelectedConfigurationAnnouncement();
        }

        public AnswerMachineConfiguration SelectedConfiguration
        {
            get { return _selectedConfiguration; }
            set
            {
                if (value == _selectedConfiguration)
                    return;

                _selectedConfiguration = value;
                OnPropertyChanged(() => SelectedConfiguration);
            }
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        /// <summary>
        ///     Initializes the view model.
        /// </summary>
        public override void Initialize()
        {
            LoadConfigurations();
        }

        private void LoadConfigurations()
        {
            var loadOperation = PhoneManager.DoAsyncWithExceptionHandling(d => _configurationAdapter.ReadConfigurations());
            loadOperation.OnComplete(() => UiDispatcher.Invoke(() =>
            {
                // This runs on the UI thread because assigning the property raises notifications
                // for bound views. Each reload replaces the list and selects the first entry. An
                // empty result keeps the previous selection.
                Configurations = loadOperation.Result;
                if (Configurations.Count > 0)
                    SelectedConfiguration = Configurations[0];
            }));
        }

        public AsyncOperation Save()
        {
            // Saves the current list, then reloads it so the view shows what the adapter reads
            // back.
            return new AsyncOperation(d => _configurationAdapter.SaveConfigurations(_configurations)).OnComplete(LoadConfigurations);
        }

        private void EnaleSelectedConfigurationAnnouncement()
        {
            if (SelectedConfiguration == null)
                return;

            // The entry is changed only when none of the four announcement files exists. If any
            // one of them exists, the entry is left untouched. Otherwise it is switched to using
            // an announcement with WAV file names.
            if (!File.Exists(SelectedConfiguration.WaitingForAnySpeechToGetSpeechAndConnectOrHangupAfterSileneceFileName) &&
                !File.Exists(SelectedConfiguration.WaitingForSpeechToConnectFileName) &&
                !File.Exists(SelectedConfiguration.NoAnyResultAnnouncementFileName) &&
                !File.Exists(SelectedConfiguration.NoOperatorAnnouncementFileName))
            {
                SelectedConfiguration.IsUsingAnnouncmentWhenToConnectToOperator = true;
                AnswerMachineExtensions.SetAnnouncementFileName(SelectedConfiguration,Announcement.UseWav);
            }
        }

        public void ToggleAnswerMachineIsDisabled(AnswerMachineConfiguration answerMachineConfiguration)
        {
            if (answerMachineConfiguration == null)
                return;

            // Enabling reloads every configuration afterwards. Disabling only sets the flag on the
            // passed instance and does not reload.
            if (answerMachineConfiguration.IsDisabled)
            {
                new AsyncOperation(d => _configurationAdapter.Enable(answerMachineConfiguration.Id)).OnComplete(LoadConfigurations);
            }
            else
            {
                new AsyncOperation(d => _configurationAdapter.Disable(answerMachineConfiguration.Id)).OnComplete(() => answerMachineConfiguration.IsDisabled = true);
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The adapter is disposed with this view model, after the base cleanup.
            _configurationAdapter.Dispose();
        }
        #endregion
    }
}
