// Stands in for Telerik Reporting's Telerik.Reporting.Drawing namespace: units, sizes, styles and style rules as plain value holders.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Telerik.Reporting.Drawing
{
    public enum UnitType { Pixel, Point, Mm, Cm }

    public struct Unit
    {
        public Unit(double value, UnitType type) { Value = value; Type = type; }
        public double Value { get; }
        public UnitType Type { get; }
        public static Unit Cm(double value) { return new Unit(value, UnitType.Cm); }
        public static Unit Mm(double value) { return new Unit(value, UnitType.Mm); }
        public static Unit Point(double value) { return new Unit(value, UnitType.Point); }
        public static Unit Pixel(double value) { return new Unit(value, UnitType.Pixel); }
        public override string ToString() { return Value + Type.ToString().ToLowerInvariant(); }
    }

    public struct PointU
    {
        public PointU(Unit x, Unit y) { X = x; Y = y; }
        public Unit X { get; }
        public Unit Y { get; }
    }

    public struct SizeU
    {
        public SizeU(Unit width, Unit height) { Width = width; Height = height; }
        public Unit Width { get; }
        public Unit Height { get; }
    }

    public struct MarginsU
    {
        public MarginsU(Unit left, Unit right, Unit top, Unit bottom) { Left = left; Right = right; Top = top; Bottom = bottom; }
        public Unit Left { get; }
        public Unit Right { get; }
        public Unit Top { get; }
        public Unit Bottom { get; }
    }

    public enum HorizontalAlign { Left, Center, Right }
    public enum VerticalAlign { Top, Middle, Bottom }
    public enum BorderType { None, Solid }
    public enum ImageSizeMode { ScaleProportional }

    /// <summary>A value per side (border colours, styles, widths, padding); Default applies where no side is set.</summary>
    public class Sides<T> where T : struct
    {
        public T Default { get; set; }
        public T? Top { get; set; }
        public T? Bottom { get; set; }
        public T? Left { get; set; }
        public T? Right { get; set; }
    }

    public class Font
    {
        public string Name { get; set; }
        public Unit Size { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Underline { get; set; }
        public bool Strikeout { get; set; }
    }

    public class Style
    {
        public bool Visible { get; set; } = true;
        public Color Color { get; set; }
        public Color LineColor { get; set; }
        public Unit LineWidth { get; set; }
        public HorizontalAlign TextAlign { get; set; }
        public VerticalAlign VerticalAlign { get; set; }
        public Font Font { get; } = new Font();
        public Sides<Color> BorderColor { get; } = new Sides<Color>();
        public Sides<BorderType> BorderStyle { get; } = new Sides<BorderType>();
        public Sides<Unit> BorderWidth { get; } = new Sides<Unit>();
        public Sides<Unit> Padding { get; } = new Sides<Unit>();
    }

    public interface ISelector { }

    public class TypeSelector : ISelector
    {
        public TypeSelector(Type type) { Type = type; }
        public Type Type { get; }
    }

    public class StyleSelector : TypeSelector
    {
        public StyleSelector(string styleName) : this(typeof(ReportItemBase), styleName) { }
        public StyleSelector(Type type, string styleName) : base(type) { StyleName = styleName; }
        public string StyleName { get; }
    }

    public class DescendantSelector : ISelector
    {
        public List<ISelector> Selectors { get; } = new List<ISelector>();
    }

    public class StyleRule
    {
        public List<ISelector> Selectors { get; } = new List<ISelector>();
        public Style Style { get; } = new Style();
    }

    public class FormattingRule
    {
        public List<Filter> Filters { get; } = new List<Filter>();
        public Style Style { get; } = new Style();
    }
}
