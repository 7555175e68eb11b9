// Stand-in for Telerik UI for WPF: window with Prompt, colour editor/selector and auto-complete box.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Telerik.Windows.Controls
{
    public class ZalnomexWindow : Window
    {
        public static void Prompt(DialogParameters parameters)
        {
            var input = new TextBox { Margin = new Thickness(0, 8, 0, 8) };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75 };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(12) };
            panel.Children.Add(new TextBlock { Text = Convert.ToString(parameters.Content) });
            panel.Children.Add(input);
            panel.Children.Add(buttons);
            var window = new ZalnomexWindow
            {
                Title = Convert.ToString(parameters.Header),
                Content = panel,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            var owner = Application.Current?.MainWindow;
            if (owner != null && owner.IsVisible)
            {
                window.Owner = owner;
            }
            bool? result = null;
            ok.Click += (s, e) => { result = true; window.Close(); };
            cancel.Click += (s, e) => { result = false; window.Close(); };
            window.Closed += (s, e) => parameters.Closed?.Invoke(window, new WindowClosedEventArgs { DialogResult = result, PromptResult = result == true ? input.Text : null });
            window.Loaded += (s, e) => input.Focus();
            window.Show();
        }
    }

    public class DialogParameters
    {
        public object Header { get; set; }
        public object Content { get; set; }
        public EventHandler<WindowClosedEventArgs> Closed { get; set; }
    }

    public class WindowClosedEventArgs : EventArgs
    {
        public bool? DialogResult { get; set; }
        public string PromptResult { get; set; }
    }

    public struct HsvColor
    {
        public HsvColor(double hue, double saturation, double value)
        {
            H = hue;
            S = saturation;
            V = value;
        }

        public double H { get; set; }
        public double S { get; set; }
        public double V { get; set; }

        public static HsvColor FromColor(Color color)
        {
            double r = color.R / 255.0, g = color.G / 255.0, b = color.B / 255.0;
            double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), delta = max - min;
            double h = 0;
            if (delta > 0)
            {
                h = max == r ? 60 * (((g - b) / delta + 6) % 6) : max == g ? 60 * ((b - r) / delta + 2) : 60 * ((r - g) / delta + 4);
            }
            return new HsvColor(h, max == 0 ? 0 : delta / max, max);
        }

        public Color ToColor()
        {
            double c = V * S, x = c * (1 - Math.Abs(H / 60 % 2 - 1)), m = V - c;
            double r = 0, g = 0, b = 0;
            switch ((int)(H / 60) % 6)
            {
                case 0: r = c; g = x; break;
                case 1: r = x; g = c; break;
                case 2: g = c; b = x; break;
                case 3: g = x; b = c; break;
                case 4: r = x; b = c; break;
                default: r = c; b = x; break;
            }
            return Color.FromRgb((byte)Math.Round((r + m) * 255), (byte)Math.Round((g + m) * 255), (byte)Math.Round((b + m) * 255));
        }
    }

    public class ZalnomexColorEditor : ContentControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(HsvColor), typeof(ZalnomexColorEditor), new FrameworkPropertyMetadata(new HsvColor(0, 0, 0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        private readonly Slider[] _sliders;
        private readonly Rectangle _preview = new Rectangle { Height = 24, Margin = new Thickness(0, 4, 0, 4) };
        private bool _updating;

        public ZalnomexColorEditor()
        {
            var panel = new StackPanel();
            panel.Children.Add(_preview);
            _sliders = new[] { 360.0, 1.0, 1.0 }.Select(max => new Slider { Maximum = max, Margin = new Thickness(0, 2, 0, 2) }).ToArray();
            foreach (var slider in _sliders)
            {
                slider.ValueChanged += (s, e) =>
                {
                    if (!_updating)
                    {
                        Value = new HsvColor(_sliders[0].Value % 360, _sliders[1].Value, _sliders[2].Value);
                    }
                };
                panel.Children.Add(slider);
            }
            Content = panel;
            UpdateParts();
        }

        public HsvColor Value
        {
            get => (HsvColor)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((ZalnomexColorEditor)d).UpdateParts();

        private void UpdateParts()
        {
            _updating = true;
            _sliders[0].Value = Value.H;
            _sliders[1].Value = Value.S;
            _sliders[2].Value = Value.V;
            _preview.Fill = new SolidColorBrush(Value.ToColor());
            _updating = false;
        }
    }

    public class ZalnomexColorSelector : ListBox
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
            "SelectedColor", typeof(Color), typeof(ZalnomexColorSelector), new FrameworkPropertyMetadata(default(Color), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));

        public ZalnomexColorSelector()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(WrapPanel)));
            var swatch = new FrameworkElementFactory(typeof(Rectangle));
            swatch.SetValue(WidthProperty, 14.0);
            swatch.SetValue(HeightProperty, 14.0);
            swatch.SetBinding(Shape.FillProperty, new System.Windows.Data.Binding { Converter = new ColorToBrushConverter() });
            ItemTemplate = new DataTemplate { VisualTree = swatch };
            Width = 180;
            ItemsSource = typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static).Select(p => (Color)p.GetValue(null)).Where(c => c.A == 255).Distinct().ToList();
        }

        public event EventHandler SelectedColorChanged;

        public Color SelectedColor
        {
            get => (Color)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (SelectedItem is Color color)
            {
                SelectedColor = color;
            }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var selector = (ZalnomexColorSelector)d;
            selector.SelectedItem = e.NewValue;
            selector.SelectedColorChanged?.Invoke(selector, EventArgs.Empty);
        }

        private class ColorToBrushConverter : System.Windows.Data.IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => value is Color c ? new SolidColorBrush(c) : null;
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
        }
    }

    public enum TextSearchMode
    {
        StartsWith,
        Contains,
        ContainsCaseSensitive
    }

    public class FilteringBehavior
    {
        public virtual IEnumerable<object> FindMatchingItems(string searchText, IList items, IEnumerable<object> escapedItems, string textSearchPath, TextSearchMode textSearchMode)
        {
            var comparison = textSearchMode == TextSearchMode.StartsWith || textSearchMode == TextSearchMode.Contains ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
            var contains = textSearchMode == TextSearchMode.Contains || textSearchMode == TextSearchMode.ContainsCaseSensitive;
            return items.Cast<object>().Except(escapedItems ?? Enumerable.Empty<object>()).Where(item =>
            {
                var text = Convert.ToString(string.IsNullOrEmpty(textSearchPath) ? item : item?.GetType().GetProperty(textSearchPath)?.GetValue(item)) ?? string.Empty;
                return string.IsNullOrEmpty(searchText) || (contains ? text.IndexOf(searchText, comparison) >= 0 : text.StartsWith(searchText, comparison));
            }).ToList();
        }
    }

    public class ZalnomexAutoCompleteBox : ComboBox
    {
        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register(
            "SearchText", typeof(string), typeof(ZalnomexAutoCompleteBox), new PropertyMetadata(null, (d, e) => ((ZalnomexAutoCompleteBox)d).OnSearchTextChanged()));

        public ZalnomexAutoCompleteBox()
        {
            IsEditable = true;
            IsTextSearchEnabled = false;
            StaysOpenOnEdit = true;
            FilteringBehavior = new FilteringBehavior();
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((s, e) => SearchText = Text));
        }

        public event EventHandler SearchTextChanged;

        public FilteringBehavior FilteringBehavior { get; set; }

        public string SearchText
        {
            get => (string)GetValue(SearchTextProperty);
            set => SetValue(SearchTextProperty, value);
        }

        private void OnSearchTextChanged()
        {
            if (ItemsSource is IList source && FilteringBehavior != null)
            {
                var matches = new HashSet<object>(FilteringBehavior.FindMatchingItems(SearchText, source, Enumerable.Empty<object>(), DisplayMemberPath, TextSearchMode.StartsWith));
                Items.Filter = item => matches.Contains(item);
            }
            SearchTextChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
