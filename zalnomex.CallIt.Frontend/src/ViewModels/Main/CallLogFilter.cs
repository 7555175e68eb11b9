using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Shared.Database;
using zalnomex.CallIt.Shared.Extensions;

namespace zalnomex.CallIt.Frontend.ViewModels.Main
{
    /// <summary>
    /// The call log tab's filter: date range, direction, missed or answered, and the numbers.
    /// Direction is a <see cref="CallDirection"/> name and Missed "True"/"False"; ALL_STRING lets all pass.
    /// </summary>
    public class CallLogFilter
    {
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string Direction { get; set; }
        public string Missed { get; set; }
        public bool OnlyCallsWithMessageOnAnswerMachine { get; set; }
        public string FromSearchText { get; set; }
        public string ToSearchText { get; set; }

        public IEnumerable<CallLog> Filter(IQueryable<CallLog> callLogs)
        {
            var result = callLogs.Where(l => l.Date >= FromDate && l.Date <= ToDate);
            if (!string.IsNullOrEmpty(Direction) && Direction != ExtensionsService.ALL_STRING)
                result = result.Where(l => l.Direction.ToString() == Direction);
            if (!string.IsNullOrEmpty(Missed) && Missed != ExtensionsService.ALL_STRING)
                result = result.Where(l => l.IsAnswered != bool.Parse(Missed));
            if (!string.IsNullOrEmpty(FromSearchText))
                result = result.Where(l => (l.FromNumber ?? "").Contains(FromSearchText));
            if (!string.IsNullOrEmpty(ToSearchText))
                result = result.Where(l => (l.ToNumber ?? "").Contains(ToSearchText));
            return result.OrderByDescending(l => l.Date).ToList();
        }
    }
}
