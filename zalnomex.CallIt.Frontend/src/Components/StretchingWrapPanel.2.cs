/*
 * Lays children out in rows that wrap when the next child's desired width would overflow, then
 * stretches each row so its children fill the full width, with optional grid lines drawn between
 * cells. Both MeasureOverride and ArrangeOverride call BuildRows, which measures every child and
 * splits them into rows. Arrange gives each child in a row an equal share of the row's leftover
 * width and the height of that row's tallest child. When ShowGridLines is true, arrange attaches a
 * DrawingVisual after the children and redraws its lines on every arrange pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using zalnomex.CallIt.Frontend.Extensions;
using zalnomex.CallIt.Localization;

namespace zalnomex.CallIt.Frontend.Components
{
    public class StretchingWrapPanel : Panel
    {
        public static DependencyProperty GridLinesBrushProperty;
        public static DependencyProperty ShowGridLinesProperty;

        /// <summary>
        /// Both properties are registered with AffectsMeasure and AffectsArrange, so changing the
        /// brush or the toggle reruns layout. That is where the grid visual is created, removed or
        /// redrawn. GridLinesBrush defaults to null and ShowGridLines to false.
        /// </summary>
        static StretchingWrapPanel()
        {
            Type t = typeof(Brush), ownerType = typeof(StretchingWrapPanel);
            var metadata = new FrameworkPropertyMetadata(null);
            metadata.AffectsMeasure = true;
            metadata.AffectsArrange = true;
            GridLinesBrushProperty = DependencyProperty.Register("GridLinesBrush", t, ownerType, metadata);

            Type t2 = typeof(Boolean), ownerType2 = typeof(StretchingWrapPanel);
            var metadata2 = new FrameworkPropertyMetadata(false);
            metadata2.AffectsMeasure = true;
            metadata2.AffectsArrange = true;
            ShowGridLinesProperty = DependencyProperty.Register("ShowGridLines", t2, ownerType2, metadata2);
        }

        public Brush GridLinesBrush
        {
            get { return (Brush)GetValue(GridLinesBrushProperty); }
            set { SetValue(GridLinesBrushProperty, value); }
        }

        public bool ShowGridLines
        {
            get { return (bool)GetValue(ShowGridLinesProperty); }
            set { SetValue(ShowGridLinesProperty, value); }
        }

        private GridLinesVisual gridLinesVisual;

        /// <summary>
        /// The grid visual, when present, takes the index after all base visual children, which
        /// matches the slot GetVisualChild serves.
        /// </summary>
        protected override int VisualChildrenCount => base.VisualChildrenCount + (gridLinesVisual == null ? 0 : 1);

        /// <summary>
        /// Keeps the grid visual in step with ShowGridLines. AddVisualChild and RemoveVisualChild
        /// keep the visual tree's parent link consistent with the count reported by
        /// VisualChildrenCount.
        /// </summary>
        private GridLinesVisual EnsureGridLinesVisual()
        {
            if (ShowGridLines && gridLinesVisual == null)
            {
                gridLinesVisual = new GridLinesVisual(this);
                AddVisualChild(gridLinesVisual);
            }
            if (!ShowGridLines && gridLinesVisual != null)
            {
                RemoveVisualChild(gridLinesVisual);
                gridLinesVisual = null;
            }

            return gridLinesVisual;
        }
        private sealed class GridLinesVisual : DrawingVisual
        {
            private readonly StretchingWrapPanel panel;

            public GridLinesVisual(StretchingWrapPanel panel)
            {
                this.panel = panel;
            }

            /// <summary>
            /// Open only between BeginDrawing and EndDrawing. DrawLine must be called inside that
            /// span, and each BeginDrawing replaces the previously drawn lines.
            /// </summary>
            private DrawingContext drawingContext;

            public void EndDrawing()
            {
                if (drawingContext != null)
                {
                    drawingContext.Close();
                }
            }

            public void DrawLine(double x1, double y1, double x2, double y2)
            {
                Point start = new Point();
                start.X = x1;
                start.Y = y1;
                Point end = new Point();
                end.X = x2;
                end.Y = y2;

                // A new 1.0-thick pen is built for each line from the panel's current
                // GridLinesBrush.
                drawingContext.DrawLine(new Pen(panel.GridLinesBrush, 1.0), start, end);
            }

            public void BeginDrawing() { drawingContext = RenderOpen(); }
        }

        private List<List<UIElement>> BuildRows(Size availableSize)
        {
            var rows = new List<List<UIElement>>();
            var currentRow = new List<UIElement>();

            rows.Add(currentRow);

            foreach (UIElement child in Children)
            {
                // Each child is measured against the whole panel size, not the space left in the
                // row, so its desired width is unaffected by its row position.
                child.Measure(availableSize);

                // The row breaks only on a strict overflow. With width 300 and a row holding 120
                // and 100, a next child of 90 gives 310 and starts a new row, while one of 80
                // gives exactly 300 and stays.
                if (currentRow.SumEmptyAware(c => c.DesiredSize.Width) + child.DesiredSize.Width > availableSize.Width)
                {
                    currentRow = new List<UIElement>();
                    rows.Add(currentRow);
                }

                currentRow.Add(child);
            }
            return rows;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            double x = 0;
            double y = 0;

            List<List<UIElement>> rows = this.BuildRows(finalSize);
            GridLinesVisual visual = EnsureGridLinesVisual();
            if (visual != null)
            {
                visual.BeginDrawing();
            }
            for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
            {
                List<UIElement> row = rows[rowIndex];
                double rowHeight = row.MaxEmptyAware(c => c.DesiredSize.Height);

                double availableWidth = finalSize.Width;
                double usedWidth = row.SumEmptyAware(e => e.DesiredSize.Width);
                // Leftover width is shared equally. With width 300 and children of 120 and 100,
                // extraWidth is 40, so they get 160 and 140.
                double extraWidth = (availableWidth - usedWidth) / row.Count();

                for (int columnIndex = 0; columnIndex < row.Count; columnIndex++)
                {
                    UIElement child = row[columnIndex];

                    double width;
                    var desiredSize = child.DesiredSize;
                    width = desiredSize.Width + extraWidth;

                    if (visual != null)
                    {
                        // A vertical line is drawn at the left edge of every column but the first,
                        // so lines fall only between cells.
                        if (columnIndex > 0)
                        {
                            if (columnIndex < row.Count)
                            {
                                visual.DrawLine(x, y, x, y + rowHeight);
                            }
                        }
                        // A horizontal line is drawn under each cell except in the last row,
                        // separating rows without a bottom border.
                        if (rowIndex < rows.Count - 1)
                        {
                            visual.DrawLine(x, y + rowHeight, x + width, y + rowHeight);
                        }
                    }

                    child.Arrange(new Rect(x, y, width, rowHeight));

                    x += width;
                }
                // Moves to the start of the next row, directly below the tallest child of the one
                // just placed.
                x = 0;
                y += rowHeight;
            }

            if (visual != null)
            {
                visual.EndDrawing();
            }

            // Reports the full final size, since rows are stretched to fill it.
            return finalSize;
        }

        protected override Visual GetVisualChild(int index)
        {
            // The index just past the base children is the grid visual's slot.
            if (index == base.VisualChildrenCount) {
                if (gridLinesVisual == null) {
                    throw new NullReferenceException(loc.GridVisualNotireportFilenameInitialized);
                }
                return gridLinesVisual;
            }
            return base.GetVisualChild(index);
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            Size size;
            size = default(Size);

            var rows = this.BuildRows(availableSize);
            // The desired width is the widest row's sum of desired widths. The desired height is
            // the sum of each row's tallest child. Arrange may later widen children beyond this
            // width.
            size.Width = rows.MaxEmptyAware(GetRowWidth);
            size.Height = rows.SumEmptyAware(GetRowHeight);

            return size;
        }

        private static double GetRowWidth(List<UIElement> row)
        {
            return row.SumEmptyAware(GetElementWidth);
        }


        private static double GetRowHeight(List<UIElement> row)
        {
            return row.MaxEmptyAware(GetElementHeight);
        }


        private static double GetElementWidth(UIElement element)
        {
            return element.DesiredSize.Width;
        }


        private static double GetElementHeight(UIElement element)
        {
            return element.DesiredSize.Height;
        }
    }
}
