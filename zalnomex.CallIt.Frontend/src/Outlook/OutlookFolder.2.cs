/*
 * Holds a plain copy of an Outlook folder's identifying properties, filled in once from an interop
 * MAPIFolder by the static factory. Two instances count as the same folder only when both their
 * entry ID and store ID are set and match.
 */
using Microsoft.Office.Interop.Outlook;

namespace zalnomex.CallIt.Frontend.Outlook
{
    public class OutlookFolder
    {
        public OlItemType DefaultItemType { get; set; }

        public string EntryId { get; set; }

        public string FullPath { get; set; }

        public string Name { get; set; }

        public string StoreId { get; set; }

        /// <summary>
        /// Reads each property once, so later changes to the interop folder do not show up in the
        /// returned object.
        /// </summary>
        public static OutlookFolder FromMapiFolder(MAPIFolder mapiFolder)
        {
            OutlookFolder outlookFolder = new OutlookFolder();
            
            outlookFolder.DefaultItemType = mapiFolder.DefaultItemType;
            outlookFolder.EntryId = mapiFolder.EntryID;
            outlookFolder.FullPath = mapiFolder.FullFolderPath;
            outlookFolder.Name = mapiFolder.Name;
            outlookFolder.StoreId = mapiFolder.StoreID;
            
            return outlookFolder;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            var other = obj as OutlookFolder;

            if (other == null)
            {
                return false;
            }

            // The string comparison is ordinal and case-sensitive. A null ID on either side gives
            // false, so two distinct instances with null IDs are never equal.
            return EntryId != null && other.EntryId != null && EntryId.Equals(other.EntryId) && StoreId != null && other.StoreId != null && StoreId.Equals(other.StoreId);
        }
    }
}
