// Stand-in for Telerik UI for WPF RadTreeView (ZalnomexTreeView): multi-selection, load on demand, item-prepared event.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    public class ZalnomexTreeView : TreeView
    {
        public static readonly DependencyProperty IsLoadOnDemandEnabledProperty = DependencyProperty.Register(
            "IsLoadOnDemandEnabled", typeof(bool), typeof(ZalnomexTreeView), new PropertyMetadata(false));

        public static readonly DependencyProperty SelectionModeProperty = DependencyProperty.Register(
            "SelectionMode", typeof(SelectionMode), typeof(ZalnomexTreeView), new PropertyMetadata(SelectionMode.Single));

        public new static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register(
            "SelectedItem", typeof(object), typeof(ZalnomexTreeView), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static readonly RoutedEvent SelectionChangedEvent = EventManager.RegisterRoutedEvent(
            "SelectionChanged", RoutingStrategy.Bubble, typeof(SelectionChangedEventHandler), typeof(ZalnomexTreeView));

        public static readonly RoutedEvent LoadOnDemandEvent = EventManager.RegisterRoutedEvent(
            "LoadOnDemand", RoutingStrategy.Bubble, typeof(EventHandler<ZalnomexRoutedEventArgs>), typeof(ZalnomexTreeView));

        private bool _syncing;

        public event SelectionChangedEventHandler SelectionChanged
        {
            add => AddHandler(SelectionChangedEvent, value);
            remove => RemoveHandler(SelectionChangedEvent, value);
        }

        public event EventHandler<ZalnomexRoutedEventArgs> LoadOnDemand
        {
            add => AddHandler(LoadOnDemandEvent, value);
            remove => RemoveHandler(LoadOnDemandEvent, value);
        }

        public event EventHandler<ZalnomexTreeViewItemPreparedEventArgs> ItemPrepared;

        public bool IsLoadOnDemandEnabled
        {
            get => (bool)GetValue(IsLoadOnDemandEnabledProperty);
            set => SetValue(IsLoadOnDemandEnabledProperty, value);
        }

        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public new object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ObservableCollection<object> SelectedItems { get; } = new ObservableCollection<object>();

        public ZalnomexTreeViewItem SelectedContainer => SelectedItem == null ? null : ContainerFromItemRecursive(SelectedItem);

        public ZalnomexTreeViewItem ContainerFromItemRecursive(object item) => FindContainer(this, item);

        internal void OnItemPrepared(ZalnomexTreeViewItem item) => ItemPrepared?.Invoke(this, new ZalnomexTreeViewItemPreparedEventArgs(item));

        protected override DependencyObject GetContainerForItemOverride() => new ZalnomexTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is ZalnomexTreeViewItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            OnItemPrepared((ZalnomexTreeViewItem)element);
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            if (_syncing)
            {
                return;
            }
            var removed = SelectedItems.ToList();
            var extend = SelectionMode != SelectionMode.Single && (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            if (extend)
            {
                removed.Clear();
            }
            else
            {
                SelectedItems.Clear();
            }
            var added = new ArrayList();
            if (e.NewValue != null && !SelectedItems.Contains(e.NewValue))
            {
                SelectedItems.Add(e.NewValue);
                added.Add(e.NewValue);
                removed.Remove(e.NewValue);
            }
            _syncing = true;
            SelectedItem = e.NewValue;
            _syncing = false;
            RaiseEvent(new SelectionChangedEventArgs(SelectionChangedEvent, removed, added));
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var tree = (ZalnomexTreeView)d;
            if (tree._syncing)
            {
                return;
            }
            var container = e.NewValue == null ? null : tree.ContainerFromItemRecursive(e.NewValue);
            if (container != null)
            {
                container.IsSelected = true;
            }
            else if (e.NewValue == null && tree.SelectedContainer is TreeViewItem selected)
            {
                selected.IsSelected = false;
            }
        }

        private static ZalnomexTreeViewItem FindContainer(ItemsControl parent, object item)
        {
            if (parent.ItemContainerGenerator.ContainerFromItem(item) is ZalnomexTreeViewItem direct)
            {
                return direct;
            }
            foreach (var child in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(child) is ZalnomexTreeViewItem container && FindContainer(container, item) is ZalnomexTreeViewItem found)
                {
                    return found;
                }
            }
            return null;
        }
    }

    public class ZalnomexTreeViewItem : TreeViewItem
    {
        public static readonly DependencyProperty IsLoadOnDemandEnabledProperty = DependencyProperty.Register(
            "IsLoadOnDemandEnabled", typeof(bool), typeof(ZalnomexTreeViewItem), new PropertyMetadata(true, (d, e) => ((ZalnomexTreeViewItem)d).UpdateExpander()));

        public static readonly DependencyProperty IsLoadingOnDemandProperty = DependencyProperty.Register(
            "IsLoadingOnDemand", typeof(bool), typeof(ZalnomexTreeViewItem), new PropertyMetadata(false));

        public bool IsLoadOnDemandEnabled
        {
            get => (bool)GetValue(IsLoadOnDemandEnabledProperty);
            set => SetValue(IsLoadOnDemandEnabledProperty, value);
        }

        public bool IsLoadingOnDemand
        {
            get => (bool)GetValue(IsLoadingOnDemandProperty);
            set => SetValue(IsLoadingOnDemandProperty, value);
        }

        public ZalnomexTreeView ParentTreeView => this.ParentOfType<ZalnomexTreeView>();

        protected override DependencyObject GetContainerForItemOverride() => new ZalnomexTreeViewItem();

        protected override bool IsItemItsOwnContainerOverride(object item) => item is ZalnomexTreeViewItem;

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            ParentTreeView?.OnItemPrepared((ZalnomexTreeViewItem)element);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            UpdateExpander();
        }

        // An item whose children load on demand shows its expander before it has any children.
        private void UpdateExpander()
        {
            if (GetTemplateChild("Expander") is UIElement expander)
            {
                if (IsLoadOnDemandEnabled && ParentTreeView?.IsLoadOnDemandEnabled == true)
                {
                    expander.Visibility = Visibility.Visible;
                }
                else
                {
                    expander.ClearValue(VisibilityProperty);
                }
            }
        }

        protected override void OnExpanded(RoutedEventArgs e)
        {
            base.OnExpanded(e);
            var tree = ParentTreeView;
            if (tree != null && tree.IsLoadOnDemandEnabled && IsLoadOnDemandEnabled && !IsLoadingOnDemand && Items.Count == 0)
            {
                IsLoadingOnDemand = true;
                RaiseEvent(new ZalnomexRoutedEventArgs(ZalnomexTreeView.LoadOnDemandEvent, this));
            }
        }
    }

    public class ZalnomexTreeViewItemPreparedEventArgs : EventArgs
    {
        public ZalnomexTreeViewItemPreparedEventArgs(ZalnomexTreeViewItem preparedItem) => PreparedItem = preparedItem;

        public ZalnomexTreeViewItem PreparedItem { get; }
    }
}
