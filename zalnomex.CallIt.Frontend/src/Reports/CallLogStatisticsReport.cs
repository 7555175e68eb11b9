/*
 * Defines a Telerik report whose layout holds three graphs, a picture box and header, footer,
 * detail and group sections, plus static helper functions that report expressions can call.
 * GetTranslation and GetIsMissedText turn a key or flag into a localized string by building a
 * LocString and passing it to Strings.Translate. Round and GetWeekOfYear format numbers and dates
 * using the current culture at the moment they are called. CallLogStatisticsReport_ItemDataBinding
 * reads a report parameter and, when it matches one of four strings, rewrites the first category
 * grouping of graph2 and graph3 before the data is bound.
 */
using zalnomex.CallIt.Shared;
using Telerik.Reporting.Drawing;
using Telerik.Reporting.Processing;
using Telerik.Reporting;
using InstanceHolders;

namespace zalnomex.CallIt.Frontend.Reports
{
    public partial class CallLogStatisticsReport : Telerik.Reporting.Report
    {
        /// <summary>
        /// Layout items of the report definition. graph2 and graph3 are the only ones this file
        /// changes after construction, and it does so in CallLogStatisticsReport_ItemDataBinding.
        /// </summary>
        private Telerik.Reporting.PageHeaderSection pageHeaderSection;
        private Telerik.Reporting.TextBox pageHeaderTextBox;
        private Telerik.Reporting.PageFooterSection pageFooterSection;
        private Telerik.Reporting.TextBox pageFooterTextBox1;
        private Telerik.Reporting.TextBox pageFooterTextBox2;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection;
        private Telerik.Reporting.TextBox reportHeaderTextBox;
        private Telerik.Reporting.DetailSection detailSection;
        private Telerik.Reporting.PictureBox pictureBox;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem1;
        private Telerik.Reporting.GraphAxis graphAxis1;
        private Telerik.Reporting.GraphAxis graphAxis2;
        private Telerik.Reporting.ObjectDataSource objectDataSource;
        private Telerik.Reporting.ReportFooterSection reportFooterSection;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection1;
        private Telerik.Reporting.GroupFooterSection groupFooterSection1;
        private Telerik.Reporting.Graph graph1;
        private Telerik.Reporting.PolarCoordinateSystem polarCoordinateSystem1;
        private Telerik.Reporting.GraphAxis graphAxis3;
        private Telerik.Reporting.GraphAxis graphAxis4;
        private Telerik.Reporting.BarSeries barSeries1;
        private Telerik.Reporting.Graph graph2;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem2;
        private Telerik.Reporting.GraphAxis graphAxis5;
        private Telerik.Reporting.GraphAxis graphAxis6;
        private Telerik.Reporting.LineSeries lineSeries1;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem3;
        private Telerik.Reporting.GraphAxis graphAxis7;
        private Telerik.Reporting.GraphAxis graphAxis8;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem4;
        private Telerik.Reporting.GraphAxis graphAxis9;
        private Telerik.Reporting.GraphAxis graphAxis10;
        private Telerik.Reporting.Graph graph3;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem5;
        private Telerik.Reporting.GraphAxis graphAxis11;
        private Telerik.Reporting.GraphAxis graphAxis12;
        private Telerik.Reporting.BarSeries barSeries2;
        private Telerik.Reporting.TextBox detailTextBox;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection2;
        private Telerik.Reporting.GroupFooterSection groupFooterSection2;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection3;
        private Telerik.Reporting.GroupFooterSection groupFooterSection3;

        public CallLogStatisticsReport()
        {
            // The culture is taken from the thread that constructs the report. A report built on
            // one thread and rendered on another keeps the constructing thread's culture.
            this.Culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            InitializeComponent();
        }

