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
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection1;
        private Telerik.Reporting.TextBox textBox1;
        private Telerik.Reporting.TextBox textBox2;
        private Telerik.Reporting.TextBox textBox3;
        private Telerik.Reporting.TextBox textBox4;
        private Telerik.Reporting.TextBox textBox5;
        private Telerik.Reporting.TextBox textBox6;
        private Telerik.Reporting.GroupFooterSection groupFooterSection1;
        private Telerik.Reporting.PageHeaderSection pageHeaderSection1;
        private Telerik.Reporting.TextBox textBox7;
        private Telerik.Reporting.PageFooterSection pageFooterSection1;
        private Telerik.Reporting.TextBox textBox8;
        private Telerik.Reporting.TextBox textBox10;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection1;
        private Telerik.Reporting.TextBox textBox11;
        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.TextBox textBox12;
        private Telerik.Reporting.TextBox textBox13;
        private Telerik.Reporting.TextBox textBox14;
        private Telerik.Reporting.TextBox textBox15;
        private Telerik.Reporting.TextBox textBox16;
        private Telerik.Reporting.TextBox textBox17;
        private Telerik.Reporting.TextBox textBox18;
        private Telerik.Reporting.PictureBox pictureBox1;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem1;
        private Telerik.Reporting.GraphAxis graphAxis1;
        private Telerik.Reporting.GraphAxis graphAxis2;
        private Telerik.Reporting.ObjectDataSource objectDataSource1;
        private Telerik.Reporting.ReportFooterSection reportFooterSection1;
        private Telerik.Reporting.TextBox textBox19;
        private Telerik.Reporting.TextBox textBox9;

        public CallLogReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }

        /// <summary>
        /// Exposes the method to report expressions so yes/no fields print as localized text.
        /// </summary>
        [Telerik.Reporting.Expressions.FunctionAttribute(IsVisible = true)]
        public static string BooleanToString(bool value)
        {
            LocString text;
            if (value)
            {
                text = new LocString();
                text.AltLanguage = "Da";
                text.AltMeaning = "Ja";
                text.AltDescription = "Ja";
            }
            else
            {
                text = new LocString();
                text.AltLanguage = "Nein";
                text.AltMeaning = "Nein";
                text.AltDescription = "Ja";
            }
            return text.ToString();
        }

        void CallLogReport_ItemDataBound(object sender, System.EventArgs e)
        {
            var instanceReportSource = sender as Telerik.Reporting.Processing.Report;
            if (instanceReportSource == null)
            {
                // Only a processing report carries parameter values, so any other sender leaves
                // the layout unchanged.
                return;
            }
            // The parameter must hold a bool; a null or non-bool value makes this cast throw.
            var isRingEnded = (bool)instanceReportSource.Parameters["IsRingEnded"].Value;

            if (isRingEnded)
            {
                this.Groups[0].Sortings.Clear();
                // Sorting by IsRingEnded first keeps each ring-ended value in one contiguous run,
                // so the grouping added below yields one group per value rather than a new group
                // at every change.
                this.Groups[0].Sortings.Add("IsRingEnded", SortDirection.Asc);
                this.Groups[0].Sortings.Add("RingStartTime", SortDirection.Asc);
                this.Groups[0].Groupings.Clear();
                this.Groups[0].Groupings.Add("IsRingEnded");
                textBox9.Visible = true;
                // The taller header leaves room for the extra header line made visible above; 1.6
                // cm is the height without it.
                this.groupHeaderSection1.Height = Unit.Cm(2.9f);
            }
            else
            {
                this.Groups[0].Sortings.Clear();
                this.Groups[0].Sortings.Add("RingStartTime", SortDirection.Asc);
                // Without a grouping, all rows share one group ordered by start time alone.
                this.Groups[0].Groupings.Clear();
                textBox9.Visible = false;
                this.groupHeaderSection1.Height = Unit.Cm(1.6f);
            }
        }
    }
}
