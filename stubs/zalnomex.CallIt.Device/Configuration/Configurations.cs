// Stands in for the phone device layer: call forward, night service, user device and parameter configuration of the simulated device.
// A caching controller keeps one value per parameter key and one call forward per destination: an entry added later
// replaces an earlier one with the same key, so a profile's values loaded over the device's win and none is stored twice.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using zalnomex.CallIt.Device.Controller;
using AsyncOperation = zalnomex.CallIt.Shared.Async.AsyncOperation;

namespace zalnomex.CallIt.Device.Configuration {
    public class ConfigurationList<T> : List<T>, INotifyPropertyChanged {
        public ConfigurationList() { }
        public ConfigurationList(IEnumerable<T> items) : base(items) { }
        public event PropertyChangedEventHandler PropertyChanged;
    }

    public class CallForwardConfiguration {
        public CallForwardConfiguration() { }
        public CallForwardConfiguration(string destinationNumber, byte noReplyTime, byte destination, bool normalCallForwarding, int msNormal, bool busyCallForwarding, int msBusy, bool noReplyForwarding, int msNoReply) {
            DestinationNumber = destinationNumber; NoReplyTime = noReplyTime; Destination = destination;
            NormalCallForwarding = normalCallForwarding; MsNormal = msNormal;
            BusyCallForwarding = busyCallForwarding; MsBusy = msBusy;
            NoReplyForwarding = noReplyForwarding; MsNoReply = msNoReply;
        }
        public string DestinationNumber { get; set; }
        public byte NoReplyTime { get; set; }
        public byte Destination { get; set; }
        public bool NormalCallForwarding { get; set; }
        public int MsNormal { get; set; }
        public bool BusyCallForwarding { get; set; }
        public int MsBusy { get; set; }
        public bool NoReplyForwarding { get; set; }
        public int MsNoReply { get; set; }
        public CallForwardConfiguration Clone() { return (CallForwardConfiguration)MemberwiseClone(); }
    }

    public class InternalCallForwardingConfiguration {
        public UserDevice Device { get; set; }
        public UserDevice TargetDevice { get; set; }
        public bool IsActive { get; set; }
        public InternalCallForwardingConfiguration Clone() { return (InternalCallForwardingConfiguration)MemberwiseClone(); }
    }

    public class CallForwardConfigurations {
        public CallForwardConfigurations() {
            CallForwards = new List<CallForwardConfiguration>();
            InternalCallForwardings = new List<InternalCallForwardingConfiguration>();
        }
        public List<CallForwardConfiguration> CallForwards { get; private set; }
        public List<InternalCallForwardingConfiguration> InternalCallForwardings { get; private set; }
        public IEnumerable<CallForwardConfiguration> GetCallForwardConfigurations() { return CallForwards; }
    }

    public class CallForwardConfigurationAdapter : ConfigurationAdapterBase {
        public CallForwardConfigurationAdapter() { }
        public CallForwardConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public CallForwardConfigurations GetConfigurations() {
            var result = new CallForwardConfigurations();
            if (Cache != null) {
                lock (Cache) result.CallForwards.AddRange(Cache.GetCallForwardConfigurations().Select(c => c.Clone()));
                return result;
            }
            lock (DeviceStore.Sync) {
                result.CallForwards.AddRange(DeviceStore.CallForwards.Select(c => c.Clone()));
                result.InternalCallForwardings.AddRange(DeviceStore.InternalCallForwardings.Select(c => c.Clone()));
            }
            return result;
        }
        public void UpdateConfigurations(CallForwardConfigurations configurations) {
            if (Cache != null) {
                lock (Cache) {
                    var cached = Cache.GetCallForwardConfigurations();
                    cached.Clear();
                    cached.AddRange(configurations.CallForwards.Select(c => c.Clone()));
                }
                return;
            }
            lock (DeviceStore.Sync) {
                DeviceStore.CallForwards.Clear();
                DeviceStore.CallForwards.AddRange(configurations.CallForwards.Select(c => c.Clone()));
                DeviceStore.InternalCallForwardings.Clear();
                DeviceStore.InternalCallForwardings.AddRange(configurations.InternalCallForwardings.Select(c => c.Clone()));
            }
            DeviceManager.Current.OnCallForwardingsChanged();
        }
    }

    public enum CFUState { Inactive, Active }

    public class NightServiceConfiguration {
        public enum NightServiceMode { Announcement, CFU }
        public int Index { get; set; }
        public NightServiceMode Mode { get; set; }
        public string Announcement { get; set; }
        public CFUState CFUState { get; set; }
        public int DayStartHour { get; set; }
        public int DayStartMinute { get; set; }
        public int DayStopHour { get; set; }
        public int DayStopMinute { get; set; }
        public bool UseSeparateTimeForSignOut { get; set; }
    }

    public class NightServiceConfigurations : ConfigurationList<NightServiceConfiguration> {
        public NightServiceConfigurations() { }
        public NightServiceConfigurations(IEnumerable<NightServiceConfiguration> items) : base(items) { }
    }

    public class NightServiceConfigurationAdapter : ConfigurationAdapterBase {
        public NightServiceConfigurationAdapter() { }
        public NightServiceConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public NightServiceConfigurations GetConfigurations() { return Read(Sections.NightServices); }
        public void SetConfigurations(NightServiceConfigurations configurations) { Write(Sections.NightServices, configurations); }
    }

    public class UserDeviceConfiguration {
        public UserDevice UserDevice { get; set; }
        public string Name { get; set; }
        public PhoneDevice PhoneDevice { get; set; }
    }

    public class BluetoothDeviceConfiguration {
    }

