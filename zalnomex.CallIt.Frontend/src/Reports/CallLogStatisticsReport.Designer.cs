namespace zalnomex.CallIt.Frontend.Reports
{
    using Telerik.Reporting;

    /// <summary>
    /// Designer half of CallLogStatisticsReport.3.cs (its own is not in the repository): the data
    /// source, the two graphs grouped per interval and the parameters OpenReport sets.
    /// </summary>
    public partial class CallLogStatisticsReport
    {
        private void InitializeComponent()
        {
            this.objectDataSource3 = new ObjectDataSource();
            this.graph9 = new Graph();
            this.graph10 = new Graph();
            this.detailSection1 = new DetailSection();
            this.objectDataSource3.DataSource = typeof(CallLogReportData);
            this.objectDataSource3.DataMember = "CallLog";
            this.objectDataSource3.Parameters.Add(new ObjectDataSourceParameter("DateStartValue", typeof(System.DateTime), "=Parameters.DateStartValue.Value"));
            this.objectDataSource3.Parameters.Add(new ObjectDataSourceParameter("DateEndValue", typeof(System.DateTime), "=Parameters.DateEndValue.Value"));
            foreach (Graph graph in new[] { this.graph9, this.graph10 })
            {
                graph.DataSource = this.objectDataSource3;
                graph.CategoryGroups.Add(new GraphGroup { Label = "DateTime.Date ASC", Groupings = { new Grouping("DateTime.Date") } });
                this.detailSection1.Items.Add(graph);
            }
            this.Items.Add(this.detailSection1);
            this.DataSource = this.objectDataSource3;
            this.Name = "CallLogStatisticsReport";
            this.ReportParameters.Add(new ReportParameter { Name = "DateStartValue", Type = ReportParameterType.DateTime, Visible = true });
            this.ReportParameters.Add(new ReportParameter { Name = "DateEndValue", Type = ReportParameterType.DateTime, Visible = true });
            this.ReportParameters.Add(new ReportParameter { Name = "Interval", Value = "Day", Visible = true });
            this.ItemDataBinding += new System.EventHandler(this.reportProcessing);
        }
    }
}
