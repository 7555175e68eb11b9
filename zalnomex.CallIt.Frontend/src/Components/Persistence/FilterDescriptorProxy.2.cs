using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Persistence.Services;
using Telerik.Windows.Data;

namespace zalnomex.CallIt.Frontend.Components.Persistence
{
    /// <summary>
    /// Settable properties and a public parameterless constructor hold a grid filter's case
    /// sensitivity, operator and value for persistence.
    /// </summary>
    public class FilterDescriptorProxy
    {
        public FilterDescriptorProxy()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether is case sensitive.
        /// </summary>
        public bool IsCaseSensitive { get; set; }
        /// <summary>
        /// Gets or sets the operator.
        /// </summary>
        public FilterOperator Operator { get; set; }
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get; set; }
    }
}