		/// <summary>
		/// The Function attribute with IsVisible set to true exposes this static method to report
		/// expressions and lists it in the expression editor. Keep it public and static, or
		/// expressions that call it will stop resolving.
		/// </summary>
		[Telerik.Reporting.Expressions.Function(IsVisible = true)]
        public static string GetTranslation(string key)
        {
            // Null, and any key that matches none of the three branches, yields null, so a text
            // box that binds to this function shows nothing rather than failing.
            if (key == null)
                return null;

            // Each branch copies the same embedded string into DefaultText and Text.
            // Strings.Translate then receives a LocString whose shown text and fallback text are
            // identical and differ only from its Key.
            if (key == EmbeddedStringReader.ReadString(43256)) {
                zalnomex.CallIt.Shared.Localization.LocString msg2681 = new zalnomex.CallIt.Shared.Localization.LocString();
                msg2681.Key = EmbeddedStringReader.ReadString(43331);
                msg2681.DefaultText = EmbeddedStringReader.ReadString(43364);
                msg2681.Text = EmbeddedStringReader.ReadString(43364);
                return zalnomex.CallIt.Shared.Localization.Strings.Translate(msg2681);
            }
            if (key == EmbeddedStringReader.ReadString(43279)) {
                zalnomex.CallIt.Shared.Localization.LocString msg2682 = new zalnomex.CallIt.Shared.Localization.LocString();
                msg2682.Key = EmbeddedStringReader.ReadString(43389);
                msg2682.DefaultText = EmbeddedStringReader.ReadString(43416);
                msg2682.Text = EmbeddedStringReader.ReadString(43416);
                return zalnomex.CallIt.Shared.Localization.Strings.Translate(msg2682);
            }
            if (key == EmbeddedStringReader.ReadString(43306)) {
                zalnomex.CallIt.Shared.Localization.LocString msg2683 = new zalnomex.CallIt.Shared.Localization.LocString();
                msg2683.Key = EmbeddedStringReader.ReadString(43447);
                msg2683.DefaultText = EmbeddedStringReader.ReadString(43476);
                msg2683.Text = EmbeddedStringReader.ReadString(43476);
                return zalnomex.CallIt.Shared.Localization.Strings.Translate(msg2683);
            }
            return null;
        }

        /// <summary>
        /// Math.Round with no MidpointRounding argument rounds halves to even, so Round(2.5, 0)
        /// gives 2 and Round(3.5, 0) gives 4. A negative digits value, or one above 15, throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        [Telerik.Reporting.Expressions.Function(IsVisible = true)]
        public static double Round(double value, int digits)
        {
            return System.Math.Round(value, digits);
        }

        [Telerik.Reporting.Expressions.Function(IsVisible = true)]
        public static string GetWeekOfYear(System.DateTime date)
        {
            // The week number depends on the current culture's CalendarWeekRule and
            // FirstDayOfWeek, so the same date can give different weeks under different cultures.
            // The year in the output is always date.Year, the calendar year of the date itself.
            return string.Format(EmbeddedStringReader.ReadString(43503), System.Globalization.CultureInfo.CurrentCulture.Calendar.GetWeekOfYear(date, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.CalendarWeekRule, System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek), date.Year);
        }

        [Telerik.Reporting.Expressions.Function(IsVisible = true)]
        public static string GetIsMissedText(bool isMissed)
        {
            // Both branches build a LocString in the same way and differ only in the embedded
            // strings they read, one set for false and one for true.
            if (!isMissed) {
                zalnomex.CallIt.Shared.Localization.LocString msg2684 = new zalnomex.CallIt.Shared.Localization.LocString();
                msg2684.Key = EmbeddedStringReader.ReadString(43522);
                msg2684.DefaultText = EmbeddedStringReader.ReadString(43543);
                msg2684.Text = EmbeddedStringReader.ReadString(43543);
                return zalnomex.CallIt.Shared.Localization.Strings.Translate(msg2684);
			}
			else {
                zalnomex.CallIt.Shared.Localization.LocString msg2685 = new zalnomex.CallIt.Shared.Localization.LocString();
                msg2685.Key = EmbeddedStringReader.ReadString(43560);
                msg2685.DefaultText = EmbeddedStringReader.ReadString(43577);
                msg2685.Text = EmbeddedStringReader.ReadString(43577);
                return zalnomex.CallIt.Shared.Localization.Strings.Translate(msg2685);
			}
        }
        
