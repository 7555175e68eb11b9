/*
 * Defines a Telerik call log report whose layout the constructor builds through
 * InitializeComponent. It has a static yes/no function for report expressions, and it reshapes the
 * first report group from the boolean UseStatisticsArea parameter. That handler changes the report
 * definition itself (Groups[0], txtGroupValue, groupHeaderSection), so each run resets the
 * sortings and groupings before adding new ones.
 */
using System;
using zalnomex.CallIt.Resources;
using zalnomex.CallIt.Shared.Localization;
using Telerik.Reporting;
using Telerik.Reporting.Charting;
using Telerik.Reporting.Charting.Styling;
using Telerik.Reporting.Drawing;
using Telerik.Reporting.Processing;
using Telerik.Reporting.Expressions;namespace zalnomex.CallIt.Frontend.Reports
{
    public partial class CallLogReport : Telerik.Reporting.Report
    {
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
        private Telerik.Reporting.TextBox textBox1;
        private Telerik.Reporting.TextBox textBox2;
        private Telerik.Reporting.TextBox textBox3;
        private Telerik.Reporting.TextBox textBox4;
        private Telerik.Reporting.TextBox textBox5;
        private Telerik.Reporting.TextBox textBox6;
        private Telerik.Reporting.GroupFooterSection groupFooterSection;
        private Telerik.Reporting.PageHeaderSection pageHeaderSection1;
        private Telerik.Reporting.TextBox textBox7;
        private Telerik.Reporting.PageFooterSection pageFooterSection1;
        private Telerik.Reporting.TextBox textBox8;
        private Telerik.Reporting.TextBox textBox9;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection1;
        private Telerik.Reporting.TextBox textBox10;
        private Telerik.Reporting.DetailSection detailSection1;
        private Telerik.Reporting.TextBox textBox11;
        private Telerik.Reporting.TextBox textBox12;
        private Telerik.Reporting.TextBox textBox13;
        private Telerik.Reporting.TextBox textBox14;
        private Telerik.Reporting.TextBox textBox15;
        private Telerik.Reporting.TextBox textBox16;
        private Telerik.Reporting.TextBox textBox17;
        private Telerik.Reporting.PictureBox pictureBox1;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem1;
        private Telerik.Reporting.GraphAxis graphAxis1;
        private Telerik.Reporting.GraphAxis graphAxis2;
        private Telerik.Reporting.ObjectDataSource objectDataSource1;
        private Telerik.Reporting.ReportFooterSection reportFooterSection1;
        private Telerik.Reporting.TextBox textBox18;
        /// <summary>
        /// Shown only in statistics mode, where the group header carries the page-count group
        /// value.
        /// </summary>
        private Telerik.Reporting.TextBox txtGroupValue;

        public CallLogReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// IsVisible exposes this method to report expressions, so bound boolean columns can print
        /// a localized yes or no.
        /// </summary>
        [Function(IsVisible = true)]
        public static string BooleanToString(bool value)
        {
            // Both branches fill a new LocString with the same three keys (request, call,
            // invitation), all mapped to one answer, then convert it to a string.
            LocString str;
            if (value)
            {
                str = new LocString();
                str.AddString(Texts.request, Texts.yes);
                str.AddString(Texts.call, Texts.yes);
                str.AddString(Texts.invitation, Texts.yes);
                return Converter.ToString(str);
            }
            str = new LocString();
            str.AddString(Texts.request, Texts.no);
            str.AddString(Texts.call, Texts.no);
            str.AddString(Texts.invitation, Texts.no);
            return Converter.ToString(str);
        }

        private void report_NeedDataSource(object sender, EventArgs e)
        {
            // If the sender is not a processing report, nothing is changed and the current layout
            // is kept.
            Telerik.Reporting.Processing.Report report = sender as Telerik.Reporting.Processing.Report;
            if (report == null)
            {
                return;
            }
            // The direct cast requires the parameter to hold a bool; a missing or non-boolean
            // value throws here.
            bool isGroupEmpty = (bool)report.Parameters["UseStatisticsArea"].Value;
            if (isGroupEmpty)
            {
                // Clearing first stops sort rules from piling up over runs. Sorting by page count
                // before device keeps each page-count group together, with devices in order inside
                // it.
                Groups[0].Sortings.Clear();
                Groups[0].Sortings.Add("calc_pagesCount.Value", SortDirection.Asc);
                Groups[0].Sortings.Add("calc_device.Value", SortDirection.Asc);
                Groups[0].Groupings.Clear();
                Groups[0].Groupings.Add("calc_pagesCount.Value");
                txtGroupValue.Visible = true;
                // The header is 1 cm tall, so the group value has room to show.
                groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.0);
                return;
            }
            // Rows are ordered by device only, and no grouping expression stays on the group.
            Groups[0].Sortings.Clear();
            Groups[0].Sortings.Add("calc_device.Value", SortDirection.Asc);
            Groups[0].Groupings.Clear();
            txtGroupValue.Visible = false;
            // A zero height collapses the now-empty group header.
            groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.0);
        }
    }
}
