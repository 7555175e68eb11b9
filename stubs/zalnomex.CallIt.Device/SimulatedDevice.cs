// Stands in for the phone device: the simulated device keeping lines and call forwards in memory and raising its events.
using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Device {
    public static class SimulatedDevice {
        private static readonly object sync = new object();
        private static int nextCallId;
        private static readonly Dictionary<int, DateTime> started = new Dictionary<int, DateTime>();
        private static readonly Dictionary<int, bool> answered = new Dictionary<int, bool>();

        static SimulatedDevice() {
            IsConnected = true;
            Model = "Simulated";
            Firmware = "1.0";
            Status = new PhoneStatus { Line1 = new LineStatus(), Line2 = new LineStatus() };
            CallForwards = new Dictionary<string, CallForward>();
            DialedDigits = new List<string>();
        }

        public class CallForward {
            public byte MsnIndex;
            public bool Active;
            public CallForwardMode Mode;
            public string Target;
        }

        internal static event EventHandler<PhoneEventArgs> PhoneEvent;

        public static bool IsConnected { get; set; }
        public static string Model { get; set; }
        public static string Firmware { get; set; }
        internal static byte[] FirmwareBytes { get { return System.Text.Encoding.ASCII.GetBytes(Firmware); } }
        public static PhoneStatus Status { get; private set; }
        public static Dictionary<string, CallForward> CallForwards { get; private set; }
        public static List<string> DialedDigits { get; private set; }
        public static int PagingCalls { get; private set; }

        public static Call RaiseIncomingCall(string number, string msn) {
            Call call;
            lock (sync) {
                LineStatus line = FreeLine();
                if (line == null) return null;
                call = NewCall(number, msn, CallType.Voice);
                line.Call = call;
                line.State = LineState.Alerting;
            }
            Raise(new IncommingCallEvent { Call = call, PartnerPhoneNumber = number });
            RaiseStatus();
            return call;
        }

        public static void ConnectCall(int callId) {
            LineStatus line = Find(callId);
            if (line == null) return;
            lock (sync) { line.State = LineState.Connected; answered[callId] = true; }
            Raise(new CallConnectedEvent { Call = line.Call, PartnerPhoneNumber = Partner(line.Call) });
            RaiseStatus();
        }

        public static void EndCall(int callId) {
            LineStatus line = Find(callId);
            if (line == null) return;
            Call call = line.Call;
            CallLog log;
            lock (sync) {
                line.State = LineState.Idle;
                line.Call = null;
                bool wasAnswered;
                answered.TryGetValue(callId, out wasAnswered);
                log = new CallLog { Id = Guid.NewGuid(), Date = started[callId], FromNumber = call.CallingNumber, ToNumber = call.CalledNumber, IsAnswered = wasAnswered, Direction = call.Outgoing ? CallDirection.Outgoing : CallDirection.Incoming, Duration = (long)(DateTime.Now - started[callId]).TotalSeconds, IsEnded = true };
                lock (Configuration.DeviceStore.Sync) log.DeviceName = Configuration.DeviceStore.Msns.Where(m => m.Number == (call.Outgoing ? call.CallingNumber : call.CalledNumber)).Select(m => m.Name).FirstOrDefault();
                started.Remove(callId);
                answered.Remove(callId);
            }
            using (DataService store = DataService.Create()) { store.AddEntity(log); store.SaveChanges(); }
            Raise(new CallDisconnectedEvent { Call = call, PartnerPhoneNumber = Partner(call) });
            RaiseCallLog(log);
            RaiseStatus();
        }

        public static void RaiseCallLog(CallLog entry) {
            Raise(new CallLogEvent { CallLog = entry });
        }

        internal static Call Dial(UserDevice device, string number, byte? msnIndex, CallType callType) {
            Call call;
            lock (sync) {
                LineStatus line = FreeLine();
                if (line == null) return null;
                call = NewCall(OwnNumber(msnIndex), number, callType);
                call.DeviceId = device;
                call.Outgoing = true;
                line.Call = call;
                line.State = LineState.Dialing;
            }
            Raise(new CallConnectingEvent { Call = call, PartnerPhoneNumber = number });
            RaiseStatus();
            return call;
        }

        internal static void HangupActive() {
            foreach (LineStatus line in new[] { Status.Line1, Status.Line2 }) {
                if (line.Call != null && line.State != LineState.OnHold && line.State != LineState.Alerting) {
                    EndCall(line.Call.Id);
                    return;
                }
            }
        }

        internal static void SetActiveState(LineState from, LineState to) {
            lock (sync) {
                foreach (LineStatus line in new[] { Status.Line1, Status.Line2 }) {
                    if (line.Call != null && line.State == from) line.State = to;
                }
            }
            RaiseStatus();
        }

        internal static void SwitchLine() {
            lock (sync) {
                foreach (LineStatus line in new[] { Status.Line1, Status.Line2 }) {
                    if (line.State == LineState.Connected) line.State = LineState.OnHold;
                    else if (line.State == LineState.OnHold) line.State = LineState.Connected;
                }
            }
            RaiseStatus();
        }

        internal static void SendDtmf(string digits) { lock (sync) { DialedDigits.Add(digits); } }

        internal static void Page() { lock (sync) { PagingCalls++; } }

        internal static void SetCallForward(string msnNumber, byte msnIndex, bool active, CallForwardMode mode, string target) {
            lock (sync) { CallForwards[msnNumber ?? msnIndex.ToString()] = new CallForward { MsnIndex = msnIndex, Active = active, Mode = mode, Target = target }; }
        }

        internal static void ResetLines() {
            foreach (LineStatus line in new[] { Status.Line1, Status.Line2 }) {
                if (line.Call != null) EndCall(line.Call.Id);
            }
        }

        private static Call NewCall(string calling, string called, CallType type) {
            var call = new Call { Id = ++nextCallId, CallingNumber = calling, CalledNumber = called, CallType = type };
            started[call.Id] = DateTime.Now;
            return call;
        }

        private static string Partner(Call call) { return call.Outgoing ? call.CalledNumber : call.CallingNumber; }

        private static string OwnNumber(byte? msnIndex) {
            lock (Configuration.DeviceStore.Sync) {
                var msns = Configuration.DeviceStore.Msns;
                var msn = msnIndex.HasValue ? msns.FirstOrDefault(m => m.Extension == msnIndex.Value) : msns.FirstOrDefault();
                return msn != null ? msn.Number : "";
            }
        }

        private static LineStatus FreeLine() {
            if (Status.Line1.State == LineState.Idle) return Status.Line1;
            if (Status.Line2.State == LineState.Idle) return Status.Line2;
            return null;
        }

        private static LineStatus Find(int callId) {
            lock (sync) {
                if (Status.Line1.Call != null && Status.Line1.Call.Id == callId) return Status.Line1;
                if (Status.Line2.Call != null && Status.Line2.Call.Id == callId) return Status.Line2;
                return null;
            }
        }

        private static PhoneStatus lastStatus = new PhoneStatus { Line1 = new LineStatus(), Line2 = new LineStatus() };

        private static void RaiseStatus() {
            PhoneStatus copy, old;
            lock (sync) { copy = Status.Clone(); old = lastStatus; lastStatus = copy; }
            bool firstChanged = old.Line1.State != copy.Line1.State || old.Line1.Call != copy.Line1.Call;
            var line = firstChanged ? new LineChange { OldLineStatus = old.Line1, NewLineStatus = copy.Line1 } : new LineChange { OldLineStatus = old.Line2, NewLineStatus = copy.Line2 };
            Raise(new PhoneStatusChangedEvent { PhoneStatus = copy, Line = line });
        }

        private static void Raise(PhoneEvent e) {
            PhoneEvent?.Invoke(null, new PhoneEventArgs(e));
        }
    }
}
