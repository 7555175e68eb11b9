/*
 * Holds a column unique name and a sort direction as two plain read/write properties with no
 * checks; unlike GroupDescriptorProxy, the direction cannot be null.
 */
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;

using Telerik.Windows.Controls.GridView;

namespace zalnomex.CallIt.Frontend.Components.Persistence
{
    public class SortDescriptorProxy
    {
        private string columnUniqueName;
        /// <summary>
        /// Not nullable, so an instance whose direction was never set reports the enum's default,
        /// Ascending.
        /// </summary>
        private ListSortDirection sortDirection;

        /// <summary>
        /// The empty constructor leaves the column name null until it is set.
        /// </summary>
        public SortDescriptorProxy()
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
