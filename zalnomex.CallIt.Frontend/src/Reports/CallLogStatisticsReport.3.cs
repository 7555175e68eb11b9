/*
 * Defines a Telerik report over call-log data whose static helpers are exposed to report
 * expressions and whose processing handler regroups two graphs. The constructor fixes the report
 * culture and then builds the layout. GetTranslation and GetIsMissedText build a LocString from a
 * key and fallback text and return its ToString result. Round passes straight through to
 * AConvert.Round, and GetWeekOfYear formats a week label. reportProcessing reads the selected-days
 * parameter and rewrites the category grouping of graph9 and graph10 together, so both bucket by
 * day, week, month or year.
 */
namespace zalnomex.CallIt.Frontend.Reports {
    using System;
    
    public partial class CallLogStatisticsReport : Telerik.Reporting.Report {
        
        private Telerik.Reporting.PageHeaderSection pageHeaderSection1;
        
        private Telerik.Reporting.TextBox textBox1;
        
        private Telerik.Reporting.PageFooterSection pageFooterSection1;
        
        private Telerik.Reporting.TextBox textBox16;
        
        private Telerik.Reporting.TextBox textBox17;
        
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection1;
        
        private Telerik.Reporting.TextBox textBox22;
        
        private Telerik.Reporting.DetailSection detailSection1;
        
        private Telerik.Reporting.PictureBox pictureBox1;
        
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem4;
        
        private Telerik.Reporting.GraphAxis graphAxis6;
        
        private Telerik.Reporting.GraphAxis graphAxis7;
        
        private Telerik.Reporting.ObjectDataSource objectDataSource3;
        
        private Telerik.Reporting.ReportFooterSection reportFooterSection1;
        
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection1;
        
        private Telerik.Reporting.GroupFooterSection groupFooterSection1;
        
        private Telerik.Reporting.Graph graph8;
        
        private Telerik.Reporting.PolarCoordinateSystem polarCoordinateSystem2;
        
        private Telerik.Reporting.GraphAxis graphAxis8;
        
        private Telerik.Reporting.GraphAxis graphAxis10;
        
        private Telerik.Reporting.BarSeries barSeries8;
        
        /// <summary>
        /// graph9 and graph10 are the two graphs reportProcessing regroups; the handler always
        /// writes the same label and expression to both, so any new grouping mode must update both
        /// to keep them aligned.
        /// </summary>
        private Telerik.Reporting.Graph graph9;
        
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem6;
        
        private Telerik.Reporting.GraphAxis graphAxis14;
        
        private Telerik.Reporting.GraphAxis graphAxis15;
        
        private Telerik.Reporting.LineSeries lineSeries4;
        
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem8;
        
        private Telerik.Reporting.GraphAxis graphAxis16;
        
        private Telerik.Reporting.GraphAxis graphAxis17;
        
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem9;
        
        private Telerik.Reporting.GraphAxis graphAxis18;
        
        private Telerik.Reporting.GraphAxis graphAxis19;
        
        private Telerik.Reporting.Graph graph10;
        
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem10;
        
        private Telerik.Reporting.GraphAxis graphAxis20;
        
        private Telerik.Reporting.GraphAxis graphAxis32;
        
        private Telerik.Reporting.BarSeries barSeries10;
        
        private Telerik.Reporting.TextBox textBox45;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection2;
        
        private Telerik.Reporting.GroupFooterSection groupFooterSection2;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection3;
        
        private Telerik.Reporting.GroupFooterSection groupFooterSection3;
        
        public CallLogStatisticsReport() {
            // The culture is copied from the thread that constructs the report, so formatting
            // follows that thread's culture at construction time, not a culture set on a later
            // rendering thread.
            this.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			//
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }
		
