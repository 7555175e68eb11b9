/*
 * Wraps a device-layer phone manager for the WPF frontend. Call-control commands are forwarded to
 * the wrapped manager inside asynchronous operations, and any exception from them goes to one
 * shared handler that logs it and shows a warning box for known device errors. Events from the
 * wrapped manager come back through one handler in a fixed order: it first updates the bindable
 * PhoneStatus when the event is a status change, then re-raises the event to this class's
 * subscribers, and last opens a QuickTEL window for incoming QuickTEL calls. After the system
 * resumes from standby, the devices are reset five seconds later on a pool thread.
 */
using System;
using System.ComponentModel;
using Microsoft.Win32;
using NLog;
using zalnomex.CallIt.Device.Controller;
using zalnomex.CallIt.Device.Exceptions;
using System.Windows;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Device.Manager;
using System.Threading;
using LocString = zalnomex.CallIt.Shared.Localization.LocString;

namespace zalnomex.CallIt.Frontend.Tools
{
    /// <summary>
    /// Dispose removes the SystemEvents.PowerModeChanged subscription, because that static event
    /// would otherwise keep this instance reachable and go on resetting devices.
    /// </summary>
    public class PhoneManager : INotifyPropertyChanged, IDisposable
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Wrapped manager passed in by the constructor; every command, Close, Dispose and
        /// Initialize forward to it.
        /// </summary>
        private readonly Device.Manager.PhoneManager _phoneManager;

        /// <summary>
        /// Backing delegate for the explicit NewPhoneEvent accessors, invoked from
        /// OnPhoneManager_NewPhoneEvent.
        /// </summary>
        private EventHandler<PhoneEventArgs> _newPhoneEvent;
        /// <summary>
        /// Latest status snapshot; HandlePhoneStatusChanged replaces it whole on each status event
        /// rather than editing it in place.
        /// </summary>
        private Device.Manager.PhoneStatus _phoneStatus;

        private PropertyChangedEventHandler _propertyChanged;

        public PhoneManager(Device.Manager.PhoneManager coreManager)
        {
            _phoneManager = coreManager;
            _phoneManager.NewPhoneEvent += OnPhoneManager_NewPhoneEvent;

            // Starts with an empty status whose CurrentLine and PreviousLine are non-null, since
            // GetUserDevice reads their State without a null check.
            PhoneStatus = new Device.Manager.PhoneStatus();
            PhoneStatus.CurrentLine = new LineStatus();
            PhoneStatus.PreviousLine = new LineStatus();

            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = _propertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            logger.Trace("PowerModeChanged: {0}", e.Mode);
            // Only Resume triggers work; suspend and other modes are just logged.
            if (e.Mode == PowerModes.Resume)
            {
                logger.Trace("Resumed from standby");

                //reset devices 5s after resume
                ThreadPool.QueueUserWorkItem(o =>
                {
                    // The wait runs on a pool thread so the system events thread is not blocked;
                    // the returned operation is not awaited, and a failing reset reaches
                    // HandleException through DoAsyncWithExceptionHandling.
                    Thread.Sleep(5000);
                    Reset();
                });
            }
        }

        public event EventHandler<PhoneEventArgs> NewPhoneEvent { add { _newPhoneEvent += value; } remove { _newPhoneEvent -= value; } }

        private void OnPhoneManager_NewPhoneEvent(object sender, Device.Manager.PhoneEventArgs e)
        {
            logger.Trace("new phone event " + e.Event);

            // The status is stored before subscribers are notified, so a handler that reads
            // PhoneStatus for this same event already sees the new state.
            if (e.Event is PhoneStatusChangedEvent)
            {
                var phoneEvent = (PhoneStatusChangedEvent)e.Event;
                HandlePhoneStatusChanged(phoneEvent);
            }

            EventHandler<PhoneEventArgs> handler = _newPhoneEvent;
            if (handler != null)
                handler(this, new PhoneEventArgs(e.Event));

            // Runs after the subscribers, so the QuickTEL window opens only once they have handled
            // the event.
            if (e.Event is IncommingCallEvent)
                HandleIncommingCall((IncommingCallEvent)e.Event);
        }

        /// <summary>
        /// Returns the call's own device when it is nonzero; otherwise looks for a call with the
        /// same Callid on the current line, then on the previous line, skipping idle lines, and
        /// returns 0 if none match. Example: a call with device 0 and Callid 7 while the current
        /// line is busy with call 7 showing device X returns X.
        /// </summary>
        private UserDevice GetUserDevice(Call call)
        {
            if (call.DisplayedUserDevice != 0)
                return call.DisplayedUserDevice;

            if (PhoneStatus.CurrentLine.State != LineState.Idle)
            {
                if (PhoneStatus.CurrentLine.Call != null)
                {
                    if (PhoneStatus.CurrentLine.Call.Callid == call.Callid)
                        return PhoneStatus.CurrentLine.Call.DisplayedUserDevice;
                }
            }

            if (PhoneStatus.PreviousLine.State != LineState.Idle)
            {
                if (PhoneStatus.PreviousLine.Call != null)
                {
                    if (PhoneStatus.PreviousLine.Call.Callid == call.Callid)
                        return PhoneStatus.PreviousLine.Call.DisplayedUserDevice;
                }
            }

            return 0;
        }


