// Stand-in for Telerik UI for WPF: the simple Zalnomex* (Rad*) controls built on the matching WPF controls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Telerik.Windows
{
    public class ZalnomexRoutedEventArgs : RoutedEventArgs
    {
        public ZalnomexRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }
}

namespace Telerik.Windows.Controls
{
    public class ZalnomexButton : Button { }

    public class ZalnomexToggleButton : ToggleButton { }

    public class ZalnomexExpander : Expander { }

    public class GroupBox : System.Windows.Controls.GroupBox { }

    public class ZalnomexTabControl : TabControl
    {
        protected override DependencyObject GetContainerForItemOverride() => new ZalnomexTabItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is ZalnomexTabItem;
    }

    public class ZalnomexTabItem : TabItem { }

    public class ZalnomexListBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride() => new ZalnomexListBoxItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is ZalnomexListBoxItem;
    }

    public class ZalnomexListBoxItem : ListBoxItem { }

    public class ZalnomexComboBox : ComboBox
    {
        protected override DependencyObject GetContainerForItemOverride() => new ZalnomexComboBoxItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is ZalnomexComboBoxItem;
    }

    public class ZalnomexComboBoxItem : ComboBoxItem { }

    public class ZalnomexMenu : Menu
    {
        protected override DependencyObject GetContainerForItemOverride() => new ZalnomexMenuItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is MenuItem || item is Separator;
    }

    public class ZalnomexContextMenu : ContextMenu
    {
        public new static readonly DependencyProperty ContextMenuProperty = DependencyProperty.RegisterAttached(
            "ContextMenu", typeof(ZalnomexContextMenu), typeof(ZalnomexContextMenu), new PropertyMetadata(null, OnContextMenuChanged));

        public static ZalnomexContextMenu GetContextMenu(DependencyObject element) => (ZalnomexContextMenu)element.GetValue(ContextMenuProperty);
        public static void SetContextMenu(DependencyObject element, ZalnomexContextMenu value) => element.SetValue(ContextMenuProperty, value);

        private static void OnContextMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is FrameworkElement element)
            {
                element.ContextMenu = e.NewValue as ContextMenu;
            }
        }

        protected override DependencyObject GetContainerForItemOverride() => new ZalnomexMenuItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is MenuItem || item is Separator;
    }

    public class ZalnomexMenuItem : MenuItem
    {
        public static readonly DependencyProperty IsSeparatorProperty = DependencyProperty.Register(
            "IsSeparator", typeof(bool), typeof(ZalnomexMenuItem), new PropertyMetadata(false, OnIsSeparatorChanged));

        public bool IsSeparator
        {
            get => (bool)GetValue(IsSeparatorProperty);
            set => SetValue(IsSeparatorProperty, value);
        }

        public new event EventHandler<ZalnomexRoutedEventArgs> Click;

        private static void OnIsSeparatorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var item = (ZalnomexMenuItem)d;
            if ((bool)e.NewValue)
            {
                item.Template = new ControlTemplate(typeof(ZalnomexMenuItem)) { VisualTree = new FrameworkElementFactory(typeof(Separator)) };
                item.IsEnabled = false;
            }
            else
            {
                item.ClearValue(TemplateProperty);
                item.ClearValue(IsEnabledProperty);
            }
        }

        protected override DependencyObject GetContainerForItemOverride() => new ZalnomexMenuItem();
        protected override bool IsItemItsOwnContainerOverride(object item) => item is MenuItem || item is Separator;

        protected override void OnClick()
        {
            base.OnClick();
            Click?.Invoke(this, new ZalnomexRoutedEventArgs(MenuItem.ClickEvent, this));
        }
    }

    public class ZalnomexBusyIndicator : ContentControl
    {
        public static readonly DependencyProperty IsBusyProperty = DependencyProperty.Register(
            "IsBusy", typeof(bool), typeof(ZalnomexBusyIndicator), new PropertyMetadata(false, (d, e) => ((ZalnomexBusyIndicator)d).UpdateBusy()));

        public bool IsBusy
        {
            get => (bool)GetValue(IsBusyProperty);
            set => SetValue(IsBusyProperty, value);
        }

        private void UpdateBusy()
        {
            IsHitTestVisible = !IsBusy;
            Opacity = IsBusy ? 0.5 : 1.0;
            Cursor = IsBusy ? System.Windows.Input.Cursors.Wait : null;
        }
    }

    public class ZalnomexDropDownButton : ToggleButton
    {
        public static readonly DependencyProperty DropDownContentProperty = DependencyProperty.Register(
            "DropDownContent", typeof(object), typeof(ZalnomexDropDownButton), new PropertyMetadata(null));

        private readonly Popup _popup;

        public ZalnomexDropDownButton()
        {
            _popup = new Popup { PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };
            _popup.SetBinding(Popup.IsOpenProperty, new System.Windows.Data.Binding("IsChecked") { Source = this, Mode = System.Windows.Data.BindingMode.TwoWay });
        }

        public object DropDownContent
        {
            get => GetValue(DropDownContentProperty);
            set => SetValue(DropDownContentProperty, value);
        }

        public bool IsOpen
        {
            get => IsChecked == true;
            set
            {
                IsChecked = value;
                if (value && _popup.Child == null && DropDownContent is UIElement content)
                {
                    _popup.Child = content;
                }
            }
        }

        protected override void OnChecked(RoutedEventArgs e)
        {
            base.OnChecked(e);
            IsOpen = true;
        }
    }

    public class ZalnomexWatermarkTextBox : TextBox { }

    // Themes are accepted and kept; the stand-in draws the WPF system theme.
    public static class StyleManager
    {
        public static Theme ApplicationTheme { get; set; }
    }

    public class Theme { }

    public static class AnimationManager
    {
        public static bool IsGlobalAnimationEnabled { get; set; } = true;
    }

    public static class ChildrenOfTypeExtensions
    {
        public static T ParentOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            for (var parent = GetParent(element); parent != null; parent = GetParent(parent))
            {
                if (parent is T match)
                {
                    return match;
                }
            }
            return null;
        }

        public static System.Collections.Generic.IEnumerable<T> ChildrenOfType<T>(this DependencyObject element) where T : DependencyObject
        {
            var count = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetChildrenCount(element) : 0;
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                if (child is T match)
                {
                    yield return match;
                }
                foreach (var descendant in ChildrenOfType<T>(child))
                {
                    yield return descendant;
                }
            }
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element == null)
            {
                return null;
            }
            var parent = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(element) : null;
            return parent ?? LogicalTreeHelper.GetParent(element);
        }
    }

    public static class RoutedEventArgsExtensions
    {
        public static void SetHandled(this RoutedEventArgs e, bool handled) => e.Handled = handled;
    }
}
