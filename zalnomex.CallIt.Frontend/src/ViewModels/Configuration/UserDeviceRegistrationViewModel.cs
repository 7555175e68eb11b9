using System;
using System.Collections.Generic;
using System.Text;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Shared.Localization;
using System.Windows;
using zalnomex.CallIt.Shared.Async;

namespace zalnomex.CallIt.Frontend.ViewModels.Configuration
{
    /// <summary>
    /// Implements a view model for registering user devices
    /// </summary>
    public class UserDeviceRegistrationViewModel : ViewModelBase
    {
        /// <summary>
        /// The configuration adapter associated with this instance
        /// </summary>
        private readonly UserDeviceRegistrationConfigurationAdapter ConfigurationAdapter;

        /// <summary>
        /// Gets or sets the devices
        /// </summary>
        public List<DeviceInfo> Devices
        {
            get { return _devices; }
            set
            {
                if (value != _devices)
                {
                    _devices = value;
                    OnPropertyChanged("Devices");
                }
            }
        }
        private List<DeviceInfo> _devices;

        /// <summary>
        /// Gets or sets the currently selected device
        /// </summary>
        public DeviceInfo SelectedDevice
        {
            get { return _selectedDevice; }
            set
            {
                if (value != _selectedDevice)
                {
                    _selectedDevice = value;
                    OnPropertyChanged("SelectedDevice");
                }
            }
        }
        private DeviceInfo _selectedDevice;

        /// <summary>
        /// Gets the type of the device registration
        /// </summary>
        public UserDeviceRegistrationType RegistrationType
        {
            get { return _registrationType; }
            set
            {
                if(value != _registrationType)
                {
                    _registrationType = value;
                    OnPropertyChanged("RegistrationType");
                }
            }
        }
        private UserDeviceRegistrationType _registrationType;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configurationAdapter">Returns the configuration adapter</param>
        public UserDeviceRegistrationViewModel(UserDeviceRegistrationConfigurationAdapter configurationAdapter)
        {
            ConfigurationAdapter = configurationAdapter;

            // Every time the adapter reports its configuration as initialized, the device list is
            // reloaded. A disposed model ignores the event.
            ConfigurationAdapter.ConfigurationInitialized += (d, e) =>
                {
                    if (this.IsDisposed)
                        return;

                    // The event may arrive off the UI thread, so the reload is passed to the
                    // dispatcher.
                    Dispatcher.Invoke(() =>
                        {
                            this.LoadDevices();
                        });
                };

            // The field is set directly so that no change notification fires during construction.
            // DECT is the starting registration type.
            this._registrationType = UserDeviceRegistrationType.DectDevice;
        }

        /// <summary>
        /// Initializes this instance
        /// </summary>
        public override void Initialize()
        {
            LoadDevices();
        }

        private void LoadDevices()
        {
            // Retrieval runs as an async operation. Devices is assigned only when it completes.
            var operation = PhoneManager.DoAsyncWithExceptionHandling(op =>
            {
                return ConfigurationAdapter.RetrieveRegisteredDevices();
            });

            operation.OnComplete(() =>
                {
                    Dispatcher.Invoke(() =>
                        {
                            // A new list instance replaces the old one. The setter compares
                            // references, so this is what raises the Devices notification.
                            Devices = operation.Result;
                        });
                });
        }

        /// <summary>
        /// Registers a device
        /// </summary>
        public void RegisterDevice()
        {
            // Each registration type maps to one adapter call, and the Bluetooth types differ only
            // by profile. Any value not listed throws, so a new enum member needs its own case.
            switch (this._registrationType)
            {
                case UserDeviceRegistrationType.DectDevice:
                    ConfigurationAdapter.RegisterDectDevice();
                    break;
                case UserDeviceRegistrationType.BluetoothDialUpNetwork:
                    ConfigurationAdapter.RegisterBluetoothDevice(BluetoothDeviceProfile.DialupNetwork);
                    break;
                case UserDeviceRegistrationType.BluetoothHeadset:
                    ConfigurationAdapter.RegisterBluetoothDevice(BluetoothDeviceProfile.Headset);
                    break;
                case UserDeviceRegistrationType.BluetoothHandsfree:
                    ConfigurationAdapter.RegisterBluetoothDevice(BluetoothDeviceProfile.Handsfree);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Unregisters the selected device
        /// </summary>
        public void UnregisterDevice()
        {
            var title = LocService.zalnomex_CallIt_Frontend_Applications_MainApplication_UnregisterDeviceWindowCaption;
            var message = LocService.zalnomex_CallIt_Frontend_Applications_MainApplication_UnregisterDeviceWindowMessage;

            // Only an explicit Yes goes on to unregister.
            if (MessageBox.Show(message.ToString(), title.ToString(),
                MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                return;

            // The selection is read when the dialog closes, not when the operation runs. It may
            // have been cleared while the dialog was open.
            if (SelectedDevice == null)
                return;

            var deviceId = (int)SelectedDevice.DeviceId;
            PhoneManager.DoAsyncWithExceptionHandling(op =>
                {
                    ConfigurationAdapter.UnregisterDevice(deviceId);
                });
        }

        /// <summary>
        /// Returns a value indicating whether the user can unregister the currently selected device
        /// </summary>
        /// <returns></returns>
        public bool CanUnregisterDevice()
        {
            return SelectedDevice != null;
        }

        public override void Dispose()
        {
            base.Dispose();
            // The model owns the adapter passed to its constructor and closes it on dispose.
            ConfigurationAdapter.Close();
        }
    }
}
