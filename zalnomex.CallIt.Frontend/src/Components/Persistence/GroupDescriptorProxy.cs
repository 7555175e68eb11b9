/*
 * Holds a column unique name and a sort direction that may be null, as two plain read/write
 * properties that store whatever they are given without checks.
 */
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;

using Telerik.Windows.Controls.GridView;

namespace zalnomex.CallIt.Frontend.Components.Persistence
{
    public class GroupDescriptorProxy
    {
        private string columnUniqueName;
        /// <summary>
        /// Nullable, so an instance can carry no direction at all; it stays null until set.
        /// </summary>
        private ListSortDirection? sortDirection;

        /// <summary>
        /// The empty parameterless constructor lets an instance be created and filled in
        /// afterwards.
        /// </summary>
        public GroupDescriptorProxy()
        {
        }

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