        /// <summary>
        /// The returned operation yields the Call object produced by the wrapped manager.
        /// </summary>
        public AsyncOperation<Device.Controller.Call> Call(string number, UserDevice device, bool suppressCallerId, byte? outgoingMsnIndex, CallType callType, bool isTapiCall = false)
        {
            logger.Trace("Preparing to call number '{0}' on device '{1}'", number, device);

            //if (call is TAPI call --> Do not change call number for quicktels (will be changed on CoreDevice because of Windows call status)
            //if call is Phone call --> Change call number for quicktels
            if (!isTapiCall && callType == CallType.QuickTEL)
            {
                number = App.CountrySettings.RemoveIntNatPrefix(number);
                logger.Trace("   NoIntNatPrefix: {0}", number);
            }

            return DoAsyncWithExceptionHandling(op => _phoneManager.Call(device, number, suppressCallerId, outgoingMsnIndex, callType));
        }

        public AsyncOperation Hangup()
        {
            logger.Trace("Hanging up call");

            return DoAsyncWithExceptionHandling(op => _phoneManager.Hangup());
        }

        public AsyncOperation TransferCallInternal(string toNumber)
        {
            logger.Trace("Preparing to transfer call");

            return DoAsyncWithExceptionHandling(op => _phoneManager.TransferCallInternal(toNumber));
        }

        public AsyncOperation PickupCall(int callId)
        {
            logger.Trace("Preparing to pickup call");

            return DoAsyncWithExceptionHandling(op => _phoneManager.PickupCall(callId));
        }

        public AsyncOperation RejectCall(Call call)
        {
            logger.Trace("Preparing to reject call");

            return DoAsyncWithExceptionHandling(op => _phoneManager.RejectCall(call));
        }

        public AsyncOperation DeflectCall(int callId, string number)
        {
            logger.Trace("Preparing tp dflect call");

            return DoAsyncWithExceptionHandling(op => _phoneManager.DeflectCall(callId, number));
        }

        public AsyncOperation SetCallForwarding(string msnNumber, byte msnIndex, bool activateCallForwarding, CallForwardMode callForwardMode, string forwardToNumber)
        {
            return DoAsyncWithExceptionHandling(op => _phoneManager.SetCallForwarding(msnNumber, msnIndex, activateCallForwarding, callForwardMode, forwardToNumber));
        }

        public AsyncOperation SwitchLine()
        {
            logger.Trace("Switching line");

            return DoAsyncWithExceptionHandling(op => _phoneManager.SwitchLine());
        }

        public AsyncOperation StartPagingCall()
        {
            return DoAsyncWithExceptionHandling(op => _phoneManager.StartPagingCall());
        }

        public AsyncOperation DialDTMF(string number)
        {
            logger.Trace("Dial DTMF: {0}", number);

            return DoAsyncWithExceptionHandling(op => _phoneManager.DialDTMF(number));
        }

        public AsyncOperation HoldCall()
        {
            return DoAsyncWithExceptionHandling(op => _phoneManager.HoldCall());
        }

        public AsyncOperation UnholdCall()
        {
            return DoAsyncWithExceptionHandling(op => _phoneManager.UnholdCall());
        }

        public AsyncOperation StartConference()
        {
            logger.Trace("StartConference");

            return DoAsyncWithExceptionHandling(op => _phoneManager.StartConference());
        }

        public AsyncOperation StopConference()
        {
            logger.Trace("StopConference");

            return DoAsyncWithExceptionHandling(op => _phoneManager.StopConference());
        }

        public AsyncOperation Reset()
        {
            return DoAsyncWithExceptionHandling(op => _phoneManager.Reset());
        }

