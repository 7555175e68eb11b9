using System;
using Microsoft.Office.Interop.Outlook;
using zalnomex.CallIt.Configuration;
using zalnomex.CallIt.Device.Manager;
using zalnomex.CallIt.Frontend.Tools;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Tapi;
using zalnomex.CallIt.Shared.Phone;
using zalnomex.CallIt.Frontend.Outlook;
using InstanceHolders;
using NLog;


namespace zalnomex.CallIt.Frontend.Modules
{
	public class OutlookJournalModule : IModule, IDisposable
	{
		private static readonly Logger logger;

		/// <summary>
		/// Set only by CreateJournalItem and cleared only in the finally block of OnCallLog; while
		/// it is non-null, both incoming and connected handlers return early without creating
		/// anything.
		/// </summary>
		private JournalItem journalItem;

		/// <summary>
		/// Stays null until Initialize runs, so Initialize must come before any event reaches
		/// ProcessEvent, OnCallLog or CreateJournalItem, which all pass it to settings checks.
		/// </summary>
		private OutlookJournalSettings settings;

		static OutlookJournalModule()
		{
			logger = InstanceHolder3.Call(EmbeddedStringReader.ReadString(32191));
		}

		public OutlookJournalModule()
		{
		}

		public void Initialize()
		{
			settings = StaticHolder147.Call().GetSetting<OutlookJournalSettings>();
		}

		public void ProcessEvent(PhoneEvent @event)
		{
			// Events are dropped unless Outlook is reported available and the settings check
			// passes; because && short-circuits, the settings check is skipped when Outlook is
			// unavailable.
			if (OutlookManager.Current.IsOutlookAvailable && SingletonHolder1294.Invoke(settings))
			{
				// These are separate if statements, not else-if, so an event matching more than
				// one type would run each matching handler in this order.
				if (@event is IncommingCallEvent)
				{
					OnIncomingCall((IncommingCallEvent)@event);
				}
				if (@event is CallConnectedEvent)
				{
					OnCallConnected((CallConnectedEvent)@event);
				}
				if (@event is CallLogEvent)
				{
					OnCallLog((CallLogEvent)@event);
				}
			}
		}

		public bool CanProcessEvent(PhoneEvent @event)
		{
			// A CallLogEvent always yields true, and any other non-incoming, non-connected event
			// yields false. Incoming and connected events depend on whether a stored integer is
			// non-zero.
			if (!(@event is IncommingCallEvent) && !(@event is CallConnectedEvent))
			{
				return @event is CallLogEvent;
			}
			return EmbeddedBinaryReader.ReadInt32(5768) != 0;
		}

		private void CreateJournalItem(string contactNumber, string contactName, CallType callType)
		{
			if (LogLevelGuard.Invoke(logger, LogLevel.Trace))
			{
				logger.Log<string, string, CallType>(LogLevel.Trace, EmbeddedStringReader.ReadString(31335), contactNumber, contactName, callType);
			}
			JournalItem item = OutlookManager.Current.CreatePhoneCallJournalItem(contactNumber, contactName, callType);
			// The same settings check is used in OnCallLog, where it decides whether Save is
			// called; when it passes, the item is displayed here instead.
			if (InstanceHolder1175.Invoke(settings))
			{
				item.Display(EmbeddedBinaryReader.ReadInt32(5772) != 0);
			}
			// Assigned only after creation and display succeed, so an exception from either leaves
			// the field null and the next call event can try again.
			journalItem = item;
		}

		private void OnCallConnected(CallConnectedEvent aEvent)
		{
			if (LogLevelGuard.Invoke(logger, LogLevel.Trace))
			{
				ValueHolder09.Invoke(logger, LogLevel.Trace, EmbeddedStringReader.ReadString(31503));
			}
			if (journalItem != null)
			{
				if (LogLevelGuard.Invoke(logger, LogLevel.Trace))
				{
					ValueHolder09.Invoke(logger, LogLevel.Trace, EmbeddedStringReader.ReadString(31568));
				}
				return;
			}
			// An item is created only when a value read from the event matches a stored integer;
			// any other value is just traced.
			if ((int)Marker033.Invoke(InstanceHolder0404.Invoke(aEvent)) == EmbeddedBinaryReader.ReadInt32(5776))
			{
				try
				{
					CreateJournalItem(Singleton85.Invoke(InstanceHolder0404.Invoke(aEvent)), Holder057.Invoke(InstanceHolder0404.Invoke(aEvent)), (CallType)EmbeddedBinaryReader.ReadInt32(5780));
				}
				catch (System.Exception e)
				{
					ExceptionHelper.LogException(e, EmbeddedStringReader.ReadString(31808));
				}
			}
			else if (LogLevelGuard.Invoke(logger, LogLevel.Trace))
			{
				ValueHolder09.Invoke(logger, LogLevel.Trace, EmbeddedStringReader.ReadString(31885));
			}
		}

