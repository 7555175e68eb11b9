// Stand-in for Outlook's Application, Explorer, Selection and Inspector: an in-memory Outlook host.
namespace Microsoft.Office.Interop.Outlook
{
    using System.Collections.Generic;

    public interface _Application
    {
        dynamic CreateItem(OlItemType itemType);
        Explorer ActiveExplorer();
        Inspector ActiveInspector();
    }

    public class Application : _Application
    {
        private readonly NameSpace session;
        private readonly Explorer explorer = new Explorer();
        private readonly List<Inspector> inspectors = new List<Inspector>();

        public Application()
        {
            session = new NameSpace(this);
        }

        public NameSpace GetNamespace(string type)
        {
            return session;
        }

        public dynamic CreateItem(OlItemType itemType)
        {
            return OutlookItem.Create(itemType, session.GetDefaultFolder(DefaultFolderOf(itemType)));
        }

        public Explorer ActiveExplorer()
        {
            return explorer;
        }

        public Inspector ActiveInspector()
        {
            return inspectors.Count == 0 ? null : inspectors[inspectors.Count - 1];
        }

        internal void Open(object item)
        {
            inspectors.Add(new Inspector(item));
        }

        private static OlDefaultFolders DefaultFolderOf(OlItemType itemType)
        {
            switch (itemType)
            {
                case OlItemType.olContactItem:
                    return OlDefaultFolders.olFolderContacts;
                case OlItemType.olJournalItem:
                    return OlDefaultFolders.olFolderJournal;
                default:
                    return OlDefaultFolders.olFolderInbox;
            }
        }
    }

    public class Explorer
    {
        private readonly Selection selection = new Selection();

        public Selection Selection
        {
            get { return selection; }
        }

        public void AddToSelection(object item)
        {
            selection.Items.Add(item);
        }
    }

    public class Selection
    {
        internal readonly List<object> Items = new List<object>();

        public OlObjectClass Class
        {
            get { return OlObjectClass.olSelection; }
        }

        public int Count
        {
            get { return Items.Count; }
        }

        public object this[object index]
        {
            get { return Items[(int)index - 1]; }
        }
    }

    public interface _Inspector
    {
    }

    public class Inspector : _Inspector
    {
        private readonly object currentItem;

        internal Inspector(object currentItem)
        {
            this.currentItem = currentItem;
        }

        public object CurrentItem
        {
            get { return currentItem; }
        }
    }
}
