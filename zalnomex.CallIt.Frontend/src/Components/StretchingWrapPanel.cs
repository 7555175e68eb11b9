namespace zalnomex.CallIt.Frontend.Components {
  using zalnomex.CallIt.Frontend.Extensions;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;

  /// <summary>
  /// A <see cref="StretchingWrapPanel"/> where all children are placed from left to right and wrapped to the next line in case they don't in one line. 
  /// Additionally the children are stretched within their line so that they take the complete line height to create a uniform and clean display.
  /// </summary>
  public class StretchingWrapPanel : Panel {
    public static DependencyProperty GridLinesBrushProperty;
    public static DependencyProperty ShowGridLinesProperty;

    /// <summary>
    /// Both properties are registered with AffectsMeasure and AffectsArrange, because wrapping and
    /// grid-line drawing both happen in the layout passes.
    /// </summary>
    static StretchingWrapPanel() {
      var metadata = new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsMeasure) {
        AffectsArrange = true
      };

      GridLinesBrushProperty = DependencyProperty.Register("GridLinesBrush", typeof(Brush), typeof(StretchingWrapPanel), metadata);

      var metadata2 = new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure) {
        AffectsArrange = true
      };

      ShowGridLinesProperty = DependencyProperty.Register("ShowGridLines", typeof(bool), typeof(StretchingWrapPanel), metadata2);
    }

    public Brush GridLinesBrush {
      get {
        return (Brush)this.GetValue(GridLinesBrushProperty);
      }
      set {
        this.SetValue(GridLinesBrushProperty, value);
      }
    }

    public bool ShowGridLines {
      get {
        return (bool)this.GetValue(ShowGridLinesProperty);
      }
      set {
        this.SetValue(ShowGridLinesProperty, value);
      }
    }

    protected override int VisualChildrenCount {
      get {
        // The extra visual child is the grid-line decorator; this count must match what
        // GetVisualChild can return.
        return base.VisualChildrenCount + (this.decorator == null ? 0 : 1);
      }
    }

    private GridLinesVisual decorator;

    /// <summary>
    /// Called during arrange so that toggling ShowGridLines adds or removes the decorator as a
    /// visual child before it is drawn on.
    /// </summary>
    private GridLinesVisual getOrCreateDecorator() {
      if (this.ShowGridLines) {
        if (this.decorator == null) {
          this.decorator = new GridLinesVisual(this);
          this.AddVisualChild(this.decorator);
        }
      }

      if (!this.ShowGridLines && this.decorator != null) {
        this.RemoveVisualChild(this.decorator);
        this.decorator = null;
      }

      return decorator;
    }

    /// <summary>
    /// Children are measured against the given size here, so arrange re-measures them with the
    /// final size and may wrap differently than measure did.
    /// </summary>
    private List<List<UIElement>> getLines(Size availableSize) {
      var lines = new List<List<UIElement>>();
      var line = new List<UIElement>();
      lines.Add(line);

      foreach (UIElement element in this.InternalChildren) {
        element.Measure(availableSize);

        if (line.SumEmptyAware(c => c.DesiredSize.Width) + element.DesiredSize.Width > availableSize.Width) {
          // does not fit in one line anymore => take next line
          line = new List<UIElement>();
          lines.Add(line);
        }

        line.Add(element); // first element or not too long yet => add
      }

      return lines;
    }

    protected override Size ArrangeOverride(Size finalSize) {
      var x = 0d;
      var y = 0d;

      var lines = this.getLines(finalSize);
      
      var decorator = this.getOrCreateDecorator();
      if (decorator != null) {
        // RenderOpen replaces everything drawn in the previous arrange; FinishedDrawing must close
        // the context before the lines appear.
        decorator.BeginDrawing();
      }

      for (int i = 0; i < lines.Count; i++) {
        var line = lines[i];
        // every line gets its own height (so that all elements are "stretched" to take the row)
        var lineHeight = line.MaxEmptyAware(c => c.DesiredSize.Height);

        var xLeftOverSpace = finalSize.Width - line.SumEmptyAware(c => c.DesiredSize.Width);
        // Spare width is shared equally, e.g. width 300 with desired widths 80 and 100 leaves 120,
        // so the elements get 140 and 160. If a line is wider than finalSize.Width, the share is
        // negative and the elements shrink.
        var xEachExtra = xLeftOverSpace / line.Count();

        for (int j = 0; j < line.Count; j++) {
          var element = line[j];
          var newElementWidth = element.DesiredSize.Width + xEachExtra;

          if (decorator != null) {
            // draw left line if element is not the first one in its line to separate it from its predecessor
            if (j > 0) {
              if (j < line.Count) {
                // line left of current element
                decorator.DrawLine(x, y, x, y + lineHeight);
              }
            }

            // draw bottom line if row is not the last one to separate it from the next row
            if (i < lines.Count - 1) {
              // line below current element
              decorator.DrawLine(x, y + lineHeight, x + newElementWidth, y + lineHeight);
            }
          }

          element.Arrange(new Rect(x, y, newElementWidth, lineHeight));

          // next element begins after this element
          x += newElementWidth;
        }

        x = 0;
        y += lineHeight;
      }

      if (decorator != null) {
        decorator.FinishedDrawing();
      }

      return finalSize;
    }

    private sealed class GridLinesVisual : DrawingVisual {
      private readonly StretchingWrapPanel stretchingWrapPanel;

      public GridLinesVisual(StretchingWrapPanel stretchingWrapPanel) {
        this.stretchingWrapPanel = stretchingWrapPanel;
      }

      private DrawingContext drawingContext;

      public void FinishedDrawing() {
        if (this.drawingContext != null) {
          this.drawingContext.Close();
        }
      }

      public void DrawLine(double left, double top, double right, double bottom) {
        var start = new Point(left, top);
        var end = new Point(right, bottom);
        this.drawingContext.DrawLine(new Pen(this.stretchingWrapPanel.GridLinesBrush, 1), start, end);
      }

      public void BeginDrawing() {
        this.drawingContext = this.RenderOpen();
      }
    }

    /// <summary>
    /// The grid-line visual is returned after all panel children, so WPF renders it last and the
    /// lines lie on top of the elements.
    /// </summary>
    protected override Visual GetVisualChild(int index) {
      if (index == base.VisualChildrenCount) {
        // child was accessed that should have been the grid lines => return them
        if (this.decorator == null) {
          throw new InvalidOperationException("Weird, grid lines should not be null when accessed as GetVisualChild() in a Panel.");
        }

        return this.decorator;
      }

      return base.GetVisualChild(index);
    }


    protected override Size MeasureOverride(Size availableSize) {
      var size = new Size();
      var lines = this.getLines(availableSize);
      // The width is the widest line and the height is the sum of each line's tallest element.
      size.Width = lines.MaxEmptyAware(c => c.SumEmptyAware(d => d.DesiredSize.Width));
      size.Height = lines.SumEmptyAware(c => c.MaxEmptyAware(d => d.DesiredSize.Height));
      return size;
    }
  }
}
