using System;
using Microsoft.Office.Interop.Outlook;
namespace zalnomex.CallIt.Frontend.Outlook
{
    /// <summary>
    /// An Outlook folder.
    /// </summary>
    public class OutlookFolder
    {
        private Microsoft.Office.Interop.Outlook.OlItemType defaultItemType;
        private string entryId;
        private string fullPath;
        private string name;
        private string storeId;
        /// <summary>
        /// All identifiers and names stay null until set.
        /// </summary>
        public OutlookFolder()
        {
        }
        /// <summary>
        /// Gets or sets the default item type for this folder.
        /// </summary>
        public Microsoft.Office.Interop.Outlook.OlItemType DefaultItemType
        {
            get
            {
                return defaultItemType;
            }
            set
            {
                defaultItemType = value;
            }
        }
        /// <summary>
        /// Gets or sets the entry ID.
        /// </summary>
        public string EntryId
        {
            get
            {
                return entryId;
            }
            set
            {
                entryId = value;
            }
        }
        /// <summary>
        /// Gets or sets the full path.
        /// </summary>
        public string FullPath
        {
            get
            {
                return fullPath;
            }
            set
            {
                fullPath = value;
            }
        }
        /// <summary>
        /// Gets or sets the name
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// Gets or sets the store ID.
        /// </summary>
        public string StoreId
        {
            get
            {
                return storeId;
            }
            set
            {
                storeId = value;
            }
        }
        /// <summary>
        /// Creates an OutlookFolder object from a MAPI folder.
        /// </summary>
        public static OutlookFolder FromMapiFolder(Microsoft.Office.Interop.Outlook.MAPIFolder mapiFolder)
        {
            // Reads the folder's values once, so later changes to the Outlook folder, such as a
            // rename, are not reflected here. A null folder throws NullReferenceException.
            return new OutlookFolder()
            {
                EntryId = mapiFolder.EntryID,
                StoreId = mapiFolder.StoreID,
                Name = mapiFolder.Name,
                FullPath = mapiFolder.FullFolderPath,
                DefaultItemType = mapiFolder.DefaultItemType
            };
        }

        public override bool Equals(object obj)
        {
            // The same instance matches without comparing IDs.
            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }
            OutlookFolder testObj = obj as OutlookFolder;
            // A null argument or an object of another type never matches.
            if (testObj == null)
            {
                return false;
            }
            // Two folders match only when both the entry ID and the store ID agree. The string
            // comparison is ordinal and case-sensitive, and two null IDs count as equal.
            if (testObj.EntryId == this.EntryId)
            {
                return testObj.StoreId == this.StoreId;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Built from the same IDs that Equals compares, so equal folders hash alike.
            int hash = this.EntryId == null ? 0 : this.EntryId.GetHashCode();
            return (hash * 397) ^ (this.StoreId == null ? 0 : this.StoreId.GetHashCode());
        }
    }
}
