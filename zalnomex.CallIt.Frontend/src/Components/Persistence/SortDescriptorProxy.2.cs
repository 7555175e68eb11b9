using System.ComponentModel;

namespace zalnomex.CallIt.Frontend.Components.Persistence
{
    /// <summary>
    /// A class that provides serializable representation of a Sort Descriptor
    /// that in not serializable itself because of ListSortDirectionConverter
    /// </summary>
    public class SortDescriptorProxy
    {
        /// <summary>
        /// Stores only the column's unique name, not a column reference, so the record stays plain
        /// data.
        /// </summary>
        private string columnUniqueName;

        public string ColumnUniqueName
        {
            get
            {
                return columnUniqueName;
            }

            set
            {
                columnUniqueName = value;
            }
        }

        /// <summary>
        /// Not nullable. An unset value is Ascending, the enum's zero value.
        /// </summary>
        private ListSortDirection sortDirection;

        public ListSortDirection SortDirection
        {
            get
            {
                return sortDirection;
            }

            set
            {
                sortDirection = value;
            }
        }
    }
}
