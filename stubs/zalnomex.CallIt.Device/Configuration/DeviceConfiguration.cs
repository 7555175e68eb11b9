// Stands in for the phone device layer: the configuration kept by the simulated device (devices, MSNs, parameters).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using zalnomex.CallIt.Device.Controller;

namespace zalnomex.CallIt.Device.Configuration {
    public enum DeviceType { Hook1, MHook1, Hook2, AteqInternal, Dect, Bluetooth, Android }

    public static class ExternalDevice {
        public static bool IsOpen(DeviceInfo device) { return device.IsEnabled; }
    }

    public class DeviceInfo {
        public int Id { get; set; }
        public string Name { get; set; }
        public UserDevice UserDevice { get; set; }
        public PhoneDevice PhoneDevice { get; set; }
        public DeviceType Type { get; set; }
        public bool IsEnabled { get; set; }
        public bool IsTapiDevice { get; set; }
        /// <summary>Every simulated device keeps a phone book the client may write.</summary>
        public bool WriteToPhoneBook { get; set; } = true;
        public int LineNumber { get { return (int)UserDevice; } }
        public UserDevice DeviceId { get { return UserDevice; } }
        public UserDevice TypeProperty { get; set; }
        public string StringUniqeId { get { return Type + ":" + Id; } }
        public bool IsUserDevice() { return TypeProperty != UserDevice.None; }
    }

    public class MsnConfiguration {
        public int Extension { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
    }

    public class DeviceConfiguration {
        private static readonly DeviceConfiguration current = new DeviceConfiguration();
        public static DeviceConfiguration Current { get { return current; } }

        public ReadOnlyCollection<DeviceInfo> Devices { get; private set; }
        public ReadOnlyCollection<MsnConfiguration> Msns { get; private set; }
        public ReadOnlyCollection<DeviceInfo> PhoneBookDevices { get { return Devices; } }

        public DeviceConfiguration() { Reload(); }

        public void Reload() {
            lock (DeviceStore.Sync) {
                Devices = DeviceStore.Devices.ToList().AsReadOnly();
                Msns = DeviceStore.Msns.ToList().AsReadOnly();
            }
        }
    }

    /// <summary>The device configuration as the client reads it, freshly from the simulated device.</summary>
    public static class ConfigurationPool {
        public static DeviceConfiguration Configuration { get { DeviceConfiguration.Current.Reload(); return DeviceConfiguration.Current; } }

        /// <summary>Writes the configured devices to the debug output.</summary>
        public static void DebugInfoHandle() {
            foreach (DeviceInfo device in DeviceManager.ReadDevices()) System.Diagnostics.Debug.WriteLine("Device " + device.StringUniqeId + " " + device.Name);
        }
    }

    public class DeviceManager {
        private static readonly DeviceManager current = new DeviceManager();
        public static DeviceManager Current { get { return current; } }

        public event EventHandler DevicesChanged;
        public event EventHandler MsnsChanged;
        public event EventHandler CallForwardingsChanged;
        public event EventHandler LanguageChanged;

        public ReadOnlyCollection<DeviceInfo> DeviceInfos { get { return ReadDevices().AsReadOnly(); } }

        /// <summary>The simulated device is kept in memory: it is always open, and opening it does nothing.</summary>
        public bool IsOpen { get { return true; } }
        public void Open() { }

        public static List<DeviceInfo> ReadDevices() { lock (DeviceStore.Sync) { return DeviceStore.Devices.ToList(); } }

        public List<MsnConfiguration> GetMsnConfigurations() { return new MsnConfigurationAdapter().GetConfigurations(); }

        internal void OnDevicesChanged() { DevicesChanged?.Invoke(this, EventArgs.Empty); }
        internal void OnMsnsChanged() { MsnsChanged?.Invoke(this, EventArgs.Empty); }
        internal void OnCallForwardingsChanged() { CallForwardingsChanged?.Invoke(this, EventArgs.Empty); }
    }

    /// <summary>The device library's native constants.</summary>
    public static class NativeMethods {
        /// <summary>Call forward card type: the forward is set for the MSN, whatever card carries it.</summary>
        public const byte T3UCFCARDTYPE_abstract = 0;
    }