		private void OnCallLog(CallLogEvent aEvent)
		{
			if (LogLevelGuard.Invoke(logger, LogLevel.Trace))
			{
				ValueHolder09.Invoke(logger, LogLevel.Trace, EmbeddedStringReader.ReadString(32008));
			}
			CallLog callLog = Marker073.Invoke(aEvent);
			// With no item in progress the log event is ignored; returning before the try block is
			// harmless because the field is already null.
			if (journalItem == null)
			{
				return;
			}
			try
			{
			journalItem.Start = Sentinel087.Invoke(callLog);
			// End is derived either from the start time and a stored double, or from the start
			// time and the same log value used in this comparison.
			if (SharedHolder031.Call(InstanceHolder1083.Invoke(callLog), InstanceHolder39.Call(EmbeddedBinaryReader.ReadDouble(5784))))
			{
				DateTime start = Sentinel087.Invoke(callLog);
				journalItem.End = InstanceHolder102.Call(ref start, EmbeddedBinaryReader.ReadDouble(5792));
			}
			else
			{
				DateTime start = Sentinel087.Invoke(callLog);
				journalItem.End = Sentinel040.Call(ref start, InstanceHolder1083.Invoke(callLog));
			}
			// If neither branch applies, Subject keeps the value set when the item was created. An
			// unexpected direction throws; the finally block still clears the item, and the
			// exception leaves ProcessEvent.
			if (SentinelEq.Invoke(callLog))
			{
				switch (DirectionReader.Invoke(callLog))
				{
				case CallDirection.Incoming:
					journalItem.Subject = OutlookManager.Current.GetJournalItemSubject(Singleton69.Invoke(callLog), InstanceHolder003.Invoke(callLog), (CallType)EmbeddedBinaryReader.ReadInt32(5800));
					break;
				case CallDirection.Outgoing:
					journalItem.Subject = OutlookManager.Current.GetJournalItemSubject(Singleton69.Invoke(callLog), InstanceHolder003.Invoke(callLog), (CallType)EmbeddedBinaryReader.ReadInt32(5804));
					break;
				default:
					throw Marker027.Call();
				}
			}
			else if (Marker009.Invoke(callLog))
			{
				journalItem.Subject = OutlookManager.Current.GetJournalItemSubject(Singleton69.Invoke(callLog), InstanceHolder003.Invoke(callLog), (CallType)EmbeddedBinaryReader.ReadInt32(5808));
			}
			// Saved here only when the item was not displayed at creation, per the same settings
			// check.
			if (!InstanceHolder1175.Invoke(settings))
			{
				journalItem.Save();
			}
			if (LogLevelGuard.Invoke(logger, LogLevel.Trace))
			{
				ValueHolder09.Invoke(logger, LogLevel.Trace, EmbeddedStringReader.ReadString(32061));
			}
			}
			finally
			{
			// Clearing the item once the call log has been handled, even when writing fails, lets the next
			// incoming or connected call create a fresh entry. Until then, new calls are ignored.
			journalItem = null;
			}
		}

		private void OnIncomingCall(IncommingCallEvent aEvent)
		{
			if (LogLevelGuard.Invoke(logger, LogLevel.Trace))
			{
				ValueHolder09.Invoke(logger, LogLevel.Trace, EmbeddedStringReader.ReadString(32126));
			}
			if (journalItem != null)
			{
				if (LogLevelGuard.Invoke(logger, LogLevel.Trace))
				{
					ValueHolder09.Invoke(logger, LogLevel.Trace, EmbeddedStringReader.ReadString(31568));
				}
				return;
			}
			try
			{
				// Unlike OnCallConnected, creation here has no condition on the event, and it uses
				// a different stored call type.
				CreateJournalItem(Singleton85.Invoke(InstanceHolder0404.Invoke(aEvent)), Holder057.Invoke(InstanceHolder0404.Invoke(aEvent)), (CallType)EmbeddedBinaryReader.ReadInt32(5812));
			}
			catch (System.Exception e)
			{
				ExceptionHelper.LogException(e, EmbeddedStringReader.ReadString(31808));
			}
		}

		public void Dispose()
		{
		}
	}
}
