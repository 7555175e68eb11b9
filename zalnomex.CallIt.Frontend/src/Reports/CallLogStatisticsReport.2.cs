/*
 * Lays out a Telerik report whose three groups each hold one chart in their header. All three
 * charts are bound to one object data source, while the detail section and the group and report
 * footers stay hidden, so the visible content is the charts plus the page and report headers. The
 * report's two DateTime parameters are declared with the same resource-string names as the data
 * source's two DateTime parameters. Names, expressions and labels come from resource strings by
 * numeric id, and texts and the header image come from the class resource file.
 */
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace zalnomex.CallIt.Frontend.Reports
{
    /// <summary>
    /// Summary description for CallLogStatisticsReport.
    /// </summary>
    public partial class CallLogStatisticsReport : Telerik.Reporting.Report
    {
        private Telerik.Reporting.GroupFooterSection groupFooterSection1;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection1;
        private Telerik.Reporting.Graph graph1;
        private Telerik.Reporting.PolarCoordinateSystem polarCoordinateSystem1;
        private Telerik.Reporting.GraphAxis graphAxis1;
        private Telerik.Reporting.GraphAxis graphAxis2;
        /// <summary>
        /// Shared by the report and all three graphs, so every chart reads the same rows fetched
        /// with its two DateTime parameters.
        /// </summary>
        private Telerik.Reporting.ObjectDataSource objectDataSource1;
        /// <summary>
        /// Stacked100 scales each category's stacked segments to total 100 percent, and on the
        /// polar system these are drawn as proportional slices.
        /// </summary>
        private Telerik.Reporting.BarSeries barSeries1;
        private Telerik.Reporting.GroupFooterSection groupFooterSection2;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection2;
        private Telerik.Reporting.Graph graph2;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem1;
        private Telerik.Reporting.GraphAxis graphAxis3;
        private Telerik.Reporting.GraphAxis graphAxis4;
        /// <summary>
        /// Stacks absolute values and uses the same series grouping expression as barSeries1, so
        /// both charts split the data the same way.
        /// </summary>
        private Telerik.Reporting.BarSeries barSeries2;
        private Telerik.Reporting.GroupFooterSection groupFooterSection3;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection3;
        private Telerik.Reporting.Graph graph3;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem2;
        private Telerik.Reporting.GraphAxis graphAxis5;
        private Telerik.Reporting.GraphAxis graphAxis6;
        /// <summary>
        /// Drawn against a Y scale with Minimum 0, so the axis always starts at zero instead of
        /// fitting to the smallest value.
        /// </summary>
        private Telerik.Reporting.LineSeries lineSeries1;
        private Telerik.Reporting.PageHeaderSection pageHeaderSection1;
        private Telerik.Reporting.TextBox textBox1;
        private Telerik.Reporting.PictureBox pictureBox1;
        private Telerik.Reporting.TextBox textBox2;
        private Telerik.Reporting.PageFooterSection pageFooterSection1;
        private Telerik.Reporting.TextBox textBox3;
        private Telerik.Reporting.TextBox textBox4;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection1;
        private Telerik.Reporting.TextBox textBox5;
        private Telerik.Reporting.DetailSection detail;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem3;
        private Telerik.Reporting.GraphAxis graphAxis7;
        private Telerik.Reporting.GraphAxis graphAxis8;
        private Telerik.Reporting.ReportFooterSection reportFooterSection1;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem4;
        private Telerik.Reporting.GraphAxis graphAxis9;
        private Telerik.Reporting.GraphAxis graphAxis10;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem5;
        private Telerik.Reporting.GraphAxis graphAxis11;
        private Telerik.Reporting.GraphAxis graphAxis12;

        public CallLogStatisticsReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            this.InitializeComponent();
        }

        /// <summary>
        /// Groups have no grouping expressions, so each header and its chart print once for the
        /// whole data set. Adding the groups as one, two, three nests them in that order, so graph1
        /// comes first.
        /// </summary>
        private void InitializeComponent()
        {
            GraphGroup graphGroup1 = new GraphGroup();
            GraphTitle graphTitle1 = new GraphTitle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallLogStatisticsReport));
            NumericalScale numericalScale1 = new NumericalScale();
            CategoryScale categoryScale1 = new CategoryScale();
            GraphGroup graphGroup2 = new GraphGroup();
            GraphGroup graphGroup3 = new GraphGroup();
            GraphTitle graphTitle2 = new GraphTitle();
            CategoryScale categoryScale2 = new CategoryScale();
            NumericalScale numericalScale2 = new NumericalScale();
            GraphGroup graphGroup4 = new GraphGroup();
            GraphGroup graphGroup5 = new GraphGroup();
            GraphTitle graphTitle3 = new GraphTitle();
            CategoryScale categoryScale3 = new CategoryScale();
            NumericalScale numericalScale3 = new NumericalScale();
            GraphGroup graphGroup6 = new GraphGroup();
            CategoryScale categoryScale4 = new CategoryScale();
            NumericalScale numericalScale4 = new NumericalScale();
            CategoryScale categoryScale5 = new CategoryScale();
            NumericalScale numericalScale5 = new NumericalScale();
            CategoryScale categoryScale6 = new CategoryScale();
            NumericalScale numericalScale6 = new NumericalScale();
            Group group1 = new Group();
            Group group2 = new Group();
            Group group3 = new Group();
            ReportParameter reportParameter1 = new ReportParameter();
            ReportParameter reportParameter2 = new ReportParameter();
            ReportParameter reportParameter3 = new ReportParameter();
            StyleRule styleRule1 = new StyleRule();
            StyleRule styleRule2 = new StyleRule();
            StyleRule styleRule3 = new StyleRule();
            StyleRule styleRule4 = new StyleRule();
            StyleRule styleRule5 = new StyleRule();
            StyleRule styleRule6 = new StyleRule();
            DescendantSelector descendantSelector1 = new DescendantSelector();
            StyleRule styleRule7 = new StyleRule();
            DescendantSelector descendantSelector2 = new DescendantSelector();
            this.groupFooterSection1 = new GroupFooterSection();
            this.groupHeaderSection1 = new GroupHeaderSection();
            this.graph1 = new Graph();
            this.polarCoordinateSystem1 = new PolarCoordinateSystem();
            this.graphAxis1 = new GraphAxis();
            this.graphAxis2 = new GraphAxis();
            this.objectDataSource1 = new ObjectDataSource();
            this.barSeries1 = new BarSeries();
            this.groupFooterSection2 = new GroupFooterSection();
            this.groupHeaderSection2 = new GroupHeaderSection();
            this.graph2 = new Graph();
            this.cartesianCoordinateSystem1 = new CartesianCoordinateSystem();
            this.graphAxis3 = new GraphAxis();
            this.graphAxis4 = new GraphAxis();
            this.barSeries2 = new BarSeries();
            this.groupFooterSection3 = new GroupFooterSection();
            this.groupHeaderSection3 = new GroupHeaderSection();
            this.graph3 = new Graph();
            this.cartesianCoordinateSystem2 = new CartesianCoordinateSystem();
            this.graphAxis5 = new GraphAxis();
            this.graphAxis6 = new GraphAxis();
            this.lineSeries1 = new LineSeries();
            this.pageHeaderSection1 = new PageHeaderSection();
            this.textBox1 = new TextBox();
            this.pictureBox1 = new PictureBox();
            this.textBox2 = new TextBox();
            this.pageFooterSection1 = new PageFooterSection();
            this.textBox3 = new TextBox();
            this.textBox4 = new TextBox();
            this.reportHeaderSection1 = new ReportHeaderSection();
            this.textBox5 = new TextBox();
            this.detail = new DetailSection();
            this.cartesianCoordinateSystem3 = new CartesianCoordinateSystem();
            this.graphAxis7 = new GraphAxis();
            this.graphAxis8 = new GraphAxis();
            this.reportFooterSection1 = new ReportFooterSection();
            this.cartesianCoordinateSystem4 = new CartesianCoordinateSystem();
            this.graphAxis9 = new GraphAxis();
            this.graphAxis10 = new GraphAxis();
            this.cartesianCoordinateSystem5 = new CartesianCoordinateSystem();
            this.graphAxis11 = new GraphAxis();
            this.graphAxis12 = new GraphAxis();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection1
            // 
            this.groupFooterSection1.Height = Unit.Cm(0.499997615814209D);
            this.groupFooterSection1.Name = Holders.ResourceStrings.GetString(42176);
            this.groupFooterSection1.Style.Visible = false;
            // 
            // groupHeaderSection1
            // 
            this.groupHeaderSection1.Height = Unit.Cm(18D);
            this.groupHeaderSection1.Items.AddRange(new ReportItemBase[] {
            this.graph1});
            this.groupHeaderSection1.Name = Holders.ResourceStrings.GetString(42213);
            // 
            // graph1
            // 
            graphGroup1.Name = Holders.ResourceStrings.GetString(42250);
            this.graph1.CategoryGroups.Add(graphGroup1);
            this.graph1.CoordinateSystems.Add(this.polarCoordinateSystem1);
            this.graph1.DataSource = this.objectDataSource1;
            this.graph1.DocumentMapText = Holders.ResourceStrings.GetString(42299);
            this.graph1.Legend.Style.LineColor = System.Drawing.Color.LightGray;
            this.graph1.Legend.Style.LineWidth = Unit.Cm(0D);
            this.graph1.Location = new PointU(Unit.Cm(0D), Unit.Cm(0D));
            this.graph1.Name = Holders.ResourceStrings.GetString(42360);
            this.graph1.PlotAreaStyle.LineColor = System.Drawing.Color.LightGray;
            this.graph1.PlotAreaStyle.LineWidth = Unit.Cm(0D);
            this.graph1.Series.Add(this.barSeries1);
            this.graph1.SeriesGroups.Add(graphGroup2);
            this.graph1.Size = new SizeU(Unit.Cm(15.8100004196167D), Unit.Cm(18D));
            this.graph1.Style.Padding.Bottom = Unit.Pixel(10D);
            this.graph1.Style.Padding.Left = Unit.Pixel(10D);
            this.graph1.Style.Padding.Right = Unit.Pixel(10D);
            this.graph1.Style.Padding.Top = Unit.Pixel(10D);
            this.graph1.Style.Visible = true;
            resources.ApplyResources(graphTitle1, Holders.ResourceStrings.GetString(42393));
            graphTitle1.Style.Font.Bold = true;
            graphTitle1.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            graphTitle1.Style.Font.Size = Unit.Point(11D);
            graphTitle1.Style.LineColor = System.Drawing.Color.LightGray;
            graphTitle1.Style.LineWidth = Unit.Cm(0D);
            this.graph1.Titles.Add(graphTitle1);
            // 
            // polarCoordinateSystem1
            // 
            this.polarCoordinateSystem1.AngularAxis = this.graphAxis1;
            this.polarCoordinateSystem1.Name = Holders.ResourceStrings.GetString(42416);
            this.polarCoordinateSystem1.RadialAxis = this.graphAxis2;
            // 
            // graphAxis1
            // 
            this.graphAxis1.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis1.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis1.MajorGridLineStyle.Visible = false;
            this.graphAxis1.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis1.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis1.MinorGridLineStyle.Visible = false;
            this.graphAxis1.Name = Holders.ResourceStrings.GetString(42481);
            this.graphAxis1.Scale = numericalScale1;
            this.graphAxis1.TitleStyle.Visible = false;
            // 
            // graphAxis2
            // 
            this.graphAxis2.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis2.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis2.MajorGridLineStyle.Visible = false;
            this.graphAxis2.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis2.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis2.MinorGridLineStyle.Visible = false;
            this.graphAxis2.Name = Holders.ResourceStrings.GetString(42540);
            categoryScale1.PositionMode = AxisPositionMode.OnTicks;
            categoryScale1.SpacingSlotCount = 0D;
            this.graphAxis2.Scale = categoryScale1;
            this.graphAxis2.TitleStyle.Visible = false;
            // 
            // objectDataSource1
            // 
            this.objectDataSource1.DataMember = Holders.ResourceStrings.GetString(27592);
            this.objectDataSource1.DataSource = Holders.ResourceStrings.GetString(27615);
            this.objectDataSource1.Name = Holders.ResourceStrings.GetString(27722);
            this.objectDataSource1.Parameters.AddRange(new ObjectDataSourceParameter[] {
            new ObjectDataSourceParameter(Holders.ResourceStrings.GetString(27759), typeof(System.DateTime), Holders.ResourceStrings.GetString(42597)),
            new ObjectDataSourceParameter(Holders.ResourceStrings.GetString(27831), typeof(System.DateTime), Holders.ResourceStrings.GetString(42650))});
            // 
            // barSeries1
            // 
            this.barSeries1.ArrangeMode = GraphSeriesArrangeMode.Stacked100;
            this.barSeries1.CategoryGroup = graphGroup1;
            this.barSeries1.CoordinateSystem = this.polarCoordinateSystem1;
            this.barSeries1.DataPointLabel = Holders.ResourceStrings.GetString(42699);
            this.barSeries1.DataPointLabelFormat = Holders.ResourceStrings.GetString(42847);
            this.barSeries1.DataPointLabelStyle.Visible = true;
            this.barSeries1.DataPointStyle.LineWidth = Unit.Cm(0D);
            this.barSeries1.DataPointStyle.Visible = true;
            this.barSeries1.LegendItem.Style.LineColor = System.Drawing.Color.LightGray;
            this.barSeries1.LegendItem.Style.LineWidth = Unit.Cm(0D);
            this.barSeries1.LegendItem.Value = Holders.ResourceStrings.GetString(42858);
            this.barSeries1.Name = Holders.ResourceStrings.GetString(42925);
            graphGroup2.Groupings.Add(new Grouping(Holders.ResourceStrings.GetString(42966)));
            graphGroup2.Name = Holders.ResourceStrings.GetString(42999);
            graphGroup2.Sortings.Add(new Sorting(Holders.ResourceStrings.GetString(42966), SortDirection.Asc));
            this.barSeries1.SeriesGroup = graphGroup2;
            this.barSeries1.X = Holders.ResourceStrings.GetString(43048);
            // 
            // groupFooterSection2
            // 
            this.groupFooterSection2.Height = Unit.Cm(0.7000055313110352D);
            this.groupFooterSection2.Name = Holders.ResourceStrings.GetString(43087);
            this.groupFooterSection2.PageBreak = PageBreak.None;
            this.groupFooterSection2.Style.Visible = false;
            // 
            // groupHeaderSection2
            // 
            this.groupHeaderSection2.Height = Unit.Cm(22D);
            this.groupHeaderSection2.Items.AddRange(new ReportItemBase[] {
            this.graph2});
            this.groupHeaderSection2.Name = Holders.ResourceStrings.GetString(43126);
            this.groupHeaderSection2.PageBreak = PageBreak.None;
            this.groupHeaderSection2.Style.Padding.Bottom = Unit.Cm(0D);
            this.groupHeaderSection2.Style.Padding.Left = Unit.Cm(0D);
            this.groupHeaderSection2.Style.Padding.Right = Unit.Cm(0D);
            this.groupHeaderSection2.Style.Padding.Top = Unit.Cm(0D);
            // 
            // graph2
            // 
            graphGroup3.Groupings.Add(new Grouping(Holders.ResourceStrings.GetString(43165)));
            graphGroup3.Name = Holders.ResourceStrings.GetString(43198);
            graphGroup3.Sortings.Add(new Sorting(Holders.ResourceStrings.GetString(27146), SortDirection.Asc));
            this.graph2.CategoryGroups.Add(graphGroup3);
            this.graph2.CoordinateSystems.Add(this.cartesianCoordinateSystem1);
            this.graph2.DataSource = this.objectDataSource1;
            this.graph2.DocumentMapText = Holders.ResourceStrings.GetString(43249);
            this.graph2.Legend.Position = GraphItemPosition.TopCenter;
            this.graph2.Legend.Style.LineColor = System.Drawing.Color.LightGray;
            this.graph2.Legend.Style.LineWidth = Unit.Cm(0D);
            this.graph2.Legend.Style.TextAlign = HorizontalAlign.Left;
            this.graph2.Location = new PointU(Unit.Cm(0D), Unit.Cm(0D));
            this.graph2.Name = Holders.ResourceStrings.GetString(43314);
            this.graph2.PlotAreaStyle.LineColor = System.Drawing.Color.LightGray;
            this.graph2.PlotAreaStyle.LineWidth = Unit.Cm(0D);
            this.graph2.Series.Add(this.barSeries2);
            this.graph2.SeriesGroups.Add(graphGroup4);
            this.graph2.Size = new SizeU(Unit.Cm(15.8100004196167D), Unit.Cm(22D));
            this.graph2.Style.Padding.Bottom = Unit.Pixel(10D);
            this.graph2.Style.Padding.Left = Unit.Pixel(10D);
            this.graph2.Style.Padding.Right = Unit.Pixel(10D);
            this.graph2.Style.Padding.Top = Unit.Pixel(10D);
            resources.ApplyResources(graphTitle2, Holders.ResourceStrings.GetString(43351));
            graphTitle2.Style.Font.Bold = true;
            graphTitle2.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            graphTitle2.Style.Font.Size = Unit.Point(11D);
            graphTitle2.Style.LineColor = System.Drawing.Color.LightGray;
            graphTitle2.Style.LineWidth = Unit.Cm(0D);
            this.graph2.Titles.Add(graphTitle2);
            // 
            // cartesianCoordinateSystem1
            // 
            this.cartesianCoordinateSystem1.Name = Holders.ResourceStrings.GetString(43374);
            this.cartesianCoordinateSystem1.XAxis = this.graphAxis3;
            this.cartesianCoordinateSystem1.YAxis = this.graphAxis4;
            // 
            // graphAxis3
            // 
            this.graphAxis3.LabelAngle = 270;
            this.graphAxis3.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis3.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis3.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis3.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis3.MinorGridLineStyle.Visible = false;
            this.graphAxis3.Name = Holders.ResourceStrings.GetString(43449);
            this.graphAxis3.Scale = categoryScale2;
            // 
            // graphAxis4
            // 
            this.graphAxis4.LabelAngle = 0;
            this.graphAxis4.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis4.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis4.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis4.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis4.MinorGridLineStyle.Visible = false;
            this.graphAxis4.Name = Holders.ResourceStrings.GetString(43508);
            this.graphAxis4.Scale = numericalScale2;
            // 
            // barSeries2
            // 
            this.barSeries2.ArrangeMode = GraphSeriesArrangeMode.Stacked;
            this.barSeries2.CategoryGroup = graphGroup3;
            this.barSeries2.CoordinateSystem = this.cartesianCoordinateSystem1;
            this.barSeries2.DataPointLabel = Holders.ResourceStrings.GetString(43048);
            this.barSeries2.DataPointLabelStyle.Visible = true;
            this.barSeries2.DataPointStyle.LineWidth = Unit.Cm(0D);
            this.barSeries2.DataPointStyle.Visible = true;
            this.barSeries2.LegendItem.Style.LineColor = System.Drawing.Color.LightGray;
            this.barSeries2.LegendItem.Style.LineWidth = Unit.Cm(0D);
            this.barSeries2.LegendItem.Value = Holders.ResourceStrings.GetString(42858);
            this.barSeries2.Name = Holders.ResourceStrings.GetString(43569);
            graphGroup4.Groupings.Add(new Grouping(Holders.ResourceStrings.GetString(42966)));
            graphGroup4.Name = Holders.ResourceStrings.GetString(43612);
            graphGroup4.Sortings.Add(new Sorting(Holders.ResourceStrings.GetString(42966), SortDirection.Asc));
            this.barSeries2.SeriesGroup = graphGroup4;
            this.barSeries2.Y = Holders.ResourceStrings.GetString(43048);
            // 
            // groupFooterSection3
            // 
            this.groupFooterSection3.Height = Unit.Cm(0.4999983608722687D);
            this.groupFooterSection3.Name = Holders.ResourceStrings.GetString(43663);
            this.groupFooterSection3.Style.Visible = false;
            // 
            // groupHeaderSection3
            // 
            this.groupHeaderSection3.Height = Unit.Cm(22D);
            this.groupHeaderSection3.Items.AddRange(new ReportItemBase[] {
            this.graph3});
            this.groupHeaderSection3.Name = Holders.ResourceStrings.GetString(43702);
            this.groupHeaderSection3.PageBreak = PageBreak.None;
            this.groupHeaderSection3.Style.Padding.Bottom = Unit.Cm(0D);
            this.groupHeaderSection3.Style.Padding.Left = Unit.Cm(0D);
            this.groupHeaderSection3.Style.Padding.Right = Unit.Cm(0D);
            this.groupHeaderSection3.Style.Padding.Top = Unit.Cm(0D);
            // 
            // graph3
            // 
            graphGroup5.Groupings.Add(new Grouping(Holders.ResourceStrings.GetString(43165)));
            graphGroup5.Name = Holders.ResourceStrings.GetString(43741);
            graphGroup5.Sortings.Add(new Sorting(Holders.ResourceStrings.GetString(27146), SortDirection.Asc));
            this.graph3.CategoryGroups.Add(graphGroup5);
            this.graph3.CoordinateSystems.Add(this.cartesianCoordinateSystem2);
            this.graph3.DataSource = this.objectDataSource1;
            this.graph3.DocumentMapText = Holders.ResourceStrings.GetString(43792);
            this.graph3.Legend.Style.LineColor = System.Drawing.Color.LightGray;
            this.graph3.Legend.Style.LineWidth = Unit.Cm(0D);
            this.graph3.Legend.Style.Visible = false;
            this.graph3.Location = new PointU(Unit.Cm(0D), Unit.Cm(0D));
            this.graph3.Name = Holders.ResourceStrings.GetString(43855);
            this.graph3.PlotAreaStyle.LineColor = System.Drawing.Color.LightGray;
            this.graph3.PlotAreaStyle.LineWidth = Unit.Cm(0D);
            this.graph3.Series.Add(this.lineSeries1);
            this.graph3.SeriesGroups.Add(graphGroup6);
            this.graph3.Size = new SizeU(Unit.Cm(15.8100004196167D), Unit.Cm(22D));
            this.graph3.Style.Padding.Bottom = Unit.Pixel(10D);
            this.graph3.Style.Padding.Left = Unit.Pixel(10D);
            this.graph3.Style.Padding.Right = Unit.Pixel(10D);
            this.graph3.Style.Padding.Top = Unit.Pixel(10D);
            resources.ApplyResources(graphTitle3, Holders.ResourceStrings.GetString(43890));
            graphTitle3.Style.Font.Bold = true;
            graphTitle3.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            graphTitle3.Style.Font.Size = Unit.Point(11D);
            graphTitle3.Style.LineColor = System.Drawing.Color.LightGray;
            graphTitle3.Style.LineWidth = Unit.Cm(0D);
            graphTitle3.Style.TextAlign = HorizontalAlign.Center;
            this.graph3.Titles.Add(graphTitle3);
            // 
            // cartesianCoordinateSystem2
            // 
            this.cartesianCoordinateSystem2.Name = Holders.ResourceStrings.GetString(43913);
            this.cartesianCoordinateSystem2.XAxis = this.graphAxis5;
            this.cartesianCoordinateSystem2.YAxis = this.graphAxis6;
            // 
            // graphAxis5
            // 
            this.graphAxis5.LabelAngle = 270;
            this.graphAxis5.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis5.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis5.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis5.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis5.MinorGridLineStyle.Visible = false;
            this.graphAxis5.Name = Holders.ResourceStrings.GetString(43988);
            this.graphAxis5.Scale = categoryScale3;
            // 
            // graphAxis6
            // 
            this.graphAxis6.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis6.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis6.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis6.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis6.MinorGridLineStyle.Visible = false;
            this.graphAxis6.Name = Holders.ResourceStrings.GetString(44047);
            numericalScale3.Minimum = 0D;
            this.graphAxis6.Scale = numericalScale3;
            // 
            // lineSeries1
            // 
            this.lineSeries1.CategoryGroup = graphGroup5;
            this.lineSeries1.CoordinateSystem = this.cartesianCoordinateSystem2;
            this.lineSeries1.DataPointLabel = Holders.ResourceStrings.GetString(44108);
            this.lineSeries1.DataPointLabelStyle.Visible = true;
            this.lineSeries1.DataPointStyle.Visible = true;
            this.lineSeries1.LegendItem.Style.LineColor = System.Drawing.Color.LightGray;
            this.lineSeries1.LegendItem.Style.LineWidth = Unit.Cm(0D);
            this.lineSeries1.LegendItem.Value = Holders.ResourceStrings.GetString(44207);
            this.lineSeries1.LineStyle.LineWidth = Unit.Pixel(1D);
            this.lineSeries1.MarkerMaxSize = Unit.Pixel(50D);
            this.lineSeries1.MarkerMinSize = Unit.Pixel(5D);
            this.lineSeries1.MarkerSize = Unit.Pixel(5D);
            this.lineSeries1.Name = Holders.ResourceStrings.GetString(44258);
            graphGroup6.Name = Holders.ResourceStrings.GetString(44303);
            this.lineSeries1.SeriesGroup = graphGroup6;
            this.lineSeries1.Size = null;
            this.lineSeries1.Y = Holders.ResourceStrings.GetString(44350);
            // 
            // pageHeaderSection1
            // 
            this.pageHeaderSection1.Height = Unit.Cm(1.1058331727981567D);
            this.pageHeaderSection1.Items.AddRange(new ReportItemBase[] {
            this.textBox1,
            this.pictureBox1,
            this.textBox2});
            this.pageHeaderSection1.Name = Holders.ResourceStrings.GetString(27895);
            // 
            // textBox1
            // 
            this.textBox1.Location = new PointU(Unit.Cm(2.5999999046325684D), Unit.Cm(0.05291666463017464D));
            this.textBox1.Name = Holders.ResourceStrings.GetString(27916);
            this.textBox1.Size = new SizeU(Unit.Cm(13.161250114440918D), Unit.Cm(0.9999998807907104D));
            this.textBox1.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.textBox1.Style.TextAlign = HorizontalAlign.Right;
            this.textBox1.StyleName = Holders.ResourceStrings.GetString(27951);
            resources.ApplyResources(this.textBox1, Holders.ResourceStrings.GetString(27916));
            // 
            // pictureBox1
            // 
            this.pictureBox1.Location = new PointU(Unit.Cm(0.20000000298023224D), Unit.Cm(0.20000000298023224D));
            this.pictureBox1.MimeType = Holders.ResourceStrings.GetString(27968);
            this.pictureBox1.Name = Holders.ResourceStrings.GetString(27987);
            this.pictureBox1.Size = new SizeU(Unit.Pixel(24D), Unit.Pixel(24D));
            this.pictureBox1.Sizing = ImageSizeMode.ScaleProportional;
            this.pictureBox1.Value = resources.GetObject(Holders.ResourceStrings.GetString(28010));
            // 
            // textBox2
            // 
            this.textBox2.Location = new PointU(Unit.Pixel(37.79527282714844D), Unit.Pixel(2D));
            this.textBox2.Name = Holders.ResourceStrings.GetString(28045);
            this.textBox2.Size = new SizeU(Unit.Pixel(41.57482147216797D), Unit.Pixel(37.79527282714844D));
            this.textBox2.Style.Font.Bold = true;
            this.textBox2.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.textBox2.Style.VerticalAlign = VerticalAlign.Middle;
            resources.ApplyResources(this.textBox2, Holders.ResourceStrings.GetString(28045));
            // 
            // pageFooterSection1
            // 
            this.pageFooterSection1.Height = Unit.Cm(1.1058331727981567D);
            this.pageFooterSection1.Items.AddRange(new ReportItemBase[] {
            this.textBox3,
            this.textBox4});
            this.pageFooterSection1.Name = Holders.ResourceStrings.GetString(28062);
            // 
            // textBox3
            // 
            this.textBox3.Location = new PointU(Unit.Cm(0.05291666463017464D), Unit.Cm(0.05291666463017464D));
            this.textBox3.Name = Holders.ResourceStrings.GetString(28083);
            this.textBox3.Size = new SizeU(Unit.Cm(7.8277082443237305D), Unit.Cm(0.9999998807907104D));
            this.textBox3.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.textBox3.StyleName = Holders.ResourceStrings.GetString(27951);
            resources.ApplyResources(this.textBox3, Holders.ResourceStrings.GetString(28083));
            // 
            // textBox4
            // 
            this.textBox4.Location = new PointU(Unit.Cm(7.933541774749756D), Unit.Cm(0.05291666463017464D));
            this.textBox4.Name = Holders.ResourceStrings.GetString(28120);
            this.textBox4.Size = new SizeU(Unit.Cm(7.8277082443237305D), Unit.Cm(0.9999998807907104D));
            this.textBox4.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.textBox4.Style.TextAlign = HorizontalAlign.Right;
            this.textBox4.StyleName = Holders.ResourceStrings.GetString(27951);
            resources.ApplyResources(this.textBox4, Holders.ResourceStrings.GetString(28120));
            // 
            // reportHeaderSection1
            // 
            this.reportHeaderSection1.Height = Unit.Cm(1.0941669940948486D);
            this.reportHeaderSection1.Items.AddRange(new ReportItemBase[] {
            this.textBox5});
            this.reportHeaderSection1.Name = Holders.ResourceStrings.GetString(28151);
            // 
            // textBox5
            // 
            this.textBox5.Location = new PointU(Unit.Cm(0D), Unit.Cm(9.992122068069875E-05D));
            this.textBox5.Name = Holders.ResourceStrings.GetString(28176);
            this.textBox5.Size = new SizeU(Unit.Cm(15.814167022705078D), Unit.Cm(1.0938667058944702D));
            this.textBox5.Style.BorderStyle.Bottom = BorderType.Solid;
            this.textBox5.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.textBox5.Style.TextAlign = HorizontalAlign.Center;
            this.textBox5.StyleName = Holders.ResourceStrings.GetString(28201);
            resources.ApplyResources(this.textBox5, Holders.ResourceStrings.GetString(28176));
            // 
            // detail
            // 
            this.detail.Height = Unit.Cm(0.8999965786933899D);
            this.detail.Name = Holders.ResourceStrings.GetString(28212);
            this.detail.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.detail.Style.BorderStyle.Default = BorderType.None;
            this.detail.Style.LineColor = System.Drawing.Color.White;
            this.detail.Style.Visible = false;
            // 
            // cartesianCoordinateSystem3
            // 
            this.cartesianCoordinateSystem3.Name = Holders.ResourceStrings.GetString(28503);
            this.cartesianCoordinateSystem3.XAxis = this.graphAxis7;
            this.cartesianCoordinateSystem3.YAxis = this.graphAxis8;
            // 
            // graphAxis7
            // 
            this.graphAxis7.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis7.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis7.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis7.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis7.MinorGridLineStyle.Visible = false;
            this.graphAxis7.Name = Holders.ResourceStrings.GetString(28556);
            this.graphAxis7.Scale = categoryScale4;
            // 
            // graphAxis8
            // 
            this.graphAxis8.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis8.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis8.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis8.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis8.MinorGridLineStyle.Visible = false;
            this.graphAxis8.Name = Holders.ResourceStrings.GetString(28577);
            this.graphAxis8.Scale = numericalScale4;
            // 
            // reportFooterSection1
            // 
            this.reportFooterSection1.Height = Unit.Cm(0.5D);
            this.reportFooterSection1.Name = Holders.ResourceStrings.GetString(28598);
            this.reportFooterSection1.Style.Visible = false;
            // 
            // cartesianCoordinateSystem4
            // 
            this.cartesianCoordinateSystem4.Name = Holders.ResourceStrings.GetString(44431);
            this.cartesianCoordinateSystem4.XAxis = this.graphAxis9;
            this.cartesianCoordinateSystem4.YAxis = this.graphAxis10;
            // 
            // graphAxis9
            // 
            this.graphAxis9.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis9.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis9.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis9.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis9.MinorGridLineStyle.Visible = false;
            this.graphAxis9.Name = Holders.ResourceStrings.GetString(44484);
            this.graphAxis9.Scale = categoryScale5;
            // 
            // graphAxis10
            // 
            this.graphAxis10.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis10.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis10.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis10.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis10.MinorGridLineStyle.Visible = false;
            this.graphAxis10.Name = Holders.ResourceStrings.GetString(44507);
            this.graphAxis10.Scale = numericalScale5;
            // 
            // cartesianCoordinateSystem5
            // 
            this.cartesianCoordinateSystem5.Name = Holders.ResourceStrings.GetString(44528);
            this.cartesianCoordinateSystem5.XAxis = this.graphAxis11;
            this.cartesianCoordinateSystem5.YAxis = this.graphAxis12;
            // 
            // graphAxis11
            // 
            this.graphAxis11.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis11.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis11.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis11.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis11.MinorGridLineStyle.Visible = false;
            this.graphAxis11.Name = Holders.ResourceStrings.GetString(44581);
            this.graphAxis11.Scale = categoryScale6;
            // 
            // graphAxis12
            // 
            this.graphAxis12.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis12.MajorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis12.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis12.MinorGridLineStyle.LineWidth = Unit.Pixel(1D);
            this.graphAxis12.MinorGridLineStyle.Visible = false;
            this.graphAxis12.Name = Holders.ResourceStrings.GetString(44604);
            this.graphAxis12.Scale = numericalScale6;
            // 
            // CallLogStatisticsReport
            // 
            this.DataSource = this.objectDataSource1;
            resources.ApplyResources(this, Holders.ResourceStrings.GetString(28623));
            group1.GroupFooter = this.groupFooterSection1;
            group1.GroupHeader = this.groupHeaderSection1;
            group1.Name = Holders.ResourceStrings.GetString(44627);
            group2.GroupFooter = this.groupFooterSection2;
            group2.GroupHeader = this.groupHeaderSection2;
            group2.Name = Holders.ResourceStrings.GetString(44638);
            group3.GroupFooter = this.groupFooterSection3;
            group3.GroupHeader = this.groupHeaderSection3;
            group3.Name = Holders.ResourceStrings.GetString(44651);
            this.Groups.AddRange(new Group[] {
            group1,
            group2,
            group3});
            this.Items.AddRange(new ReportItemBase[] {
            this.groupHeaderSection1,
            this.groupFooterSection1,
            this.groupHeaderSection2,
            this.groupFooterSection2,
            this.groupHeaderSection3,
            this.groupFooterSection3,
            this.pageHeaderSection1,
            this.pageFooterSection1,
            this.reportHeaderSection1,
            this.reportFooterSection1,
            this.detail});
            this.Name = Holders.ResourceStrings.GetString(44664);
            this.PageSettings.Margins = new MarginsU(Unit.Mm(25.399999618530273D), Unit.Mm(25.399999618530273D), Unit.Mm(25.399999618530273D), Unit.Mm(25.399999618530273D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.Name = Holders.ResourceStrings.GetString(27759);
            resources.ApplyResources(reportParameter1, Holders.ResourceStrings.GetString(28707));
            reportParameter1.Type = ReportParameterType.DateTime;
            reportParameter1.Value = Holders.ResourceStrings.GetString(28740);
            reportParameter1.Visible = true;
            reportParameter2.Name = Holders.ResourceStrings.GetString(27831);
            resources.ApplyResources(reportParameter2, Holders.ResourceStrings.GetString(28795));
            reportParameter2.Type = ReportParameterType.DateTime;
            reportParameter2.Value = Holders.ResourceStrings.GetString(28828);
            reportParameter2.Visible = true;
            reportParameter3.Name = Holders.ResourceStrings.GetString(41870);
            resources.ApplyResources(reportParameter3, Holders.ResourceStrings.GetString(28896));
            reportParameter3.Value = Holders.ResourceStrings.GetString(24054);
            reportParameter3.Visible = true;
            this.ReportParameters.Add(reportParameter1);
            this.ReportParameters.Add(reportParameter2);
            this.ReportParameters.Add(reportParameter3);
            styleRule1.Selectors.AddRange(new ISelector[] {
            new StyleSelector(Holders.ResourceStrings.GetString(28201))});
            styleRule1.Style.Color = System.Drawing.Color.Black;
            styleRule1.Style.Font.Bold = true;
            styleRule1.Style.Font.Italic = false;
            styleRule1.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule1.Style.Font.Size = Unit.Point(18D);
            styleRule1.Style.Font.Strikeout = false;
            styleRule1.Style.Font.Underline = false;
            styleRule2.Selectors.AddRange(new ISelector[] {
            new StyleSelector(Holders.ResourceStrings.GetString(27331))});
            styleRule2.Style.Color = System.Drawing.Color.Black;
            styleRule2.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule2.Style.Font.Size = Unit.Point(10D);
            styleRule2.Style.VerticalAlign = VerticalAlign.Middle;
            styleRule3.Selectors.AddRange(new ISelector[] {
            new StyleSelector(Holders.ResourceStrings.GetString(28264))});
            styleRule3.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule3.Style.Font.Size = Unit.Point(9D);
            styleRule3.Style.VerticalAlign = VerticalAlign.Middle;
            styleRule4.Selectors.AddRange(new ISelector[] {
            new StyleSelector(Holders.ResourceStrings.GetString(27951))});
            styleRule4.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule4.Style.Font.Size = Unit.Point(8D);
            styleRule4.Style.VerticalAlign = VerticalAlign.Middle;
            styleRule5.Selectors.AddRange(new ISelector[] {
            new StyleSelector(typeof(Table), Holders.ResourceStrings.GetString(29301))});
            styleRule5.Style.BorderColor.Default = System.Drawing.Color.Black;
            styleRule5.Style.BorderStyle.Default = BorderType.Solid;
            styleRule5.Style.BorderWidth.Default = Unit.Pixel(1D);
            styleRule5.Style.Color = System.Drawing.Color.Black;
            styleRule5.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule5.Style.Font.Size = Unit.Point(9D);
            descendantSelector1.Selectors.AddRange(new ISelector[] {
            new TypeSelector(typeof(Table)),
            new StyleSelector(typeof(ReportItem), Holders.ResourceStrings.GetString(29338))});
            styleRule6.Selectors.AddRange(new ISelector[] {
            descendantSelector1});
            styleRule6.Style.BorderColor.Default = System.Drawing.Color.Black;
            styleRule6.Style.BorderStyle.Default = BorderType.Solid;
            styleRule6.Style.BorderWidth.Default = Unit.Pixel(1D);
            styleRule6.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule6.Style.Font.Size = Unit.Point(10D);
            styleRule6.Style.VerticalAlign = VerticalAlign.Middle;
            descendantSelector2.Selectors.AddRange(new ISelector[] {
            new TypeSelector(typeof(Table)),
            new StyleSelector(typeof(ReportItem), Holders.ResourceStrings.GetString(29375))});
            styleRule7.Selectors.AddRange(new ISelector[] {
            descendantSelector2});
            styleRule7.Style.BorderColor.Default = System.Drawing.Color.Black;
            styleRule7.Style.BorderStyle.Default = BorderType.Solid;
            styleRule7.Style.BorderWidth.Default = Unit.Pixel(1D);
            styleRule7.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule7.Style.Font.Size = Unit.Point(9D);
            this.StyleSheet.AddRange(new StyleRule[] {
            styleRule1,
            styleRule2,
            styleRule3,
            styleRule4,
            styleRule5,
            styleRule6,
            styleRule7});
            this.UnitOfMeasure = UnitType.Cm;
            this.Width = Unit.Cm(15.8100004196167D);
            this.ItemDataBinding += new System.EventHandler(this.CallLogStatisticsReport_ItemDataBinding);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
