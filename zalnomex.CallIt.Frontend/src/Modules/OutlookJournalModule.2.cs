using System;
using Microsoft.Office.Interop.Outlook;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Phone;
using zalnomex.CallIt.Frontend.Outlook;
 
namespace zalnomex.CallIt.Frontend.Modules {
	/// <summary>
	/// Keeps at most one open journal entry, from ring or connect until the call log for that call
	/// arrives.
	/// </summary>
	public class OutlookJournalModule : IModule, IDisposable {
		private static readonly Logger logger = LogManager.GetLogger("OutlookJournalModule");
		private JournalItem journalItem;
		private OutlookJournalSettings settings;

		/// <summary>
		/// Gets called upon initialisation of the module.
		/// </summary>
		public void Initialize() {
			settings = Configuration.ConfigurationManager.Instance.GetSetting<OutlookJournalSettings>();
		}

		/// <summary>
		/// Gets called by the modulemanager if the modules CanProcessEvent method returns true.
		/// </summary>
		/// <param name="event">The device event.</param>
		public void ProcessEvent(PhoneEvent @event) {
			if (!OutlookManager.Current.IsOutlookAvailable || !settings.IsEnabled)
				return;
			if (@event is IncommingCallEvent)
				EventBus_IncommingCall((IncommingCallEvent)@event);
			if (@event is CallConnectedEvent)
				EventBus_CallConnected((CallConnectedEvent)@event);
			if (@event is CallLogEvent)
				EventBus_CallLog((CallLogEvent)@event);
		}

		/// <summary>
		/// Gets called on each device event, returns false if this module won't need access to this type of event.
		/// </summary>
		/// <param name="event">The device event.</param>
		/// <returns>Returns false if this module won't need access to this type of event.</returns>
		public Boolean CanProcessEvent(PhoneEvent @event) {
			return @event is IncommingCallEvent || @event is CallConnectedEvent || @event is CallLogEvent;
		}

		#region Function Create Journal Entry
		private void CreateJournalEntry(String fromNumber, string toNumber, CallType callType) {
			if (logger.IsEnabled(LogLevel.Trace))
				logger.Trace("CreateJournalEntry('" + fromNumber + "', '" + toNumber + "', " + callType + ")");
			JournalItem newJournalEntry = OutlookManager.Current.CreatePhoneCallJournalItem(fromNumber, toNumber, callType);
			if (this.settings.OpenEntriesBeforeSaving) {
				// Non-modal, so the event handler is not blocked while the entry is shown.
				newJournalEntry.Display(false);
			}
			this.journalItem = newJournalEntry;
		}
		#endregion

		#region Phone Event Handling
		private void EventBus_CallConnected(CallConnectedEvent @event) {
			if (logger.IsEnabled(LogLevel.Trace))
				logger.Log(LogLevel.Trace, "OutlookJournalModule: CallConnected Event captured.");
			// Once an entry exists, a second event for the same call must not open another.
			if (this.journalItem != null) {
				if (logger.IsEnabled(LogLevel.Trace))
					logger.Log(LogLevel.Trace, "OutlookJournalModule: Journal entry was already created.");
				return;
			}
			// Incoming calls already got their entry when they rang.
			if (!@event.Call.IsIncomming) {
				// A failed creation is only logged, so the entry stays null and the call log is
				// ignored.
				try {
					CreateJournalEntry(@event.Call.CallingNumber, @event.Call.CalledNumber, CallType.Outgoing);
				} catch (System.Exception e) {
					logger.Fatal(e, "OutlookJournalModule: Unable to create outlook contact");
				}
			} else {
				if (logger.IsEnabled(LogLevel.Trace))
					logger.Log(LogLevel.Trace, "OutlookJournalModule: Incomming contact was picked up, won't create an Outlook contact for incomming calls.");
			}
		}

		private void EventBus_CallLog(CallLogEvent @event) {
			if (logger.IsEnabled(LogLevel.Trace))
				logger.Log(LogLevel.Trace, "OutlookJournalModule: CallLog Event captured.");
			CallLog callLog = @event.CallLog;
			if (this.journalItem == null) {
				return;
			}
			try {
				this.journalItem.Start = callLog.Date;
				// Calls under 30 seconds get a one-minute entry, e.g. 20 s from 10:00:00 ends at
				// 10:01:00, while 45 s ends at 10:00:45.
				if (TimeSpan.FromSeconds(callLog.Duration) < TimeSpan.FromSeconds(30d)) {
					JournalItem item = this.journalItem;
					DateTime begin = callLog.Date;
					item.End = begin.AddMinutes(1d);
				} else {
					JournalItem item = this.journalItem;
					DateTime begin = callLog.Date;
					item.End = begin.Add(TimeSpan.FromSeconds(callLog.Duration));
				}
				// Answered calls get the subject of their direction and missed calls the missed one.
				// An unknown direction throws; the finally block still releases the entry.
				if (callLog.IsAnswered) {
					switch (callLog.Direction) {
						case CallDirection.Incoming:
							this.journalItem.Subject = OutlookManager.Current.GetJournalItemSubject(callLog.FromNumber, callLog.ToNumber, CallType.Incomming);
							break;
						case CallDirection.Outgoing:
							this.journalItem.Subject = OutlookManager.Current.GetJournalItemSubject(callLog.FromNumber, callLog.ToNumber, CallType.Outgoing);
							break;
						default:
							throw new ArgumentOutOfRangeException();
					}
				} else {
					this.journalItem.Subject = OutlookManager.Current.GetJournalItemSubject(callLog.FromNumber, callLog.ToNumber, CallType.Missed);
				}
				if (logger.IsEnabled(LogLevel.Trace))
					logger.Log(LogLevel.Trace, "OutlookJournalModule: Finished Journal entry.");
				this.journalItem.Save();
			} finally {
				// Releasing the entry lets the next ring or connect open a new one, even when
				// writing it failed; while it is set, both creation handlers return early.
				this.journalItem = null;
			}
		}
		#endregion

		#region Outgoing Call Phone Event Handling

		private void EventBus_IncommingCall(IncommingCallEvent @event) {
			if (logger.IsEnabled(LogLevel.Trace))
				logger.Log(LogLevel.Trace, "OutlookJournalModule: IncommingCall Event captured.");
			if (this.journalItem != null) {
				if (logger.IsEnabled(LogLevel.Trace))
					logger.Log(LogLevel.Trace, "OutlookJournalModule: Journal entry was already created.");
				return;
			}
			try {
				CreateJournalEntry(@event.Call.CallingNumber, @event.Call.CalledNumber, CallType.Incomming);
			} catch (System.Exception e) {
				logger.Fatal(e, "OutlookJournalModule: Unable to create outlook contact");
			}
		}
		#endregion

		#region IDisposable Members
		public void Dispose() {
		}
		#endregion
	}
}