        /// <summary>
        /// The handler changes the definition objects this.graph2 and this.graph3, not the
        /// processed copies. A change made here therefore stays on this report instance for any
        /// later render unless another matching key overwrites it.
        /// </summary>
        private void CallLogStatisticsReport_ItemDataBinding(object sender, System.EventArgs e)
        {
            Telerik.Reporting.Processing.Report report = sender as Telerik.Reporting.Processing.Report;
            // Any sender that is not a processing Report leaves the graphs as they are.
            if (report == null)
                return;

            // The parameter value is read with "as string", so a missing value or a non-string
            // value becomes null and the method returns without changing the graphs.
            string key = report.Parameters[EmbeddedStringReader.ReadString(43590)].Value as string;
            if (key == null)
                return;

            // In this branch the category label and the grouping expression come from different
            // strings. In the other three branches one string serves as both label and expression.
            if (key == EmbeddedStringReader.ReadString(43607)) {
                // Both graphs always receive the same label and grouping for a given key, so their
                // category axes stay aligned. The CategoryGroups and Groupings indexes are read
                // with EmbeddedBinaryReader.ReadInt32, and each must exist in the graph's
                // definition or the indexer throws.
                this.graph3.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6436)].Label = EmbeddedStringReader.ReadString(43614);
                this.graph3.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6440)].Groupings[EmbeddedBinaryReader.ReadInt32(6444)].Expression = EmbeddedStringReader.ReadString(43677);
                this.graph2.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6448)].Label = EmbeddedStringReader.ReadString(43614);
                this.graph2.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6452)].Groupings[EmbeddedBinaryReader.ReadInt32(6456)].Expression = EmbeddedStringReader.ReadString(43677);
                // Each matched branch returns so that at most one grouping is applied. A key that
                // matches no branch keeps the grouping configured in the layout.
                return;
            }
            if (key == EmbeddedStringReader.ReadString(43712)) {
                this.graph3.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6460)].Label = EmbeddedStringReader.ReadString(43721);
                this.graph3.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6464)].Groupings[EmbeddedBinaryReader.ReadInt32(6468)].Expression = EmbeddedStringReader.ReadString(43721);
                this.graph2.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6472)].Label = EmbeddedStringReader.ReadString(43721);
                this.graph2.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6476)].Groupings[EmbeddedBinaryReader.ReadInt32(6480)].Expression = EmbeddedStringReader.ReadString(43721);
                return;
            }
            if (key == EmbeddedStringReader.ReadString(43776)) {
                this.graph3.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6484)].Label = EmbeddedStringReader.ReadString(43787);
                this.graph3.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6488)].Groupings[EmbeddedBinaryReader.ReadInt32(6492)].Expression = EmbeddedStringReader.ReadString(43787);
                this.graph2.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6496)].Label = EmbeddedStringReader.ReadString(43787);
                this.graph2.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6500)].Groupings[EmbeddedBinaryReader.ReadInt32(6504)].Expression = EmbeddedStringReader.ReadString(43787);
                return;
            }
            // This is the last comparison, so it needs no return. Anything added after it would
            // run only for this key or for keys that matched nothing.
            if (key == EmbeddedStringReader.ReadString(43852)) {
                this.graph3.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6508)].Label = EmbeddedStringReader.ReadString(43861);
                this.graph3.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6512)].Groupings[EmbeddedBinaryReader.ReadInt32(6516)].Expression = EmbeddedStringReader.ReadString(43861);
                this.graph2.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6520)].Label = EmbeddedStringReader.ReadString(43861);
                this.graph2.CategoryGroups[EmbeddedBinaryReader.ReadInt32(6524)].Groupings[EmbeddedBinaryReader.ReadInt32(6528)].Expression = EmbeddedStringReader.ReadString(43861);
            }
        }
    }
}
