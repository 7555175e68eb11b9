using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Reports
{
    /// <summary>
    /// Data of the ranking report: the MaxCount callers/callees with the most calls.
    /// </summary>
    public class CallLogRankingReportData
    {
        public List<CallLogRankingReportItem> CallLog(DateTime DateStartValue, DateTime DateEndValue, string MaxCount, bool ApplyDate)
        {
            using (var service = DataService.CreateDataService())
            {
                IEnumerable<CallLog> logs = service.CreateQuery<CallLog>().ToList();
                if (ApplyDate)
                    logs = logs.Where(l => l.Date >= DateStartValue && l.Date < DateEndValue);
                return logs.GroupBy(l => l.Name)
                           .Select(g => new CallLogRankingReportItem
                                            {
                                                ItemName = g.Key,
                                                TotalNumberOfCalls = g.Count(),
                                                NumberOfAnsweredCalls = g.Count(l => l.IsAnswered),
                                                NumberOfMissedCalls = g.Count(l => !l.IsAnswered),
                                                TotalCallDuration = TimeSpan.FromSeconds(g.Sum(l => l.Duration))
                                            })
                           .OrderByDescending(i => i.TotalNumberOfCalls)
                           .Take(int.Parse(MaxCount))
                           .ToList();
            }
        }
    }
}
