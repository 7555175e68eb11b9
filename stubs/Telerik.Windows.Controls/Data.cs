// Stand-in for Telerik UI for WPF data layer (Telerik.Windows.Data): descriptors and collection views.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace Telerik.Windows.Data
{
    public enum FilterOperator
    {
        IsLessThan,
        IsLessThanOrEqualTo,
        IsEqualTo,
        IsNotEqualTo,
        IsGreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        DoesNotContain,
        IsNull,
        IsNotNull,
        IsEmpty,
        IsNotEmpty
    }

    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    public interface IFilterDescriptor
    {
        bool SatisfiesFilter(object item);
    }

    public interface ISortDescriptor
    {
        string Member { get; }
        ListSortDirection SortDirection { get; }
    }

    public interface IGroupDescriptor
    {
        string Member { get; }
    }

    public class FilterDescriptor : IFilterDescriptor
    {
        public FilterDescriptor(string member, FilterOperator filterOperator, object filterValue)
        {
            Member = member;
            Operator = filterOperator;
            Value = filterValue;
        }

        public string Member { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
        public bool IsCaseSensitive { get; set; }

        public bool SatisfiesFilter(object item) => MemberPath.Values(item, Member).Any(Matches);

        private bool Matches(object actual)
        {
            var comparison = IsCaseSensitive ? StringComparison.CurrentCulture : StringComparison.CurrentCultureIgnoreCase;
            string text = Convert.ToString(actual) ?? string.Empty, wanted = Convert.ToString(Value) ?? string.Empty;
            switch (Operator)
            {
                case FilterOperator.IsNull: return actual == null;
                case FilterOperator.IsNotNull: return actual != null;
                case FilterOperator.IsEmpty: return text.Length == 0;
                case FilterOperator.IsNotEmpty: return text.Length > 0;
                case FilterOperator.StartsWith: return actual != null && text.StartsWith(wanted, comparison);
                case FilterOperator.EndsWith: return actual != null && text.EndsWith(wanted, comparison);
                case FilterOperator.Contains: return actual != null && text.IndexOf(wanted, comparison) >= 0;
                case FilterOperator.DoesNotContain: return actual == null || text.IndexOf(wanted, comparison) < 0;
                case FilterOperator.IsEqualTo: return Compare(actual, comparison) == 0;
                case FilterOperator.IsNotEqualTo: return Compare(actual, comparison) != 0;
                case FilterOperator.IsLessThan: return Compare(actual, comparison) < 0;
                case FilterOperator.IsLessThanOrEqualTo: return Compare(actual, comparison) <= 0;
                case FilterOperator.IsGreaterThan: return Compare(actual, comparison) > 0;
                default: return Compare(actual, comparison) >= 0;
            }
        }

        private int Compare(object actual, StringComparison comparison)
        {
            if (actual == null || Value == null)
            {
                return actual == null ? (Value == null ? 0 : -1) : 1;
            }
            if (actual is string || Value is string)
            {
                return string.Compare(Convert.ToString(actual), Convert.ToString(Value), comparison);
            }
            var value = Value;
            try
            {
                var type = Nullable.GetUnderlyingType(actual.GetType()) ?? actual.GetType();
                value = type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
            }
            catch (Exception)
            {
            }
            return actual is IComparable comparable && actual.GetType() == value.GetType() ? comparable.CompareTo(value) : (Equals(actual, value) ? 0 : 1);
        }
    }

    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public CompositeFilterDescriptorCollection FilterDescriptors { get; } = new CompositeFilterDescriptorCollection();

        public FilterCompositionLogicalOperator LogicalOperator
        {
            get => FilterDescriptors.LogicalOperator;
            set => FilterDescriptors.LogicalOperator = value;
        }

        public bool SatisfiesFilter(object item) => FilterDescriptors.SatisfiesFilter(item);
    }

    public class CompositeFilterDescriptorCollection : ObservableCollection<IFilterDescriptor>, IFilterDescriptor
    {
        private FilterCompositionLogicalOperator _logicalOperator;

        public FilterCompositionLogicalOperator LogicalOperator
        {
            get => _logicalOperator;
            set
            {
                _logicalOperator = value;
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        public bool SatisfiesFilter(object item)
        {
            if (Count == 0)
            {
                return true;
            }
            return LogicalOperator == FilterCompositionLogicalOperator.And ? this.All(d => d.SatisfiesFilter(item)) : this.Any(d => d.SatisfiesFilter(item));
        }
    }

    public class SortDescriptor : ISortDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    public class SortDescriptorCollection : ObservableCollection<ISortDescriptor>
    {
        public void AddRange(IEnumerable<ISortDescriptor> descriptors)
        {
            foreach (var descriptor in descriptors)
            {
                Add(descriptor);
            }
        }
    }

    public class GroupDescriptor : IGroupDescriptor
    {
        public string Member { get; set; }
    }

    public class GroupDescriptorCollection : ObservableCollection<IGroupDescriptor> { }

    internal static class MemberPath
    {
        // Values found along a dotted path; a collection on the way yields its elements' values
        // (or its own property, such as Count, when it has one).
        public static IEnumerable<object> Values(object item, string path)
        {
            IEnumerable<object> current = new[] { item };
            foreach (var name in string.IsNullOrEmpty(path) ? new string[0] : path.Split('.'))
            {
                current = current.SelectMany(value => Step(value, name)).ToList();
            }
            return current;
        }

        private static IEnumerable<object> Step(object value, string name)
        {
            if (value == null)
            {
                return new object[] { null };
            }
            var property = value.GetType().GetProperty(name);
            if (property != null)
            {
                return new[] { property.GetValue(value, null) };
            }
            return value is IEnumerable sequence && !(value is string) ? sequence.Cast<object>().SelectMany(element => Step(element, name)) : Enumerable.Empty<object>();
        }

        public static object Value(object item, string path) => Values(item, path).FirstOrDefault();

        public static IEnumerable<object> Apply(IEnumerable<object> items, IFilterDescriptor filter, IEnumerable<ISortDescriptor> sorts)
        {
            var result = items.Where(filter.SatisfiesFilter);
            IOrderedEnumerable<object> ordered = null;
            foreach (var sort in sorts)
            {
                Func<object, object> key = item => Value(item, sort.Member);
                var comparer = Comparer<object>.Default;
                ordered = ordered == null
                    ? (sort.SortDirection == ListSortDirection.Ascending ? result.OrderBy(key, comparer) : result.OrderByDescending(key, comparer))
                    : (sort.SortDirection == ListSortDirection.Ascending ? ordered.ThenBy(key, comparer) : ordered.ThenByDescending(key, comparer));
            }
            return ordered ?? result;
        }
    }

    /// Pages nothing itself: the stand-in loads the query, then filters, sorts and groups it in memory.
    public class VirtualQueryableCollectionView : ListCollectionView, IDisposable
    {
        private IQueryable _source;
        private readonly ObservableCollection<object> _items;
        private bool _disposed;

        public VirtualQueryableCollectionView(IQueryable source) : this(source, new ObservableCollection<object>()) { }

        private VirtualQueryableCollectionView(IQueryable source, ObservableCollection<object> items) : base(items)
        {
            _source = source;
            _items = items;
            FilterDescriptors.CollectionChanged += (s, e) => Refresh();
            SortDescriptors.CollectionChanged += (s, e) => Refresh();
            GroupDescriptors.CollectionChanged += (s, e) => Refresh();
            Refresh();
        }

        public CompositeFilterDescriptorCollection FilterDescriptors { get; } = new CompositeFilterDescriptorCollection();

        public CompositeFilterDescriptorCollection CompositeFilterDescriptors => FilterDescriptors;

        public new IEnumerable SourceCollection
        {
            get => _source;
            set
            {
                _source = value as IQueryable ?? value?.Cast<object>().AsQueryable() ?? Enumerable.Empty<object>().AsQueryable();
                Refresh();
            }
        }

        public SortDescriptorCollection SortDescriptors { get; } = new SortDescriptorCollection();

        public GroupDescriptorCollection GroupDescriptors { get; } = new GroupDescriptorCollection();

        public override void Refresh()
        {
            if (_disposed || _items == null)
            {
                return;
            }
            var rows = MemberPath.Apply(_source.Cast<object>().ToList(), FilterDescriptors, SortDescriptors).ToList();
            _items.Clear();
            foreach (var row in rows)
            {
                _items.Add(row);
            }
            GroupDescriptions.Clear();
            foreach (var group in GroupDescriptors.Where(g => !string.IsNullOrEmpty(g.Member)))
            {
                GroupDescriptions.Add(new PropertyGroupDescription(group.Member));
            }
            base.Refresh();
        }

        public void Dispose()
        {
            _disposed = true;
            _items.Clear();
        }
    }
}

namespace Telerik.Windows.Controls.Navigation
{
    public class PagedCollectionView : ListCollectionView
    {
        public PagedCollectionView(IEnumerable source) : base(source.Cast<object>().ToList()) { }
    }
}
