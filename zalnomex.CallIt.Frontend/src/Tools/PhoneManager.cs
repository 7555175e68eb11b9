/*
 * Wraps a device-level phone manager and a TAPI interface manager, and translates between them in
 * both directions. TAPI commands arrive through OnCommand and are dispatched by type to wrapper
 * methods. Each wrapper runs one core manager call inside an AsyncOperation whose failures also go
 * to the shared HandleException message box. The outcome is reported back to TAPI as a
 * CommandResultEvent, while the handler itself sets an immediate result. Device events from the
 * core manager replace the cached PhoneStatus, are re-raised as NewPhoneEvent, and are turned into
 * TAPI call-state and incoming-call events that are sent once to each enabled phone-type device.
 * Initialize must run before use, a resume from power suspend resets the device API after a delay,
 * and Dispose unhooks the power event and disposes the core manager.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Configuration;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Device.Exceptions;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Tapi.Interface;
using zalnomex.CallIt.Tapi.Interface.Commands;
using zalnomex.CallIt.Tapi.Interface.Events;
using zalnomex.CallIt.Frontend.Model;
using AsyncOperation = zalnomex.CallIt.Shared.Async.AsyncOperation;

namespace zalnomex.CallIt.Frontend.Tools {
    /// <summary>
    /// This is a wrapper class for all device access. It contains the PhoneManager object that operates on a phone device and the InterfaceManager that implements TAPI.
    /// This class aims abstracts commands and events used in the application interface and gets mapped to a few phone, routing and TAPI device methods.
    /// Changes should be made here carefully.
    /// </summary>
    public class PhoneManager : INotifyPropertyChanged, IDisposable {

        /// <summary>
        /// The object for logging.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Commands come in through its OnCommand event, and every TAPI event leaves through its
        /// TriggerEvent, reached via the TapiInterfaceManager property.
        /// </summary>
        private readonly InterfaceManager tapiInterfaceManager;
        
        /// <summary>
        /// The manager that takes care of the phone manager internals.
        /// </summary>
        private readonly Device.Manager.PhoneManager coreManager;

        /// <summary>
        /// The last status snapshot. It is read by the hangup dispatch and by
        /// GetPhoneEventDeviceId, and replaced as a whole object when the device reports a status
        /// change.
        /// </summary>
        private Device.Manager.PhoneStatus phoneStatus;

        /// <summary>
        /// Only wires events and builds objects; neither manager is started until Initialize is
        /// called. The subscription to the static SystemEvents.PowerModeChanged keeps this instance
        /// referenced until Dispose removes it.
        /// </summary>
        public PhoneManager(Device.Manager.PhoneManager coreManager) {
            this.coreManager = coreManager;
            // Device events are subscribed before PhoneStatus is set, so
            // HandlePhoneStatusChangedEvent and GetPhoneEventDeviceId can rely on a status object
            // existing from here on.
            this.coreManager.NewPhoneEvent += CoreManager_NewPhoneEvent;            

            // A placeholder status with two empty lines, so Line1 and Line2 are non-null for the
            // hangup checks and device-id lookup before the device sends its first status.
            this.PhoneStatus = new Device.Manager.PhoneStatus();
            this.PhoneStatus.Line1 = new LineStatus();
            this.PhoneStatus.Line2 = new LineStatus();

            // The TAPI server does answer and command handling.
            this.tapiInterfaceManager = new InterfaceManager();
            // The handler must set e.Result synchronously, while the device work it starts
            // finishes later and reports through TriggerEvent.
            this.tapiInterfaceManager.OnCommand += TapiInterfaceManager_OnCommand;

            // Workaround for the Telekom Speedport W-901 Bug after hibernate of the OS.
            SystemEvents.PowerModeChanged += this.SystemEvents_PowerModeChanged;
        }

        /// <summary>
        /// The command handler also sends its result events through this property rather than the
        /// field.
        /// </summary>
        public InterfaceManager TapiInterfaceManager {
            get {
                return this.tapiInterfaceManager;
            }
        }

        /// <summary>
        /// Called after wakeup.
        /// </summary>
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e) {
            // Every power mode change is traced, but only Resume leads to any action below.
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "SystemEvents_PowerModeChanged {0}", e.Mode);
            }

            if (e.Mode == PowerModes.Resume) {
                // Do not use a WPF timer
                if (logger.IsTraceEnabled) {
                    logger.Log(LogLevel.Trace, "SystemEvents_PowerModeChanged resetting phone");
                }
                // The 10000 ms wait runs on a thread pool thread, so neither the thread raising
                // the power event nor the UI thread is blocked. Reset then queues its own
                // AsyncOperation, and a failure there goes to HandleException like any other
                // device call.
                ThreadPool.QueueUserWorkItem(delegate(object d) {
                    Thread.Sleep(10000);
                    Reset();
                });
            }
        }

        /// <summary>
        /// Each command type is tested in its own if block, and every matching block overwrites
        /// e.Result. A command type not listed here leaves e.Result untouched. Most blocks answer
        /// at once with Status true, meaning the request was queued, and send the real outcome
        /// later as a CommandResultEvent.
        /// </summary>
        private void TapiInterfaceManager_OnCommand(object sender, CommandEventArgs e) {
            if (typeof(CallCommand).IsInstanceOfType(e.Command)) {
                CallCommand command = (CallCommand) e.Command;

                string number;
                // The setting decides whether the TAPI client's dial string is read as national or
                // local input; either way the result handed to Call is in local format.
                if (AppState.Current.GetSetting<TapiSettings>().ApplyCallItDialSettings) {
                    // Normalize from national to local format
                    number = PhoneNumber.NormalizedFromNational(AppState.NationalCode, command.DialString);
                } else {
                    // Normalize from local to local format
                    number = PhoneNumber.NormalizedFromLocal(AppState.NationalCode, command.DialString);
                }

                // isTapiCall is true because the number was already normalized above; without it,
                // Call would normalize a voice call a second time. IsMonitor selects Data, any
                // other request dials as Voice.
                AsyncOperation<Device.Controller.Call> result = this.Call(number, (UserDevice)command.DeviceId, false, default(byte?), command.IsMonitor ? CallType.Data : CallType.Voice, true);
                // On success, the device call's Id is returned to TAPI so the client can match it
                // with later CallStateChangeEvents, which carry the same Call.Id. A completed
                // operation with a null Result is reported as a failure with an empty message.
                result.OnComplete(delegate {
                    if (result.Result != null) {
                        this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CallResult() { InitialCommand = command, CallId = result.Result.Id, Status = true } });
                    } else {
                        this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CallResult() { InitialCommand = command, Status = false, ErrorMessage = "" } });
                    }
                });
                // DoAsyncWithExceptionHandling has already registered HandleException on this
                // operation, so a failed dial shows the device error message box and also sends
                // this TAPI result.
                result.Failed(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CallResult() { Status = false, ErrorMessage = result.Exception.Message } }); });

                // A preliminary result only confirms that the dial was queued; the call id comes
                // later in the CallResult event.
                e.Result = new PreliminaryCommandResult() { Status = true };
            }
            if (typeof(AnswerCallCommand).IsInstanceOfType(e.Command)) {
                AnswerCallCommand command = (AnswerCallCommand) e.Command;

                // The TAPI call index is passed to PickupCall as the device call id.
                AsyncOperation result = this.PickupCall((int) command.CallIndex);
                result.OnComplete(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { InitialCommand = command, Status = true } }); });
                result.Failed(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { Status = false, ErrorMessage = result.Exception.Message } }); });

                e.Result = new CommandResult() { Status = true };
            }
            if (typeof(DialDigitsCommand).IsInstanceOfType(e.Command)) {
                DialDigitsCommand command = (DialDigitsCommand) e.Command;

                AsyncOperation result = this.DialDTMF(command.Digits);
                result.OnComplete(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { InitialCommand = command, Status = true } }); });
                result.Failed(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { Status = false, ErrorMessage = result.Exception.Message } }); });

                e.Result = new CommandResult() { Status = true };
            }
            // Ringing lines take priority, and Line1 is checked before Line2. For example, with
            // Line1 Connected and Line2 Alerting, Line2's call is rejected and Line1 stays up.
            // Only when neither line is Alerting does an active or held line lead to Hangup, which
            // takes no call argument, so the core manager picks the call.
            if (typeof(HangupCommand).IsInstanceOfType(e.Command)) {
                AsyncOperation result = null;

                if (this.PhoneStatus.Line1.State == Device.Manager.LineState.Alerting) {
                    result = this.RejectCall(this.PhoneStatus.Line1.Call);
                } else if (this.PhoneStatus.Line2.State == Device.Manager.LineState.Alerting) {
                    result = this.RejectCall(this.PhoneStatus.Line2.Call);
                } else if (this.PhoneStatus.Line1.State == Device.Manager.LineState.Dialing || this.PhoneStatus.Line1.State == Device.Manager.LineState.Busy || this.PhoneStatus.Line1.State == Device.Manager.LineState.Connected || this.PhoneStatus.Line1.State == Device.Manager.LineState.OnHold) {
                    result = this.Hangup();
                } else if (this.PhoneStatus.Line2.State == Device.Manager.LineState.Dialing || this.PhoneStatus.Line2.State == Device.Manager.LineState.Busy || this.PhoneStatus.Line2.State == Device.Manager.LineState.Connected || this.PhoneStatus.Line2.State == Device.Manager.LineState.OnHold) {
                    result = this.Hangup();
                }
                {
                    // When both lines are Idle, result stays null: Status is left at its default,
                    // nothing is sent to the device, and no CommandResultEvent follows.
                    CommandResult commandResult = new CommandResult();
                    if (result != null) {
                        commandResult.Status = true;
                        result.OnComplete(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { InitialCommand = e.Command, Status = true } }); });
                        result.Failed(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { Status = false, ErrorMessage = result.Exception.Message } }); });
                    }
                    e.Result = commandResult;
                }
            }
            if (typeof(HoldCallCommand).IsInstanceOfType(e.Command)) {
                // Hold takes no call id, so the core manager decides which call is held.
                AsyncOperation result = this.HoldCall();
                result.OnComplete(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { InitialCommand = e.Command, Status = true } }); });
                result.Failed(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { Status = false, ErrorMessage = result.Exception.Message } }); });

                e.Result = new CommandResult() { Status = true };
            }
            if (typeof(UnholdCallCommand).IsInstanceOfType(e.Command)) {
                AsyncOperation result = this.UnholdCall();
                result.OnComplete(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { InitialCommand = e.Command, Status = true } }); });
                result.Failed(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { Status = false, ErrorMessage = result.Exception.Message } }); });

                e.Result = new CommandResult() { Status = true };
            }
            if (typeof(TransferCallCommand).IsInstanceOfType(e.Command)) {
                TransferCallCommand command = (TransferCallCommand) e.Command;

                // The transfer target is passed as the client gave it, with no dial-setting
                // normalization, unlike the call and redirect commands.
                AsyncOperation result = this.TransferCallInternal(command.DialString);
                result.OnComplete(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { InitialCommand = e.Command, Status = true } }); });
                result.Failed(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { Status = false, ErrorMessage = result.Exception.Message } }); });

                e.Result = new CommandResult() { Status = true };
            }
            if (typeof(RedirectCallCommand).IsInstanceOfType(e.Command)) {
                RedirectCallCommand command = (RedirectCallCommand) e.Command;

                string number;
                // The redirect target goes through the same setting-dependent normalization as an
                // outgoing call before it reaches DeflectCall.
                if (AppState.Current.GetSetting<TapiSettings>().ApplyCallItDialSettings) {
                    // Normalize from national to local format
                    number = PhoneNumber.NormalizedFromNational(AppState.NationalCode, command.Address);
                } else {
                    // Normalize from local to local format
                    number = PhoneNumber.NormalizedFromLocal(AppState.NationalCode, command.Address);
                }

                // command.Call is used as the device call id for the deflection.
                AsyncOperation result = this.DeflectCall(command.Call, number);
                result.OnComplete(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { InitialCommand = e.Command, Status = true } }); });
                result.Failed(delegate { this.TapiInterfaceManager.TriggerEvent(new CommandResultEvent() { Command = new CommandResult() { Status = false, ErrorMessage = result.Exception.Message } }); });

                e.Result = new CommandResult() { Status = true };
            }
            if (typeof(GetIsPhoneConnectedCommand).IsInstanceOfType(e.Command)) {
                // Answered without querying the device; IsPhoneConnected is true whenever this
                // command arrives.
                e.Result = new GetIsPhoneConnectedResult() {
                    IsPhoneConnected = true,
                    Status = true
                };
            }
        }

        /// <summary>
        /// Event is fired on change of phone status.
        /// </summary>
        public event EventHandler<PhoneEventArgs> NewPhoneEvent;

        /// <summary>
        /// Contains the phone status object.
        /// </summary>
        public Device.Manager.PhoneStatus PhoneStatus {
            get {
                return this.phoneStatus;
            }
            // PropertyChanged is raised on every assignment, even when the same object is assigned
            // again.
            set {
                this.phoneStatus = value;
                this.OnPropertyChanged("PhoneStatus");
            }
        }

        /// <summary>
        /// Activates / deactivates call forwarding on the phone.
        /// </summary>
        /// <param name="msnNumber">The msn number of the call forwarding.</param>
        /// <param name="msnIndex">The msn index of the call forwarding.</param>
        /// <param name="activateCallForwarding">If activated or deactivated.</param>
        /// <param name="callForwardMode">The call forwarding mode.</param>
        /// <param name="forwardToNumber">The forwarding target number.</param>
        /// <returns></returns>
        public AsyncOperation SetCallForwarding(string msnNumber, byte msnIndex, bool activateCallForwarding, CallForwardMode callForwardMode, string forwardToNumber) {
            // The arguments are captured by the delegate and forwarded unchanged; the
            // AsyncOperation parameter the delegate receives is not used.
            return DoAsyncWithExceptionHandling(delegate { this.coreManager.SetCallForwarding(msnNumber, msnIndex, activateCallForwarding, callForwardMode, forwardToNumber); });
        }

        /// <summary>
        /// Starts a paging call.
        /// </summary>
        /// <returns></returns>
        public AsyncOperation StartPagingCall() {
            return DoAsyncWithExceptionHandling(delegate { this.coreManager.StartPagingCall(); });
        }

        /// <summary>
        /// Holds a call.
        /// </summary>
        /// <returns></returns>
        public AsyncOperation HoldCall() {
            return DoAsyncWithExceptionHandling(delegate { this.coreManager.HoldCall(); });
        }

        /// <summary>
        /// Unholds a call.
        /// </summary>
        /// <returns></returns>
        public AsyncOperation UnholdCall() {
            return DoAsyncWithExceptionHandling(delegate { this.coreManager.UnholdCall(); });
        }

        /// <summary>
        /// Resets the phone. This is not the phone hardware but the API from the phone to the PC.
        /// </summary>
        /// <returns></returns>
        public AsyncOperation Reset() {
            // Also called from the resume work item after its delay.
            return DoAsyncWithExceptionHandling(delegate { this.coreManager.Reset(); });
        }

        /// <summary>
        /// Sends DTMF tones.
        /// </summary>
        /// <param name="number">The DMTF queue.</param>
        /// <returns></returns>
        public AsyncOperation DialDTMF(string number) {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "DialDTMF {0}", number);
            }

            // The digit string is sent as given, with no number normalization.
            return DoAsyncWithExceptionHandling(delegate { this.coreManager.DialDTMF(number); });
        }

        /// <summary>
        /// Dials a number.
        /// </summary>
        /// <param name="number">The target number.</param>
        /// <param name="device">The source device.</param>
        /// <param name="suppressCallerId">If caller id should be suppressed for call.</param>
        /// <param name="outgoingMsnIndex">The calling msn. If null default calling msn is used.</param>
        /// <param name="callType">The call type.</param>
        /// <param name="isTapiCall">Indicates that this call is via tapi. In german mode the national code already contains normalization.</param>
        /// <returns></returns>
        public AsyncOperation<Device.Controller.Call> Call(string number, UserDevice device, bool suppressCallerId, byte? outgoingMsnIndex, CallType callType, bool isTapiCall = false) {
            // isTapiCall defaults to false, so callers from the application get normalization and
            // the TAPI handler opts out of it.
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "Call {0} {1}", number, device);
            }

            // Only voice calls from outside TAPI are normalized here. A data call, or any call
            // with isTapiCall set, reaches the device with the number unchanged.
            if (!isTapiCall && callType == CallType.Voice) {
                // Normalize to local format if not a TAPI call because we require local format for all calls
                number = PhoneNumber.NormalizedFromNational(AppState.NationalCode, number);
                if (logger.IsTraceEnabled) {
                    logger.Log(LogLevel.Trace, "Call normalized to {0}", number);
                }
            }

            // The core manager takes the device before the number. Its Call object becomes the
            // operation's Result, whose Id the TAPI handler reports back.
            return DoAsyncWithExceptionHandling<Device.Controller.Call>(delegate { return this.coreManager.Call(device, number, suppressCallerId, outgoingMsnIndex, callType); });
        }

        /// <summary>
        /// Hangs up an established call.
        /// </summary>
        /// <returns></returns>
        public AsyncOperation Hangup() {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "Hangup");
            }
            // No call is named, so the core manager decides which established call ends.
            return DoAsyncWithExceptionHandling(delegate { coreManager.Hangup(); });
        }

        /// <summary>
        /// Transfers redirect to another number.
        /// </summary>
        /// <param name="toNumber">The target number.</param>
        /// <returns></returns>
        public AsyncOperation TransferCallInternal(string toNumber) {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "Transfer");
            }

            // The number is forwarded exactly as received.
            return DoAsyncWithExceptionHandling(delegate { coreManager.TransferCall(toNumber); });
        }

        /// <summary>
        /// Picks up an incoming call that rings.
        /// </summary>
        /// <param name="callId">The call id.</param>
        /// <returns></returns>
        public AsyncOperation PickupCall(int callId) {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "PickupCall");
            }

            // The id comes from the TAPI command's CallIndex when picked up through TAPI.
            return DoAsyncWithExceptionHandling(delegate { coreManager.PickupCall(callId); });
        }

        /// <summary>
        /// Rejects calls that rings.
        /// </summary>
        /// <param name="call">The call object.</param>
        /// <returns></returns>
        public AsyncOperation RejectCall(Device.Controller.Call call) {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "RejectCall");
            }

            // The hangup dispatch passes the Call object taken from the alerting line in
            // PhoneStatus.
            return DoAsyncWithExceptionHandling(delegate { this.coreManager.RejectCall(call); });
        }

        /// <summary>
        /// Deflects call to number. This is not supported by the PhoneManager yet but the IDP API supports this.
        /// </summary>
        /// <param name="callId">The call id.</param>
        /// <param name="number">The target number.</param>
        /// <returns></returns>
        public AsyncOperation DeflectCall(int callId, string number) {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "DeflectCall");
            }

            // Any normalization of the target must happen before this call; the redirect command
            // handler does it.
            return DoAsyncWithExceptionHandling(delegate { coreManager.DeflectCall(callId, number); });
        }

        /// <summary>
        /// Switch line. (Not really required).
        /// </summary>
        /// <returns></returns>
        public AsyncOperation SwitchLine() {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "SwitchLine");
            }

            // Like the other wrappers, errors surface through HandleException and through any
            // Failed callback the caller adds.
            return DoAsyncWithExceptionHandling(delegate { coreManager.SwitchLine(); });
        }

        /// <summary>
        /// Starts a conference.
        /// </summary>
        /// <returns></returns>
        public AsyncOperation StartConference() {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "StartConference");
            }

            return DoAsyncWithExceptionHandling(delegate { coreManager.StartConference(); });
        }

        /// <summary>
        /// Stops a conference.
        /// </summary>
        /// <returns></returns>
        public AsyncOperation StopConference() {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "StopConference");
            }

            return DoAsyncWithExceptionHandling(delegate { coreManager.StopConference(); });
        }

        /// <summary>
        /// Event that is called on a change of a property value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Method can be called by controls to handle the error.
        /// </summary>
        /// <param name="exception"></param>
        public static void HandleException(Exception exception) {
            // The exception is always logged first. Then the first matching device exception type
            // picks a localized warning box; if one of these types derives from another, the
            // earlier check wins. Any other type, including null, which matches none of the
            // checks, goes to ExceptionHelper.HandleException.
            ExceptionHelper.LogException(exception);

            if (typeof(DeviceNotAliveException).IsInstanceOfType(exception)) {
                // The keyed string's ToString supplies the message text, and
                // GetString("TitleText") supplies the caption.
                LocString locString = new LocString();
                locString.Key = "Error_DeviceNotLocated";
                locString.Add("TitleText", "Title_DeviceErrorException");
                locString.Add("ButtonText", "Button_Ok");
                MessageBox.Show(locString.ToString(), locString.GetString("TitleText"), MessageBoxButton.OK, MessageBoxImage.Warning);
            } else if (typeof(DeviceErrorException).IsInstanceOfType(exception)) {
                LocString locString = new LocString();
                locString.Key = "Error_DeviceErrorException";
                locString.Add("TitleText", "Title_DeviceErrorException");
                locString.Add("ButtonText", "Button_Ok");
                MessageBox.Show(locString.ToString(), locString.GetString("TitleText"), MessageBoxButton.OK, MessageBoxImage.Warning);
            } else if (typeof(DeviceNotFoundException).IsInstanceOfType(exception)) {
                LocString locString = new LocString();
                locString.Key = "Error_DeviceNotFound";
                locString.Add("TitleText", "Title_DeviceNotFound");
                locString.Add("ButtonText", "Button_Ok");
                MessageBox.Show(locString.ToString(), locString.GetString("TitleText"), MessageBoxButton.OK, MessageBoxImage.Warning);
            } else if (typeof(ResponseTimeoutException).IsInstanceOfType(exception)) {
                LocString locString = new LocString();
                locString.Key = "Response_Timeout_Exception_#";
                locString.Add("TitleText", "Title_DeviceErrorException");
                locString.Add("ButtonText", "Button_Ok");
                MessageBox.Show(locString.ToString(), locString.GetString("TitleText"), MessageBoxButton.OK, MessageBoxImage.Warning);
            } else if (typeof(ResponseErrorException).IsInstanceOfType(exception)) {
                // A response error shows the same message and title keys as a general device
                // error.
                LocString locString = new LocString();
                locString.Key = "Error_DeviceErrorException";
                locString.Add("TitleText", "Title_DeviceErrorException");
                locString.Add("ButtonText", "Button_Ok");
                MessageBox.Show(locString.ToString(), locString.GetString("TitleText"), MessageBoxButton.OK, MessageBoxImage.Warning);
            } else if (typeof(DeviceInitializationException).IsInstanceOfType(exception)) {
                LocString locString = new LocString();
                locString.Key = "Error_DeviceStartupError";
                locString.Add("TitleText", "Title_DeviceErrorException");
                locString.Add("ButtonText", "Button_Ok");
                MessageBox.Show(locString.ToString(), locString.GetString("TitleText"), MessageBoxButton.OK, MessageBoxImage.Warning);
            } else {
                ExceptionHelper.HandleException(exception);
            }
        }

        /// <summary>
        /// Event occured from the device.
        /// </summary>
        private void CoreManager_NewPhoneEvent(object sender, Device.Manager.PhoneEventArgs e) {
            // The order matters. The status is updated first, so NewPhoneEvent subscribers already
            // see the new PhoneStatus. The event is then re-raised to local subscribers, contact
            // lookup runs for incoming calls, and TAPI events are sent last.
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, string.Format("Device event: {0}", e.PhoneEvent.ToString()));
            }

            if (e.PhoneEvent is Device.Manager.PhoneStatusChangedEvent) {
                Device.Manager.PhoneStatusChangedEvent phoneStatusChangedEvent = (Device.Manager.PhoneStatusChangedEvent) e.PhoneEvent;
                this.HandlePhoneStatusChangedEvent(phoneStatusChangedEvent);
            }

            {
                // Copying the delegate to a local keeps the null check and the call consistent if
                // a handler unsubscribes between them.
                EventHandler<PhoneEventArgs> ev = NewPhoneEvent;
                if (ev != null) {
                    ev(this, new PhoneEventArgs(e.PhoneEvent));
                }
            }

            // This check is repeated further down; this one only starts the contact lookup, and
            // the later one builds the TAPI event.
            if (typeof(Device.Manager.IncommingCallEvent).IsInstanceOfType(e.PhoneEvent)) {
                Device.Manager.IncommingCallEvent command = (Device.Manager.IncommingCallEvent) e.PhoneEvent;
                this.HandleIncomingCallEvent(command);
            }

            // A disconnect is reported to TAPI as two state changes, Disconnected and then Idle,
            // with the same call id. Nothing is sent when the event carries no call.
            if (typeof(Device.Manager.CallDisconnectedEvent).IsInstanceOfType(e.PhoneEvent)) {
                Device.Manager.CallDisconnectedEvent command = (Device.Manager.CallDisconnectedEvent) e.PhoneEvent;
                if (command.Call != null) {
                    CallStateChangeEvent tapiEvent = new CallStateChangeEvent();
                    tapiEvent.CallId = command.Call.Id;
                    // This id is replaced on each copy sent by HandlePhoneEventWithDeviceId.
                    tapiEvent.DeviceId = (int) GetPhoneEventDeviceId(command.Call);
                    tapiEvent.State = Tapi.Interface.Events.CallState.Disconnected;
                    this.HandlePhoneEventWithDeviceId(tapiEvent);
                    tapiEvent = new CallStateChangeEvent();
                    tapiEvent.CallId = command.Call.Id;
                    tapiEvent.DeviceId = (int) GetPhoneEventDeviceId(command.Call);
                    tapiEvent.State = Tapi.Interface.Events.CallState.Idle;
                    this.HandlePhoneEventWithDeviceId(tapiEvent);
                }
            } else if (typeof(Device.Manager.IncommingCallEvent).IsInstanceOfType(e.PhoneEvent)) {
                Device.Manager.IncommingCallEvent command = (Device.Manager.IncommingCallEvent) e.PhoneEvent;

                string callerNumber;
                string calledNumber;
                string callerName;
                string calledName;
                // For internal calls the numbers are device numbers. Names are found by matching
                // the UserDevice enum value as decimal text, so a calling number "21" matches the
                // device whose UserDevice is 21. An unmatched number gives an empty name.
                if (command.Call.CallType == CallType.Internal) {
                    callerNumber = command.Call.CallingNumber;
                    calledNumber = command.Call.CalledNumber;
                    // The configuration is reloaded before each lookup, so devices renamed since
                    // startup are picked up.
                    DeviceConfiguration.Current.Reload();
                    DeviceInfo callerDevice = DeviceConfiguration.Current.Devices.FirstOrDefault(d => ((int)d.UserDevice).ToString() == command.Call.CallingNumber);
                    DeviceInfo calledDevice = DeviceConfiguration.Current.Devices.FirstOrDefault(d => ((int)d.UserDevice).ToString() == command.Call.CalledNumber);
                    callerName = callerDevice != null ? callerDevice.Name : "";
                    calledName = calledDevice != null ? calledDevice.Name : "";
                } else {
                    // For external calls, the caller name comes from contacts and the called name
                    // from the MSN entry. Both lookups use the raw numbers, before normalization.
                    PhoneNumber phoneNumber = ContactManager.Current.FindPhoneNumber(command.Call.CallingNumber);
                    callerName = phoneNumber != null ? phoneNumber.DisplayName : "";
                    DeviceConfiguration.Current.Reload();
                    MsnConfiguration msn = DeviceConfiguration.Current.Msns.FirstOrDefault(m => m.Number == command.Call.CalledNumber);
                    calledName = msn != null ? msn.Name : "";
                    callerNumber = command.Call.CallingNumber;
                    calledNumber = command.Call.CalledNumber;
                    // Caller and called numbers are normalized by the same dial-setting rule used
                    // for outgoing TAPI commands.
                    if (AppState.Current.GetSetting<TapiSettings>().ApplyCallItDialSettings) {
                        callerNumber = PhoneNumber.NormalizedFromNational(AppState.NationalCode, callerNumber);
                        calledNumber = PhoneNumber.NormalizedFromNational(AppState.NationalCode, calledNumber);
                    } else {
                        callerNumber = PhoneNumber.NormalizedFromLocal(AppState.NationalCode, callerNumber);
                        calledNumber = PhoneNumber.NormalizedFromLocal(AppState.NationalCode, calledNumber);
                    }
                    // Only the caller number gets this further TAPI-specific normalization; the
                    // called number stays in the format produced above.
                    callerNumber = PhoneNumber.NormalizedForTapi(AppState.NationalCode, callerNumber);
                }

                IncomingCallEvent tapiEvent = new IncomingCallEvent();
                tapiEvent.CallId = command.Call.Id;
                tapiEvent.DeviceId = (int) GetPhoneEventDeviceId(command.Call);
                tapiEvent.CallerNumber = callerNumber;
                tapiEvent.CallerName = callerName;
                tapiEvent.CalledNumber = calledNumber;
                tapiEvent.CalledName = calledName;
                tapiEvent.IsInternal = command.Call.CallType == CallType.Internal;
                this.HandlePhoneEventWithDeviceId(tapiEvent);
            }
        }

        /// <summary>
        /// Translates the device id of a call.
        /// </summary>
        /// <returns></returns>
        private UserDevice GetPhoneEventDeviceId(Device.Controller.Call d) {
            // A nonzero DeviceId on the call wins. Otherwise the call is matched by Id against any
            // non-idle line. For example, a call with Id 7 and DeviceId 0, while Line2 is
            // Connected holding call 7 on device 22, yields 22. With no match the result is
            // UserDevice.None.
            if (d.DeviceId != 0) {
                return d.DeviceId;
            }
            if (this.PhoneStatus.Line1.State != Device.Manager.LineState.Idle) {
                if (this.PhoneStatus.Line1.Call != null) {
                    if (this.PhoneStatus.Line1.Call.Id == d.Id) {
                        return this.PhoneStatus.Line1.Call.DeviceId;
                    }
                }
            }
            if (this.PhoneStatus.Line2.State != Device.Manager.LineState.Idle) {
                if (this.PhoneStatus.Line2.Call != null) {
                    if (this.PhoneStatus.Line2.Call.Id == d.Id) {
                        return this.PhoneStatus.Line2.Call.DeviceId;
                    }
                }
            }
            return UserDevice.None;
        }

        /// <summary>
        /// The phone manager incomming command.
        /// </summary>
        private void HandlePhoneStatusChangedEvent(Device.Manager.PhoneStatusChangedEvent d) {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, string.Format("HandlePhoneStatusChange: {0}", d.ToString()));
            }

            // The whole snapshot is replaced, and the setter raises PropertyChanged for bound
            // views.
            this.PhoneStatus = d.PhoneStatus;

            // An event is sent for every line that holds a call, whatever its state, including
            // Idle. Line1 is reported before Line2.
            if (this.PhoneStatus.Line1.Call != null) {
                CallStateChangeEvent ev = new CallStateChangeEvent();
                ev.CallId = this.PhoneStatus.Line1.Call.Id;
                ev.DeviceId = (int) this.PhoneStatus.Line1.Call.DeviceId;
                // The line state is translated to a TAPI call state; an unmapped state throws
                // here, before NewPhoneEvent is raised.
                ev.State = CallStateFromLineState(this.PhoneStatus.Line1.State);

                this.HandlePhoneEventWithDeviceId(ev);
            }

            if (this.PhoneStatus.Line2.Call != null) {
                CallStateChangeEvent ev = new CallStateChangeEvent();
                ev.CallId = this.PhoneStatus.Line2.Call.Id;
                ev.DeviceId = (int) this.PhoneStatus.Line2.Call.DeviceId;
                ev.State = CallStateFromLineState(this.PhoneStatus.Line2.State);

                this.HandlePhoneEventWithDeviceId(ev);
            }
        }

        /// <summary>
        /// Sends the event to each device that is served by TAPI.
        /// </summary>
        private void HandlePhoneEventWithDeviceId(PhoneEventWithDeviceId d) {
            // Targets are the enabled phone-type devices from the configuration as it stands now,
            // without a reload. For example, an enabled device whose type is not among the four
            // excluded types gets one event, while a disabled device or a PC device gets none.
            var deviceIds = DeviceConfiguration.Current.Devices.Where(FilterDevicesPhone).Select(DeviceIdSelector).ToList();

            foreach (int id in deviceIds) {
                // Each target gets its own clone, so setting DeviceId for one device does not
                // change the event already sent to another.
                var x = d.Clone();
                x.DeviceId = id;
                this.TapiInterfaceManager.TriggerEvent(x);
            }
        }

        /// <summary>
        /// The mapping is Idle to Idle, Alerting to Originate, Dialing to Dialtone, Busy to Busy,
        /// Connected to Connected, and OnHold to Onhold. Any other value throws
        /// NotSupportedException.
        /// </summary>
        private CallState CallStateFromLineState(Device.Manager.LineState d) {
            switch (d) {
                case Device.Manager.LineState.Idle:
                    return CallState.Idle;
                case Device.Manager.LineState.Alerting:
                    return CallState.Originate;
                case Device.Manager.LineState.Dialing:
                    return CallState.Dialtone;
                case Device.Manager.LineState.Busy:
                    return CallState.Busy;
                case Device.Manager.LineState.Connected:
                    return CallState.Connected;
                case Device.Manager.LineState.OnHold:
                    return CallState.Onhold;
                default:
                    throw new NotSupportedException("LinState must be one of 0,1,2,3,4,5");
            }
        }

        /// <summary>
        /// Triggered on incoming call.
        /// </summary>
        private void HandleIncomingCallEvent(Device.Manager.IncommingCallEvent d) {
            // Only voice calls start a contact lookup; internal and data calls return at once.
            if (d.Call.CallType != CallType.Voice) {
                return;
            }

            // The raw calling number is used, before any TAPI normalization.
            ContactManager.Current.CrawlContactIfNotExists(d.Call.CallingNumber);
        }

        /// <summary>
        /// Wraps the action in an AsyncOperation and registers HandleException as a failure
        /// callback before returning. Callers then add only their own OnComplete or Failed
        /// callbacks, and a failed device call reaches both those callbacks and the shared message
        /// box.
        /// </summary>
        public static AsyncOperation DoAsyncWithExceptionHandling(Action<AsyncOperation> action) {
            AsyncOperation result = new AsyncOperation(action);
            result.Failed(delegate { HandleException(result.Exception); });
            return result;
        }

        /// <summary>
        /// The generic form works the same way, but the action's return value becomes the
        /// operation's Result, as Call uses it.
        /// </summary>
        public static AsyncOperation<T> DoAsyncWithExceptionHandling<T>(Func<AsyncOperation, T> action) {
            AsyncOperation<T> result = new AsyncOperation<T>(action);
            result.Failed(delegate { HandleException(result.Exception); });
            return result;
        }

        /// <summary>
        /// Stops the device activity on shutdown - call on application exit.
        /// </summary>
        public void Close() {
            // Only the core manager is closed here; the power event stays subscribed until Dispose
            // runs.
            this.coreManager.Close();
        }

        /// <summary>
        /// Disposes the phone manager and its objects.
        /// </summary>
        public void Dispose() {
            // Workaround for the Telekom Speedport W-901 Bug after hibernate of the OS.
            SystemEvents.PowerModeChanged -= this.SystemEvents_PowerModeChanged;

            // An exception from disposing the core manager is logged as a warning and swallowed,
            // so Dispose does not throw from this step.
            try {
                this.coreManager.Dispose();
            } catch (Exception ex) {
                if (logger.IsWarnEnabled) {
                    logger.Log(LogLevel.Warn, string.Format("Error while closing device: {0}", ex.ToString()));
                }
            }
        }

        /// <summary>
        /// Initializes the PhoneManager. Returns true on success.
        /// </summary>
        /// <returns></returns>
        public bool Initialize() {
            if (logger.IsTraceEnabled) {
                logger.Log(LogLevel.Trace, "PhoneManager.Initialize");
            }

            // Only DeviceInitializationException is caught and turned into false, and in that case
            // TAPI is never initialized. Other exception types from the core manager propagate to
            // the caller.
            try {
                this.coreManager.Initialize();
            } catch (DeviceInitializationException ex) {
                ExceptionHelper.LogException(ex);
                return false;
            }

            // A TAPI failure is only logged and Initialize still returns true, so true means the
            // device started, not that TAPI did.
            try {
                this.tapiInterfaceManager.Initialize();
            } catch (Exception ex) {
                if (logger.IsErrorEnabled) {
                    logger.Log(LogLevel.Error, string.Format("Error while initializing TAPI: {0}", ex.ToString()));
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps enabled devices except mobile phones, PCs, fax devices and PC phones; disabled
        /// devices are always excluded.
        /// </summary>
        private static bool FilterDevicesPhone(DeviceInfo d) {
            if (d.IsEnabled) {
                if (d.PhoneDevice == Device.Controller.PhoneDevice.MobilePhone
                    || d.PhoneDevice == Device.Controller.PhoneDevice.PC
                    || d.PhoneDevice == Device.Controller.PhoneDevice.Fax
                    || d.PhoneDevice == Device.Controller.PhoneDevice.PCPhone) {
                    return (false);
                } else {
                    return (true);
                }
            } else {
                return (false);
            }
        }

        /// <summary>
        /// The UserDevice enum's integer value is used as the TAPI device id, the same number text
        /// matched for internal-call names.
        /// </summary>
        private static int DeviceIdSelector(DeviceInfo d) {
            return (int)d.UserDevice;
        }
    }
}