        /// <summary>
        /// Every exception is logged first. Six device exception types are then tried in order, and
        /// the first match shows a warning box with its message key and returns.
        /// DeviceErrorException and ResponseErrorException both map to DeviceNotLoaded, and all six
        /// share the caption key Title.Error. Any other exception goes to
        /// App.ShowUnhandledException.
        /// </summary>
        public static void HandleException(Exception exception)
        {
            App.LogException(exception);

            if (exception is DeviceNotAliveException)
            {
                // The same key is set for German, English and French.
                LocString message = new LocString();
                message.German = "DeviceNotAlive";
                message.English = "DeviceNotAlive";
                message.French = "DeviceNotAlive";
                string text = message.ToString();

                LocString caption = new LocString();
                caption.German = "Title.Error";
                caption.English = "Title.Error";
                caption.French = "Title.Error";
                var result = MessageBox.Show(text, caption.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (exception is DeviceErrorException)
            {
                LocString message = new LocString();
                message.German = "DeviceNotLoaded";
                message.English = "DeviceNotLoaded";
                message.French = "DeviceNotLoaded";
                string text = message.ToString();

                LocString caption = new LocString();
                caption.German = "Title.Error";
                caption.English = "Title.Error";
                caption.French = "Title.Error";
                var result = MessageBox.Show(text, caption.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (exception is DeviceNotFoundException)
            {
                LocString message = new LocString();
                message.German = "DeviceNotFound";
                message.English = "DeviceNotFound";
                message.French = "DeviceNotFound";
                string text = message.ToString();

                LocString caption = new LocString();
                caption.German = "Title.Error";
                caption.English = "Title.Error";
                caption.French = "Title.Error";
                var result = MessageBox.Show(text, caption.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (exception is ResponseTimeoutException)
            {
                LocString message = new LocString();
                message.German = "ResponseTimeout";
                message.English = "ResponseTimeout";
                message.French = "ResponseTimeout";
                string text = message.ToString();

                LocString caption = new LocString();
                caption.German = "Title.Error";
                caption.English = "Title.Error";
                caption.French = "Title.Error";
                var result = MessageBox.Show(text, caption.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (exception is ResponseErrorException)
            {
                LocString message = new LocString();
                message.German = "DeviceNotLoaded";
                message.English = "DeviceNotLoaded";
                message.French = "DeviceNotLoaded";
                string text = message.ToString();

                LocString caption = new LocString();
                caption.German = "Title.Error";
                caption.English = "Title.Error";
                caption.French = "Title.Error";
                var result = MessageBox.Show(text, caption.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            if (exception is DeviceInitializationException)
            {
                LocString message = new LocString();
                message.German = "DeviceInitialization";
                message.English = "DeviceInitialization";
                message.French = "DeviceInitialization";
                string text = message.ToString();

                LocString caption = new LocString();
                caption.German = "Title.Error";
                caption.English = "Title.Error";
                caption.French = "Title.Error";
                var result = MessageBox.Show(text, caption.ToString(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            App.ShowUnhandledException(exception);
        }

        /// <summary>
        /// Incoming calls of any other type are ignored here; for QuickTEL the window is opened for
        /// the call's source MSN.
        /// </summary>
        private void HandleIncommingCall(IncommingCallEvent evt)
        {
            if (evt.Call.CallType != CallType.QuickTEL)
                return;

            App.Current.ShowQuickTELWindow(evt.Call.SourceMSN);
        }

        private void HandlePhoneStatusChanged(PhoneStatusChangedEvent evt)
        {
            logger.Trace("{0}", evt);


            // Assigning through the property raises PropertyChanged so bound views refresh.
            PhoneStatus = evt.PhoneStatus;
        }

        /// <summary>
        /// Starts the action through Async.Do and attaches an exception callback that passes the
        /// operation's own Exception to HandleException. It returns the original operation, not the
        /// one from OnException, so callers attach their own continuations to the running work.
        /// </summary>
        public static AsyncOperation DoAsyncWithExceptionHandling(Action<AsyncOperation> action)
        {
            var asyncOperation = Async.Do(action);
            AsyncOperation op = asyncOperation.OnException(() => HandleException(asyncOperation.Exception));

            return asyncOperation;
        }

        /// <summary>
        /// Same as the non-generic overload, but the operation carries the action's result of type
        /// T, as Call uses for its Call result.
        /// </summary>
        public static AsyncOperation<T> DoAsyncWithExceptionHandling<T>(Func<AsyncOperation, T> action)
        {
            var asyncOperation = Async.Do(action);

            var op = asyncOperation.OnException(() => HandleException(asyncOperation.Exception));

            return asyncOperation;
        }

        public PhoneStatus PhoneStatus
        {
            get { return _phoneStatus; }
            // PropertyChanged is raised on every assignment, even when the same object is set
            // again.
            set { _phoneStatus = value; OnPropertyChanged("PhoneStatus"); }
        }

        /// <summary>
        /// Only forwards to the wrapped manager; unlike Dispose, it leaves the power-mode
        /// subscription in place.
        /// </summary>
        public void Close()
        {
            _phoneManager.Close();
        }

        public void Dispose()
        {
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;

            // An exception from disposing the wrapped manager is logged as a warning and not
            // rethrown, so Dispose itself does not throw from this call.
            try
            {
                _phoneManager.Dispose();
            }
            catch (Exception ex)
            {
                logger.Warn("Warning {0} on dispose.", ex);
            }
        }

        /// <summary>
        /// A DeviceInitializationException is logged and reported as false instead of being thrown;
        /// any other exception from the wrapped Initialize propagates to the caller.
        /// </summary>
        public bool Initialize()
        {
            logger.Trace("Initialize...");

            try
            {
                _phoneManager.Initialize();
                return true;
            }
            catch (DeviceInitializationException ex)
            {
                App.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Explicit accessors store subscribers in _propertyChanged, which OnPropertyChanged reads.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged { add { _propertyChanged += value; } remove { _propertyChanged -= value; } }
    }
}
