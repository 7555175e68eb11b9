/*
 * Holds a filter's operator, comparison value and case-sensitivity as plain settable properties,
 * using Telerik's FilterOperator.
 */
using Telerik.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Persistence
{
    public class FilterDescriptorProxy
    {
        public bool IsCaseSensitive { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
    }
}
