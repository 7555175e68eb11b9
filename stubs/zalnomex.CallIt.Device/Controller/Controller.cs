// Stands in for the phone device layer: the device controller (calls, parameters, call forwards) of the simulated device.
using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Device.Configuration;

namespace zalnomex.CallIt.Device.Controller {
    public enum CallType { Voice, Data, Internal }
    public enum CallForwardMode { Normal, Busy, NoReply }
    public enum ISDNService { SpeechwithNo, Audio3k1Hz, UDI }
    public enum PhoneDevice { None, Phone, Dect, Analog, ISDN, MobilePhone, PC, Fax, PCPhone }
    public enum UserDevice { None = 0, Phone = 1, Mobile = 2, Browser = 3, LandlineTelephone = 4, FreeExecuteable = 5 }

    public class Call {
        public int Id { get; set; }
        public UserDevice DeviceId { get; set; }
        public CallType CallType { get; set; }
        public string CallingNumber { get; set; }
        public string CalledNumber { get; set; }
        internal bool Outgoing { get; set; }
        public bool IsIncomming { get { return !Outgoing; } }
    }

    public class DeviceController {
        private static readonly DeviceController current = new DeviceController();
        private readonly Dictionary<string, ParameterValue> pending = new Dictionary<string, ParameterValue>();
        private bool inTransfer;

        public static DeviceController Current { get { return current; } }

        public event EventHandler Ready;

        public bool IsReady { get; private set; }

        public DialConfiguration DialParameters { get { return DeviceStore.Get(Sections.Dial); } }

        internal void SignalReady() {
            IsReady = true;
            Ready?.Invoke(this, EventArgs.Empty);
        }

        public void BeginParameterTransfer() {
            lock (DeviceStore.Sync) { pending.Clear(); inTransfer = true; }
        }

        public void SetParameter(int subId, int group, string value) {
            var p = new ParameterValue(subId, subId, group, Parameter.GetDataType(subId), value);
            lock (DeviceStore.Sync) {
                if (inTransfer) { pending[group + "/" + subId] = p; return; }
            }
            DeviceStore.SetParameters(new[] { p });
        }

        public void EndParameterTransfer() {
            List<ParameterValue> values;
            lock (DeviceStore.Sync) {
                values = pending.Values.ToList();
                pending.Clear();
                inTransfer = false;
            }
            DeviceStore.SetParameters(values);
        }

        public void SetCallForward(byte destination, string destinationNumber, bool active, CallForwardMode mode, ISDNService service, int msns) {
            lock (DeviceStore.Sync) {
                var cf = DeviceStore.CallForwards.FirstOrDefault(c => c.Destination == destination);
                if (cf == null) {
                    cf = new CallForwardConfiguration { Destination = destination };
                    DeviceStore.CallForwards.Add(cf);
                }
                cf.DestinationNumber = destinationNumber;
                switch (mode) {
                    case CallForwardMode.Normal: cf.NormalCallForwarding = active; cf.MsNormal = msns; break;
                    case CallForwardMode.Busy: cf.BusyCallForwarding = active; cf.MsBusy = msns; break;
                    case CallForwardMode.NoReply: cf.NoReplyForwarding = active; cf.MsNoReply = msns; break;
                }
            }
            DeviceManager.Current.OnCallForwardingsChanged();
        }
    }

    public class PhoneBookEntry {
        public PhoneBookEntry(string number, string name) { Number = number; Name = name; }
        public string Number { get; private set; }
        public string Name { get; private set; }
    }

    public class DeviceCoreController {
        private DeviceCoreController(string model) { RequestedModel = model; }
        public static DeviceCoreController Create(string model) { return new DeviceCoreController(model); }
        public string RequestedModel { get; private set; }
        public bool IsInitialized { get; set; }
        public string Model { get; private set; }
        public string Firmware { get; private set; }
        public void Initialize() {
            if (!SimulatedDevice.IsConnected) throw new Exceptions.DeviceNotFoundException();
            Model = SimulatedDevice.Model;
            Firmware = SimulatedDevice.Firmware;
        }
        public void Deinitialize() { IsInitialized = false; }
    }
}
