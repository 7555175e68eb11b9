using System.ComponentModel;

namespace zalnomex.CallIt.Frontend.Components.Persistence
{
    /// <summary>
    /// A class that provides serializable representation of a Group Descriptor
    /// that is not serializable itself because of IGroupDescriptor
    /// </summary>
    public class GroupDescriptorProxy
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
        /// Nullable, unlike SortDescriptorProxy's, so a group with no sort direction can be stored
        /// as null.
        /// </summary>
        private ListSortDirection? sortDirection;

        public ListSortDirection? SortDirection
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
