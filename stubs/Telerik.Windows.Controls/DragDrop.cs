// Stand-in for Telerik UI for WPF RadDragAndDropManager (ZalnomexDragAndDropManager): in-window drag and drop by mouse capture.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Telerik.Windows.Controls.DragDrop;

namespace Telerik.Windows.Controls.DragDrop
{
    public enum DragStatus
    {
        DragQuery,
        DragInProgress,
        DragComplete,
        DragCancel,
        DropDestinationQuery,
        DropPossible,
        DropImpossible,
        DropComplete,
        DropCancel
    }

    public class DragDropOptions
    {
        public FrameworkElement Source { get; internal set; }
        public FrameworkElement Destination { get; internal set; }
        public DragStatus Status { get; internal set; }
        public object Payload { get; set; }
        public object DragCue { get; set; }
        public Point CurrentDragPoint { get; internal set; }
    }

    public class DragDropEventArgs : ZalnomexRoutedEventArgs
    {
        public DragDropEventArgs(RoutedEvent routedEvent, object source, DragDropOptions options) : base(routedEvent, source) => Options = options;

        public DragDropOptions Options { get; }
    }

    public class DragDropQueryEventArgs : DragDropEventArgs
    {
        public DragDropQueryEventArgs(RoutedEvent routedEvent, object source, DragDropOptions options) : base(routedEvent, source, options) { }

        public bool? QueryResult { get; set; }
    }
}

namespace Telerik.Windows.Controls
{
    public static class ZalnomexDragAndDropManager
    {
        public static readonly DependencyProperty AllowDragProperty = DependencyProperty.RegisterAttached(
            "AllowDrag", typeof(bool), typeof(ZalnomexDragAndDropManager), new PropertyMetadata(false, OnAllowDragChanged));

        public static readonly DependencyProperty AllowDropProperty = DependencyProperty.RegisterAttached(
            "AllowDrop", typeof(bool), typeof(ZalnomexDragAndDropManager), new PropertyMetadata(false));

        public static readonly RoutedEvent DragQueryEvent = Register<DragDropQueryEventArgs>("DragQuery");
        public static readonly RoutedEvent DragInfoEvent = Register<DragDropEventArgs>("DragInfo");
        public static readonly RoutedEvent DropQueryEvent = Register<DragDropQueryEventArgs>("DropQuery");
        public static readonly RoutedEvent DropInfoEvent = Register<DragDropEventArgs>("DropInfo");

        private static FrameworkElement _pressed;
        private static Point _pressPoint;
        private static DragDropOptions _drag;
        private static bool _accepted;
        private static Popup _cue;

        public static bool GetAllowDrag(DependencyObject element) => (bool)element.GetValue(AllowDragProperty);
        public static void SetAllowDrag(DependencyObject element, bool value) => element.SetValue(AllowDragProperty, value);
        public static bool GetAllowDrop(DependencyObject element) => (bool)element.GetValue(AllowDropProperty);
        public static void SetAllowDrop(DependencyObject element, bool value) => element.SetValue(AllowDropProperty, value);

        public static void AddDragQueryHandler(DependencyObject target, EventHandler<DragDropQueryEventArgs> handler) => ((UIElement)target).AddHandler(DragQueryEvent, handler);
        public static void AddDragInfoHandler(DependencyObject target, EventHandler<DragDropEventArgs> handler) => ((UIElement)target).AddHandler(DragInfoEvent, handler);
        public static void AddDropQueryHandler(DependencyObject target, EventHandler<DragDropQueryEventArgs> handler) => ((UIElement)target).AddHandler(DropQueryEvent, handler);
        public static void AddDropInfoHandler(DependencyObject target, EventHandler<DragDropEventArgs> handler) => ((UIElement)target).AddHandler(DropInfoEvent, handler);

        private static RoutedEvent Register<T>(string name) where T : RoutedEventArgs =>
            EventManager.RegisterRoutedEvent(name, RoutingStrategy.Bubble, typeof(EventHandler<T>), typeof(ZalnomexDragAndDropManager));

