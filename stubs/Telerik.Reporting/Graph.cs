// Stands in for Telerik Reporting's Graph item (Telerik.Reporting): groups, coordinate systems, axes, scales and series as plain holders.
using System.Collections.Generic;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
    public enum GraphItemPosition { TopLeft, TopCenter, TopRight, MiddleLeft, MiddleRight, BottomLeft, BottomCenter, BottomRight }
    public enum GraphSeriesArrangeMode { Clustered, Stacked, Stacked100, Overlapped }
    public enum AxisPositionMode { OnTicks, BetweenTicks }

    public class GraphGroup
    {
        public string Name { get; set; }
        public string Label { get; set; }
        public GroupingCollection Groupings { get; } = new GroupingCollection();
        public SortingCollection Sortings { get; } = new SortingCollection();
        public List<Filter> Filters { get; } = new List<Filter>();
    }

    public class GraphTitle
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public GraphItemPosition Position { get; set; }
        public Style Style { get; } = new Style();
    }

    public class GraphLegend
    {
        public GraphItemPosition Position { get; set; }
        public Style Style { get; } = new Style();
    }

    public class LegendItem
    {
        public string Value { get; set; }
        public Style Style { get; } = new Style();
    }

    public abstract class Scale { }
    public class NumericalScale : Scale
    {
        public double? Minimum { get; set; }
        public double? Maximum { get; set; }
    }
    public class CategoryScale : Scale
    {
        public AxisPositionMode PositionMode { get; set; }
        public double SpacingSlotCount { get; set; }
    }

    public class GraphAxis
    {
        public string Name { get; set; }
        public Scale Scale { get; set; }
        public int LabelAngle { get; set; }
        public string LabelFormat { get; set; }
        public Style Style { get; } = new Style();
        public Style TitleStyle { get; } = new Style();
        public Style MajorGridLineStyle { get; } = new Style();
        public Style MinorGridLineStyle { get; } = new Style();
    }

    public abstract class GraphCoordinateSystem
    {
        public string Name { get; set; }
    }

    public class CartesianCoordinateSystem : GraphCoordinateSystem
    {
        public GraphAxis XAxis { get; set; }
        public GraphAxis YAxis { get; set; }
    }

    public class PolarCoordinateSystem : GraphCoordinateSystem
    {
        public GraphAxis AngularAxis { get; set; }
        public GraphAxis RadialAxis { get; set; }
    }

    public abstract class GraphSeriesBase
    {
        public string Name { get; set; }
        public GraphSeriesArrangeMode ArrangeMode { get; set; }
        public GraphGroup CategoryGroup { get; set; }
        public GraphGroup SeriesGroup { get; set; }
        public GraphCoordinateSystem CoordinateSystem { get; set; }
        public string DataPointLabel { get; set; }
        public string DataPointLabelFormat { get; set; }
        public Style DataPointLabelStyle { get; } = new Style();
        public Style DataPointStyle { get; } = new Style();
        public LegendItem LegendItem { get; } = new LegendItem();
        public string X { get; set; }
        public string Y { get; set; }
    }

    public class BarSeries : GraphSeriesBase { }
    public class LineSeries : GraphSeriesBase
    {
        public Style LineStyle { get; } = new Style();
        public Unit? MarkerSize { get; set; }
        public Unit? MarkerMinSize { get; set; }
        public Unit? MarkerMaxSize { get; set; }
        public string Size { get; set; }
    }

    public class Graph : DataItem
    {
        public List<GraphGroup> CategoryGroups { get; } = new List<GraphGroup>();
        public List<GraphGroup> SeriesGroups { get; } = new List<GraphGroup>();
        public List<GraphCoordinateSystem> CoordinateSystems { get; } = new List<GraphCoordinateSystem>();
        public List<GraphSeriesBase> Series { get; } = new List<GraphSeriesBase>();
        public List<GraphTitle> Titles { get; } = new List<GraphTitle>();
        public GraphLegend Legend { get; } = new GraphLegend();
        public Style PlotAreaStyle { get; } = new Style();
    }
}
