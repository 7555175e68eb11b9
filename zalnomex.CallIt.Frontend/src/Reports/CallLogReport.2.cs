namespace zalnomex.CallIt.Frontend.Reports
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using Telerik.Reporting;
    using Telerik.Reporting.Drawing;

    /// <summary>
    /// Summary description for CallLogReport.
    /// </summary>
    public partial class CallLogReport : Telerik.Reporting.Report
    {
        #region Designer generated code

        /// <summary>
        /// Required method for telerik Reporting designer support
        /// - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CallLogReport));
            Telerik.Reporting.CategoryScale categoryScale1 = new Telerik.Reporting.CategoryScale();
            Telerik.Reporting.NumericalScale numericalScale1 = new Telerik.Reporting.NumericalScale();
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter startDateParameter = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter endDateParameter = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter numFilterParameter = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter nameFilterParameter = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter typeFilterParameter = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter lineFilterParameter = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter statusFilterParameter = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportTitleParameter = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter hiddenParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter hiddenParameter2 = new Telerik.Reporting.ReportParameter();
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
            this.lblStatus = new Telerik.Reporting.TextBox();
            this.lblLine = new Telerik.Reporting.TextBox();
            this.lblType = new Telerik.Reporting.TextBox();
            this.lblName = new Telerik.Reporting.TextBox();
            this.lblNumber = new Telerik.Reporting.TextBox();
            this.lblTimestamp = new Telerik.Reporting.TextBox();
            this.lblDuration = new Telerik.Reporting.TextBox();
            this.callLogDataSource = new Telerik.Reporting.ObjectDataSource();
            this.pageHeaderSection = new Telerik.Reporting.PageHeaderSection();
            this.txtReportTitle = new Telerik.Reporting.TextBox();
            this.picZalnomexLogo = new Telerik.Reporting.PictureBox();
            this.txtDate = new Telerik.Reporting.TextBox();
            this.pageFooterSection = new Telerik.Reporting.PageFooterSection();
            this.ptNumberOfPage = new Telerik.Reporting.TextBox();
            this.txtTitre = new Telerik.Reporting.TextBox();
            this.reportHeaderSection = new Telerik.Reporting.ReportHeaderSection();
            this.reportName = new Telerik.Reporting.TextBox();
            this.detail = new Telerik.Reporting.DetailSection();
            this.status = new Telerik.Reporting.TextBox();
            this.line = new Telerik.Reporting.TextBox();
            this.type = new Telerik.Reporting.TextBox();
            this.name = new Telerik.Reporting.TextBox();
            this.number = new Telerik.Reporting.TextBox();
            this.timestamp = new Telerik.Reporting.TextBox();
            this.duration = new Telerik.Reporting.TextBox();
            this.cartesianCoordinateSystem1 = new Telerik.Reporting.CartesianCoordinateSystem();
            this.graphAxis2 = new Telerik.Reporting.GraphAxis();
            this.graphAxis3 = new Telerik.Reporting.GraphAxis();
            this.reportFooterSection = new Telerik.Reporting.ReportFooterSection();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.4999004304409027D);
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.Style.Visible = false;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(2.8999998569488525D);
            this.groupHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.lblStatus,
            this.lblLine,
            this.lblType,
            this.lblName,
            this.lblNumber,
            this.lblTimestamp,
            this.lblDuration});
            this.groupHeaderSection.Name = "groupHeaderSection";
            this.groupHeaderSection.PrintOnEveryPage = true;
            this.groupHeaderSection.Style.BorderColor.Default = System.Drawing.Color.Gray;
            this.groupHeaderSection.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.None;
            // 
            // lblStatus
            // 
            this.lblStatus.Angle = 270D;
            this.lblStatus.CanGrow = true;
            this.lblStatus.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(1.299999713897705D));
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.100000023841858D), Telerik.Reporting.Drawing.Unit.Cm(1.5997997522354126D));
            this.lblStatus.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.lblStatus.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.lblStatus.Style.BorderColor.Right = System.Drawing.Color.LightGray;
            this.lblStatus.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblStatus.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.None;
            this.lblStatus.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblStatus.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.lblStatus.Style.Color = System.Drawing.Color.Black;
            this.lblStatus.Style.Font.Bold = false;
            this.lblStatus.Style.Font.Name = "Arial";
            this.lblStatus.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.lblStatus.StyleName = "Caption";
            resources.ApplyResources(this.lblStatus, "lblStatus");
            // 
            // lblLine
            // 
            this.lblLine.Angle = 270D;
            this.lblLine.CanGrow = true;
            this.lblLine.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(1.1001999378204346D), Telerik.Reporting.Drawing.Unit.Cm(1.299999713897705D));
            this.lblLine.Name = "lblLine";
            this.lblLine.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.0999999046325684D), Telerik.Reporting.Drawing.Unit.Cm(1.5997997522354126D));
            this.lblLine.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.lblLine.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.lblLine.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblLine.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblLine.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblLine.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.lblLine.Style.Color = System.Drawing.Color.Black;
            this.lblLine.Style.Font.Bold = false;
            this.lblLine.Style.Font.Name = "Arial";
            this.lblLine.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.lblLine.StyleName = "Caption";
            resources.ApplyResources(this.lblLine, "lblLine");
            // 
            // lblType
            // 
            this.lblType.Angle = 270D;
            this.lblType.CanGrow = true;
            this.lblType.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(3.2004001140594482D), Telerik.Reporting.Drawing.Unit.Cm(1.3000998497009277D));
            this.lblType.Name = "lblType";
            this.lblType.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.099600315093994D), Telerik.Reporting.Drawing.Unit.Cm(1.5997997522354126D));
            this.lblType.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.lblType.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.lblType.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblType.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblType.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblType.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.lblType.Style.Color = System.Drawing.Color.Black;
            this.lblType.Style.Font.Bold = false;
            this.lblType.Style.Font.Name = "Arial";
            this.lblType.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.lblType.StyleName = "Caption";
            resources.ApplyResources(this.lblType, "lblType");
            // 
            // lblName
            // 
            this.lblName.Angle = 270D;
            this.lblName.CanGrow = true;
            this.lblName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.300200462341309D), Telerik.Reporting.Drawing.Unit.Cm(1.3000998497009277D));
            this.lblName.Name = "lblName";
            this.lblName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.7147765159606934D), Telerik.Reporting.Drawing.Unit.Cm(1.5997997522354126D));
            this.lblName.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.lblName.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.lblName.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblName.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblName.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblName.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.lblName.Style.Color = System.Drawing.Color.Black;
            this.lblName.Style.Font.Bold = false;
            this.lblName.Style.Font.Name = "Arial";
            this.lblName.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.lblName.StyleName = "Caption";
            resources.ApplyResources(this.lblName, "lblName");
            // 
            // lblNumber
            // 
            this.lblNumber.Angle = 270D;
            this.lblNumber.CanGrow = true;
            this.lblNumber.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(12.015176773071289D), Telerik.Reporting.Drawing.Unit.Cm(1.299999713897705D));
            this.lblNumber.Name = "lblNumber";
            this.lblNumber.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.198690414428711D), Telerik.Reporting.Drawing.Unit.Cm(1.5997997522354126D));
            this.lblNumber.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.lblNumber.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.lblNumber.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblNumber.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblNumber.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblNumber.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.lblNumber.Style.Color = System.Drawing.Color.Black;
            this.lblNumber.Style.Font.Bold = false;
            this.lblNumber.Style.Font.Name = "Arial";
            this.lblNumber.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.lblNumber.StyleName = "Caption";
            resources.ApplyResources(this.lblNumber, "lblNumber");
            // 
            // lblTimestamp
            // 
            this.lblTimestamp.Angle = 270D;
            this.lblTimestamp.CanGrow = true;
            this.lblTimestamp.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(14.214067459106445D), Telerik.Reporting.Drawing.Unit.Cm(1.299999713897705D));
            this.lblTimestamp.Name = "lblTimestamp";
            this.lblTimestamp.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.600000023841858D), Telerik.Reporting.Drawing.Unit.Cm(1.5997997522354126D));
            this.lblTimestamp.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.lblTimestamp.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.lblTimestamp.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblTimestamp.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblTimestamp.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.Solid;
            this.lblTimestamp.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Point(1D);
            this.lblTimestamp.Style.Color = System.Drawing.Color.Black;
            this.lblTimestamp.Style.Font.Bold = false;
            this.lblTimestamp.Style.Font.Name = "Arial";
            this.lblTimestamp.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.lblTimestamp.StyleName = "Caption";
            resources.ApplyResources(this.lblTimestamp, "lblTimestamp");
            // 
            // lblDuration
            // 
            this.lblDuration.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Pixel(0D), Telerik.Reporting.Drawing.Unit.Pixel(0.0037841796875D));
            this.lblDuration.Name = "lblDuration";
            this.lblDuration.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Pixel(597.697021484375D), Telerik.Reporting.Drawing.Unit.Pixel(49.12628173828125D));
            this.lblDuration.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(12D);
            this.lblDuration.Style.Padding.Bottom = Telerik.Reporting.Drawing.Unit.Point(5D);
            this.lblDuration.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(5D);
            this.lblDuration.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(5D);
            this.lblDuration.Style.Padding.Top = Telerik.Reporting.Drawing.Unit.Point(5D);
            this.lblDuration.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Bottom;
            resources.ApplyResources(this.lblDuration, "lblDuration");
            // 
            // callLogDataSource
            // 
            this.callLogDataSource.DataMember = "GetCallLogs";
            this.callLogDataSource.DataSource = "zalnomex.CallIt.Frontend.Reports.CallLogData, CallIt";
            this.callLogDataSource.Name = "callLogDataSource";
            this.callLogDataSource.Parameters.AddRange(new Telerik.Reporting.ObjectDataSourceParameter[] {
            new Telerik.Reporting.ObjectDataSourceParameter("startDate", typeof(System.DateTime), "=Parameters.DateStartValue.Value"),
            new Telerik.Reporting.ObjectDataSourceParameter("endDate", typeof(System.DateTime), "=Parameters.DateEndValue.Value")});
            // 
            // pageHeaderSection
            // 
            this.pageHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.1058331727981567D);
            this.pageHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txtReportTitle,
            this.picZalnomexLogo,
            this.txtDate});
            this.pageHeaderSection.Name = "pageHeaderSection";
            // 
            // txtReportTitle
            // 
            this.txtReportTitle.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(3.2004001140594482D), Telerik.Reporting.Drawing.Unit.Cm(0.05291666463017464D));
            this.txtReportTitle.Name = "txtReportTitle";
            this.txtReportTitle.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(12.5608491897583D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.txtReportTitle.Style.Font.Name = "Arial";
            this.txtReportTitle.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txtReportTitle.StyleName = "PageHeaderFooterText";
            resources.ApplyResources(this.txtReportTitle, "txtReportTitle");
            // 
            // picZalnomexLogo
            // 
            this.picZalnomexLogo.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.20000000298023224D), Telerik.Reporting.Drawing.Unit.Cm(0.20000000298023224D));
            this.picZalnomexLogo.MimeType = "";
            this.picZalnomexLogo.Name = "picZalnomexLogo";
            this.picZalnomexLogo.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Pixel(24D), Telerik.Reporting.Drawing.Unit.Pixel(24D));
            this.picZalnomexLogo.Sizing = Telerik.Reporting.Drawing.ImageSizeMode.ScaleProportional;
            this.picZalnomexLogo.Value = ((object)(resources.GetObject("picZalnomexLogo.Value")));
            // 
            // txtDate
            // 
            this.txtDate.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Pixel(37.79527282714844D), Telerik.Reporting.Drawing.Unit.Pixel(2D));
            this.txtDate.Name = "txtDate";
            this.txtDate.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Pixel(41.57481384277344D), Telerik.Reporting.Drawing.Unit.Pixel(37.79527282714844D));
            this.txtDate.Style.Font.Bold = true;
            this.txtDate.Style.Font.Name = "Arial";
            this.txtDate.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            resources.ApplyResources(this.txtDate, "txtDate");
            // 
            // pageFooterSection
            // 
            this.pageFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.1058331727981567D);
            this.pageFooterSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.ptNumberOfPage,
            this.txtTitre});
            this.pageFooterSection.Name = "pageFooterSection";
            // 
            // ptNumberOfPage
            // 
            this.ptNumberOfPage.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.05291666463017464D), Telerik.Reporting.Drawing.Unit.Cm(0.05291666463017464D));
            this.ptNumberOfPage.Name = "ptNumberOfPage";
            this.ptNumberOfPage.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.8277082443237305D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.ptNumberOfPage.Style.Font.Name = "Arial";
            this.ptNumberOfPage.StyleName = "PageHeaderFooterText";
            resources.ApplyResources(this.ptNumberOfPage, "ptNumberOfPage");
            // 
            // txtTitre
            // 
            this.txtTitre.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(7.933541774749756D), Telerik.Reporting.Drawing.Unit.Cm(0.05291666463017464D));
            this.txtTitre.Name = "txtTitre";
            this.txtTitre.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.8277082443237305D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.txtTitre.Style.Font.Name = "Arial";
            this.txtTitre.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txtTitre.StyleName = "PageHeaderFooterText";
            resources.ApplyResources(this.txtTitre, "txtTitre");
            // 
            // reportHeaderSection
            // 
            this.reportHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(1.0941669940948486D);
            this.reportHeaderSection.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.reportName});
            this.reportHeaderSection.Name = "reportHeaderSection";
            // 
            // reportName
            // 
            this.reportName.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(9.992122068069875E-05D));
            this.reportName.Name = "reportName";
            this.reportName.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(15.814167022705078D), Telerik.Reporting.Drawing.Unit.Cm(1.0938667058944702D));
            this.reportName.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.None;
            this.reportName.Style.Font.Name = "Arial";
            this.reportName.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.reportName.StyleName = "Title";
            resources.ApplyResources(this.reportName, "reportName");
            // 
            // detail
            // 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(1.000100016593933D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.status,
            this.line,
            this.type,
            this.name,
            this.number,
            this.timestamp,
            this.duration});
            this.detail.Name = "detail";
            this.detail.Style.BorderColor.Default = System.Drawing.Color.DarkGray;
            this.detail.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.None;
            this.detail.Style.LineColor = System.Drawing.Color.Gray;
            // 
            // status
            // 
            this.status.CanGrow = true;
            this.status.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.status.Name = "status";
            this.status.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.100000023841858D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.status.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.status.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.status.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.status.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.status.Style.Font.Name = "Arial";
            this.status.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.status.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.status.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.status.StyleName = "Data";
            resources.ApplyResources(this.status, "status");
            // 
            // line
            // 
            this.line.CanGrow = true;
            this.line.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(1.1001999378204346D), Telerik.Reporting.Drawing.Unit.Cm(0.00010012308484874666D));
            this.line.Name = "line";
            this.line.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.0999999046325684D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.line.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.line.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.line.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.line.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.line.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.line.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.line.Style.Font.Name = "Arial";
            this.line.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.line.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.line.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.line.StyleName = "Data";
            resources.ApplyResources(this.line, "line");
            // 
            // type
            // 
            this.type.CanGrow = false;
            this.type.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(3.2004001140594482D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.type.Name = "type";
            this.type.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(5.099600315093994D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.type.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.type.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.type.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.type.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.type.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.type.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.type.Style.Font.Name = "Arial";
            this.type.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.type.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.type.StyleName = "Data";
            resources.ApplyResources(this.type, "type");
            // 
            // name
            // 
            this.name.CanGrow = false;
            this.name.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.300200462341309D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.name.Name = "name";
            this.name.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(3.7147765159606934D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.name.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.name.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.name.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.name.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.name.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.name.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.name.Style.Font.Name = "Arial";
            this.name.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.name.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.name.StyleName = "Data";
            resources.ApplyResources(this.name, "name");
            // 
            // number
            // 
            this.number.CanGrow = true;
            this.number.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(12.015176773071289D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.number.Name = "number";
            this.number.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.198690414428711D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.number.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.number.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.number.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.number.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.number.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.number.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.number.Style.Font.Name = "Arial";
            this.number.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.number.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.number.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.number.StyleName = "Data";
            resources.ApplyResources(this.number, "number");
            // 
            // timestamp
            // 
            this.timestamp.CanGrow = true;
            this.timestamp.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(14.214067459106445D), Telerik.Reporting.Drawing.Unit.Cm(0D));
            this.timestamp.Name = "timestamp";
            this.timestamp.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.600000023841858D), Telerik.Reporting.Drawing.Unit.Cm(0.9999998807907104D));
            this.timestamp.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.timestamp.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.timestamp.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.timestamp.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.timestamp.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.timestamp.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.timestamp.Style.Font.Name = "Arial";
            this.timestamp.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.timestamp.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.timestamp.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.timestamp.StyleName = "Data";
            resources.ApplyResources(this.timestamp, "timestamp");
            // 
            // duration
            // 
            this.duration.CanGrow = true;
            this.duration.CanShrink = true;
            this.duration.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0D), Telerik.Reporting.Drawing.Unit.Cm(0.9998000860214233D));
            this.duration.Name = "duration";
            this.duration.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(15.814167022705078D), Telerik.Reporting.Drawing.Unit.Pixel(0D));
            this.duration.Style.BorderColor.Bottom = System.Drawing.Color.LightGray;
            this.duration.Style.BorderColor.Left = System.Drawing.Color.LightGray;
            this.duration.Style.BorderColor.Top = System.Drawing.Color.LightGray;
            this.duration.Style.BorderStyle.Bottom = Telerik.Reporting.Drawing.BorderType.Solid;
            this.duration.Style.BorderStyle.Left = Telerik.Reporting.Drawing.BorderType.Solid;
            this.duration.Style.BorderStyle.Top = Telerik.Reporting.Drawing.BorderType.None;
            this.duration.Style.BorderWidth.Left = Telerik.Reporting.Drawing.Unit.Pixel(0D);
            this.duration.Style.BorderWidth.Right = Telerik.Reporting.Drawing.Unit.Pixel(0D);
            this.duration.Style.Font.Name = "Arial";
            this.duration.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.duration.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(3D);
            this.duration.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.duration.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.duration.StyleName = "Data";
            resources.ApplyResources(this.duration, "duration");
            // 
            // cartesianCoordinateSystem1
            // 
            this.cartesianCoordinateSystem1.Name = "cartesianCoordinateSystem1";
            this.cartesianCoordinateSystem1.XAxis = this.graphAxis2;
            this.cartesianCoordinateSystem1.YAxis = this.graphAxis3;
            // 
            // graphAxis2
            // 
            this.graphAxis2.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis2.MajorGridLineStyle.LineWidth = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            this.graphAxis2.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis2.MinorGridLineStyle.LineWidth = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            this.graphAxis2.MinorGridLineStyle.Visible = false;
            this.graphAxis2.Name = "graphAxis2";
            this.graphAxis2.Scale = categoryScale1;
            // 
            // graphAxis3
            // 
            this.graphAxis3.MajorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis3.MajorGridLineStyle.LineWidth = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            this.graphAxis3.MinorGridLineStyle.LineColor = System.Drawing.Color.LightGray;
            this.graphAxis3.MinorGridLineStyle.LineWidth = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            this.graphAxis3.MinorGridLineStyle.Visible = false;
            this.graphAxis3.Name = "graphAxis3";
            this.graphAxis3.Scale = numericalScale1;
            // 
            // reportFooterSection
            // 
            this.reportFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.5D);
            this.reportFooterSection.Name = "reportFooterSection";
            this.reportFooterSection.Style.Visible = false;
            // 
            // CallLogReport
            // 
            this.DataSource = this.callLogDataSource;
            resources.ApplyResources(this, "$this");
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Groupings.Add(new Telerik.Reporting.Grouping("hiddenDataValue"));
            group1.Name = "group1";
            group1.Sortings.Add(new Telerik.Reporting.Sorting("hiddenDataValue", Telerik.Reporting.SortDirection.Asc));
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.pageHeaderSection,
            this.pageFooterSection,
            this.reportHeaderSection,
            this.reportFooterSection,
            this.detail});
            this.Name = "CallLogReport";
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D), Telerik.Reporting.Drawing.Unit.Mm(25.399999618530273D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            startDateParameter.Name = "DateStartValue";
            resources.ApplyResources(startDateParameter, "startDateParameter");
            startDateParameter.Type = Telerik.Reporting.ReportParameterType.DateTime;
            startDateParameter.Value = "";
            startDateParameter.Visible = true;
            endDateParameter.Name = "DateEndValue";
            resources.ApplyResources(endDateParameter, "endDateParameter");
            endDateParameter.Type = Telerik.Reporting.ReportParameterType.DateTime;
            endDateParameter.Value = "";
            endDateParameter.Visible = true;
            numFilterParameter.AllowNull = true;
            numFilterParameter.Name = "numberFilterParameter";
            resources.ApplyResources(numFilterParameter, "numFilterParameter");
            numFilterParameter.Value = "%%";
            numFilterParameter.Visible = true;
            nameFilterParameter.AllowBlank = false;
            nameFilterParameter.AllowNull = true;
            nameFilterParameter.Name = "nameFilterParameter";
            resources.ApplyResources(nameFilterParameter, "nameFilterParameter");
            nameFilterParameter.Visible = true;
            typeFilterParameter.Name = "typeFilterParameter";
            resources.ApplyResources(typeFilterParameter, "typeFilterParameter");
            typeFilterParameter.Type = Telerik.Reporting.ReportParameterType.String;
            typeFilterParameter.Value = "%%";
            typeFilterParameter.Visible = true;
            lineFilterParameter.AllowBlank = false;
            lineFilterParameter.Name = "DeviceNameFilter";
            resources.ApplyResources(lineFilterParameter, "lineFilterParameter");
            lineFilterParameter.Type = Telerik.Reporting.ReportParameterType.String;
            lineFilterParameter.Value = "%%";
            lineFilterParameter.Visible = true;
            statusFilterParameter.AllowBlank = false;
            statusFilterParameter.Name = "statusFilterParameter";
            resources.ApplyResources(statusFilterParameter, "statusFilterParameter");
            statusFilterParameter.Type = Telerik.Reporting.ReportParameterType.String;
            statusFilterParameter.Value = "%%";
            statusFilterParameter.Visible = true;
            reportTitleParameter.AllowBlank = false;
            reportTitleParameter.Name = "reportTitleParameter";
            resources.ApplyResources(reportTitleParameter, "reportTitleParameter");
            reportTitleParameter.Type = Telerik.Reporting.ReportParameterType.String;
            reportTitleParameter.Value = "%%";
            reportTitleParameter.Visible = true;
            hiddenParameter1.MultiValue = true;
            hiddenParameter1.Name = "Names";
            hiddenParameter2.MultiValue = true;
            hiddenParameter2.Name = "DeviceNames";
            this.ReportParameters.Add(startDateParameter);
            this.ReportParameters.Add(endDateParameter);
            this.ReportParameters.Add(numFilterParameter);
            this.ReportParameters.Add(nameFilterParameter);
            this.ReportParameters.Add(typeFilterParameter);
            this.ReportParameters.Add(lineFilterParameter);
            this.ReportParameters.Add(statusFilterParameter);
            this.ReportParameters.Add(reportTitleParameter);
            this.ReportParameters.Add(hiddenParameter1);
            this.ReportParameters.Add(hiddenParameter2);
            foreach (string flag in new[] { "ApplyDate", "ApplyName", "ApplyDeviceName", "IsRingEnded" })
                this.ReportParameters.Add(new Telerik.Reporting.ReportParameter { Name = flag, Type = Telerik.Reporting.ReportParameterType.Boolean, Value = false, Visible = true });
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("Title")});
            styleRule1.Style.Color = System.Drawing.Color.Black;
            styleRule1.Style.Font.Bold = true;
            styleRule1.Style.Font.Italic = false;
            styleRule1.Style.Font.Name = "Arial";
            styleRule1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(18D);
            styleRule1.Style.Font.Strikeout = false;
            styleRule1.Style.Font.Underline = false;
            styleRule2.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("Caption")});
            styleRule2.Style.Color = System.Drawing.Color.Black;
            styleRule2.Style.Font.Name = "Arial";
            styleRule2.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
            styleRule2.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            styleRule3.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("Data")});
            styleRule3.Style.Font.Name = "Arial";
            styleRule3.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9D);
            styleRule3.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            styleRule4.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector("PageHeaderFooterText")});
            styleRule4.Style.Font.Name = "Arial";
            styleRule4.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            styleRule4.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            styleRule5.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.StyleSelector(typeof(Telerik.Reporting.Table), "Table")});
            styleRule5.Style.BorderColor.Default = System.Drawing.Color.Black;
            styleRule5.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.Solid;
            styleRule5.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            styleRule5.Style.Color = System.Drawing.Color.Black;
            styleRule5.Style.Font.Name = "Arial";
            styleRule5.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9D);
            descendantSelector1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.Table)),
            new Telerik.Reporting.Drawing.StyleSelector(typeof(Telerik.Reporting.ReportItem), "TableHeader")});
            styleRule6.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            descendantSelector1});
            styleRule6.Style.BorderColor.Default = System.Drawing.Color.Black;
            styleRule6.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.Solid;
            styleRule6.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            styleRule6.Style.Font.Name = "Arial";
            styleRule6.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(10D);
            styleRule6.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Middle;
            descendantSelector2.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.Table)),
            new Telerik.Reporting.Drawing.StyleSelector(typeof(Telerik.Reporting.ReportItem), "TableBody")});
            styleRule7.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            descendantSelector2});
            styleRule7.Style.BorderColor.Default = System.Drawing.Color.Black;
            styleRule7.Style.BorderStyle.Default = Telerik.Reporting.Drawing.BorderType.Solid;
            styleRule7.Style.BorderWidth.Default = Telerik.Reporting.Drawing.Unit.Pixel(1D);
            styleRule7.Style.Font.Name = "Arial";
            styleRule7.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(9D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1,
            styleRule2,
            styleRule3,
            styleRule4,
            styleRule5,
            styleRule6,
            styleRule7});
            this.UnitOfMeasure = Telerik.Reporting.Drawing.UnitType.Cm;
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(15.814167022705078D);
            this.ItemDataBinding += new System.EventHandler(this.CallLogReport_ItemDataBinding);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion
    }
}