		/// <summary>
		/// IsVisible = true makes the function callable from report expressions; a key matching
		/// none of the three cases falls through to the final return, so callers get null.
		/// </summary>
		[Telerik.Reporting.Expressions.FunctionAttribute(IsVisible = true)]
		public static string GetTranslation(string key)
		{
			switch(key)
			{
				// Each case takes its LocString key and text from CallLogStatisticsReportConstants
				// rather than reusing the switch argument as the key.
				case zalnomex.CallIt.Frontend.Presentation.KeyConstants.CURRENTDATE:
                     zalnomex.CallIt.Shared.Localization.LocString globalTk1 = new zalnomex.CallIt.Shared.Localization.LocString();
                     globalTk1.Key = CallLogStatisticsReportConstants.CURRENTDATE_KEY;
                     globalTk1.DefaultText = CallLogStatisticsReportConstants.CURRENTDATE_TEXT;
                     // Text and DefaultText both start from the same constant before ToString
                     // resolves the string.
                     globalTk1.Text = CallLogStatisticsReportConstants.CURRENTDATE_TEXT;
                     return globalTk1.ToString();
                case zalnomex.CallIt.Frontend.Presentation.KeyConstants.CURRENTDATETIME:
                     zalnomex.CallIt.Shared.Localization.LocString globalTk2 = new zalnomex.CallIt.Shared.Localization.LocString();
                     globalTk2.Key = CallLogStatisticsReportConstants.CURRENTDATETIME_KEY;
                     globalTk2.DefaultText = CallLogStatisticsReportConstants.CURRENTDATETIME_TEXT;
                     globalTk2.Text = CallLogStatisticsReportConstants.CURRENTDATETIME_TEXT;
                     return globalTk2.ToString();
                case zalnomex.CallIt.Frontend.Presentation.KeyConstants.CURRENTDATETIMEFILE:
                     zalnomex.CallIt.Shared.Localization.LocString globalTk3 = new zalnomex.CallIt.Shared.Localization.LocString();
                     globalTk3.Key = CallLogStatisticsReportConstants.CURRENTDATETIMEFILE_KEY;
                     globalTk3.DefaultText = CallLogStatisticsReportConstants.CURRENTDATETIMEFILE_TEXT;
                     globalTk3.Text = CallLogStatisticsReportConstants.CURRENTDATETIMEFILE_TEXT;
                     return globalTk3.ToString();

			}
			return null;
		}
		
		[Telerik.Reporting.Expressions.FunctionAttribute(IsVisible = true)]
		public static double Round(double value, int digits)
		{
			// Exists only so report expressions can reach the shared helper; rounding behaviour,
			// including midpoints, is whatever AConvert.Round does.
			return zalnomex.CallIt.Frontend.Presentation.AConvert.Round(value, digits);
		}
		
		[Telerik.Reporting.Expressions.FunctionAttribute(IsVisible = true)]
		public static string GetWeekOfYear(System.DateTime date)
		{
            // Week rule and first weekday come from CultureInfo.CurrentCulture at call time, not
            // from this report's Culture property. The year is always date.Year, so a
            // late-December date counted in a week that spills into January is still labelled with
            // the December year.
            return string.Format(zalnomex.CallIt.Frontend.Reports.CallLogStatisticsReportConstants.CALENDARWEEK, System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek), date.Year);
		}

		[Telerik.Reporting.Expressions.FunctionAttribute(IsVisible = true)]
		public static string GetIsMissedText(bool isMissed)
		{
			// false maps to the successful text and true to the missed text; both branches take
			// their key from KeyConstants instead of the report constants used by GetTranslation.
			if(!isMissed)
            {
                 zalnomex.CallIt.Shared.Localization.LocString globalTk1 = new zalnomex.CallIt.Shared.Localization.LocString();
                 globalTk1.Key = zalnomex.CallIt.Frontend.Presentation.KeyConstants.SUCCESSFULL;
                 globalTk1.DefaultText = CallLogStatisticsReportConstants.SUCCESSFULL_TEXT;
                 globalTk1.Text = CallLogStatisticsReportConstants.SUCCESSFULL_TEXT;
                 return globalTk1.ToString();
            }

            zalnomex.CallIt.Shared.Localization.LocString globalTk2 = new zalnomex.CallIt.Shared.Localization.LocString();
            globalTk2.Key = zalnomex.CallIt.Frontend.Presentation.KeyConstants.MISSED;
            globalTk2.DefaultText = CallLogStatisticsReportConstants.MISSED_TEXT;
            globalTk2.Text = CallLogStatisticsReportConstants.MISSED_TEXT;
            return globalTk2.ToString();
		}
		
