// Stands in for the phone device layer: the configuration kept by the simulated device (devices, MSNs, parameters).
// What each configuration page reads and writes (MSNs, dial, ISDN, system time, night service, answering machines,
// user devices) is one string value in the device's parameter table, under a parameter key of its own; over a caching
// controller it is that entry of the controller's parameter list. Profiles, their apply and the device backup carry it so.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using zalnomex.CallIt.Device.Configuration.AnswerMachine;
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
        private static readonly Dictionary<string, ParameterValue> Parameters = new Dictionary<string, ParameterValue>();
        internal static readonly List<CallForwardConfiguration> CallForwards = new List<CallForwardConfiguration>();
        internal static readonly List<InternalCallForwardingConfiguration> InternalCallForwardings = new List<InternalCallForwardingConfiguration>();
        private static readonly List<BluetoothDeviceConfiguration> BluetoothDevices = new List<BluetoothDeviceConfiguration>();
        internal static int NextDeviceId = 3;

        static DeviceStore() {
            SetParameters(new[] {
                Sections.Msns.ToParameter(new List<MsnConfiguration> { new MsnConfiguration { Extension = 0, Number = "1234567", Name = "MSN 1" } }),
                Sections.Dial.ToParameter(new DialConfiguration { CountryCode = "49", AreaCode = "30" }),
                Sections.Isdn.ToParameter(new ISDNConfiguration()),
                Sections.System.ToParameter(new SystemConfiguration()),
                Sections.NightServices.ToParameter(new NightServiceConfigurations { new NightServiceConfiguration() }),
                Sections.AnswerMachines.ToParameter(new AnswerMachineConfigurations { new AnswerMachineConfiguration { Id = 1 } })
            });
        }

        internal static List<MsnConfiguration> Msns { get { return Get(Sections.Msns); } }

        internal static T Get<T>(Section<T> section) where T : class { return section.From(AllParameters()); }

        /// <summary>The parameter table; the user devices' entry is read off the registered devices.</summary>
        internal static List<ParameterValue> AllParameters() {
            lock (Sync) {
                var devices = new DeviceConfigurations();
                devices.UserDevices.AddRange(Devices.Select(d => new UserDeviceConfiguration { UserDevice = d.UserDevice, Name = d.Name, PhoneDevice = d.PhoneDevice }));
                devices.BluetoothDevices.AddRange(BluetoothDevices);
                return Parameters.Values.Concat(new[] { Sections.Devices.ToParameter(devices) }).ToList();
            }
        }

        /// <summary>Stores each value under its key, replacing the earlier one; the user devices' entry renames the registered devices.</summary>
        internal static void SetParameters(IEnumerable<ParameterValue> values) {
            bool msnsChanged = false, devicesChanged = false;
            lock (Sync) {
                foreach (var p in values) {
                    if (Sections.Devices.Holds(p)) {
                        var devices = Sections.Devices.Parse(p.Value);
                        foreach (var u in devices.UserDevices) {
                            var device = Devices.FirstOrDefault(d => d.UserDevice == u.UserDevice);
                            if (device != null) { device.Name = u.Name; device.PhoneDevice = u.PhoneDevice; }
                        }
                        BluetoothDevices.Clear();
                        BluetoothDevices.AddRange(devices.BluetoothDevices);
                        devicesChanged = true;
                        continue;
                    }
                    Parameters[p.Group + "/" + p.SubId] = p;
                    msnsChanged |= Sections.Msns.Holds(p);
                }
            }
            if (msnsChanged) DeviceManager.Current.OnMsnsChanged();
            if (devicesChanged) DeviceManager.Current.OnDevicesChanged();
        }
    }

    /// <summary>One configuration page's values as the device keeps them: one string parameter.</summary>
    internal class Section<T> where T : class {
        private const int Group = 0x10;
        private readonly int subId;
        private readonly Func<T, string> format;
        private readonly Func<string, T> parse;
        private readonly Lazy<XmlSerializer> serializer = new Lazy<XmlSerializer>(() => new XmlSerializer(typeof(T)));

        internal Section(int subId, Func<T, string> format = null, Func<string, T> parse = null) {
            this.subId = subId;
            this.format = format ?? ToXml;
            this.parse = parse ?? (value => (T)serializer.Value.Deserialize(new StringReader(value)));
        }

        internal bool Holds(ParameterValue p) { return p.Group == Group && p.SubId == subId; }
        internal T Parse(string value) { return parse(value); }
        internal T From(IEnumerable<ParameterValue> parameters) { return parse(parameters.First(Holds).Value); }
        internal ParameterValue ToParameter(T value) { return new ParameterValue(subId, subId, Group, Parameter.GetDataType(subId), format(value)); }

        private string ToXml(T value) {
            var text = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, NewLineHandling = NewLineHandling.Entitize }))
                serializer.Value.Serialize(writer, value, new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }));
            // One line of the device backup: line breaks and tabs in values are written as character references.
            return text.ToString().Replace("\n", "&#xA;").Replace("\t", "&#x9;");
        }
    }

    internal static class Sections {
        internal static readonly Section<List<MsnConfiguration>> Msns = new Section<List<MsnConfiguration>>(0x81);
        internal static readonly Section<DialConfiguration> Dial = new Section<DialConfiguration>(0x82);
        internal static readonly Section<ISDNConfiguration> Isdn = new Section<ISDNConfiguration>(0x83);
        /// <summary>The device clock runs on: it is kept as its distance from the PC's clock.</summary>
        internal static readonly Section<SystemConfiguration> System = new Section<SystemConfiguration>(0x84,
            c => (c.SystemDateTime - DateTime.Now).Ticks.ToString(CultureInfo.InvariantCulture),
            v => new SystemConfiguration { SystemDateTime = DateTime.Now + TimeSpan.FromTicks(long.Parse(v, CultureInfo.InvariantCulture)) });
        internal static readonly Section<NightServiceConfigurations> NightServices = new Section<NightServiceConfigurations>(0x85);
        internal static readonly Section<AnswerMachineConfigurations> AnswerMachines = new Section<AnswerMachineConfigurations>(0x86);
        /// <summary>Written by hand: the device ids are not members of UserDevice, which XML serialization refuses.</summary>
        internal static readonly Section<DeviceConfigurations> Devices = new Section<DeviceConfigurations>(0x87,
            c => new XElement("Devices",
                c.UserDevices.Select(u => new XElement("UserDevice", new XAttribute("Id", (int)u.UserDevice), new XAttribute("PhoneDevice", (int)u.PhoneDevice), new XAttribute("Name", u.Name ?? ""))),
                c.BluetoothDevices.Select(b => new XElement("Bluetooth"))).ToString(SaveOptions.DisableFormatting),
            v => {
                var x = XElement.Parse(v);
                var c = new DeviceConfigurations();
                c.UserDevices.AddRange(x.Elements("UserDevice").Select(e => new UserDeviceConfiguration { UserDevice = (UserDevice)(int)e.Attribute("Id"), PhoneDevice = (PhoneDevice)(int)e.Attribute("PhoneDevice"), Name = (string)e.Attribute("Name") }));
                c.BluetoothDevices.AddRange(x.Elements("Bluetooth").Select(e => new BluetoothDeviceConfiguration()));
                return c;
            });
    }

    public class ConfigurationAdapterBase : IDisposable {
        public ConfigurationAdapterBase() { }
        /// <summary>An adapter over a caching controller reads and writes the controller's copy, not the device.</summary>
        public ConfigurationAdapterBase(CachingDeviceConfigurationController cache) { Cache = cache; }
        protected CachingDeviceConfigurationController Cache { get; private set; }
        /// <summary>Pages load and save on pool threads, side by side: an adapter holds the caching controller while it reads or writes it.</summary>
        internal T Read<T>(Section<T> section) where T : class {
            if (Cache == null) return section.From(DeviceStore.AllParameters());
            lock (Cache) return section.From(Cache.GetParameters());
        }
        internal void Write<T>(Section<T> section, T value) where T : class {
            if (Cache == null) DeviceStore.SetParameters(new[] { section.ToParameter(value) });
            else lock (Cache) Cache.GetParameters().Add(section.ToParameter(value));
        }
        public bool IsDisposed { get; private set; }
        public virtual void Dispose() { IsDisposed = true; }
    }

    public class MsnConfigurationAdapter : ConfigurationAdapterBase {
        public MsnConfigurationAdapter() { }
        public MsnConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public List<MsnConfiguration> GetConfigurations() { return Read(Sections.Msns); }
        public void UpdateConfigurations(List<MsnConfiguration> configurations) { Write(Sections.Msns, configurations); }
    }

    public class DialConfiguration {
        public string CountryCode { get; set; }
        public string AreaCode { get; set; }
        public string ExchangeAccessCode { get; set; }
    }

    public class DialConfigurationAdapter : ConfigurationAdapterBase {
        public DialConfigurationAdapter() { }
        public DialConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public DialConfiguration GetConfigurations() { return Read(Sections.Dial); }
        public void SetConfigurations(DialConfiguration configuration) { Write(Sections.Dial, configuration); }
    }

    public class ISDNConfiguration {
        public ISDNService Service { get; set; }
        public bool IsPointToPoint { get; set; }
    }

    public class ISDNConfigurationAdapter : ConfigurationAdapterBase {
        public ISDNConfigurationAdapter() { }
        public ISDNConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public ISDNConfiguration GetConfigurations() { return Read(Sections.Isdn); }
        public void SetConfigurations(ISDNConfiguration configuration) { Write(Sections.Isdn, configuration); }
    }

    public class SystemConfiguration {
        private DateTime? deviceTime;
        private DateTime setAt = DateTime.Now;
        public DateTime SystemDateTime {
            get { return deviceTime.HasValue ? deviceTime.Value + (DateTime.Now - setAt) : DateTime.Now; }
            set { deviceTime = value; setAt = DateTime.Now; }
        }
    }

    public class SystemConfigurationAdapter : ConfigurationAdapterBase {
        public SystemConfigurationAdapter() { }
        public SystemConfigurationAdapter(CachingDeviceConfigurationController cache) : base(cache) { }
        public SystemConfiguration GetConfigurations() { return Read(Sections.System); }
        public void SetConfigurations(SystemConfiguration configuration) { Write(Sections.System, configuration); }
        public void SetSystemDateTime() { DeviceStore.SetParameters(new[] { Sections.System.ToParameter(new SystemConfiguration()) }); }
    }
}
