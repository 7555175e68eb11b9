/*
 * Backs the call log screen by holding a filter, the call log rows loaded from the database
 * through that filter, and the phone numbers with their contacts. Initialize loads the numbers and
 * rows once, then subscribes to DataService.DataChanged so that changes to CallLog entities re-run
 * the load through the dispatcher. The view passes selected items as a non-generic IList to the
 * delete, purge and Outlook journal actions, and passes a single entry to open the edit dialog.
 * Each reload runs as an AsyncOperation whose completion replaces the whole LogEntries list under
 * a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using NLog;
using zalnomex.CallIt.Frontend.Modules;
using zalnomex.CallIt.Frontend.Outlook;
using zalnomex.CallIt.Frontend.Views.Main;
using zalnomex.CallIt.Shared;
using zalnomex.CallIt.Shared.Async;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensions;
using zalnomex.CallIt.Shared.Phone;
using zalnomex.CallIt.Shared.Localization;
using Activity = zalnomex.CallIt.Shared.Activities.Activity;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    public class CallLogViewModel : Components.Mvvm.ViewModelBase
    {
        private static readonly Logger Log = LogManager.GetLogger(typeof(CallLogViewModel).FullName);

        private readonly CallLogFilter _filter;
        /// <summary>
        /// Lock taken by the reload completion handler while it swaps in a new LogEntries list.
        /// </summary>
        private readonly object        _syncLogEntries = new object();

        /// <summary>
        /// True only while the edit dialog opened by OpenEntry is showing, so OnDataChanged keeps
        /// the user's filter and phone numbers and only reloads rows.
        /// </summary>
        private bool                              _initLoadOnFilterSet;
        private List<CallLog>                     _logEntries;
        private List<PhoneNumber> _phoneNumbers;

        /// <summary>
        /// The filter holds the last-week range from construction on, before Initialize loads
        /// anything.
        /// </summary>
        public CallLogViewModel()
        {
            _filter     = new CallLogFilter();
            _logEntries = new List<CallLog>();

            InitLastWeekFilter();
        }

        public CallLogFilter Filter
        {
            get { return _filter; }
        }
        
        public List<CallLog> LogEntries
        {
            get { return _logEntries; }
            // Raises LogEntries only when a different list is assigned, so in-place removals such
            // as those in DeleteEntries do not raise it.
            set
            {
                if (!ReferenceEquals(value, _logEntries))
                {
                    _logEntries = value;
                    OnPropertyChanged("LogEntries");
                }
            }
        }

        public List<PhoneNumber> PhoneNumbers
        {
            get { return _phoneNumbers; }
            set { _phoneNumbers = value; }
        }

        /// <summary>
        /// Returns true only if the selection holds at least one CallLog, and false for null or for
        /// a selection with no CallLog items.
        /// </summary>
        public bool CanDeleteEntries(IList entires)
        {
            if (entires != null)
            {
                return entires.OfType<CallLog>().Any();
            }
            return false;
        }

        public bool CanOpenEntry(CallLog entry)
        {
            return entry != null;
        }

        public void DeleteEntries(IList entries)
        {
            var locCaption = LocManager.Current.CallLogs;
            locCaption.By("EN");
            locCaption.ByZero("");
            locCaption.By("EN");
            var caption = locCaption.ToString();

            var locText = LocManager.Current.MsgBoxDeleteCallLogsText;
            locText.By("EN");
            locText.By("EN");
            locText.By("EN");
            var text = locText.ToString();

            // Any answer other than Yes, including closing the box, cancels without touching the
            // database.
            var result = MessageBox.Show(text, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            using (var db = DataService.Create())
            {
                foreach (var entry in entries.OfType<CallLog>().ToList())
                {
                    // Local copy that the query lambda below captures to look the entry up by Id
                    // in this new context.
                    var toDeleteEntry = entry;
                    var deleteEntry =
                        db.CreateQuery<CallLog>()
                          .FirstOrDefault(x => x.Id == toDeleteEntry.Id);

                    // Entries no longer in the database are skipped and stay in the local list.
                    if (deleteEntry != null)
                    {
                        db.DeleteEntity(deleteEntry);
                        _logEntries.Remove(toDeleteEntry);
                    }
                }

                // One SaveChanges after the loop commits all selected deletions together.
                db.SaveChanges();
            }
        }

        public override void Initialize()
        {
            // OnInitialized runs before the loads, so a second call returns here and never
            // subscribes to DataChanged twice.
            if (IsInitialized)
            {
                return;
            }
            OnInitialized();

            LoadPhoneNumbers();

            ReloadEntries();

            DataService.DataChanged += OnDataChanged;
        }

        public void OpenEntry(CallLog callLog)
        {
            _initLoadOnFilterSet = true;

            var editCallLogView = new EditCallLogView();
            editCallLogView.LoadCallLog(callLog.Id);
            // ShowDialog blocks until the editor closes, so the flag covers every DataChanged
            // raised while editing.
            editCallLogView.ShowDialog();

            _initLoadOnFilterSet = false;
        }

        public void PurgeCallLog()
        {
            var locCaption = LocManager.Current.CallLogs;
            locCaption.By("EN");
            locCaption.ByZero("");
            locCaption.By("EN");
            var caption = locCaption.ToString();

            var locText = LocManager.Current.MsgBoxClearCallLogsText;
            locText.By("EN");
            locText.By("EN");
            locText.By("EN");
            var text = locText.ToString();

            var result = MessageBox.Show(text, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }

            // Loads every CallLog entity and deletes each one, with a single SaveChanges at the
            // end.
            using (var db = DataService.Create())
            {
                var callLogIds =
                    db.CreateQuery<CallLog>()
                      .ToList();

                foreach (var callLog in callLogIds)
                {
                    db.DeleteEntity(callLog);
                }

                db.SaveChanges();
            }

            // Reloads explicitly after the purge, in addition to any reload triggered by
            // DataChanged.
            ReloadEntries();
        }

        public void ReloadEntries()
        {
            var activity = new Activity("ReloadEntries", LocManager.Current.Get("Main", "ReloadEntriesMessage"));
            Log.Trace("Reload call log entries");
            // The background work applies the current filter to the CallLog query inside a fresh
            // data context and returns the filtered sequence.
            var asyncOperation = new AsyncOperation<IEnumerable<CallLog>>(op =>
            {
                using (var db = DataService.Create())
                {
                    return Filter.Filter(db.CreateQuery<CallLog>());
                }
            });

            asyncOperation.OnComplete(() =>
            {
                Log.Trace("Reload of call log entries complete");
                lock (_syncLogEntries)
                {
                    // Materializes the result and assigns it through the setter, so the view is
                    // notified of the new list.
                    LogEntries = asyncOperation.Result.ToList();
                }
            });

            asyncOperation.Completed(() =>
            {
                // Ends the activity that was started with the reload status message.
                activity.Dispose();
            });
        }

        private void OnDataChanged(object sender, DataChangedEventArgs e)
        {
            // Only changes to CallLog entities trigger work here, and other entity types are
            // ignored.
            if (string.Equals(e.EntityType, "CallLog"))
            {
                Dispatcher.CurrentDispatcher.Invoke(new Action(() =>
                {
                    if (!_initLoadOnFilterSet)
                    {
                        // Outside the edit dialog, a data change resets the filter to last week
                        // and refreshes the phone numbers before reloading.
                        InitLastWeekFilter();
                        LoadPhoneNumbers();
                    }
                    ReloadEntries();
                }));
            }
        }

        private void LoadPhoneNumbers()
        {
            using (var db = DataService.Create())
            {
                // Includes each number's Contact, so the list stays usable after the context is
                // disposed.
                PhoneNumbers =
                    db.CreateQuery<PhoneNumber>()
                      .Include("Contact").ToList();
            }
        }

        /// <summary>
        /// If today starts at midnight on day D, FromDate is D−7 at 00:00 and ToDate is D at
        /// 23:59:59, so the range covers the seven previous days plus today. Both selection filters
        /// are reset to ALL_STRING and both search texts are cleared.
        /// </summary>
        private void InitLastWeekFilter()
        {
            Filter.FromDate = DateTime.Now.Date.AddDays(-7);
            Filter.ToDate   = DateTime.Now.Date.AddDays(1).AddSeconds(-1);
            Filter.Direction = ExtensionsService.ALL_STRING;
            Filter.Missed    = ExtensionsService.ALL_STRING;
            Filter.OnlyCallsWithMessageOnAnswerMachine = false;
            Filter.FromSearchText = String.Empty;
            Filter.ToSearchText = String.Empty;
        }
        /// <summary>
        /// Uses the same check as CanDeleteEntries, so it is true only when the selection holds at
        /// least one CallLog.
        /// </summary>
        public bool CanAddEntriesToOutlookJournal(IList entries)
        {
            if (entries != null)
            {
                return entries.OfType<CallLog>().Any();
            }
            return false;
        }

        public void AddEntriesToOutlookJournal(IList entries)
        {
            // The setting is read once per export and applies to every entry in it.
            var showJournalEntries = CallIt.Configuration.ConfigurationManager.Current.GetSetting<CallIt.Configuration.OutlookJournalSettings>().OpenEntriesBeforeSaving;

            foreach (var entry in entries.OfType<CallLog>())
            {
                CallType callType;
                // Unanswered calls map to Missed whatever their direction, answered incoming calls
                // map to Incomming, and all other answered calls map to Outgoing.
                if (!entry.IsAnswered)
                {
                    callType = CallType.Missed;
                }
                else if (entry.Direction == CallDirection.Incoming)
                {
                    callType = CallType.Incomming;
                }
                else
                {
                    callType = CallType.Outgoing;
                }

                // The end time is the start plus Duration in seconds, so a 90-second call starting
                // at 10:00:00 ends at 10:01:30.
                var journalItem = OutlookManager.Current.CreatePhoneCallJournalItem(
                    entry.FromNumber, entry.ToNumber, callType, entry.Date, entry.Date.Add(TimeSpan.FromSeconds(entry.Duration)));

                if (showJournalEntries)
                {
                    journalItem.Display(true);
                }
            }
        }

        /// <summary>
        /// With days = 3 the range runs from midnight three days ago to midnight tomorrow, unlike
        /// InitLastWeekFilter, which stops one second earlier. The direction, missed and search
        /// fields keep their current values.
        /// </summary>
        public void ShowLastXDays(int days)
        {
            Filter.FromDate = DateTime.Now.Date.AddDays(-1 * days);
            Filter.ToDate = DateTime.Now.Date.AddDays(1);
            ReloadEntries();
        }
    }
}
