using System;
using Microsoft.Office.Interop.Outlook;
using NLog;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Phone;
 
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
		private void CreateJournalEntry(String contactFirstName, string contactLastName, CallType callType) {
			if (logger.IsEnabled(LogLevel.Trace))
				logger.Trace("CreateJournalEntry('" + contactFirstName + "', '" + contactLastName + "', " + callType + ")");
			JournalItem newJournalEntry = Outlook.AddOutlookJournalEntry(Communication.Instance.Manager, contactFirstName, contactLastName, callType);
			if (this.settings.OpenItemWhenCallStarts) {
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
			if (@event.Caller.Direction == CallDirection.Outgoing) {
				// A failed creation is only logged, so the entry stays null and the call log is
				// ignored.
				try {
					CreateJournalEntry(@event.Caller.Contact.FirstName, @event.Caller.Contact.LastName, CallType.Outgoing);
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
			this.journalItem.Start = callLog.Begin;
			// Calls under 30 seconds get a one-minute entry, e.g. 20 s from 10:00:00 ends at
			// 10:01:00, while 45 s ends at 10:00:45.
			if (callLog.Duration < TimeSpan.FromSeconds(30d)) {
				JournalItem item = this.journalItem;
				DateTime begin = callLog.Begin;
				item.End = begin.AddMinutes(1d);
			} else {
				JournalItem item = this.journalItem;
				DateTime begin = callLog.Begin;
				item.End = begin.Add(callLog.Duration);
			}
			// Answered calls are categorised by direction and missed calls as missed; a log that
			// is neither keeps its categories. An unknown direction throws before the entry is
			// released.
			if (callLog.IsOutgoing) {
				switch (callLog.Direction) {
					case CallDirection.Incomming:
						this.journalItem.Categories = Outlook.GetOutlookCategory(Communication.Instance.Manager, callLog.CSTA, callLog.LocalNumber, CallType.Incomming);
						break;
					case CallDirection.Outgoing:
						this.journalItem.Categories = Outlook.GetOutlookCategory(Communication.Instance.Manager, callLog.CSTA, callLog.LocalNumber, CallType.Outgoing);
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			} else if (callLog.IsMissed) {
				this.journalItem.Categories = Outlook.GetOutlookCategory(Communication.Instance.Manager, callLog.CSTA, callLog.LocalNumber, CallType.Missed);
			}
			if (logger.IsEnabled(LogLevel.Trace))
				logger.Log(LogLevel.Trace, "OutlookJournalModule: Finished Journal entry.");
			// Releasing the entry lets the next ring or connect open a new one; while it is set,
			// both creation handlers return early.
			this.journalItem = null;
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
				CreateJournalEntry(@event.Caller.Contact.FirstName, @event.Caller.Contact.LastName, CallType.Incomming);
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
