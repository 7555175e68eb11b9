// Stands in for the phone device layer: the phone manager driving the simulated device.
using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Device.Exceptions;

namespace zalnomex.CallIt.Device.Manager {
    public class PhoneManager : IDisposable {
        private static readonly Dictionary<int, List<PhoneBookEntry>> phoneBooks = new Dictionary<int, List<PhoneBookEntry>>();
        private bool initialized;

        public event EventHandler<PhoneEventArgs> NewPhoneEvent;

        public PhoneManager() {
            SimulatedDevice.PhoneEvent += OnDeviceEvent;
        }

        private void OnDeviceEvent(object sender, PhoneEventArgs e) {
            NewPhoneEvent?.Invoke(this, e);
        }

        public void Initialize() {
            if (!SimulatedDevice.IsConnected) {
                throw new DeviceInitializationException("No device connected");
            }
            initialized = true;
            DeviceController.Current.SignalReady();
        }

        private void EnsureAlive() {
            if (!initialized || !SimulatedDevice.IsConnected) {
                throw new DeviceNotAliveException();
            }
        }

        public Call Call(UserDevice device, string number, bool suppressCallerId, byte? outgoingMsnIndex, CallType callType) {
            EnsureAlive();
            return SimulatedDevice.Dial(device, number, outgoingMsnIndex, callType);
        }

        public void Hangup() { EnsureAlive(); SimulatedDevice.HangupActive(); }

        public void PickupCall(int callId) { EnsureAlive(); SimulatedDevice.ConnectCall(callId); }

        public void RejectCall(Call call) { EnsureAlive(); SimulatedDevice.EndCall(call.Id); }

        public void DeflectCall(int callId, string number) { EnsureAlive(); SimulatedDevice.EndCall(callId); }

        public void TransferCall(string toNumber) { EnsureAlive(); SimulatedDevice.HangupActive(); }

        public void HoldCall() { EnsureAlive(); SimulatedDevice.SetActiveState(LineState.Connected, LineState.OnHold); }

        public void UnholdCall() { EnsureAlive(); SimulatedDevice.SetActiveState(LineState.OnHold, LineState.Connected); }

        public void SwitchLine() { EnsureAlive(); SimulatedDevice.SwitchLine(); }

        public void StartConference() { EnsureAlive(); SimulatedDevice.SetActiveState(LineState.OnHold, LineState.Connected); }

        public void StopConference() { EnsureAlive(); SimulatedDevice.SwitchLine(); }

        public void DialDTMF(string digits) { EnsureAlive(); SimulatedDevice.SendDtmf(digits); }

        public void StartPagingCall() { EnsureAlive(); SimulatedDevice.Page(); }

        public void SetCallForwarding(string msnNumber, byte msnIndex, bool activateCallForwarding, CallForwardMode callForwardMode, string forwardToNumber) {
            EnsureAlive();
            SimulatedDevice.SetCallForward(msnNumber, msnIndex, activateCallForwarding, callForwardMode, forwardToNumber);
        }

        public void Reset() { EnsureAlive(); SimulatedDevice.ResetLines(); }

        public DX.DXObexSessionScope CreateDXObexSessionScope() { EnsureAlive(); return new DX.DXObexSessionScope(); }

        public List<PhoneBookEntry> GetPhoneBookEntries(int deviceId) {
            EnsureAlive();
            lock (phoneBooks) { List<PhoneBookEntry> list; return phoneBooks.TryGetValue(deviceId, out list) ? list.ToList() : new List<PhoneBookEntry>(); }
        }

        public void WritePhoneBookEntries(List<PhoneBookEntry> entries, int deviceId) {
            EnsureAlive();
            lock (phoneBooks) { phoneBooks[deviceId] = entries.ToList(); }
        }

        public void AddPhoneBookEntries(List<PhoneBookEntry> entries, int deviceId) {
            EnsureAlive();
            lock (phoneBooks) {
                List<PhoneBookEntry> list;
                if (!phoneBooks.TryGetValue(deviceId, out list)) phoneBooks[deviceId] = list = new List<PhoneBookEntry>();
                list.AddRange(entries);
            }
        }

        public void Close() { initialized = false; }

        public void Dispose() {
            SimulatedDevice.PhoneEvent -= OnDeviceEvent;
            Close();
        }
    }
}
