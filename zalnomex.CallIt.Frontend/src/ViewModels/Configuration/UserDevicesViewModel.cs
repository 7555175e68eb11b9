/*
 * Loads user device and Bluetooth device settings from a DeviceConfigurationAdapter in the
 * background and exposes them with one selected entry of each kind. Initialize starts the load;
 * once it completes, the Dispatcher assigns the result and picks the first entry of each non-empty
 * list as the selection. Save sends whatever Configurations holds when the work runs, and Dispose
 * releases the adapter together with the view model.
 */
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.DialingRules;
using zalnomex.CallIt.Shared.DialingRules.Filter;
using zalnomex.CallIt.Shared.SerialDevices;

namespace zalnomex.CallIt.Frontend.ViewModels.Configuration
{
    public class UserDevicesViewModel : ViewModelBase, IConfigurationViewModel
    {
        /// <summary>
        /// Adapter owned by this view model; it is disposed in Dispose, so callers must not keep
        /// using it afterwards.
        /// </summary>
        private readonly DeviceConfigurationAdapter configurationAdapter;
        private DeviceConfigurations configurations;
        private UserDeviceConfiguration selectedUserDeviceConfiguration;
        private BluetoothDeviceConfiguration selectedBluetoothDeviceConfiguration;


        public UserDevicesViewModel(DeviceConfigurationAdapter configurationAdapter)
        {
            this.configurationAdapter = configurationAdapter;
            // Non-null placeholder until the load in Initialize replaces it.
            configurations = new DeviceConfigurations();
        }

        public DeviceConfigurations Configurations
        {
            get { return configurations; }
            set
            {
                // Notifies only when the assigned value differs by !=, so reassigning the same
                // instance raises nothing.
                if (value != configurations)
                {
                    configurations = value;
                    OnPropertyChanged("Configurations");
                }
            }
        }

        /// <summary>
        /// Bound selection from Configurations.UserDevices; it keeps its previous value when a load
        /// brings no user devices.
        /// </summary>
        public UserDeviceConfiguration SelectedUserDeviceConfiguration
        {
            get { return selectedUserDeviceConfiguration; }
            set
            {
                if (value != selectedUserDeviceConfiguration)
                {
                    selectedUserDeviceConfiguration = value;
                    OnPropertyChanged("SelectedUserDeviceConfiguration");
                }
            }
        }

        /// <summary>
        /// Bound selection from Configurations.BluetoothDevices; it keeps its previous value when a
        /// load brings no Bluetooth devices.
        /// </summary>
        public BluetoothDeviceConfiguration SelectedBluetoothDeviceConfiguration
        {
            get { return selectedBluetoothDeviceConfiguration; }
            set
            {
                if (value != selectedBluetoothDeviceConfiguration)
                {
                    selectedBluetoothDeviceConfiguration = value;
                    OnPropertyChanged("SelectedBluetoothDeviceConfiguration");
                }
            }
        }

        public override void Initialize()
        {
            // async
            var loadDeviceConfigOperation = PhoneManager.DoAsyncWithExceptionHandling(op => configurationAdapter.GetConfigurations());
            var completionHandle = loadDeviceConfigOperation.OnComplete(() =>
                                                                                       {
                                                                                           Dispatcher.InvokeAsync(() =>
                                                                                                                      {
                                                                                                                          // Assigned first, because the selections below index
                                                                                                                          // into the newly loaded lists.
                                                                                                                          Configurations = loadDeviceConfigOperation.Result;
                                                                                                                          // Each selection is set only when its list has
                                                                                                                          // entries. For example, with 0 user devices and 2
                                                                                                                          // Bluetooth devices, SelectedUserDeviceConfiguration
                                                                                                                          // keeps its previous value (null on the first load),
                                                                                                                          // and SelectedBluetoothDeviceConfiguration becomes
                                                                                                                          // BluetoothDevices[0].
                                                                                                                          if (Configurations.UserDevices.Count > 0)
                                                                                                                          {
                                                                                                                              SelectedUserDeviceConfiguration = Configurations.UserDevices[0];
                                                                                                                          }
                                                                                                                          if (Configurations.BluetoothDevices.Count > 0)
                                                                                                                          {
                                                                                                                              SelectedBluetoothDeviceConfiguration = Configurations.BluetoothDevices[0];
                                                                                                                          }

                                                                                                                      });
                                                                                       });
        }

        public AsyncOperation Save()
        {
            // The lambda reads Configurations when the operation runs, so edits made before then
            // are included in the update.
            return PhoneManager.DoAsyncWithExceptionHandling(op => { configurationAdapter.UpdateConfigurations(Configurations); })as AsyncOperation;
        }

        public override void Dispose()
        {
            base.Dispose();
            configurationAdapter.Dispose();
        }
    }
}
