/*
 * Manages a collection of night service configurations from the device, together with the entry
 * the user has picked. Loading runs in the background, then on the UI thread replaces
 * Configurations and selects its first entry if there is one. The Configurations setter moves a
 * PropertyChanged subscription from the old collection to the new one. Any change the collection
 * reports is re-raised as a change to both Configurations and SelectedConfiguration, so views
 * showing either refresh. Save sends the whole collection back through the adapter, which is
 * released in Dispose.
 */
using System;
using System.ComponentModel;
using System.Linq;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Async;
using AsyncOperation = zalnomex.CallIt.Shared.Async.AsyncOperation;

namespace zalnomex.CallIt.Frontend.ViewModels.Configuration
{
    public class NightServiceViewModel : ViewModelBase, IConfigurationViewModel
    {
        /// <summary>
        ///   Wird gebraucht um mit dem Endgerät zu kommunizieren.
        /// </summary>
        private readonly NightServiceConfigurationAdapter _configurationAdapter;

        private NightServiceConfigurations _configurations;

        private NightServiceConfiguration _selectedConfiguration;

        #region Constructor

        public NightServiceViewModel(NightServiceConfigurationAdapter configurationAdapter)
        {
            _configurationAdapter = configurationAdapter;
            _configurations = new NightServiceConfigurations();
        }

        #endregion

        #region Properties

        public NightServiceConfigurations Configurations
        {
            get { return _configurations; }
            set
            {
                if (value == _configurations) return;
                // Detaching from the old collection first stops a replaced collection from still
                // raising notifications on this view model.
                if (_configurations != null) _configurations.PropertyChanged -= configurations_PropertyChanged;
                _configurations = value;
                OnPropertyChanged("Configurations");
                if (_configurations != null) _configurations.PropertyChanged += configurations_PropertyChanged;
            }
        }

        /// <summary>
        /// Any property change inside the collection, whatever its name, is forwarded as both
        /// properties, because the selected entry is taken from that collection.
        /// </summary>
        private void configurations_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Configurations");
            OnPropertyChanged("SelectedConfiguration");
        }

        public NightServiceConfiguration SelectedConfiguration
        {
            get { return _selectedConfiguration; }
            set
            {
                if (value == _selectedConfiguration) return;
                _selectedConfiguration = value;
                OnPropertyChanged("SelectedConfiguration");
            }
        }

        #endregion

        #region IConfigurationViewModel

        public override void Initialize()
        {
            LoadConfigurations();
        }

        private void LoadConfigurations()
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
                    UiDispatcher.Invoke(() =>
                        {
                            Configurations = asyncGetOperation.Result;

                            // Wenn schon mindestens eines geladen wurde.
                            if (Configurations.Count() > 0)
                                SelectedConfiguration = Configurations.ElementAt(0);
                        });
                }
                );
        }

        public AsyncOperation Save()
        {
            // The whole collection is written back, not only the selected entry.
            return new AsyncOperation(op => _configurationAdapter.SetConfigurations(_configurations));
        }

        public override void Dispose()
        {
            base.Dispose();
            _configurationAdapter.Dispose();
        }

        #endregion
    }
}
