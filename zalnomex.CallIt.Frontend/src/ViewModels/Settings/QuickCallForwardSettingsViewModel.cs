/*
 * Builds a grid of quick call forward rows, one for each device MSN entry and forward mode, and a
 * list of numbers that incoming calls can be deflected to. Initialize fills both collections
 * through ExtractData. When DeviceManager.Current is not yet open, it first opens the device on a
 * thread-pool thread. ExtractData merges the stored QuickCallForwardSettings with the device's MSN
 * configurations and sets IsLoaded as its last step. Save replaces the stored forward rows with
 * the edited rows that have a destination and passes the deflect numbers to
 * IncommingCallsViewSettings, but does nothing until IsLoaded is true.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Common;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Extensions;

namespace zalnomex.CallIt.Frontend.ViewModels.Settings
{
    public class QuickCallForwardSettingsViewModel :
        ViewModelBase
    {
        private readonly ObservableCollection<QuickCallForwardSetting> _quickCallForwardSettings;
        private readonly ObservableCollection<string> _incommingCallsViewPhoneNumbers;
        /// <summary>
        /// Becomes true only at the end of ExtractData; Save checks it before touching
        /// configuration.
        /// </summary>
        private bool _isLoaded;
        /// <summary>
        /// Captured once at construction; Initialize and ExtractData both use this instance.
        /// </summary>
        private readonly DeviceManager _deviceManager = DeviceManager.Current;

        public QuickCallForwardSettingsViewModel()
        {
            _quickCallForwardSettings = new ObservableCollection<QuickCallForwardSetting>();
            _incommingCallsViewPhoneNumbers = new ObservableCollection<string>();
        }

        public ObservableCollection<string> IncommingCallsViewDeflectCallToNumbers
        {
            get { return _incommingCallsViewPhoneNumbers; }
        }

        public bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                if (value != _isLoaded)
                {
                    _isLoaded = value;
                    OnPropertyChanged( "IsLoaded" );
                }
            }
        }

        public ObservableCollection<QuickCallForwardSetting> Settings
        {
            get { return _quickCallForwardSettings; }
        }

        public override void Initialize()
        {
            base.Initialize();

            if (_deviceManager.IsOpen)
            {
                ExtractData();
            }
            else
            {
                // The device is opened off the calling thread. ExtractData is then passed to
                // InvokeHelper.Invoke instead of being called directly on the pool thread.
                ThreadPool.QueueUserWorkItem( state =>
                {
                    _deviceManager.Open();
                    InvokeHelper.Invoke( ExtractData );
                } );
            }
        }

        public void Save()
        {
            // Without this guard, calling Save before the background load has finished would clear
            // the stored forward rows and store none in their place.
            if (_isLoaded == false)
            {
                return;
            }

            var generalSettings = ConfigurationManager.Current.GetSetting<QuickCallForwardSettings>();

            // The stored collection is emptied and rebuilt. A row missing from the grid, or left
            // without a destination, therefore disappears from configuration.
            generalSettings.Clear();

            // Rows without a destination are not stored.
            foreach (var quickCallForwardSetting in _quickCallForwardSettings.Where( s => string.IsNullOrEmpty( s.Destination ) == false ))
            {
                generalSettings.Add( quickCallForwardSetting );
            }

            var incommingCallsViewSettings = ConfigurationManager.Current.GetSetting<IncommingCallsViewSettings>();
            incommingCallsViewSettings.DeflectCallToNumbers.AddRange( _incommingCallsViewPhoneNumbers, true );
        }

        private void ExtractData()
        {
            // Cleared first so that running Initialize again does not duplicate rows.
            _quickCallForwardSettings.Clear();

            var quickCallForwardSettings = ConfigurationManager.Current.GetSetting<QuickCallForwardSettings>();

            // MSN entries whose number is blank get no rows at all.
            var msnConfigurations =
                _deviceManager.GetMsnConfigurations()
                    .Where( c => string.IsNullOrWhiteSpace( c.Number ) == false );

            foreach (var msnConfiguration in msnConfigurations)
            {
                var multipleNumbersPerExtensionAndModusSetting = new
                    {
                        MsnConfiguration = msnConfiguration
                    };

                // One row is added per enum value for each MSN entry. For example, two MSN entries
                // with numbers and an enum of three modes give six rows.
                var types = Enum.GetValues( typeof (QuickCallForwardMode) );

                foreach (QuickCallForwardMode type in types)
                {
                    // A stored row is matched on Extension and Mode. When none exists, a new one
                    // starts with the extension and no destination.
                    var setting =
                        quickCallForwardSettings.FirstOrDefault(
                            s =>
                                s.Extension == msnConfiguration.Extension &&
                                s.CallForwardMode == type );

                    if (setting == null)
                    {
                        setting = new QuickCallForwardSetting();
                        setting.Extension = (int) multipleNumbersPerExtensionAndModusSetting.MsnConfiguration.Extension;
                        setting.CallForwardMode = type;
                    }

                    // Name and number are set from the device for every row, so a row found in
                    // configuration also shows the current MSN data.
                    setting.Name = multipleNumbersPerExtensionAndModusSetting.MsnConfiguration.Name;
                    setting.MsnNo = multipleNumbersPerExtensionAndModusSetting.MsnConfiguration.Number;

                    // A matched row is the stored object itself, so edits in the grid change that
                    // object even before Save runs.
                    _quickCallForwardSettings.Add( setting );
                }
            }

            var incommingCallsViewSettings = ConfigurationManager.Current.GetSetting<IncommingCallsViewSettings>();
            _incommingCallsViewPhoneNumbers.AddRange( incommingCallsViewSettings.DeflectCallToNumbers, true );

            // Set only after both collections are filled, so Save acts only on fully extracted
            // data.
            IsLoaded = true;
        }

        public void AddIncommingCallsViewDeflectCallToNumber(string phoneNumber)
        {
            if (string.IsNullOrWhiteSpace( phoneNumber ))
            {
                return;
            }
            // Unlike the call rejection list, numbers here are stored exactly as typed, without
            // normalization.
            _incommingCallsViewPhoneNumbers.Add( phoneNumber );
        }

        public bool CanRemoveIncommingCallsViewDeflectCallToNumber(string phoneNumber)
        {
            return string.IsNullOrWhiteSpace( phoneNumber ) == false;
        }

        public void RemoveIncommingCallsViewDeflectCallToNumber(string phoneNumber)
        {
            _incommingCallsViewPhoneNumbers.Remove( phoneNumber );
        }
    }
}