		private void reportProcessing(object sender, EventArgs e)
		{
            // The as-cast means any sender that is not a processing report makes the handler
            // return without touching the graphs.
            Telerik.Reporting.Processing.Report report = sender as Telerik.Reporting.Processing.Report;
            if (report == null)
                return;

            // A null or non-string parameter value also returns early, leaving the graphs with
            // whatever grouping they already have.
            string days = report.Parameters[CallLogStatisticsReportConstants.SELECTEDDAYS].Value as string;
            if (days == null)
                return;

            // Every branch indexes CategoryGroups[0] and Groupings[0], so each graph must keep at
            // least one category group with one grouping. The branches change the report
            // definition fields, not per-run processing items, so a grouping set in one run stays
            // on this instance. A later run whose value matches no branch reuses it.
            if (days == zalnomex.CallIt.Frontend.Presentation.KeyConstants.GROUPBYDAYS)
            {
                // Grouping on DateTime.Date drops the time of day, so calls at 09:00 and 17:30 on
                // the same date land in one category. The label is the same expression with an "
                // ASC" suffix.
                this.graph10.CategoryGroups[0].Label = "DateTime.Date ASC";
                this.graph10.CategoryGroups[0].Groupings[0].Expression = "DateTime.Date";
                this.graph9.CategoryGroups[0].Label = "DateTime.Date ASC";
                this.graph9.CategoryGroups[0].Groupings[0].Expression = "DateTime.Date";
                return;
            }
            if (days == zalnomex.CallIt.Frontend.Presentation.KeyConstants.GROUPBYWEEKDAYS)
            {
                // Both graphs group on the WeekOfYear expression, and its text is also used as the
                // label.
                this.graph10.CategoryGroups[0].Label = "WeekOfYear";
                this.graph10.CategoryGroups[0].Groupings[0].Expression = "WeekOfYear";
                this.graph9.CategoryGroups[0].Label = "WeekOfYear";
                this.graph9.CategoryGroups[0].Groupings[0].Expression = "WeekOfYear";
                return;
            }
            if (days == zalnomex.CallIt.Frontend.Presentation.KeyConstants.GROUPBYMONTHS)
            {
                // Month grouping takes both the label and the grouping expression from the same
                // constant, so they cannot diverge.
                this.graph10.CategoryGroups[0].Label = CallLogStatisticsReportConstants.MONTHGROUPEXPRESSION;
                this.graph10.CategoryGroups[0].Groupings[0].Expression = CallLogStatisticsReportConstants.MONTHGROUPEXPRESSION;
                this.graph9.CategoryGroups[0].Label = CallLogStatisticsReportConstants.MONTHGROUPEXPRESSION;
                this.graph9.CategoryGroups[0].Groupings[0].Expression = CallLogStatisticsReportConstants.MONTHGROUPEXPRESSION;
                return;
            }
            // This last branch needs no return; a value matching none of the four constants leaves
            // both graphs unchanged.
            if (days == zalnomex.CallIt.Frontend.Presentation.KeyConstants.GROUPBYYEARS)
            {
                this.graph10.CategoryGroups[0].Label = CallLogStatisticsReportConstants.YEARGROUPEXPRESSION;
                this.graph10.CategoryGroups[0].Groupings[0].Expression = CallLogStatisticsReportConstants.YEARGROUPEXPRESSION;
                this.graph9.CategoryGroups[0].Label = CallLogStatisticsReportConstants.YEARGROUPEXPRESSION;
                this.graph9.CategoryGroups[0].Groupings[0].Expression = CallLogStatisticsReportConstants.YEARGROUPEXPRESSION;
            }
        }
    }
}
