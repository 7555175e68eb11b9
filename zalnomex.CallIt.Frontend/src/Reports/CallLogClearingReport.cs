using Telerik.Reporting;

namespace zalnomex.CallIt.Frontend.Reports
{
    /// <summary>
    /// The calls of one contact, number or company for a clearing period.
    /// </summary>
    public class CallLogClearingReport : Report
    {
        public CallLogClearingReport()
        {
            Name = "CallLogClearingReport";
            ReportParameters.Add(new ReportParameter { Name = "DateStartValue", Type = ReportParameterType.DateTime, Visible = true });
            ReportParameters.Add(new ReportParameter { Name = "DateEndValue", Type = ReportParameterType.DateTime, Visible = true });
            ReportParameters.Add(new ReportParameter { Name = "ContactId" });
            ReportParameters.Add(new ReportParameter { Name = "Number" });
            ReportParameters.Add(new ReportParameter { Name = "CompanyName" });
            ReportParameters.Add(new ReportParameter { Name = "Recipient", Visible = true });
            ReportParameters.Add(new ReportParameter { Name = "State", Visible = true });
        }
    }
}
