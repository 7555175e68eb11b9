using System;
using System.Collections.Generic;
using System.Linq;
using Telerik.Reporting;
using Xunit;
using zalnomex.CallIt.Device;
using zalnomex.CallIt.Frontend.Reports;
using zalnomex.CallIt.Shared.Database;

namespace CallIt.Tests
{
    [Collection("DataStore")]
    public class ReportsTests
    {
        private static void AddCalls(params CallLog[] calls)
        {
            DataService.CreateDataStore();
            TempStore.Add(calls);
        }

        private static CallLog Call(string number, DateTime date, bool answered = true)
        {
            return new CallLog { Direction = CallDirection.Incoming, FromNumber = number, Date = date, IsAnswered = answered, DeviceName = "Office", Duration = 60 };
        }

        // The data source as MainViewModel.OpenReport attaches it: each parameter read from the report parameter of that name.
        private static IList<object> Rows(Report report, object data, params string[] parameters)
        {
            var source = new ObjectDataSource { DataSource = data, DataMember = "CallLog" };
            foreach (var name in parameters)
                source.Parameters.Add(new ObjectDataSourceParameter(name, typeof(object), "=Parameters." + name + ".Value"));
            report.DataSource = source;
            return report.GetData();
        }

        [Fact]
        public void CallLogReportKeepsTheCallsOfTheDateRange()
        {
            using (new TempStore())
            {
                AddCalls(Call("1", new DateTime(2026, 2, 28)), Call("2", new DateTime(2026, 3, 1, 9, 0, 0)), Call("3", new DateTime(2026, 3, 31, 23, 0, 0)), Call("4", new DateTime(2026, 4, 1)));
                var report = new CallLogReport();
                report.ReportParameters["DateStartValue"].Value = new DateTime(2026, 3, 1);
                report.ReportParameters["DateEndValue"].Value = new DateTime(2026, 4, 1);
                report.ReportParameters["ApplyDate"].Value = true;

                var rows = Rows(report, new CallLogReportData(), "DateStartValue", "DateEndValue", "Names", "DeviceNames", "ApplyDate", "ApplyDeviceName", "ApplyName");

                Assert.Equal(new[] { "2", "3" }, rows.Cast<CallLogReportItem>().Select(r => r.Number));
            }
        }

        [Fact]
        public void ClearingReportKeepsTheOpenCallsOfTheNumber()
        {
            using (new TempStore())
            {
                var day = new DateTime(2026, 2, 10);
                AddCalls(Call("5", day, false), Call("5", day), Call("6", day, false));
                var report = new CallLogClearingReport();
                report.ReportParameters["DateStartValue"].Value = new DateTime(2026, 2, 1);
                report.ReportParameters["DateEndValue"].Value = new DateTime(2026, 3, 1);
                report.ReportParameters["Number"].Value = "5";
                report.ReportParameters["State"].Value = "Open";

                var rows = Rows(report, new CallLogClearingReportData(), "DateStartValue", "DateEndValue", "ContactId", "Number", "CompanyName", "State");

                Assert.True(rows.Cast<CallLogReportItem>().Single().IsMissed);
            }
        }

        [Fact]
        public void StatisticsGroupByTheDateTheWeekAndByYearAndMonth()
        {
            using (new TempStore())
            {
                AddCalls(Call("1", new DateTime(2025, 3, 2)), Call("2", new DateTime(2026, 3, 2, 9, 0, 0)), Call("3", new DateTime(2026, 3, 2, 17, 0, 0)), Call("4", new DateTime(2026, 4, 2)));
                var report = new CallLogStatisticsReport();
                report.ReportParameters["DateStartValue"].Value = new DateTime(2025, 1, 1);
                report.ReportParameters["DateEndValue"].Value = new DateTime(2027, 1, 1);
                var graph = report.Items.SelectMany(i => i.Items).OfType<Graph>().First();
                foreach (var interval in new[] { "Day", "Week", "Month" })
                {
                    report.ReportParameters["Interval"].Value = interval;
                    var rows = Rows(report, new CallLogReportData(), "DateStartValue", "DateEndValue");
                    var path = graph.CategoryGroups[0].Groupings[0].Expression.Split('.');
                    Assert.Equal(new[] { 1, 2, 1 }, rows.GroupBy(r => path.Aggregate(r, (o, p) => o.GetType().GetProperty(p).GetValue(o))).Select(g => g.Count()));
                }
            }
        }

        [Fact]
        public void ClearingReportByContactKeepsTheCallsTheDeviceStoredForItsNumber()
        {
            using (new TempStore())
            {
                var contact = TempStore.NewContact(null, "0301234", PhoneNumberType.Business);
                TempStore.Add(contact);
                foreach (var number in new[] { "0301234", "0309999" })
                    SimulatedDevice.EndCall(SimulatedDevice.RaiseIncomingCall(number, "1234567").Id);
                var report = new CallLogClearingReport();
                report.ReportParameters["DateStartValue"].Value = DateTime.Now.AddHours(-1);
                report.ReportParameters["DateEndValue"].Value = DateTime.Now.AddHours(1);
                report.ReportParameters["ContactId"].Value = contact.Id.ToString();

                var rows = Rows(report, new CallLogClearingReportData(), "DateStartValue", "DateEndValue", "ContactId", "Number", "CompanyName", "State");

                Assert.Equal(new[] { "0301234" }, rows.Cast<CallLogReportItem>().Select(r => r.Number));
            }
        }
    }
}