        private static void OnAllowDragChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element && (bool)e.NewValue)
            {
                element.PreviewMouseLeftButtonDown += OnPressed;
                element.PreviewMouseMove += OnMove;
                element.PreviewMouseLeftButtonUp += OnReleased;
                element.LostMouseCapture += (s, a) => Finish(false);
                element.PreviewKeyDown += (s, a) => { if (a.Key == Key.Escape) Finish(false); };
            }
        }

        private static void OnPressed(object sender, MouseButtonEventArgs e)
        {
            _pressed = (FrameworkElement)sender;
            _pressPoint = e.GetPosition(null);
        }

        private static void OnMove(object sender, MouseEventArgs e)
        {
            if (_drag == null)
            {
                var moved = e.GetPosition(null) - _pressPoint;
                if (_pressed != sender || e.LeftButton != MouseButtonState.Pressed
                    || (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance))
                {
                    return;
                }
                var options = new DragDropOptions { Source = _pressed, Status = DragStatus.DragQuery };
                if (Raise(new DragDropQueryEventArgs(DragQueryEvent, _pressed, options), _pressed).QueryResult != true)
                {
                    _pressed = null;
                    return;
                }
                _drag = options;
                _pressed.CaptureMouse();
                Raise(new DragDropEventArgs(DragInfoEvent, _drag.Source, WithStatus(DragStatus.DragInProgress)), _drag.Source);
            }
            if (sender == _drag.Source)
            {
                Track(e);
                e.Handled = true;
            }
        }

        private static void OnReleased(object sender, MouseButtonEventArgs e)
        {
            _pressed = null;
            if (_drag != null && sender == _drag.Source)
            {
                Finish(true);
                e.Handled = true;
            }
        }

        private static void Track(MouseEventArgs e)
        {
            var root = Window.GetWindow(_drag.Source) as UIElement ?? _drag.Source;
            var point = e.GetPosition(root);
            _drag.CurrentDragPoint = point;
            FrameworkElement target = null;
            for (var hit = root.InputHitTest(point) as DependencyObject; hit != null; hit = VisualTreeHelper.GetParent(hit) ?? LogicalTreeHelper.GetParent(hit))
            {
                if (hit is FrameworkElement element && GetAllowDrop(element))
                {
                    target = element;
                    break;
                }
            }
            if (target != _drag.Destination && _drag.Destination != null && _accepted)
            {
                Raise(new DragDropEventArgs(DropInfoEvent, _drag.Destination, WithStatus(DragStatus.DropImpossible)), _drag.Destination);
            }
            _drag.Destination = target;
            _accepted = false;
            if (target != null)
            {
                Raise(new DragDropQueryEventArgs(DragQueryEvent, _drag.Source, WithStatus(DragStatus.DropPossible)), _drag.Source);
                _accepted = Raise(new DragDropQueryEventArgs(DropQueryEvent, target, WithStatus(DragStatus.DropDestinationQuery)), target).QueryResult == true;
                var status = _accepted ? DragStatus.DropPossible : DragStatus.DropImpossible;
                Raise(new DragDropEventArgs(DropInfoEvent, target, WithStatus(status)), target);
                Raise(new DragDropEventArgs(DragInfoEvent, _drag.Source, WithStatus(status)), _drag.Source);
            }
            ShowCue(root, point);
        }

        private static void ShowCue(UIElement root, Point point)
        {
            if (_cue == null && _drag.DragCue != null)
            {
                _cue = new Popup { AllowsTransparency = true, IsHitTestVisible = false, Placement = PlacementMode.Relative, PlacementTarget = root, Child = _drag.DragCue as UIElement ?? new ContentControl { Content = _drag.DragCue } };
                _cue.IsOpen = true;
            }
            if (_cue != null)
            {
                _cue.HorizontalOffset = point.X + 12;
                _cue.VerticalOffset = point.Y + 12;
            }
        }

        private static void Finish(bool drop)
        {
            var drag = _drag;
            if (drag == null)
            {
                return;
            }
            _drag = null;
            if (_cue != null)
            {
                _cue.IsOpen = false;
                _cue = null;
            }
            drag.Source.ReleaseMouseCapture();
            var complete = drop && _accepted && drag.Destination != null;
            if (drag.Destination != null)
            {
                drag.Status = complete ? DragStatus.DropComplete : DragStatus.DropCancel;
                Raise(new DragDropEventArgs(DropInfoEvent, drag.Destination, drag), drag.Destination);
            }
            drag.Status = complete ? DragStatus.DragComplete : DragStatus.DragCancel;
            Raise(new DragDropEventArgs(DragInfoEvent, drag.Source, drag), drag.Source);
            _accepted = false;
        }

        private static DragDropOptions WithStatus(DragStatus status)
        {
            _drag.Status = status;
            return _drag;
        }

        private static T Raise<T>(T args, UIElement target) where T : RoutedEventArgs
        {
            target.RaiseEvent(args);
            return args;
        }
    }
}
