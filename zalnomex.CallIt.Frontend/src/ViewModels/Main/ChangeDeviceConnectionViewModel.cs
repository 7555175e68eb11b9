using System;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Frontend.Components.Mvvm;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    /// <summary>
    /// Chooses how the device is connected; Save stores a changed choice in the configuration.
    /// </summary>
    public class ChangeDeviceConnectionViewModel : ViewModelBase
    {
        private static readonly DeviceConnectionType[] connectionTypes = { DeviceConnectionType.Local, DeviceConnectionType.Remote, DeviceConnectionType.Test };

        private DeviceConnectionType _deviceConnectionType;
        private DeviceConnectionType _storedConnectionType;

        public DeviceConnectionType[] ConnectionTypes
        {
            get { return connectionTypes; }
        }

        public DeviceConnectionType DeviceConnectionType
        {
            get { return _deviceConnectionType; }
            set
            {
                if (value == _deviceConnectionType) return;
                _deviceConnectionType = value;
                OnPropertyChanged("DeviceConnectionType");
            }
        }

        public bool HasConnectionChanged { get; private set; }

        public override void Initialize()
        {
            _storedConnectionType = zalnomex.CallIt.Configuration.Configuration.DeviceConnectionType;
            DeviceConnectionType = Array.IndexOf(connectionTypes, _storedConnectionType) >= 0 ? _storedConnectionType : connectionTypes[0];
            base.Initialize();
        }

        public void Save()
        {
            if (DeviceConnectionType == _storedConnectionType) return;
            zalnomex.CallIt.Configuration.Configuration.DeviceConnectionType = DeviceConnectionType;
            ApplicationManager.Current.SaveConfiguration();
            _storedConnectionType = DeviceConnectionType;
            HasConnectionChanged = true;
        }
    }
}