    public class DeviceConfigurations {
        public DeviceConfigurations() {
            UserDevices = new List<UserDeviceConfiguration>();
            BluetoothDevices = new List<BluetoothDeviceConfiguration>();
        }
        public List<UserDeviceConfiguration> UserDevices { get; private set; }
        public List<BluetoothDeviceConfiguration> BluetoothDevices { get; private set; }
    }

    public class DeviceConfigurationAdapter : ConfigurationAdapterBase {
        public DeviceConfigurationAdapter() { }
        public DeviceConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public DeviceConfigurations GetConfigurations() { return Read(Sections.Devices); }
        public void UpdateConfigurations(DeviceConfigurations configurations) { Write(Sections.Devices, configurations); }
    }

    public enum BluetoothDeviceProfile { DialupNetwork, Headset, Handsfree }

    public enum UserDeviceRegistrationType { DectDevice, BluetoothDialUpNetwork, BluetoothHeadset, BluetoothHandsfree }

    public class UserDeviceRegistrationConfigurationAdapter : ConfigurationAdapterBase {
        public event EventHandler ConfigurationInitialized;

        public List<DeviceInfo> RetrieveRegisteredDevices() { return DeviceManager.ReadDevices(); }

        public void RegisterDectDevice() { Register("DECT", DeviceType.Dect, PhoneDevice.Dect); }

        public void RegisterBluetoothDevice(BluetoothDeviceProfile profile) {
            Register("Bluetooth " + profile, DeviceType.Bluetooth, profile == BluetoothDeviceProfile.DialupNetwork ? PhoneDevice.PC : PhoneDevice.MobilePhone);
        }

        public void UnregisterDevice(int deviceId) {
            lock (DeviceStore.Sync) { DeviceStore.Devices.RemoveAll(d => (int)d.UserDevice == deviceId); }
            Changed();
        }

        public void Close() { Dispose(); }

        private void Register(string name, DeviceType type, PhoneDevice phoneDevice) {
            lock (DeviceStore.Sync) {
                int id = DeviceStore.NextDeviceId++;
                DeviceStore.Devices.Add(new DeviceInfo { Id = id, Name = name + " " + id, UserDevice = (UserDevice)(20 + id), PhoneDevice = phoneDevice, Type = type, IsEnabled = true, TypeProperty = UserDevice.Phone });
            }
            Changed();
        }

        private void Changed() {
            DeviceManager.Current.OnDevicesChanged();
            ConfigurationInitialized?.Invoke(this, EventArgs.Empty);
        }
    }

    public enum ParameterDataType { Byte, String }

    public static class Parameter {
        public const int Param_L4_Type = 0x40;
        public const int EEPROM0_Param_L4_Type = 0x140;
        public static ParameterDataType GetDataType(int subId) { return subId < 0x80 ? ParameterDataType.Byte : ParameterDataType.String; }
    }

    public class ParameterValue {
        public ParameterValue(int id, int subId, int group, ParameterDataType dataType, string value) {
            Id = id; SubId = subId; Group = group; DataType = dataType; Value = value;
        }
        public int Id { get; private set; }
        public int SubId { get; private set; }
        public int Group { get; private set; }
        public ParameterDataType DataType { get; private set; }
        public string Value { get; set; }
    }

    public class PhoneCommandLock : IDisposable {
        private static readonly object commandSync = new object();
        public PhoneCommandLock(object description) {
            Description = description;
            System.Threading.Monitor.Enter(commandSync);
        }
        public object Description { get; private set; }
        public void Dispose() { System.Threading.Monitor.Exit(commandSync); }
    }

    public class CachingDeviceConfigurationController {
        private KeyedList<ParameterValue> parameters;
        private KeyedList<CallForwardConfiguration> callForwards;

        public void DownloadAllParameters() {
            lock (DeviceStore.Sync) {
                parameters = new KeyedList<ParameterValue>(p => p.Group + "/" + p.SubId, DeviceStore.AllParameters().Select(p => new ParameterValue(p.Id, p.SubId, p.Group, p.DataType, p.Value)));
                callForwards = new KeyedList<CallForwardConfiguration>(c => c.Destination, DeviceStore.CallForwards.Select(c => c.Clone()));
            }
        }

        public KeyedList<ParameterValue> GetParameters() {
            if (parameters == null) DownloadAllParameters();
            return parameters;
        }

        public KeyedList<CallForwardConfiguration> GetCallForwardConfigurations() {
            if (callForwards == null) DownloadAllParameters();
            return callForwards;
        }
    }

    /// <summary>A list with one entry per key: an entry added later replaces the earlier one with the same key.</summary>
    public class KeyedList<T> : List<T> {
        private readonly Func<T, object> key;

        internal KeyedList(Func<T, object> key, IEnumerable<T> items) {
            this.key = key;
            AddRange(items);
        }

        public new void Add(T item) {
            int index = FindIndex(e => Equals(key(e), key(item)));
            if (index < 0) base.Add(item); else this[index] = item;
        }

        public new void AddRange(IEnumerable<T> items) {
            foreach (T item in items) Add(item);
        }
    }

    public class DeviceConfigurationBackupManager {
        public AsyncOperation CreateBackup(string filePath) {
            return new AsyncOperation(op => {
                File.WriteAllLines(filePath, DeviceStore.AllParameters().Select(p => string.Join("\t", "P", p.Id, p.SubId, p.Group, (int)p.DataType, p.Value)));
            });
        }

        public AsyncOperation ApplyBackup(string filePath) {
            return new AsyncOperation(op => {
                DeviceStore.SetParameters(File.ReadAllLines(filePath).Select(l => l.Split('\t')).Where(f => f[0] == "P" && f.Length == 6)
                    .Select(f => new ParameterValue(int.Parse(f[1]), int.Parse(f[2]), int.Parse(f[3]), (ParameterDataType)int.Parse(f[4]), f[5])).ToList());
            });
        }
    }
}
