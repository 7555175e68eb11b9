// Stands in for Telerik Reporting's Graph item (Telerik.Reporting): groups, coordinate systems, axes, scales and series as plain holders.
using System.Collections.Generic;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting
{
    public class GraphGroup
    {
        public string Label { get; set; }
        public GroupingCollection Groupings { get; } = new GroupingCollection();
    }

    public abstract class Scale { }
    public class NumericalScale : Scale { }
    public class CategoryScale : Scale { }

    public class GraphAxis
    {
        public string Name { get; set; }
        public Scale Scale { get; set; }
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

    public class PolarCoordinateSystem : GraphCoordinateSystem { }

    public abstract class GraphSeriesBase { }

    public class BarSeries : GraphSeriesBase { }
    public class LineSeries : GraphSeriesBase { }

    public class Graph : DataItem
    {
        public List<GraphGroup> CategoryGroups { get; } = new List<GraphGroup>();
    }
}
