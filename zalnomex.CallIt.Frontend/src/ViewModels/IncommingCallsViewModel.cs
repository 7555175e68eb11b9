/*
 * Tracks incoming calls for a view. Phone events from the PhoneManager are moved onto the UI
 * thread, where a ringing call becomes CurrentCall and is put at the top of RecentCalls. Later
 * call-log or call-connected events update that call's flags and the State string. Notes typed by
 * the user are copied into the current call and written to the matching CallLog row once a call
 * log id is known. Automatic rejection settings decide whether updates are skipped, which balloon
 * title is shown and whether the dialog is suppressed. Initialize must be called to receive phone
 * events, while the data-change subscription starts in the constructor; Dispose removes all three
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

using NLog;

using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Frontend.Components;
using zalnomex.CallIt.Frontend.Components.Mvvm;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Frontend.Modules;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Action;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Backend;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Localization;
using zalnomex.CallIt.Shared.Phone;
using PhoneManager = zalnomex.CallIt.Frontend.Tools.PhoneManager;
using PhoneEventArgs = zalnomex.CallIt.Frontend.Tools.PhoneEventArgs;


namespace zalnomex.CallIt.Frontend.ViewModels
{
    public class IncommingCallsViewModel : ViewModelBase
    {
        #region Fields

        private static readonly Logger _Logger;

        /// <summary>
        /// Read once at construction; every rejection check passes these settings to
        /// AutomaticCallRejectionModule together with a caller number.
        /// </summary>
        private readonly AutomaticCallRejectionSettings _Automatic;
        private readonly PhoneManager _PhoneManager;
        private readonly IncommingCallsViewSettings _Settings;
        /// <summary>
        /// Null until the first incoming call event, and most methods return early or do nothing
        /// while it is null.
        /// </summary>
        private IncommingCallViewModel _CurrentCall;
        private Contact _CurrentCallContact;
        private string _Notes;
        private ObservableCollection<IncommingCallViewModel> _RecentCalls;
        private string _State;

        #endregion

        #region Constructors

        static IncommingCallsViewModel()
        {
            _Logger = LogManager.GetLogger("ui");
        }

        public IncommingCallsViewModel(PhoneManager phoneManager)
        {
            _PhoneManager = phoneManager;
            _RecentCalls = new ObservableCollection<IncommingCallViewModel>();
            _State = "Idle";

            _Settings = ConfigurationManager.Default.GetSetting<IncommingCallsViewSettings>();
            _Automatic = ConfigurationManager.Default.GetSetting<AutomaticCallRejectionSettings>();

            // Subscribed in the constructor rather than in Initialize, so data changes are seen
            // even before Initialize runs; Dispose removes it.
            DataService.DataChanged += OnDataChanged;
        }

        #endregion

        #region Properties

        public List<String> CallDeflectionToNumbers
        {
            get { return _Settings.DeflectCallToNumbers; }
        }

        public Boolean CanPickupCall
        {
            // No change notification is raised for this property, so WPF commands that use it are
            // refreshed through InvalidateRequerySuggested in OnPhoneManagerPropertyChanged.
            get { return Device.Controller.DeviceController.Current.IsReady && _CurrentCall != null && _CurrentCall.IsEnded == false && _CurrentCall.IsBusy == false; }
        }

        public IncommingCallViewModel CurrentCall
        {
            get
            {
                return _CurrentCall;
            }

            set
            {
                // Reference comparison: assigning the same view model again raises no
                // PropertyChanged.
                if (value != _CurrentCall)
                {
                    _CurrentCall = value;
                    OnPropertyChanged("CurrentCall");
                }
            }
        }

        public Contact CurrentCallContact
        {
            get
            {
                return _CurrentCallContact;
            }

            set
            {
                if (value != _CurrentCallContact)
                {
                    _CurrentCallContact = value;
                    OnPropertyChanged("CurrentCallContact");
                }
            }
        }

        public String Notes
        {
            get
            {
                return _Notes;
            }

            set
            {
                if (value != _Notes)
                {
                    _Notes = value;
                    OnPropertyChanged("Notes");

                    // Copying into the current call keeps the text with its entry in RecentCalls;
                    // with no current call the text is only held here.
                    if (_CurrentCall != null)
                    {
                        _CurrentCall.Notes = _Notes;
                    }
                }
            }
        }

        public ObservableCollection<IncommingCallViewModel> RecentCalls
        {
            get
            {
                return _RecentCalls;
            }

            set
            {
                if (value != _RecentCalls)
                {
                    _RecentCalls = value;
                    OnPropertyChanged("RecentCalls");
                }
            }
        }

        public IncommingCallsViewSettings Settings
        {
            get
            {
                return _Settings;
            }
        }

        public String State
        {
            get
            {
                return _State;
            }

            set
            {
                if (value != _State)
                {
                    _State = value;
                    OnPropertyChanged("State");
                    // StateImage is announced with State so bindings that depend on the state
                    // re-read it.
                    OnPropertyChanged("StateImage");
                }
            }
        }

        #endregion

        #region Methods

        public Boolean CanDeflectCall(String toNumber)
        {
            if (_CurrentCall != null)
            {
                if ((_CurrentCall.Call.IsIncomming && _CurrentCall.IsEnded == false))
                {
                    if (_PhoneManager.PhoneStatus.Line1.State != LineState.Alerting)
                    {
                        return (_PhoneManager.PhoneStatus.Line2.State == LineState.Alerting);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same rule as CanDeflectCall: an incoming, unfinished current call and at least one
        /// alerting line.
        /// </summary>
        public Boolean CanRejectCall()
        {
            if (_CurrentCall != null)
            {
                if ((_CurrentCall.Call.IsIncomming && _CurrentCall.IsEnded == false))
                {
                    if (_PhoneManager.PhoneStatus.Line1.State != LineState.Alerting)
                    {
                        return (_PhoneManager.PhoneStatus.Line2.State == LineState.Alerting);
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Same rule as CanRejectCall.
        /// </summary>
        public Boolean CanRejectCallerPermanent()
        {
            if (_CurrentCall != null)
            {
                if ((_CurrentCall.Call.IsIncomming && _CurrentCall.IsEnded == false))
                {
                    if (_PhoneManager.PhoneStatus.Line1.State != LineState.Alerting)
                    {
                        return (_PhoneManager.PhoneStatus.Line2.State == LineState.Alerting);
                    }

                    return true;
                }
            }

            return false;
        }

        public void DeflectCall(String toNumber)
        {
            EnterpriseEditionFeatureNoticeWindow.Show();
        }

        public override void Dispose()
        {
            _PhoneManager.NewPhoneEvent -= OnPhoneEventReceived;
            _PhoneManager.PropertyChanged -= OnPhoneManagerPropertyChanged;
            DataService.DataChanged -= OnDataChanged;
        }

        public override void Initialize()
        {
            _PhoneManager.NewPhoneEvent += OnPhoneEventReceived;
            _PhoneManager.PropertyChanged += OnPhoneManagerPropertyChanged;
        }

        /// <summary>
        /// Expects CurrentCall to be non-null, which CanPickupCall checks before a command would
        /// call this.
        /// </summary>
        public void PickupCall()
        {
            AsyncOperation _AsyncOperation = _PhoneManager.PickupCall(CurrentCall.Call.Id);
        }

        public void RejectCall()
        {
            // State is set before the reject request is sent, so the view shows Idle at once,
            // however the returned operation ends.
            State = "Idle";

            AsyncOperation _AsyncOperation = _PhoneManager.RejectCall(_CurrentCall.Call);
        }

        public void RejectCallerPermanent()
        {
            EnterpriseEditionFeatureNoticeWindow.Show();
        }

        /// <summary>
        /// Returns without saving while there is no current call or no CallLogId; the id is set
        /// only in OnPhoneCallLogEvent, which then calls this method, so notes typed while ringing
        /// are stored at that point.
        /// </summary>
        public void SaveNotes()
        {
            if (_CurrentCall != null)
            {
                Guid? _CallLogId = _CurrentCall.CallLogId;

                if (_CallLogId == null)
                {
                    return;
                }

                // A new DataService is created and disposed for each save; if no CallLog row has
                // the id, nothing is written.
                using (DataService _Service = DataService.Create())
                {
                    CallLog _Item = _Service.CreateQuery<CallLog>().FirstOrDefault(x => x.Id == _CurrentCall.CallLogId.Value);

                    if (_Item != null)
                    {
                        _Item.Notes = Notes;
                        _Service.SaveChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Marks the current call as finished when a connected event arrives, unless automatic
        /// rejection is enabled and the caller matches, in which case the call's flags and State
        /// stay as they are.
        /// </summary>
        private void OnPhoneCallConnected()
        {
            if (_CurrentCall == null)
            {
                return;
            }

            Boolean _ShouldHandleCall = AutomaticCallRejectionModule.ShouldCallBeRejected(_Automatic, _CurrentCall.Call.CallingNumber);

            if (_Automatic.IsEnabled)
            {
                if (_ShouldHandleCall)
                {
                    return;
                }
            }

            _CurrentCall.IsRinging = false;
            _CurrentCall.IsBusy = false;
            _CurrentCall.IsEnded = true;

            // Reaching this with _ShouldHandleCall true is possible only when automatic rejection
            // is disabled. With the flags just set to not busy and ended, a non-matching caller
            // ends in Idle.
            if (_ShouldHandleCall)
            {
                State = "Handled";
            }
            else if (_CurrentCall.IsBusy)
            {
                State = "Busy";
            }
            else if (_CurrentCall.IsEnded)
            {
                State = "Idle";
            }

            SaveNotes();
        }

        /// <summary>
        /// Only CallLog and Contact changes matter here; the work runs on the UI thread because it
        /// updates bound properties and the tray icon.
        /// </summary>
        private void OnDataChanged(Object sender, DataChangedEventArgs e)
        {
            if (String.Equals(e.EntityType, "CallLog") || String.Equals(e.EntityType, "Contact"))
            {
                UiDispatcher.Invoke(delegate ()
                {
                    UpdateContact();

                    if (_Settings.ShowBalloonTip)
                    {
                        PushIncommingCallNotification();
                    }
                });
            }
        }

        /// <summary>
        /// Creates the view model for a new ringing call, shows it first in RecentCalls, resets
        /// notes and state, then decides whether to notify the user.
        /// </summary>
        private void OnPhoneCallIncommingEvent(IncommingCallEvent e)
        {
            CurrentCall = new IncommingCallViewModel { Call = e.Call, Date = DateTime.Now, From = e.Call.CallingNumber, To = e.Call.CalledNumber, IsNew = true, IsRinging = true };
            RecentCalls.Insert(0, CurrentCall);
            // Must come after CurrentCall is replaced: the Notes setter writes into the current
            // call, so clearing first would wipe the previous call's notes.
            Notes = null;
            State = "Ringing";
            UpdateContact();

            // Suppression is checked only after the call is added and the state is set, so a
            // rejected call still appears in RecentCalls but gets no balloon or dialog.
            if (AutomaticCallRejectionModule.ShouldCallBeRejected(_Automatic, e.Call.CallingNumber) && _Automatic.SupressIncommingCallsViewForRejectedCalls)
            {
                return;
            }

            if (_Settings.ShowBalloonTip)
            {
                PushIncommingCallNotification();
            }

            if (_Settings.ShowDialog)
            {
                NotifyView("IncommingCall");
            }
        }

        /// <summary>
        /// Applies a call log entry to the current call. Entries for other directions, or arriving
        /// with no current call, are ignored.
        /// </summary>
        private void OnPhoneCallLogEvent(CallLogEvent e)
        {
            CallLog _CallLog = e.CallLog;

            if (_CurrentCall == null)
            {
                return;
            }

            if (_CallLog.Direction != CallDirection.Incoming)
            {
                return;
            }

            Boolean _ShouldHandleCall = AutomaticCallRejectionModule.ShouldCallBeRejected(_Automatic, _CallLog.Number);

            if (_Automatic.IsEnabled)
            {
                if (_ShouldHandleCall)
                {
                    return;
                }
            }

            _CurrentCall.IsRinging = false;
            // Busy and ended come from the log entry. Example: IsBusy true gives Busy; IsBusy
            // false and IsEnded true gives Idle; both false leaves State as it was, such as
            // Ringing.
            _CurrentCall.IsBusy = _CallLog.IsBusy;
            _CurrentCall.IsEnded = _CallLog.IsEnded;

            if (_ShouldHandleCall)
            {
                State = "Handled";
            }
            else if (_CurrentCall.IsBusy)
            {
                State = "Busy";
            }
            else if (_CurrentCall.IsEnded)
            {
                State = "Idle";
            }

            // Set before SaveNotes, which needs the id to find the CallLog row.
            _CurrentCall.CallLogId = new Guid?(e.CallLog.Id);

            SaveNotes();
        }

        private void OnPhoneEventReceived(Object sender, PhoneEventArgs e)
        {
            // The three checks are independent ifs, not else-ifs, and run inside one UI-thread
            // invoke; connected events are acted on only while the device controller reports
            // ready.
            UiDispatcher.Invoke(delegate ()
            {
                if (e.Event is IncommingCallEvent)
                {
                    OnPhoneCallIncommingEvent(e.Event as IncommingCallEvent);
                }

                if (e.Event is CallLogEvent)
                {
                    OnPhoneCallLogEvent(e.Event as CallLogEvent);
                }

                if (Device.Controller.DeviceController.Current.IsReady)
                {
                    if (e.Event is CallConnectedEvent)
                    {
                        OnPhoneCallConnected();
                    }
                }
            });
        }

        private void OnPhoneManagerPropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any PhoneManager property change, such as a line state used by CanRejectCall, makes
            // WPF re-evaluate command CanExecute on the UI thread.
            UiDispatcher.Invoke(new Action(CommandManager.InvalidateRequerySuggested));
        }

        /// <summary>
        /// Shows a balloon only when the tray icon is visible and a current call exists.
        /// </summary>
        private void PushIncommingCallNotification()
        {
            if (ApplicationNotificationIcon.Current.Visible == true)
            {
                if (_CurrentCall != null)
                {
                    PushIncommingCallNotification(_CurrentCall);
                }
            }
        }

        /// <summary>
        /// Both branches build the same balloon and differ only in the title key, Automatic for
        /// callers matched by the rejection rules and Manual otherwise. The timeout is
        /// TimeSpanBetweenUpdates in milliseconds, so a 5 second setting gives 5000. The text fills
        /// the description format with the caller's display name, the called number's display name
        /// and the current time.
        /// </summary>
        private void PushIncommingCallNotification(IncommingCallViewModel current)
        {
            PhoneNumber _Number = ContactManager.Current.FindPhoneNumber(current.From);
            PhoneNumber _CalledNumber = ContactManager.Current.FindPhoneNumber(current.To);

            Boolean _ShouldHandleCall = AutomaticCallRejectionModule.ShouldCallBeRejected(_Automatic, current.From);

            if (_ShouldHandleCall)
            {
                ApplicationNotificationIcon _Forms = ApplicationNotificationIcon.Current;
                Int32 _TO = (Int32)_Settings.TimeSpanBetweenUpdates.TotalMilliseconds;

                LocString _LocString = new LocString();

                _LocString.Category = "Frontend.ControlIncommingCallsViewModel.Phone";
                _LocString.Key = "Frontend.ControlIncommingCallsViewModel.Automatic";
                _LocString.DefaultText = "Frontend.ControlIncommingCallsViewModel.Automatic";

                String _Type = (String)_LocString;

                LocString _UTS = new LocString();

                _UTS.Category = "Frontend.ControlIncommingCallsViewModel.ToastSubjectFormat";
                _UTS.Key = "Frontend.ControlIncommingCallsViewModel.ToastDescriptionFormat";
                _UTS.DefaultText = "Frontend.ControlIncommingCallsViewModel.ToastDescriptionFormat";

                _Forms.ShowBalloonTip(_TO, _Type, _UTS.Format(_Number.DisplayName, _CalledNumber.DisplayName, DateTime.Now.ToString("Frontend.ControlIncommingCallsViewModel.ToastDescriptionTimeFormat")), ToolTipIcon.Info);

                return;
            }
            else
            {
                ApplicationNotificationIcon _Forms = ApplicationNotificationIcon.Current;
                Int32 _TO = (Int32)_Settings.TimeSpanBetweenUpdates.TotalMilliseconds;

                LocString _LocString = new LocString();

                _LocString.Category = "Frontend.ControlIncommingCallsViewModel.Phone";
                _LocString.Key = "Frontend.ControlIncommingCallsViewModel.Manual";
                _LocString.DefaultText = "Frontend.ControlIncommingCallsViewModel.Manual";

                String _Type = (String)_LocString;

                LocString _UTS = new LocString();

                _UTS.Category = "Frontend.ControlIncommingCallsViewModel.ToastSubjectFormat";
                _UTS.Key = "Frontend.ControlIncommingCallsViewModel.ToastDescriptionFormat";
                _UTS.DefaultText = "Frontend.ControlIncommingCallsViewModel.ToastDescriptionFormat";

                _Forms.ShowBalloonTip(_TO, _Type, _UTS.Format(_Number.DisplayName, _CalledNumber.DisplayName, DateTime.Now.ToString("Frontend.ControlIncommingCallsViewModel.ToastDescriptionTimeFormat")), ToolTipIcon.Info);

                return;
            }
        }

        /// <summary>
        /// Called when a new call arrives and on CallLog or Contact data changes, so an edited
        /// contact shows without a new call; with no current call the contact is cleared.
        /// </summary>
        private void UpdateContact()
        {
            if (_CurrentCall == null)
            {
                CurrentCallContact = null;

                return;
            }

            CurrentCallContact = ContactManager.Current.FindContact(_CurrentCall.From);
        }

        #endregion
    }
}