    internal static class DeviceStore {
        internal static readonly object Sync = new object();
        internal static readonly List<DeviceInfo> Devices = new List<DeviceInfo> {
            new DeviceInfo { Id = 1, Name = "ISDN 1", UserDevice = (UserDevice)21, PhoneDevice = PhoneDevice.ISDN, Type = DeviceType.Hook1, IsEnabled = true, IsTapiDevice = true, TypeProperty = UserDevice.Phone },
            new DeviceInfo { Id = 2, Name = "DECT 1", UserDevice = (UserDevice)22, PhoneDevice = PhoneDevice.Dect, Type = DeviceType.Dect, IsEnabled = true, IsTapiDevice = true, TypeProperty = UserDevice.Phone }
        };
        internal static readonly List<MsnConfiguration> Msns = new List<MsnConfiguration> {
            new MsnConfiguration { Extension = 0, Number = "1234567", Name = "MSN 1" }
        };
        internal static readonly Dictionary<string, ParameterValue> Parameters = new Dictionary<string, ParameterValue>();
        internal static readonly List<CallForwardConfiguration> CallForwards = new List<CallForwardConfiguration>();
        internal static readonly List<InternalCallForwardingConfiguration> InternalCallForwardings = new List<InternalCallForwardingConfiguration>();
        internal static readonly List<BluetoothDeviceConfiguration> BluetoothDevices = new List<BluetoothDeviceConfiguration>();
        internal static readonly List<NightServiceConfiguration> NightServices = new List<NightServiceConfiguration> { new NightServiceConfiguration() };
        internal static readonly List<AnswerMachine.AnswerMachineConfiguration> AnswerMachines = new List<AnswerMachine.AnswerMachineConfiguration> { new AnswerMachine.AnswerMachineConfiguration { Id = 1 } };
        internal static DialConfiguration Dial = new DialConfiguration { CountryCode = "49", AreaCode = "30" };
        internal static ISDNConfiguration Isdn = new ISDNConfiguration();
        internal static SystemConfiguration System = new SystemConfiguration();
        internal static int NextDeviceId = 3;
    }

    public class ConfigurationAdapterBase : IDisposable {
        public ConfigurationAdapterBase() { }
        /// <summary>An adapter over a caching controller reads and writes the controller's copy, not the device.</summary>
        public ConfigurationAdapterBase(CachingDeviceConfigurationController cache) { Cache = cache; }
        protected CachingDeviceConfigurationController Cache { get; private set; }
        protected T Read<T>(Func<T> fromDevice) where T : class { return Cache == null ? fromDevice() : Cache.Section(fromDevice); }
        protected void Write<T>(T value, Action<T> toDevice) where T : class { if (Cache == null) toDevice(value); else Cache.SetSection(value); }
        public bool IsDisposed { get; private set; }
        public virtual void Dispose() { IsDisposed = true; }
    }

    public class MsnConfigurationAdapter : ConfigurationAdapterBase {
        public MsnConfigurationAdapter() { }
        public MsnConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public List<MsnConfiguration> GetConfigurations() {
            return Read(() => { lock (DeviceStore.Sync) { return DeviceStore.Msns.Select(m => new MsnConfiguration { Extension = m.Extension, Number = m.Number, Name = m.Name }).ToList(); } });
        }
        public void UpdateConfigurations(List<MsnConfiguration> configurations) {
            Write(configurations, c => {
                lock (DeviceStore.Sync) { DeviceStore.Msns.Clear(); DeviceStore.Msns.AddRange(c); }
                DeviceManager.Current.OnMsnsChanged();
            });
        }
    }

    public class DialConfiguration {
        public string CountryCode { get; set; }
        public string AreaCode { get; set; }
        public string ExchangeAccessCode { get; set; }
        public DialConfiguration Clone() { return (DialConfiguration)MemberwiseClone(); }
    }

    public class DialConfigurationAdapter : ConfigurationAdapterBase {
        public DialConfigurationAdapter() { }
        public DialConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public DialConfiguration GetConfigurations() { return Read(() => { lock (DeviceStore.Sync) { return DeviceStore.Dial.Clone(); } }); }
        public void SetConfigurations(DialConfiguration configuration) { Write(configuration, c => { lock (DeviceStore.Sync) { DeviceStore.Dial = c.Clone(); } }); }
    }

    public class ISDNConfiguration {
        public ISDNService Service { get; set; }
        public bool IsPointToPoint { get; set; }
        public ISDNConfiguration Clone() { return (ISDNConfiguration)MemberwiseClone(); }
    }

    public class ISDNConfigurationAdapter : ConfigurationAdapterBase {
        public ISDNConfigurationAdapter() { }
        public ISDNConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public ISDNConfiguration GetConfigurations() { return Read(() => { lock (DeviceStore.Sync) { return DeviceStore.Isdn.Clone(); } }); }
        public void SetConfigurations(ISDNConfiguration configuration) { Write(configuration, c => { lock (DeviceStore.Sync) { DeviceStore.Isdn = c.Clone(); } }); }
    }

    public class SystemConfiguration {
        private DateTime? deviceTime;
        private DateTime setAt = DateTime.Now;
        public DateTime SystemDateTime {
            get { return deviceTime.HasValue ? deviceTime.Value + (DateTime.Now - setAt) : DateTime.Now; }
            set { deviceTime = value; setAt = DateTime.Now; }
        }
        public SystemConfiguration Clone() { return (SystemConfiguration)MemberwiseClone(); }
    }

    public class SystemConfigurationAdapter : ConfigurationAdapterBase {
        public SystemConfigurationAdapter() { }
        public SystemConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public SystemConfiguration GetConfigurations() { return Read(() => { lock (DeviceStore.Sync) { return DeviceStore.System.Clone(); } }); }
        public void SetConfigurations(SystemConfiguration configuration) { Write(configuration, c => { lock (DeviceStore.Sync) { DeviceStore.System = c.Clone(); } }); }
        public void SetSystemDateTime() { lock (DeviceStore.Sync) { DeviceStore.System.SystemDateTime = DateTime.Now; } }
    }
}
