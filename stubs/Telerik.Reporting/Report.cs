// Stands in for Telerik Reporting's report model (Telerik.Reporting): report, sections, items, groups and parameters as plain holders.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
    public enum SortDirection { Asc }
    public enum FilterOperator { Equal }
    public enum ReportParameterType { String, DateTime, Boolean }

    public interface IReportDocument { }
    public interface IAction { }

    public abstract class ReportItemBase
    {
        public string Name { get; set; }
        public Style Style { get; } = new Style();
        public string StyleName { get; set; }
        public bool Visible { get; set; } = true;
        public List<ReportItemBase> Items { get; } = new List<ReportItemBase>();
        public event EventHandler ItemDataBinding;
        public event EventHandler ItemDataBound;

        protected void RaiseItemDataBinding(object processingItem) { ItemDataBinding?.Invoke(processingItem, EventArgs.Empty); }
        protected void RaiseItemDataBound(object processingItem) { ItemDataBound?.Invoke(processingItem, EventArgs.Empty); }
    }

    public class ReportItem : ReportItemBase
    {
        public PointU Location { get; set; }
        public SizeU Size { get; set; }
        public bool CanGrow { get; set; }
        public bool CanShrink { get; set; }
        public IAction Action { get; set; }
        public List<FormattingRule> ConditionalFormatting { get; } = new List<FormattingRule>();
    }

    public class TextBox : ReportItem
    {
        public double Angle { get; set; }
    }

    public class PictureBox : ReportItem
    {
        public object Value { get; set; }
        public string MimeType { get; set; }
        public ImageSizeMode Sizing { get; set; }
    }

    public class DataItem : ReportItem
    {
        public object DataSource { get; set; }
    }

    public class Table : DataItem { }

    public abstract class SectionBase : ReportItemBase
    {
        public Unit Height { get; set; }
    }

    public class PageHeaderSection : SectionBase { }
    public class PageFooterSection : SectionBase { }
    public class ReportHeaderSection : SectionBase { }
    public class ReportFooterSection : SectionBase { }
    public class DetailSection : SectionBase { }
    public class GroupHeaderSection : SectionBase { public bool PrintOnEveryPage { get; set; } }
    public class GroupFooterSection : SectionBase { }

    public class Grouping
    {
        public Grouping(string expression) { Expression = expression; }
        public string Expression { get; set; }
    }

    public class Sorting
    {
        public Sorting(string expression, SortDirection direction) { Expression = expression; Direction = direction; }
        public string Expression { get; set; }
        public SortDirection Direction { get; set; }
    }

    public class Filter
    {
        public Filter(string expression, FilterOperator @operator, string value) { Expression = expression; Operator = @operator; Value = value; }
        public string Expression { get; set; }
        public FilterOperator Operator { get; set; }
        public string Value { get; set; }
    }

    public class GroupingCollection : List<Grouping>
    {
        public void Add(string expression) { Add(new Grouping(expression)); }
    }

    public class SortingCollection : List<Sorting>
    {
        public void Add(string expression, SortDirection direction) { Add(new Sorting(expression, direction)); }
    }

    public class Group
    {
        public string Name { get; set; }
        public GroupHeaderSection GroupHeader { get; set; }
        public GroupFooterSection GroupFooter { get; set; }
        public GroupingCollection Groupings { get; } = new GroupingCollection();
        public SortingCollection Sortings { get; } = new SortingCollection();
    }

    public class AvailableValues
    {
        public object DataSource { get; set; }
        public string ValueMember { get; set; }
        public string DisplayMember { get; set; }
    }

    public class ReportParameter
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public ReportParameterType Type { get; set; }
        public object Value { get; set; }
        public bool Visible { get; set; }
        public bool AllowNull { get; set; }
        public bool AllowBlank { get; set; } = true;
        public bool MultiValue { get; set; }
        public AvailableValues AvailableValues { get; } = new AvailableValues();
    }

    public class ReportParameterCollection : List<ReportParameter>
    {
        public ReportParameter this[string name]
        {
            get { return this.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)); }
        }
    }

    public class PageSettings
    {
        public MarginsU Margins { get; set; }
        public System.Drawing.Printing.PaperKind PaperKind { get; set; }
    }

    public class Report : ReportItemBase, IReportDocument, ISupportInitialize
    {
        public object DataSource { get; set; }
        public List<Group> Groups { get; } = new List<Group>();
        public ReportParameterCollection ReportParameters { get; } = new ReportParameterCollection();
        public PageSettings PageSettings { get; } = new PageSettings();
        public List<StyleRule> StyleSheet { get; } = new List<StyleRule>();
        public UnitType UnitOfMeasure { get; set; }
        public Unit Width { get; set; }
        public CultureInfo Culture { get; set; }
        public string DocumentName { get; set; }
        public event EventHandler NeedDataSource;

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>Processes the report's data: raises ItemDataBinding and NeedDataSource with a processing report, then returns the rows of its data source (an ObjectDataSource is called with the parameter values).</summary>
        public IList<object> GetData()
        {
            var processing = new Processing.Report(this);
            RaiseItemDataBinding(processing);
            NeedDataSource?.Invoke(processing, EventArgs.Empty);
            var values = processing.Parameters.ToDictionary(p => p.Key, p => p.Value.Value, StringComparer.OrdinalIgnoreCase);
            var rows = ObjectDataSource.ReadRows(processing.DataSource, values);
            RaiseItemDataBound(processing);
            return rows;
        }
    }

    public abstract class ReportSource { }

    public class InstanceReportSource : ReportSource
    {
        public IReportDocument ReportDocument { get; set; }
    }
}

namespace Telerik.Reporting.Processing
{
    public class Parameter
    {
        public object Value { get; set; }
    }

    /// <summary>The report while it is processed: the sender of its binding events.</summary>
    public class Report
    {
        public Report(Telerik.Reporting.Report definition)
        {
            ItemDefinition = definition;
            DataSource = definition.DataSource;
            foreach (var p in definition.ReportParameters)
                Parameters[p.Name] = new Parameter { Value = p.Value };
        }

        public Telerik.Reporting.Report ItemDefinition { get; }
        public object DataSource { get; set; }
        public Dictionary<string, Parameter> Parameters { get; } = new Dictionary<string, Parameter>(StringComparer.OrdinalIgnoreCase);
    }
}

namespace Telerik.Reporting.Expressions
{
    [AttributeUsage(AttributeTargets.Method)]
    public class FunctionAttribute : Attribute
    {
        public bool IsVisible { get; set; }
    }
}
