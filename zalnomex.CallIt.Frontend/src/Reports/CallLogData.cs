using System;
using System.Collections.Generic;

namespace zalnomex.CallIt.Frontend.Reports
{
    /// <summary>
    /// The call log report's own data source: the calls of a date range.
    /// </summary>
    public class CallLogData
    {
        public List<CallLogReportItem> GetCallLogs(DateTime startDate, DateTime endDate)
        {
            return new CallLogReportData().CallLog(startDate, endDate);
        }
    }
}
