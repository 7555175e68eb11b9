/*
 * Presents the device's dial configuration for editing. Initialize starts a background read
 * through the adapter, and when it completes the result is assigned on the UI thread, replacing
 * the placeholder object created in the constructor. Save wraps a write of whatever object
 * Configuration holds at that moment in an AsyncOperation and returns it to the caller. Both paths
 * share the adapter, and it is disposed together with the view model.
 */
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Async;

namespace zalnomex.CallIt.Frontend.ViewModels.Configuration
{
    public class DialViewModel : ViewModelBase, IConfigurationViewModel
    {
        #region Fields

        /// <summary>
        ///   Wird gebraucht um mit dem Endgerät zu kommunizieren.
        /// </summary>
        private readonly DialConfigurationAdapter _configurationAdapter;

        private DialConfiguration _configuration;

        #endregion

        #region Constructor

        public DialViewModel(DialConfigurationAdapter configurationAdapter)
        {
            _configurationAdapter = configurationAdapter;
            // An empty placeholder keeps bindings pointed at a non-null object until the load
            // completes.
            _configuration = new DialConfiguration();
        }

        #endregion

        #region Properties

        public DialConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                // Reassigning the same object raises no change notification.
                if (value == _configuration) return;
                _configuration = value;
                OnPropertyChanged("Configuration");
            }
        }

        #endregion

        #region IConfigurationViewModel

        public override void Initialize()
        {
            LoadConfiguration();
        }

        private void LoadConfiguration()
        {
            /*
             * Die Operation wird asynchron gemacht, da die Main Thread bei einem
             * Synchronen Aufruf blockiert wird.
             */
            var asyncGetOperation = PhoneManager.DoAsyncWithExceptionHandling(op =>
                    _configurationAdapter.GetConfigurations());

            /*
             * Nachdem die Daten geladen wurden, Update Callback.
             */
            var operation = asyncGetOperation.OnComplete(() =>
                {
                    // The read finishes off the UI thread, so the assignment is marshalled back so
                    // that its change notification reaches bound controls there.
                    UiDispatcher.Invoke(() =>
                        {
                            Configuration = asyncGetOperation.Result;
                        });
                }
                );
        }

        public AsyncOperation Save()
        {
            return new AsyncOperation(op => _configurationAdapter.SetConfigurations(_configuration));
        }

        public override void Dispose()
        {
            base.Dispose();
            _configurationAdapter.Dispose();
        }

        #endregion
    }
}
