/*
 * Builds a Telerik report layout entirely in code. The layout has a page header with an image, a
 * title, a group header carrying a two-row column heading, a six-cell detail row, and hidden group
 * and report footers. Rows come from an ObjectDataSource whose four parameters share names with
 * the four visible report parameters. Captions and names are loaded through
 * Holders.ResourceStrings and the resource manager.
 */
namespace zalnomex.CallIt.Frontend.Reports
{
    /// <summary>
    /// Summary description for CallLogRankingReport.
    /// </summary>
    public partial class CallLogRankingReport : Telerik.Reporting.Report
    {
        private Telerik.Reporting.GroupFooterSection groupFooterSection;
        private Telerik.Reporting.GroupHeaderSection groupHeaderSection;
        /// <summary>
        /// Header and detail cells share x-positions (0, 1.0, 7.45, 8.93, 11.5 and 13.2 cm), so the
        /// column borders line up. headerTextBox3 spans 7.45 to 15.81 cm, above the four lower
        /// header cells.
        /// </summary>
        private Telerik.Reporting.TextBox headerTextBox2;
        private Telerik.Reporting.TextBox headerTextBox4;
        private Telerik.Reporting.TextBox headerTextBox5;
        private Telerik.Reporting.TextBox headerTextBox6;
        private Telerik.Reporting.TextBox headerTextBox7;
        private Telerik.Reporting.TextBox headerTextBox1;
        private Telerik.Reporting.TextBox headerTextBox3;
        private Telerik.Reporting.ObjectDataSource objectDataSource;
        private Telerik.Reporting.PageHeaderSection pageHeaderSection;
        private Telerik.Reporting.TextBox pageHeaderTextBox1;
        private Telerik.Reporting.PictureBox pictureBox;
        private Telerik.Reporting.TextBox pageHeaderTextBox2;
        private Telerik.Reporting.PageFooterSection pageFooterSection;
        private Telerik.Reporting.TextBox pageFooterTextBox1;
        private Telerik.Reporting.TextBox pageFooterTextBox2;
        private Telerik.Reporting.ReportHeaderSection reportHeaderSection;
        private Telerik.Reporting.TextBox titleTextBox;
        private Telerik.Reporting.DetailSection detailSection;
        private Telerik.Reporting.TextBox detailTextBox2;
        private Telerik.Reporting.TextBox detailTextBox3;
        private Telerik.Reporting.TextBox detailTextBox4;
        private Telerik.Reporting.TextBox detailTextBox5;
        private Telerik.Reporting.TextBox detailTextBox6;
        private Telerik.Reporting.TextBox detailTextBox1;
        private Telerik.Reporting.CartesianCoordinateSystem cartesianCoordinateSystem;
        private Telerik.Reporting.GraphAxis graphAxis1;
        private Telerik.Reporting.GraphAxis graphAxis2;
        private Telerik.Reporting.ReportFooterSection reportFooterSection;

