using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Reports
{
    /// <summary>
    /// Data of the call log list and statistics reports: the calls from DateStartValue up to (not
    /// including) DateEndValue, filtered by device names when asked.
    /// </summary>
    public class CallLogReportData
    {
        public List<CallLogReportItem> CallLog(DateTime DateStartValue, DateTime DateEndValue, object[] Names = null, object[] DeviceNames = null, bool ApplyDate = true, bool ApplyDeviceName = false, bool ApplyName = false)
        {
            using (var service = DataService.CreateDataService())
            {
                IEnumerable<CallLog> logs = service.CreateQuery<CallLog>().ToList();
                if (ApplyDate)
                    logs = logs.Where(l => l.Date >= DateStartValue && l.Date < DateEndValue);
                if (ApplyName)
                    logs = logs.Where(l => Names != null && Names.Contains(l.DeviceName));
                if (ApplyDeviceName)
                    logs = logs.Where(l => DeviceNames != null && DeviceNames.Contains(l.DeviceName));
                return logs.OrderBy(l => l.Date).Select(l => new CallLogReportItem(l)).ToList();
            }
        }
    }
}
