// Stand-in for Outlook's NameSpace, MAPIFolder, Folders and Items: one in-memory store with its default folders.
namespace Microsoft.Office.Interop.Outlook
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;

    public class NameSpace
    {
        private readonly Folders folders = new Folders();
        private readonly Dictionary<OlDefaultFolders, MAPIFolder> defaultFolders = new Dictionary<OlDefaultFolders, MAPIFolder>();

        internal NameSpace(Application application)
        {
            Application = application;
            var root = new MAPIFolder(this, null, "Personal Folders", OlItemType.olMailItem, OutlookItem.NewId());
            folders.List.Add(root);
            defaultFolders[OlDefaultFolders.olFolderInbox] = root.AddFolder("Inbox", OlItemType.olMailItem);
            defaultFolders[OlDefaultFolders.olFolderContacts] = root.AddFolder("Contacts", OlItemType.olContactItem);
            defaultFolders[OlDefaultFolders.olFolderJournal] = root.AddFolder("Journal", OlItemType.olJournalItem);
        }

        internal Application Application { get; private set; }

        public Folders Folders
        {
            get { return folders; }
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders folderType)
        {
            return defaultFolders[folderType];
        }

        public MAPIFolder GetFolderFromID(string entryIDFolder, object entryIDStore)
        {
            var folder = AllFolders(entryIDStore).FirstOrDefault(f => f.EntryID == entryIDFolder);
            if (folder == null)
            {
                throw new COMException("The folder was not found.");
            }
            return folder;
        }

        public object GetItemFromID(string entryIDItem, object entryIDStore)
        {
            var item = AllFolders(entryIDStore).SelectMany(f => f.Items.List).FirstOrDefault(i => i.EntryID == entryIDItem);
            if (item == null)
            {
                throw new COMException("The item was not found.");
            }
            return item;
        }

        private IEnumerable<MAPIFolder> AllFolders(object storeId)
        {
            return folders.List.Where(f => storeId == null || f.StoreID == (string)storeId).SelectMany(f => f.Tree());
        }
    }

    public class MAPIFolder
    {
        private readonly MAPIFolder parent;

        internal MAPIFolder(NameSpace session, MAPIFolder parent, string name, OlItemType defaultItemType, string storeId)
        {
            Session = session;
            this.parent = parent;
            Name = name;
            DefaultItemType = defaultItemType;
            StoreID = storeId;
            EntryID = OutlookItem.NewId();
            Items = new Items(this);
            Folders = new Folders();
        }

        internal NameSpace Session { get; private set; }

        public string Name { get; set; }

        public string EntryID { get; private set; }

        public string StoreID { get; private set; }

        public OlItemType DefaultItemType { get; private set; }

        public string FullFolderPath
        {
            get { return parent == null ? "\\\\" + Name : parent.FullFolderPath + "\\" + Name; }
        }

        public Items Items { get; private set; }

        public Folders Folders { get; private set; }

        internal MAPIFolder AddFolder(string name, OlItemType defaultItemType)
        {
            var folder = new MAPIFolder(Session, this, name, defaultItemType, StoreID);
            Folders.List.Add(folder);
            return folder;
        }

        internal IEnumerable<MAPIFolder> Tree()
        {
            return new[] { this }.Concat(Folders.List.SelectMany(f => f.Tree()));
        }
    }

    public class Folders : IEnumerable
    {
        internal readonly List<MAPIFolder> List = new List<MAPIFolder>();

        public IEnumerator GetEnumerator()
        {
            return List.ToList().GetEnumerator();
        }
    }

    public class Items : IEnumerable
    {
        private readonly MAPIFolder folder;

        internal Items(MAPIFolder folder)
        {
            this.folder = folder;
        }

        internal List<OutlookItem> List { get; } = new List<OutlookItem>();

        public dynamic Add(object type)
        {
            return OutlookItem.Create(type == null ? folder.DefaultItemType : (OlItemType)type, folder);
        }

        public Items Restrict(string filter)
        {
            var result = new Items(folder);
            var conditions = filter.Split(new[] { " AND ", " and " }, StringSplitOptions.None).Select(Condition).ToList();
            result.List.AddRange(List.Where(item => conditions.All(c => c(item))));
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return List.ToList().GetEnumerator();
        }

        private static Func<OutlookItem, bool> Condition(string text)
        {
            var parts = text.Trim().Split(new[] { ']' }, 2);
            var property = parts[0].TrimStart('[');
            var rest = parts[1].Trim();
            var op = new string(rest.TakeWhile(c => "<>=".IndexOf(c) >= 0).ToArray());
            var literal = rest.Substring(op.Length).Trim().Trim('\'', '"');
            return item =>
            {
                var info = item.GetType().GetProperty(property);
                var value = info == null ? null : info.GetValue(item, null);
                int cmp = value is DateTime
                    ? ((DateTime)value).CompareTo(DateTime.Parse(literal, CultureInfo.InvariantCulture))
                    : string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), literal, StringComparison.OrdinalIgnoreCase);
                switch (op)
                {
                    case "=": return cmp == 0;
                    case "<>": return cmp != 0;
                    case "<": return cmp < 0;
                    case "<=": return cmp <= 0;
                    case ">": return cmp > 0;
                    case ">=": return cmp >= 0;
                    default: throw new COMException("Cannot parse condition: " + text);
                }
            };
        }
    }
}
