// Stands in for the TAPI bridge: the command/event interface between TAPI clients and the application.
using System;

namespace zalnomex.CallIt.Tapi.Interface {
    using zalnomex.CallIt.Tapi.Interface.Commands;
    using zalnomex.CallIt.Tapi.Interface.Events;

    public class CommandEventArgs : EventArgs {
        public Command Command { get; private set; }
        public CommandResult Result { get; set; }
    }

    public class InterfaceManager {
        public event EventHandler<CommandEventArgs> OnCommand;
        public event EventHandler<TapiEventArgs> OnEvent;
        public bool IsInitialized { get; private set; }

        public void Initialize() { IsInitialized = true; }

        public void UnInitializeDevices() { IsInitialized = false; }

        public void TriggerEvent(TapiEvent e) {
            OnEvent?.Invoke(this, new TapiEventArgs(e));
        }
    }

    public class TapiEventArgs : EventArgs {
        public TapiEventArgs(TapiEvent e) { Event = e; }
        public TapiEvent Event { get; private set; }
    }
}

namespace zalnomex.CallIt.Tapi.Interface.Commands {
    public abstract class Command { }
    public class CallCommand : Command {
        public string DialString { get; set; }
        public int DeviceId { get; set; }
        public bool IsMonitor { get; set; }
    }
    public class AnswerCallCommand : Command { public long CallIndex { get; set; } }
    public class DialDigitsCommand : Command { public string Digits { get; set; } }
    public class HangupCommand : Command { }
    public class HoldCallCommand : Command { }
    public class UnholdCallCommand : Command { }
    public class TransferCallCommand : Command { public string DialString { get; set; } }
    public class RedirectCallCommand : Command {
        public int Call { get; set; }
        public string Address { get; set; }
    }
    public class GetIsPhoneConnectedCommand : Command { }

    public class CommandResult : Command {
        public Command InitialCommand { get; set; }
        public bool Status { get; set; }
        public string ErrorMessage { get; set; }
    }
    public class PreliminaryCommandResult : CommandResult { }
    public class CallResult : CommandResult { public int CallId { get; set; } }
    public class GetIsPhoneConnectedResult : CommandResult { public bool IsPhoneConnected { get; set; } }
}

namespace zalnomex.CallIt.Tapi.Interface.Events {
    using zalnomex.CallIt.Tapi.Interface.Commands;

    public enum CallState { Idle, Originate, Dialtone, Busy, Connected, Onhold, Disconnected }

    public abstract class TapiEvent { }
    public class CommandResultEvent : TapiEvent { public CommandResult Command { get; set; } }
    public abstract class PhoneEventWithDeviceId : TapiEvent {
        public int DeviceId { get; set; }
        public PhoneEventWithDeviceId Clone() { return (PhoneEventWithDeviceId)MemberwiseClone(); }
    }
    public class CallStateChangeEvent : PhoneEventWithDeviceId {
        public int CallId { get; set; }
        public CallState State { get; set; }
    }
    public class IncomingCallEvent : PhoneEventWithDeviceId {
        public int CallId { get; set; }
        public string CallerNumber { get; set; }
        public string CallerName { get; set; }
        public string CalledNumber { get; set; }
        public string CalledName { get; set; }
        public bool IsInternal { get; set; }
    }
}
