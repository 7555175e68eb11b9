// Stand-in for Telerik UI for WPF RadGridView (ZalnomexGridView): a DataGrid whose filter descriptors filter its items view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Controls
{
    public class ZalnomexGridView : DataGrid
    {
        public ZalnomexGridView()
        {
            FilterDescriptors.CollectionChanged += (s, e) => ApplyFilter();
            AddHandler(DataGridColumnHeader.MouseRightButtonUpEvent, new MouseButtonEventHandler(OnHeaderRightButtonUp), true);
        }

        public event EventHandler<GridViewDistinctValuesLoadingEventArgs> DistinctValuesLoading;

        public CompositeFilterDescriptorCollection FilterDescriptors { get; } = new CompositeFilterDescriptorCollection();

        public IEnumerable GetDistinctValues(DataGridColumn column, bool filter, int? maximumValueCount)
        {
            var member = GridViewColumn.MemberOf(column);
            var source = ItemsSource?.Cast<object>() ?? Items.SourceCollection.Cast<object>();
            if (filter)
            {
                source = source.Where(item => FilterDescriptors.Where(d => !(d is FilterDescriptor f && f.Member == member)).All(d => d.SatisfiesFilter(item)));
            }
            var values = source.Select(item => MemberPath.Value(item, member)).Distinct();
            return (maximumValueCount.HasValue ? values.Take(maximumValueCount.Value) : values).ToList();
        }

        protected override DependencyObject GetContainerForItemOverride() => new GridViewRow();

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            if (Items.CanFilter)
            {
                Items.Filter = FilterDescriptors.Count == 0 ? null : new Predicate<object>(FilterDescriptors.SatisfiesFilter);
            }
        }

        // A right click on a column header offers the column's distinct values as an equality filter.
        private void OnHeaderRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            var header = (e.OriginalSource as DependencyObject)?.ParentOfType<DataGridColumnHeader>();
            var column = header?.Column;
            var member = GridViewColumn.MemberOf(column);
            if (member == null)
            {
                return;
            }
            var args = new GridViewDistinctValuesLoadingEventArgs(column, GetDistinctValues(column, true, null));
            DistinctValuesLoading?.Invoke(this, args);
            var menu = new ContextMenu { PlacementTarget = header };
            var clear = new MenuItem { Header = "(All)" };
            clear.Click += (s, a) => SetColumnFilter(member, null, false);
            menu.Items.Add(clear);
            foreach (var value in (args.ItemsSource ?? new object[0]).Cast<object>())
            {
                var item = new MenuItem { Header = Convert.ToString(value) };
                item.Click += (s, a) => SetColumnFilter(member, value, true);
                menu.Items.Add(item);
            }
            menu.IsOpen = true;
            e.Handled = true;
        }

        private void SetColumnFilter(string member, object value, bool set)
        {
            foreach (var old in FilterDescriptors.OfType<FilterDescriptor>().Where(d => d.Member == member).ToList())
            {
                FilterDescriptors.Remove(old);
            }
            if (set)
            {
                FilterDescriptors.Add(new FilterDescriptor(member, value == null ? FilterOperator.IsNull : FilterOperator.IsEqualTo, value));
            }
        }
    }

    public class GridViewColumn : DataGridTextColumn
    {
        internal static string MemberOf(DataGridColumn column) =>
            column is DataGridBoundColumn bound && bound.Binding is Binding binding ? binding.Path?.Path : column?.SortMemberPath;
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public BindingBase DataMemberBinding
        {
            get => Binding;
            set => Binding = value;
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class GridViewRow : DataGridRow { }

    public class GridViewCell : DataGridCell
    {
        public GridViewRow ParentRow => this.ParentOfType<GridViewRow>();
    }

    public class GridViewDistinctValuesLoadingEventArgs : EventArgs
    {
        public GridViewDistinctValuesLoadingEventArgs(DataGridColumn column, IEnumerable itemsSource)
        {
            Column = column;
            ItemsSource = itemsSource;
        }

        public DataGridColumn Column { get; }

        public IEnumerable ItemsSource { get; set; }

        public IEnumerable ListOfValues
        {
            get => ItemsSource;
            set => ItemsSource = value;
        }
    }

    public static class GridViewExtensions
    {
        public static IEnumerable FilterListOfValues(ZalnomexGridView grid, IEnumerable values, bool sorted, int maximumValueCount)
        {
            var distinct = (values ?? new object[0]).Cast<object>().Distinct();
            if (sorted)
            {
                distinct = distinct.OrderBy(value => value, Comparer<object>.Default);
            }
            return distinct.Take(maximumValueCount).ToList();
        }
    }
}
