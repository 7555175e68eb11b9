// Stands in for Telerik Reporting's WPF ReportViewer: no renderer; it lists the report's parameter values and its data rows in a DataGrid.
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Telerik.Reporting;

namespace Telerik.ReportViewer.Wpf
{
    public class ReportViewerModel : INotifyPropertyChanged
    {
        private double _zoom = 100;

        public event PropertyChangedEventHandler PropertyChanged;

        public double MaximumZoom { get; set; } = 400;

        public double Zoom
        {
            get { return _zoom; }
            set { _zoom = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Zoom))); }
        }
    }

    public class ReportViewer : Decorator
    {
        private readonly ReportViewerModel _model = new ReportViewerModel();
        private readonly StackPanel _page = new StackPanel { Margin = new Thickness(8) };
        private ReportSource _reportSource;

        public ReportViewer()
        {
            var scale = new ScaleTransform(1, 1);
            _page.LayoutTransform = scale;
            _model.PropertyChanged += (s, e) => scale.ScaleX = scale.ScaleY = _model.Zoom / 100;
            var pane = new ScrollViewer { Name = "PaneScrollViewer", Content = _page, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto };
            Child = new Grid { DataContext = _model, Children = { pane } };
        }

        public TextResources TextResources { get; set; } = TextResources.Instance;

        public ReportSource ReportSource
        {
            get { return _reportSource; }
            set { _reportSource = value; RefreshReport(); }
        }

        public void RefreshReport()
        {
            _page.Children.Clear();
            var report = (_reportSource as InstanceReportSource)?.ReportDocument as Report;
            if (report == null)
                return;

            _page.Children.Add(new TextBlock { Text = report.DocumentName ?? report.Name, FontSize = 18, FontWeight = FontWeights.Bold });
            _page.Children.Add(new TextBlock { Text = TextResources?.Parameters, FontWeight = FontWeights.Bold, Margin = new Thickness(0, 8, 0, 0) });
            foreach (var parameter in report.ReportParameters.Where(p => p.Visible))
                _page.Children.Add(new TextBlock { Text = (parameter.Text ?? parameter.Name) + ": " + Format(parameter.Value) });
            try
            {
                var grid = new DataGrid { IsReadOnly = true, AutoGenerateColumns = true, Margin = new Thickness(0, 8, 0, 0) };
                grid.ItemsSource = report.GetData();
                _page.Children.Add(grid);
            }
            catch (Exception ex)
            {
                _page.Children.Add(new TextBlock { Text = (ex.InnerException ?? ex).Message, Foreground = Brushes.Red, TextWrapping = TextWrapping.Wrap });
            }
        }

        private static string Format(object value)
        {
            if (value is IEnumerable items && !(value is string))
                return string.Join(", ", items.Cast<object>());
            return Convert.ToString(value);
        }
    }
}
