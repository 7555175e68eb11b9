// Stands in for the phone device layer: the device controller (calls, parameters, call forwards) of the simulated device.
using System;
using System.Collections.Generic;

namespace zalnomex.CallIt.Device.Controller {
    public enum CallType { Voice, Data, Internal }
    public enum CallForwardMode { Normal, Busy, NoReply }
    public enum ISDNService { SpeechwithNo, Audio, UDI }
    public enum PhoneDevice { None, Phone, Dect, Analog, ISDN, MobilePhone, PC, Fax, PCPhone }
    public enum UserDevice { None = 0, Phone = 1, Mobile = 2, Browser = 3, LandlineTelephone = 4, FreeExecuteable = 5 }

    public class Call {
        public int Id { get; set; }
        public UserDevice DeviceId { get; set; }
        public CallType CallType { get; set; }
        public string CallingNumber { get; set; }
        public string CalledNumber { get; set; }
    }

    public class DeviceController {
        private static readonly DeviceController current = new DeviceController();
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
        private readonly Dictionary<string, string> pending = new Dictionary<string, string>();
        private bool inTransfer;

        public static DeviceController Current { get { return current; } }

        public event EventHandler Ready;

        public bool IsReady { get; private set; }

        public Dictionary<string, string> DialParameters { get { lock (parameters) { return new Dictionary<string, string>(parameters); } } }

        internal void SignalReady() {
            IsReady = true;
            Ready?.Invoke(this, EventArgs.Empty);
        }

        public void BeginParameterTransfer() {
            lock (parameters) { pending.Clear(); inTransfer = true; }
        }

        public void SetParameter(int subId, int group, string value) {
            lock (parameters) {
                string key = group + "/" + subId;
                if (inTransfer) pending[key] = value; else parameters[key] = value;
            }
        }

        public string GetParameter(int subId, int group) {
            lock (parameters) { string v; return parameters.TryGetValue(group + "/" + subId, out v) ? v : null; }
        }

        public void EndParameterTransfer() {
            lock (parameters) {
                foreach (var p in pending) parameters[p.Key] = p.Value;
                pending.Clear();
                inTransfer = false;
            }
        }

        public void SetCallForward(string msnNumber, byte msnIndex, bool active, CallForwardMode mode, string forwardToNumber) {
            SimulatedDevice.SetCallForward(msnNumber, msnIndex, active, mode, forwardToNumber);
        }
    }
}
