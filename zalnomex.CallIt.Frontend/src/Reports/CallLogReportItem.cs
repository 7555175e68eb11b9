using System;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Reports
{
    /// <summary>
    /// One call of the call log as the list and statistics reports show it.
    /// </summary>
    public class CallLogReportItem
    {
        public CallLogReportItem(CallLog callLog)
        {
            DateTime = callLog.Date;
            WeekOfYear = CallLogStatisticsReport.GetWeekOfYear(callLog.Date);
            Month = new DateTime(callLog.Date.Year, callLog.Date.Month, 1);
            IsMissed = !callLog.IsAnswered;
            Direction = callLog.Direction;
            Name = callLog.Name;
            Number = callLog.Number;
            DeviceName = callLog.DeviceName;
            Duration = TimeSpan.FromSeconds(callLog.Duration);
            Notes = callLog.Notes;
        }

        public DateTime DateTime { get; private set; }

        public string WeekOfYear { get; private set; }

        /// <summary>The first day of the call's month: the statistics' month group (year and month).</summary>
        public DateTime Month { get; private set; }

        public bool IsMissed { get; private set; }

        public CallDirection Direction { get; private set; }

        public string Name { get; private set; }

        public string Number { get; private set; }

        public string DeviceName { get; private set; }

        public TimeSpan Duration { get; private set; }

        public string Notes { get; private set; }
    }
}