        public CallLogRankingReport()
        {
            //
            // Required for telerik Reporting designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Formatting rules on headerTextBox4 to headerTextBox7 bold a header when one field equals
        /// a given value. reportParameter3 defaults to the same value that headerTextBox4's rule
        /// tests for.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallLogRankingReport));
            Telerik.Reporting.Drawing.FormattingRule formattingRule1 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule2 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule3 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.Drawing.FormattingRule formattingRule4 = new Telerik.Reporting.Drawing.FormattingRule();
            Telerik.Reporting.CategoryScale categoryScale1 = new Telerik.Reporting.CategoryScale();
            Telerik.Reporting.NumericalScale numericalScale1 = new Telerik.Reporting.NumericalScale();
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter2 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter3 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter4 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule2 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule3 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule4 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule5 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.StyleRule styleRule6 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.DescendantSelector descendantSelector1 = new Telerik.Reporting.Drawing.DescendantSelector();
            Telerik.Reporting.Drawing.StyleRule styleRule7 = new Telerik.Reporting.Drawing.StyleRule();
            Telerik.Reporting.Drawing.DescendantSelector descendantSelector2 = new Telerik.Reporting.Drawing.DescendantSelector();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.headerTextBox2 = new Telerik.Reporting.TextBox();
            this.headerTextBox4 = new Telerik.Reporting.TextBox();
            this.headerTextBox5 = new Telerik.Reporting.TextBox();
            this.headerTextBox6 = new Telerik.Reporting.TextBox();
            this.headerTextBox7 = new Telerik.Reporting.TextBox();
            this.headerTextBox1 = new Telerik.Reporting.TextBox();
            this.headerTextBox3 = new Telerik.Reporting.TextBox();
            this.objectDataSource = new Telerik.Reporting.ObjectDataSource();
            this.pageHeaderSection = new Telerik.Reporting.PageHeaderSection();
            this.pageHeaderTextBox1 = new Telerik.Reporting.TextBox();
            this.pictureBox = new Telerik.Reporting.PictureBox();
            this.pageHeaderTextBox2 = new Telerik.Reporting.TextBox();
            this.pageFooterSection = new Telerik.Reporting.PageFooterSection();
            this.pageFooterTextBox1 = new Telerik.Reporting.TextBox();
            this.pageFooterTextBox2 = new Telerik.Reporting.TextBox();
            this.reportHeaderSection = new Telerik.Reporting.ReportHeaderSection();
            this.titleTextBox = new Telerik.Reporting.TextBox();
            this.detailSection = new Telerik.Reporting.DetailSection();
            this.detailTextBox2 = new Telerik.Reporting.TextBox();
            this.detailTextBox3 = new Telerik.Reporting.TextBox();
            this.detailTextBox4 = new Telerik.Reporting.TextBox();
            this.detailTextBox5 = new Telerik.Reporting.TextBox();
            this.detailTextBox6 = new Telerik.Reporting.TextBox();
            this.detailTextBox1 = new Telerik.Reporting.TextBox();
            this.cartesianCoordinateSystem = new Telerik.Reporting.CartesianCoordinateSystem();
            this.graphAxis1 = new Telerik.Reporting.GraphAxis();
            this.graphAxis2 = new Telerik.Reporting.GraphAxis();
            this.reportFooterSection = new Telerik.Reporting.ReportFooterSection();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            //
            // groupFooterSection
            //
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.4999004304409027D);
            this.groupFooterSection.Name = Holders.ResourceStrings.GetString(27171);
            this.groupFooterSection.Style.Visible = false;
            //
            // groupHeaderSection
            //
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.600000023841858D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.headerTextBox2,
            this.headerTextBox4,
            this.headerTextBox5,
            this.headerTextBox6,
            this.headerTextBox7,
            this.headerTextBox1,
            this.headerTextBox3});
            this.groupHeaderSection.Name = Holders.ResourceStrings.GetString(27220);
            this.groupHeaderSection.PrintOnEveryPage = true;
            this.groupHeaderSection.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.groupHeaderSection.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.None;
            //
            // headerTextBox2
            //
            this.headerTextBox2.Angle = 0D;
            this.headerTextBox2.CanGrow = true;
            this.headerTextBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.headerTextBox2.Name = Holders.ResourceStrings.GetString(44711);
            this.headerTextBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6.452516555786133D), Telerik.Reporting.Drawing.Unit.Cm(1.5997997522354126D));
            this.headerTextBox2.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.headerTextBox2.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.headerTextBox2.Style.BorderColor.Right = System.Drawing.Color.LightGray;
            this.headerTextBox2.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox2.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox2.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox2.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.headerTextBox2.Style.Color = System.Drawing.Color.Black;
            this.headerTextBox2.Style.Font.Bold = false;
            this.headerTextBox2.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox2.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Cm(0.15000000596046448D);
            this.headerTextBox2.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.headerTextBox2.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Bottom;
            this.headerTextBox2.StyleName = Holders.ResourceStrings.GetString(27331);
            resources.ApplyResources(this.headerTextBox2, Holders.ResourceStrings.GetString(44711));
            //
            // headerTextBox4
            //
            this.headerTextBox4.Action = null;
            this.headerTextBox4.Angle = 0D;
            this.headerTextBox4.CanGrow = true;
            formattingRule1.Filters.Add(new Telerik.Reporting.Filter(Holders.ResourceStrings.GetString(44748), Telerik.Reporting.FilterOperator.Equal, Holders.ResourceStrings.GetString(41390)));
            formattingRule1.Style.Font.Bold = true;
            formattingRule1.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox4.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule1});
            this.headerTextBox4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(7.452716827392578D), Telerik.Reporting.Drawing.Unit.Cm(0.8002002239227295D));
            this.headerTextBox4.Name = Holders.ResourceStrings.GetString(44801);
            this.headerTextBox4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.480624794960022D), Telerik.Reporting.Drawing.Unit.Cm(0.7995995283126831D));
            this.headerTextBox4.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.headerTextBox4.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.headerTextBox4.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox4.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox4.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.headerTextBox4.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.headerTextBox4.Style.Color = System.Drawing.Color.Black;
            this.headerTextBox4.Style.Font.Bold = false;
            this.headerTextBox4.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox4.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.headerTextBox4.StyleName = Holders.ResourceStrings.GetString(27331);
            resources.ApplyResources(this.headerTextBox4, Holders.ResourceStrings.GetString(44801));
            //
            // headerTextBox5
            //
            this.headerTextBox5.Angle = 0D;
            this.headerTextBox5.CanGrow = true;
            formattingRule2.Filters.Add(new Telerik.Reporting.Filter(Holders.ResourceStrings.GetString(44748), Telerik.Reporting.FilterOperator.Equal, Holders.ResourceStrings.GetString(41427)));
            formattingRule2.Style.Font.Bold = true;
            formattingRule2.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox5.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule2});
            this.headerTextBox5.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.933542251586914D), Telerik.Reporting.Drawing.Unit.Cm(0.8002002239227295D));
            this.headerTextBox5.Name = Holders.ResourceStrings.GetString(44866);
            this.headerTextBox5.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.566258430480957D), Telerik.Reporting.Drawing.Unit.Cm(0.799699604511261D));
            this.headerTextBox5.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.headerTextBox5.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.headerTextBox5.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox5.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox5.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.headerTextBox5.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.headerTextBox5.Style.Color = System.Drawing.Color.Black;
            this.headerTextBox5.Style.Font.Bold = false;
            this.headerTextBox5.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox5.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.headerTextBox5.StyleName = Holders.ResourceStrings.GetString(27331);
            resources.ApplyResources(this.headerTextBox5, Holders.ResourceStrings.GetString(44866));
            //
            // headerTextBox6
            //
            this.headerTextBox6.Angle = 0D;
            this.headerTextBox6.CanGrow = true;
            formattingRule3.Filters.Add(new Telerik.Reporting.Filter(Holders.ResourceStrings.GetString(44748), Telerik.Reporting.FilterOperator.Equal, Holders.ResourceStrings.GetString(41470)));
            formattingRule3.Style.Font.Bold = true;
            formattingRule3.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox6.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule3});
            this.headerTextBox6.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(11.5D), Telerik.Reporting.Drawing.Unit.Cm(0.8002002239227295D));
            this.headerTextBox6.Name = Holders.ResourceStrings.GetString(44937);
            this.headerTextBox6.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.6997994184494019D), Telerik.Reporting.Drawing.Unit.Cm(0.7995995283126831D));
            this.headerTextBox6.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.headerTextBox6.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.headerTextBox6.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox6.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox6.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.headerTextBox6.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.headerTextBox6.Style.Color = System.Drawing.Color.Black;
            this.headerTextBox6.Style.Font.Bold = false;
            this.headerTextBox6.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox6.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.headerTextBox6.StyleName = Holders.ResourceStrings.GetString(27331);
            resources.ApplyResources(this.headerTextBox6, Holders.ResourceStrings.GetString(44937));
            //
            // headerTextBox7
            //
            this.headerTextBox7.Angle = 0D;
            this.headerTextBox7.CanGrow = true;
            formattingRule4.Filters.Add(new Telerik.Reporting.Filter(Holders.ResourceStrings.GetString(44748), Telerik.Reporting.FilterOperator.Equal, Holders.ResourceStrings.GetString(41509)));
            formattingRule4.Style.Font.Bold = true;
            formattingRule4.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox7.ConditionalFormatting.AddRange(new Telerik.Reporting.Drawing.FormattingRule[] {
            formattingRule4});
            this.headerTextBox7.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.199999809265137D), Telerik.Reporting.Drawing.Unit.Cm(0.8002002239227295D));
            this.headerTextBox7.Name = Holders.ResourceStrings.GetString(45004);
            this.headerTextBox7.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.6141672134399414D), Telerik.Reporting.Drawing.Unit.Cm(0.7995995283126831D));
            this.headerTextBox7.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.headerTextBox7.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.headerTextBox7.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox7.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox7.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.headerTextBox7.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.headerTextBox7.Style.Color = System.Drawing.Color.Black;
            this.headerTextBox7.Style.Font.Bold = false;
            this.headerTextBox7.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox7.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.headerTextBox7.StyleName = Holders.ResourceStrings.GetString(27331);
            resources.ApplyResources(this.headerTextBox7, Holders.ResourceStrings.GetString(45004));
            //
            // headerTextBox1
            //
            this.headerTextBox1.Angle = 0D;
            this.headerTextBox1.CanGrow = true;
            this.headerTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.headerTextBox1.Name = Holders.ResourceStrings.GetString(45067);
            this.headerTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(0.9998001456260681D), Telerik.Reporting.Drawing.Unit.Cm(1.5997997522354126D));
            this.headerTextBox1.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.headerTextBox1.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.headerTextBox1.Style.BorderColor.Right = System.Drawing.Color.LightGray;
            this.headerTextBox1.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox1.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.None;
            this.headerTextBox1.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox1.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.headerTextBox1.Style.Color = System.Drawing.Color.Black;
            this.headerTextBox1.Style.Font.Bold = false;
            this.headerTextBox1.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox1.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Cm(0.15000000596046448D);
            this.headerTextBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.headerTextBox1.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Bottom;
            this.headerTextBox1.StyleName = Holders.ResourceStrings.GetString(27331);
            resources.ApplyResources(this.headerTextBox1, Holders.ResourceStrings.GetString(45067));
            //
            // headerTextBox3
            //
            this.headerTextBox3.Angle = 0D;
            this.headerTextBox3.CanGrow = true;
            this.headerTextBox3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(7.452716827392578D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.headerTextBox3.Name = Holders.ResourceStrings.GetString(45096);
            this.headerTextBox3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(8.3614501953125D), Telerik.Reporting.Drawing.Unit.Cm(0.800000011920929D));
            this.headerTextBox3.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.headerTextBox3.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.headerTextBox3.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox3.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox3.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.headerTextBox3.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.headerTextBox3.Style.Color = System.Drawing.Color.Black;
            this.headerTextBox3.Style.Font.Bold = false;
            this.headerTextBox3.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.headerTextBox3.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.headerTextBox3.StyleName = Holders.ResourceStrings.GetString(27331);
            resources.ApplyResources(this.headerTextBox3, Holders.ResourceStrings.GetString(45096));
            //
            // objectDataSource
            //
            this.objectDataSource.DataMember = Holders.ResourceStrings.GetString(45113);
            this.objectDataSource.DataSource = Holders.ResourceStrings.GetString(45144);
            this.objectDataSource.Name = Holders.ResourceStrings.GetString(45249);
            this.objectDataSource.Parameters.AddRange(new Telerik.Reporting.ObjectDataSourceParameter[] {
            new Telerik.Reporting.ObjectDataSourceParameter(Holders.ResourceStrings.GetString(27759), typeof(System.DateTime), Holders.ResourceStrings.GetString(42597)),
            new Telerik.Reporting.ObjectDataSourceParameter(Holders.ResourceStrings.GetString(27831), typeof(System.DateTime), Holders.ResourceStrings.GetString(42650)),
            new Telerik.Reporting.ObjectDataSourceParameter(Holders.ResourceStrings.GetString(45284), typeof(string), Holders.ResourceStrings.GetString(45299)),
            new Telerik.Reporting.ObjectDataSourceParameter(Holders.ResourceStrings.GetString(45350), typeof(bool), Holders.ResourceStrings.GetString(45403))});
            //
            // pageHeaderSection
            //
            this.pageHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.1058331727981567D);
            this.pageHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pageHeaderTextBox1,
            this.pictureBox,
            this.pageHeaderTextBox2});
            this.pageHeaderSection.Name = Holders.ResourceStrings.GetString(27895);
            //
            // pageHeaderTextBox1
            //
            this.pageHeaderTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(3.2004001140594482D), Telerik.Reporting.Drawing.Unit.Cm(0.05291666463017464D));
            this.pageHeaderTextBox1.Name = Holders.ResourceStrings.GetString(27916);
            this.pageHeaderTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(12.5608491897583D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.pageHeaderTextBox1.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.pageHeaderTextBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.pageHeaderTextBox1.StyleName = Holders.ResourceStrings.GetString(27951);
            resources.ApplyResources(this.pageHeaderTextBox1, Holders.ResourceStrings.GetString(27916));
            //
            // pictureBox
            //
            this.pictureBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.20000000298023224D), Telerik.Reporting.Drawing.Unit.Cm(0.20000000298023224D));
            this.pictureBox.MimeType = Holders.ResourceStrings.GetString(27968);
            this.pictureBox.Name = Holders.ResourceStrings.GetString(27987);
            this.pictureBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Pixel(24D), Telerik.Reporting.Drawing.Unit.Pixel(24D));
            this.pictureBox.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            this.pictureBox.Value = resources.GetObject(Holders.ResourceStrings.GetString(28010));
            //
            // pageHeaderTextBox2
            //
            this.pageHeaderTextBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Pixel(37.79527282714844D), Telerik.Reporting.Drawing.Unit.Pixel(2D));
            this.pageHeaderTextBox2.Name = Holders.ResourceStrings.GetString(28045);
            this.pageHeaderTextBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Pixel(41.57481384277344D), Telerik.Reporting.Drawing.Unit.Pixel(37.79527282714844D));
            this.pageHeaderTextBox2.Style.Font.Bold = true;
            this.pageHeaderTextBox2.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.pageHeaderTextBox2.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            resources.ApplyResources(this.pageHeaderTextBox2, Holders.ResourceStrings.GetString(28045));
            //
            // pageFooterSection
            //
            this.pageFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.1058331727981567D);
            this.pageFooterSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.pageFooterTextBox1,
            this.pageFooterTextBox2});
            this.pageFooterSection.Name = Holders.ResourceStrings.GetString(28062);
            //
            // pageFooterTextBox1
            //
            this.pageFooterTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.05291666463017464D), Telerik.Reporting.Drawing.Unit.Cm(0.05291666463017464D));
            this.pageFooterTextBox1.Name = Holders.ResourceStrings.GetString(28083);
            this.pageFooterTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.8277082443237305D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.pageFooterTextBox1.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.pageFooterTextBox1.StyleName = Holders.ResourceStrings.GetString(27951);
            resources.ApplyResources(this.pageFooterTextBox1, Holders.ResourceStrings.GetString(28083));
            //
            // pageFooterTextBox2
            //
            this.pageFooterTextBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(7.933541774749756D), Telerik.Reporting.Drawing.Unit.Cm(0.05291666463017464D));
            this.pageFooterTextBox2.Name = Holders.ResourceStrings.GetString(28120);
            this.pageFooterTextBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.8277082443237305D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.pageFooterTextBox2.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.pageFooterTextBox2.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.pageFooterTextBox2.StyleName = Holders.ResourceStrings.GetString(27951);
            resources.ApplyResources(this.pageFooterTextBox2, Holders.ResourceStrings.GetString(28120));
            //
            // reportHeaderSection
            //
            this.reportHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.0941669940948486D);
            this.reportHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.titleTextBox});
            this.reportHeaderSection.Name = Holders.ResourceStrings.GetString(28151);
            //
            // titleTextBox
            //
            this.titleTextBox.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(9.992122068069875E-05D));
            this.titleTextBox.Name = Holders.ResourceStrings.GetString(28176);
            this.titleTextBox.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(15.814167022705078D), Telerik.Reporting.Drawing.Unit.Cm(1.0938667058944702D));
            this.titleTextBox.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.None;
            this.titleTextBox.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.titleTextBox.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.titleTextBox.StyleName = Holders.ResourceStrings.GetString(28201);
            resources.ApplyResources(this.titleTextBox, Holders.ResourceStrings.GetString(28176));
            //
            // detailSection
            //
            this.detailSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.000100016593933D);
            this.detailSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.detailTextBox2,
            this.detailTextBox3,
            this.detailTextBox4,
            this.detailTextBox5,
            this.detailTextBox6,
            this.detailTextBox1});
            this.detailSection.Name = Holders.ResourceStrings.GetString(28212);
            this.detailSection.Style.BorderColor.Default = System.Drawing.Color.DarkGray;
            this.detailSection.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.None;
            this.detailSection.Style.LineColor = System.Drawing.Color.Gray;
            //
            // detailTextBox2
            //
            this.detailTextBox2.CanGrow = false;
            this.detailTextBox2.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.detailTextBox2.Name = Holders.ResourceStrings.GetString(28225);
            this.detailTextBox2.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6.452516555786133D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.detailTextBox2.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.detailTextBox2.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.detailTextBox2.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.detailTextBox2.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox2.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox2.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.detailTextBox2.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.detailTextBox2.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox2.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox2.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.detailTextBox2.StyleName = Holders.ResourceStrings.GetString(28264);
            resources.ApplyResources(this.detailTextBox2, Holders.ResourceStrings.GetString(28225));
            //
            // detailTextBox3
            //
            this.detailTextBox3.CanGrow = true;
            this.detailTextBox3.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(7.452716827392578D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.detailTextBox3.Name = Holders.ResourceStrings.GetString(45492);
            this.detailTextBox3.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.480624794960022D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.detailTextBox3.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.detailTextBox3.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.detailTextBox3.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.detailTextBox3.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox3.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox3.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.detailTextBox3.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.detailTextBox3.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox3.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox3.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.detailTextBox3.StyleName = Holders.ResourceStrings.GetString(28264);
            resources.ApplyResources(this.detailTextBox3, Holders.ResourceStrings.GetString(45492));
            //
            // detailTextBox4
            //
            this.detailTextBox4.CanGrow = true;
            this.detailTextBox4.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.933542251586914D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.detailTextBox4.Name = Holders.ResourceStrings.GetString(45551);
            this.detailTextBox4.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.566258430480957D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.detailTextBox4.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.detailTextBox4.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.detailTextBox4.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.detailTextBox4.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox4.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox4.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.detailTextBox4.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.detailTextBox4.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox4.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox4.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.detailTextBox4.StyleName = Holders.ResourceStrings.GetString(28264);
            resources.ApplyResources(this.detailTextBox4, Holders.ResourceStrings.GetString(45551));
            //
            // detailTextBox5
            //
            this.detailTextBox5.CanGrow = true;
            this.detailTextBox5.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(11.5D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.detailTextBox5.Name = Holders.ResourceStrings.GetString(45616);
            this.detailTextBox5.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.6997995376586914D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.detailTextBox5.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.detailTextBox5.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.detailTextBox5.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.detailTextBox5.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox5.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox5.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.detailTextBox5.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.detailTextBox5.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox5.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox5.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.detailTextBox5.StyleName = Holders.ResourceStrings.GetString(28264);
            resources.ApplyResources(this.detailTextBox5, Holders.ResourceStrings.GetString(45616));
            //
            // detailTextBox6
            //
            this.detailTextBox6.CanGrow = true;
            this.detailTextBox6.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.199999809265137D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.detailTextBox6.Name = Holders.ResourceStrings.GetString(45677);
            this.detailTextBox6.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.6141674518585205D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.detailTextBox6.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.detailTextBox6.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.detailTextBox6.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.detailTextBox6.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox6.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox6.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.detailTextBox6.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.detailTextBox6.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox6.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox6.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.detailTextBox6.StyleName = Holders.ResourceStrings.GetString(28264);
            resources.ApplyResources(this.detailTextBox6, Holders.ResourceStrings.GetString(45677));
            //
            // detailTextBox1
            //
            this.detailTextBox1.CanGrow = true;
            this.detailTextBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.detailTextBox1.Name = Holders.ResourceStrings.GetString(45726);
            this.detailTextBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(0.9998001456260681D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.detailTextBox1.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.detailTextBox1.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.detailTextBox1.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.detailTextBox1.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.detailTextBox1.Style.Font.Name = Holders.ResourceStrings.GetString(27314);
            this.detailTextBox1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.detailTextBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.detailTextBox1.StyleName = Holders.ResourceStrings.GetString(28264);
            resources.ApplyResources(this.detailTextBox1, Holders.ResourceStrings.GetString(45726));
            //
            // cartesianCoordinateSystem
            //
            this.cartesianCoordinateSystem.Name = Holders.ResourceStrings.GetString(28503);
            this.cartesianCoordinateSystem.XAxis = this.graphAxis1;
            this.cartesianCoordinateSystem.YAxis = this.graphAxis2;
            //
            // graphAxis1
            //
            this.graphAxis1.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis1.MajorGridLineStyle.LineWidth = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            this.graphAxis1.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis1.MinorGridLineStyle.LineWidth = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            this.graphAxis1.MinorGridLineStyle.Visible = false;
            this.graphAxis1.Name = Holders.ResourceStrings.GetString(28556);
            this.graphAxis1.Scale = categoryScale1;
            //
            // graphAxis2
            //
            this.graphAxis2.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis2.MajorGridLineStyle.LineWidth = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            this.graphAxis2.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis2.MinorGridLineStyle.LineWidth = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            this.graphAxis2.MinorGridLineStyle.Visible = false;
            this.graphAxis2.Name = Holders.ResourceStrings.GetString(28577);
            this.graphAxis2.Scale = numericalScale1;
            //
            // reportFooterSection
            //
            this.reportFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            this.reportFooterSection.Name = Holders.ResourceStrings.GetString(28598);
            this.reportFooterSection.Style.Visible = false;
            //
            // CallLogRankingReport
            //
            this.DataSource = this.objectDataSource;
            resources.ApplyResources(this, Holders.ResourceStrings.GetString(28623));
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Name = Holders.ResourceStrings.GetString(28657);
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.pageHeaderSection,
            this.pageFooterSection,
            this.reportHeaderSection,
            this.reportFooterSection,
            this.detailSection});
            this.Name = Holders.ResourceStrings.GetString(45763);
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.Name = Holders.ResourceStrings.GetString(27759);
            resources.ApplyResources(reportParameter1, Holders.ResourceStrings.GetString(28707));
            reportParameter1.Type = Telerik.Reporting.ReportParameterType.DateTime;
            reportParameter1.Value = Holders.ResourceStrings.GetString(28740);
            reportParameter1.Visible = true;
            reportParameter2.Name = Holders.ResourceStrings.GetString(27831);
            resources.ApplyResources(reportParameter2, Holders.ResourceStrings.GetString(28795));
            reportParameter2.Type = Telerik.Reporting.ReportParameterType.DateTime;
            reportParameter2.Value = Holders.ResourceStrings.GetString(28828);
            reportParameter2.Visible = true;
            reportParameter3.Name = Holders.ResourceStrings.GetString(45284);
            resources.ApplyResources(reportParameter3, Holders.ResourceStrings.GetString(28896));
            reportParameter3.Value = Holders.ResourceStrings.GetString(41390);
            reportParameter3.Visible = true;
            reportParameter4.Name = Holders.ResourceStrings.GetString(45350);
            resources.ApplyResources(reportParameter4, Holders.ResourceStrings.GetString(28938));
            reportParameter4.Type = Telerik.Reporting.ReportParameterType.Boolean;
            reportParameter4.Value = Holders.ResourceStrings.GetString(9233);
            reportParameter4.Visible = true;
            this.ReportParameters.Add(reportParameter1);
            this.ReportParameters.Add(reportParameter2);
            this.ReportParameters.Add(reportParameter3);
            this.ReportParameters.Add(reportParameter4);
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector(Holders.ResourceStrings.GetString(28201))});
            styleRule1.Style.Color = System.Drawing.Color.Black;
            styleRule1.Style.Font.Bold = true;
            styleRule1.Style.Font.Italic = false;
            styleRule1.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(18D);
            styleRule1.Style.Font.Strikeout = false;
            styleRule1.Style.Font.Underline = false;
            styleRule2.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector(Holders.ResourceStrings.GetString(27331))});
            styleRule2.Style.Color = System.Drawing.Color.Black;
            styleRule2.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
            styleRule2.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            styleRule3.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector(Holders.ResourceStrings.GetString(28264))});
            styleRule3.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule3.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9D);
            styleRule3.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            styleRule4.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector(Holders.ResourceStrings.GetString(27951))});
            styleRule4.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule4.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            styleRule4.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            styleRule5.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector(typeof(Telerik.Reporting.Table), Holders.ResourceStrings.GetString(29301))});
            styleRule5.Style.BorderColor.Default = System.Drawing.Color.Black;
            styleRule5.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.Solid;
            styleRule5.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            styleRule5.Style.Color = System.Drawing.Color.Black;
            styleRule5.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule5.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9D);
            descendantSelector1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.Table)),
            new Telerik.Reporting.Drawing.StyleSelector(typeof(Telerik.Reporting.ReportItem), Holders.ResourceStrings.GetString(29338))});
            styleRule6.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            descendantSelector1});
            styleRule6.Style.BorderColor.Default = System.Drawing.Color.Black;
            styleRule6.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.Solid;
            styleRule6.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            styleRule6.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule6.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
            styleRule6.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            descendantSelector2.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.Table)),
            new Telerik.Reporting.Drawing.StyleSelector(typeof(Telerik.Reporting.ReportItem), Holders.ResourceStrings.GetString(29375))});
            styleRule7.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            descendantSelector2});
            styleRule7.Style.BorderColor.Default = System.Drawing.Color.Black;
            styleRule7.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.Solid;
            styleRule7.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            styleRule7.Style.Font.Name = Holders.ResourceStrings.GetString(29288);
            styleRule7.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1,
            styleRule2,
            styleRule3,
            styleRule4,
            styleRule5,
            styleRule6,
            styleRule7});
            this.UnitOfMeasure = Telerik.Reporting.Drawing.UnitType.Pixel;
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(15.8100004196167D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
    }
}
