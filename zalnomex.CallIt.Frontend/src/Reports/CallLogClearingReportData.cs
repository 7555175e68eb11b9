using System;
using System.Collections.Generic;
using System.Linq;
using zalnomex.CallIt.Frontend.Model;
using zalnomex.CallIt.Shared.Database;

namespace zalnomex.CallIt.Frontend.Reports
{
    /// <summary>
    /// Data of the clearing report: the calls of one contact, number or company in a date range;
    /// State "Open" keeps the unanswered calls, "Cleared" the answered ones.
    /// </summary>
    public class CallLogClearingReportData
    {
        public List<CallLogReportItem> CallLog(DateTime DateStartValue, DateTime DateEndValue, string ContactId, string Number, string CompanyName, string State)
        {
            using (var service = DataService.CreateDataService())
            {
                IEnumerable<CallLog> logs = service.CreateQuery<CallLog>().ToList().Where(l => l.Date >= DateStartValue && l.Date < DateEndValue);
                // A call stored by the device carries no contact: its number finds it, as everywhere in the client.
                Func<CallLog, Contact> contactOf = l => l.Contact ?? ContactManager.Current.FindContact(l.Number);
                if (!string.IsNullOrEmpty(ContactId))
                    logs = logs.Where(l => contactOf(l)?.Id == new Guid(ContactId));
                if (!string.IsNullOrEmpty(Number))
                    logs = logs.Where(l => l.Number == Number);
                if (!string.IsNullOrEmpty(CompanyName))
                    logs = logs.Where(l => contactOf(l)?.CompanyName == CompanyName);
                if (State == "Open")
                    logs = logs.Where(l => !l.IsAnswered);
                else if (State == "Cleared")
                    logs = logs.Where(l => l.IsAnswered);
                return logs.OrderBy(l => l.Date).Select(l => new CallLogReportItem(l)).ToList();
            }
        }
    }
}
