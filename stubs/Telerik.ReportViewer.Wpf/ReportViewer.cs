// Stands in for Telerik Reporting's WPF ReportViewer: no renderer; the user edits the report's visible parameters and refreshes, its data rows are listed in a DataGrid.
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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
                _page.Children.Add(new DockPanel { Children = { new TextBlock { Text = (parameter.Text ?? parameter.Name) + ": ", MinWidth = 150 }, Editor(parameter) } });
            var refresh = new Button { Content = "\u21BB", HorizontalAlignment = HorizontalAlignment.Left, Padding = new Thickness(8, 0, 8, 0) };
            refresh.Click += (s, e) => RefreshReport();
            _page.Children.Add(refresh);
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

        // A parameter's Value edited in place (dates, yes/no and text keep their types); multi-value ones are shown only.
        private static UIElement Editor(ReportParameter parameter)
        {
            if (parameter.MultiValue)
                return new TextBlock { Text = Format(parameter.Value) };
            var binding = new Binding(nameof(ReportParameter.Value)) { Source = parameter, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            if (parameter.Type == ReportParameterType.DateTime)
                return Bound(new DatePicker(), DatePicker.SelectedDateProperty, binding);
            if (parameter.Type == ReportParameterType.Boolean)
                return Bound(new CheckBox(), CheckBox.IsCheckedProperty, binding);
            return Bound(new System.Windows.Controls.TextBox(), System.Windows.Controls.TextBox.TextProperty, binding);
        }

        private static UIElement Bound(FrameworkElement editor, DependencyProperty property, Binding binding)
        {
            editor.SetBinding(property, binding);
            return editor;
        }

        private static string Format(object value)
        {
            if (value is IEnumerable items && !(value is string))
                return string.Join(", ", items.Cast<object>());
            return Convert.ToString(value);
        }
    }
}
