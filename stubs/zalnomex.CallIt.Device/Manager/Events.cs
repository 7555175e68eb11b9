// Stands in for the phone device layer: the phone events and line status of the simulated device.
using System;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Device.Manager {
    public enum LineState { Idle, Alerting, Dialing, Busy, Connected, OnHold, OnCall, DoNotDisturb }

    public class LineStatus {
        public LineState State { get; set; }
        public Call Call { get; set; }
        public LineState Status { get { return State; } }
        public LineStatus Clone() { return (LineStatus)MemberwiseClone(); }
    }

    public class PhoneStatus {
        public LineStatus Line1 { get; set; }
        public LineStatus Line2 { get; set; }
        public PhoneStatus Clone() {
            return new PhoneStatus { Line1 = Line1 == null ? null : Line1.Clone(), Line2 = Line2 == null ? null : Line2.Clone() };
        }
    }

    public class PhoneEventArgs : EventArgs {
        public PhoneEventArgs(PhoneEvent phoneEvent) { PhoneEvent = phoneEvent; }
        public PhoneEvent PhoneEvent { get; private set; }
    }

    public abstract class PhoneEvent {
        protected PhoneEvent() { Time = DateTime.Now; }
        public DateTime Time { get; private set; }
        public override string ToString() { return GetType().Name; }
    }

    public abstract class CallEvent : PhoneEvent {
        public Call Call { get; set; }
        public string PartnerPhoneNumber { get; set; }
    }

    public class IncommingCallEvent : CallEvent { }
    public class CallConnectingEvent : CallEvent { }
    public class CallConnectedEvent : CallEvent { }
    public class CallDisconnectedEvent : CallEvent { }

    public class CallLogEvent : PhoneEvent {
        public CallLog CallLog { get; set; }
    }

    public class LineChange {
        public LineStatus OldLineStatus { get; set; }
        public LineStatus NewLineStatus { get; set; }
    }

    public class PhoneStatusChangedEvent : PhoneEvent {
        public PhoneStatus PhoneStatus { get; set; }
        public LineChange Line { get; set; }
    }
}
