/*
 * Defines a Telerik report over call-log data, with page, report and group sections, a detail row
 * of call fields and an object data source. The constructor builds that layout, and
 * BooleanToString gives report expressions a text for a true or false value. The item-binding
 * handler reads the IsRingEnded report parameter and rewrites the first group's sorting, grouping
 * and header before rows are bound.
 */
using zalnomex.CallIt.Shared.Localization;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace zalnomex.CallIt.Frontend.Reports
{
    /// <summary>
    /// Summary description for CallLogReport.
    /// </summary>
    public partial class CallLogReport : Telerik.Reporting.Report
    {
        /// <summary>
        /// Section, label and data-source fields that InitializeComponent creates; the binding
        /// handler relies on groupHeaderSection and lblDuration being set.
        /// </summary>
        private Telerik.Reporting.GroupFooterSection groupFooterSection;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
        private Telerik.Reporting.TextBox lblStatus;
        private Telerik.Reporting.TextBox lblLine;
        private Telerik.Reporting.TextBox lblType;
        private Telerik.Reporting.TextBox lblName;
        private Telerik.Reporting.TextBox lblNumber;
        private Telerik.Reporting.TextBox lblTimestamp;
        private Telerik.Reporting.TextBox lblDuration;
        private Telerik.Reporting.ObjectDataSource callLogDataSource;
        private Telerik.Reporting.PageHeaderSection pageHeaderSection;
        private Telerik.Reporting.TextBox txtReportTitle;
        private Telerik.Reporting.PictureBox picZalnomexLogo;
        private Telerik.Reporting.TextBox txtDate;
        private Telerik.Reporting.PageFooterSection pageFooterSection;
        private Telerik.Reporting.TextBox ptNumberOfPage;
        private Telerik.Reporting.TextBox txtTitre;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection;
        private Telerik.Reporting.TextBox reportName;
        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.TextBox status;
        private Telerik.Reporting.TextBox line;
        private Telerik.Reporting.TextBox type;
        private Telerik.Reporting.TextBox name;
        private Telerik.Reporting.TextBox number;
        private Telerik.Reporting.TextBox timestamp;
        private Telerik.Reporting.TextBox duration;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem1;
        private Telerik.Reporting.GraphAxis graphAxis2;
        private Telerik.Reporting.GraphAxis graphAxis3;
        private Telerik.Reporting.ReportFooterSection reportFooterSection;

        /// <summary>
        /// InitializeComponent must run first, because the handler's use of Groups[0], lblDuration
        /// and groupHeaderSection needs the objects it creates.
        /// </summary>
        public CallLogReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }

        /// <summary>
        /// Marking the function visible lets report expressions call it by name.
        /// </summary>
        [Telerik.Reporting.Expressions.FunctionAttribute(IsVisible = true)]
        public static string BooleanToString(bool value)
        {
            // Either branch fills a new LocString with fixed texts, and the result is whatever its
            // ToString returns.
            LocString text;
            if (value)
            {
                text = new LocString();
                text.AltLanguage = "Da";
                text.Text = "Ja";
                text.Description = "Ja";
            }
            else
            {
                text = new LocString();
                text.AltLanguage = "Nein";
                text.Text = "Nein";
                text.Description = "Nein";
            }
            return text.ToString();
        }

        void CallLogReport_ItemDataBinding(object sender, System.EventArgs e)
        {
            // The sender is expected to be the processing instance of the report, which carries
            // the runtime parameter values; any other sender leaves the layout unchanged.
            var instanceReportSource = sender as Telerik.Reporting.Processing.Report;
            if (instanceReportSource == null)
            {
                return;
            }
            // The value is unboxed directly, so a missing or non-boolean parameter value throws
            // here.
            var isRingEnded = (bool)instanceReportSource.Parameters["IsRingEnded"].Value;

            // True sorts by IsMissed, then DateTime, groups by IsMissed, shows the duration label
            // and uses a 2.9 cm header.
            if (isRingEnded)
            {
                this.Groups[0].Sortings.Clear();
                this.Groups[0].Sortings.Add("IsMissed", SortDirection.Asc);
                this.Groups[0].Sortings.Add("DateTime", SortDirection.Asc);
                this.Groups[0].Groupings.Clear();
                this.Groups[0].Groupings.Add("IsMissed");
                lblDuration.Visible = true;
                this.groupHeaderSection.Height = Unit.Cm(2.9f);
            }
            else
            {
                // Without grouping keys, every row falls into a single group sorted by DateTime,
                // with the duration label hidden and a 1.6 cm header.
                this.Groups[0].Sortings.Clear();
                this.Groups[0].Sortings.Add("DateTime", SortDirection.Asc);
                this.Groups[0].Groupings.Clear();
                lblDuration.Visible = false;
                this.groupHeaderSection.Height = Unit.Cm(1.6f);
            }
        }
    }
}
