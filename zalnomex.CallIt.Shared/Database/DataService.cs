// The local data store: all entity sets kept in one XML file in the user's application-data folder.
namespace zalnomex.CallIt.Shared.Database
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using System.Linq;
   using System.Xml.Serialization;

   public enum ChangeType
   {
      Inserted, Deleted, Updated
   }

   public class DataChangedEventArgs : EventArgs
   {
      public DataChangedEventArgs(string entityType, ChangeType changeType)
      {
         EntityType = entityType;
         ChangeType = changeType;
      }

      public string EntityType { get; private set; }

      public ChangeType ChangeType { get; private set; }
   }

   public class DatabaseVersionToNewException : Exception
   {
      public DatabaseVersionToNewException(int oldVersion, int newVersion)
         : base("The data store was written by a newer version.")
      {
         OldVersion = oldVersion;
         NewVersion = newVersion;
      }

      public int OldVersion { get; private set; }

      public int NewVersion { get; private set; }

      public string GetOldVersionString()
      {
         return OldVersion.ToString();
      }

      public string GetNewVersionString()
      {
         return NewVersion.ToString();
      }
   }

   public class DataStoreFile
   {
      public int Version { get; set; }
      public List<Contact> Contacts = new List<Contact>();
      public List<PhoneNumber> PhoneNumbers = new List<PhoneNumber>();
      public List<PhoneBook> PhoneBooks = new List<PhoneBook>();
      public List<PhoneBookEntry> PhoneBookEntries = new List<PhoneBookEntry>();
      public List<CallLog> CallLogs = new List<CallLog>();
      public List<SpeedCallPhoneNumber> SpeedCallPhoneNumbers = new List<SpeedCallPhoneNumber>();
      public List<Setting> Settings = new List<Setting>();

      internal IList<Entity> SetOf(Type type)
      {
         object set = GetType().GetFields().Select(f => f.GetValue(this)).First(v => v.GetType().GetGenericArguments()[0] == type);
         return new SetView((System.Collections.IList)set);
      }

      internal void Link()
      {
         Dictionary<Guid, Contact> contacts = Contacts.ToDictionary(c => c.Id);
         Dictionary<Guid, PhoneNumber> numbers = PhoneNumbers.ToDictionary(n => n.Id);
         Dictionary<Guid, PhoneBook> books = PhoneBooks.ToDictionary(b => b.Id);
         PhoneNumbers.ForEach(n => n.Contact = Find(contacts, n.ContactId));
         PhoneBookEntries.ForEach(e =>
         {
            e.PhoneBook = Find(books, e.PhoneBookId);
            e.Contact = Find(contacts, e.ContactId);
            e.PhoneNumber = Find(numbers, e.PhoneNumberId);
         });
         CallLogs.ForEach(l => l.Contact = Find(contacts, l.ContactId));
      }

      internal void Unlink()
      {
         Contacts.ForEach(c => PhoneNumbers.AddRange(c.PhoneNumbers.Except(PhoneNumbers).ToList()));
         PhoneBooks.ForEach(b => PhoneBookEntries.AddRange(b.PhoneBookEntries.Except(PhoneBookEntries).ToList()));
         PhoneNumbers.ForEach(n => n.ContactId = n.Contact == null ? (Guid?)null : n.Contact.Id);
         PhoneBookEntries.ForEach(e =>
         {
            e.PhoneBookId = e.PhoneBook == null ? (Guid?)null : e.PhoneBook.Id;
            e.ContactId = e.Contact == null ? (Guid?)null : e.Contact.Id;
            e.PhoneNumberId = e.PhoneNumber == null ? (Guid?)null : e.PhoneNumber.Id;
         });
         CallLogs.ForEach(l => l.ContactId = l.Contact == null ? (Guid?)null : l.Contact.Id);
      }

      private static T Find<T>(Dictionary<Guid, T> items, Guid? id) where T : class
      {
         T item;
         return id.HasValue && items.TryGetValue(id.Value, out item) ? item : null;
      }

      private class SetView : System.Collections.ObjectModel.Collection<Entity>
      {
         private readonly System.Collections.IList list;

         public SetView(System.Collections.IList list)
            : base(list.Cast<Entity>().ToList())
         {
            this.list = list;
         }

         protected override void InsertItem(int index, Entity item)
         {
            base.InsertItem(index, item);
            list.Add(item);
         }

         protected override void RemoveItem(int index)
         {
            list.Remove(this[index]);
            base.RemoveItem(index);
         }
      }
   }

   public class DataManager
   {
      private static readonly DataManager current = new DataManager();

      private DataManager()
      {
      }

      public static DataManager Current
      {
         get { return current; }
      }

      /// <summary>The store's folder; set by tests, otherwise CALLIT_DATA_PATH or the application-data folder.</summary>
      public static string DataDirectory { get; set; }

      public string GetDataStoreLocationAndName()
      {
         string folder = DataDirectory ?? Environment.GetEnvironmentVariable("CALLIT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "zalnomex", "CallIt");
         return Path.Combine(folder, "CallIt.datastore.xml");
      }

      public DataService CreateDataService()
      {
         return DataService.Create();
      }
   }

   public class DataService : IDisposable
   {
      public const int DatabaseVersion = 1;

      private static readonly object sync = new object();
      private static readonly XmlSerializer serializer = new XmlSerializer(typeof(DataStoreFile));
      private static DataStoreFile store;
      private static string storePath;
      private static DateTime storeStamp;

      private readonly List<Entity> added = new List<Entity>();
      private readonly List<Entity> deleted = new List<Entity>();
      private readonly HashSet<Type> queried = new HashSet<Type>();

      public static event EventHandler<DataChangedEventArgs> DataChanged;

      public static DatabaseVersionToNewException DatabaseVersionError { get; private set; }

      public static PhoneBookSnapshot CallItPhoneBook
      {
         get
         {
            lock (sync)
            {
               DataStoreFile data = Load();
               return new PhoneBookSnapshot(data.Contacts.ToList(), data.PhoneNumbers.ToList());
            }
         }
      }

      public static DataService Create()
      {
         Load();
         return new DataService();
      }

      public static DataService CreateDataService()
      {
         return Create();
      }

      /// <summary>Creates or opens the store; refuses a store written by a newer version.</summary>
      public static void CreateDataStore()
      {
         lock (sync)
         {
            store = null;
            Load(true);
         }
      }

      /// <summary>Drops the loaded store so that the next service reads the file again.</summary>
      public static void CloseDataStore()
      {
         lock (sync)
         {
            store = null;
         }
      }

      public IQueryable<T> CreateQuery<T>() where T : Entity
      {
         lock (sync)
         {
            queried.Add(typeof(T));
            return Load().SetOf(typeof(T)).Cast<T>().ToList().AsQueryable();
         }
      }

      public void AddEntity(object entity)
      {
         Entity item = (Entity)entity;
         if (item.Id == Guid.Empty)
         {
            item.Id = Guid.NewGuid();
         }

         deleted.Remove(item);
         added.Add(item);
         Contact contact = item as Contact;
         if (contact != null)
         {
            added.AddRange(contact.PhoneNumbers);
         }

         PhoneBook phoneBook = item as PhoneBook;
         if (phoneBook != null)
         {
            added.AddRange(phoneBook.PhoneBookEntries);
         }
      }

      public void DeleteEntity(object entity)
      {
         Entity item = (Entity)entity;
         added.Remove(item);
         deleted.Add(item);
         Contact contact = item as Contact;
         if (contact != null)
         {
            deleted.AddRange(contact.PhoneNumbers);
         }

         PhoneBook phoneBook = item as PhoneBook;
         if (phoneBook != null)
         {
            deleted.AddRange(phoneBook.PhoneBookEntries);
         }
      }

      public int SaveChanges()
      {
         List<DataChangedEventArgs> changes = new List<DataChangedEventArgs>();
         int count = 0;
         lock (sync)
         {
            DataStoreFile data = Load();
            foreach (Entity item in added.Distinct())
            {
               if (item.Id == Guid.Empty)
               {
                  item.Id = Guid.NewGuid();
               }

               IList<Entity> set = data.SetOf(item.GetType());
               if (!set.Contains(item))
               {
                  set.Add(item);
                  count++;
                  AddChange(changes, item, ChangeType.Inserted);
               }
            }

            foreach (Entity item in deleted.Distinct())
            {
               if (data.SetOf(item.GetType()).Remove(item))
               {
                  count++;
                  AddChange(changes, item, ChangeType.Deleted);
               }

               Unhook(data, item);
            }

            added.Clear();
            deleted.Clear();
            Write();
            foreach (Type type in queried.Where(t => !changes.Any(c => c.EntityType == t.Name)))
            {
               changes.Add(new DataChangedEventArgs(type.Name, ChangeType.Updated));
            }
         }

         EventHandler<DataChangedEventArgs> handler = DataChanged;
         if (handler != null)
         {
            changes.ForEach(change => handler(this, change));
         }

         return count;
      }

      public void Dispose()
      {
         added.Clear();
         deleted.Clear();
      }

      private static void AddChange(List<DataChangedEventArgs> changes, Entity item, ChangeType changeType)
      {
         string name = item.GetType().Name;
         if (!changes.Any(c => c.EntityType == name && c.ChangeType == changeType))
         {
            changes.Add(new DataChangedEventArgs(name, changeType));
         }
      }

      private static void Unhook(DataStoreFile data, Entity item)
      {
         PhoneNumber number = item as PhoneNumber;
         if (number != null)
         {
            number.Contact = null;
            data.PhoneBookEntries.Where(e => e.PhoneNumber == number).ToList().ForEach(e => e.PhoneNumber = null);
         }

         Contact contact = item as Contact;
         if (contact != null)
         {
            data.CallLogs.Where(l => l.Contact == contact).ToList().ForEach(l => l.Contact = null);
            data.PhoneBookEntries.Where(e => e.Contact == contact).ToList().ForEach(e => e.Contact = null);
         }

         PhoneBookEntry entry = item as PhoneBookEntry;
         if (entry != null)
         {
            entry.PhoneBook = null;
         }
      }

      private static DataStoreFile Load(bool checkVersion = false)
      {
         lock (sync)
         {
            string path = DataManager.Current.GetDataStoreLocationAndName();
            if (store != null && path == storePath && File.GetLastWriteTimeUtc(path) == storeStamp)
            {
               return store;
            }

            DataStoreFile data = new DataStoreFile { Version = DatabaseVersion };
            if (File.Exists(path))
            {
               using (FileStream stream = File.OpenRead(path))
               {
                  data = (DataStoreFile)serializer.Deserialize(stream);
               }

               if (checkVersion && data.Version > DatabaseVersion)
               {
                  DatabaseVersionError = new DatabaseVersionToNewException(DatabaseVersion, data.Version);
                  throw DatabaseVersionError;
               }
            }

            data.Link();
            store = data;
            storePath = path;
            storeStamp = File.GetLastWriteTimeUtc(path);
            if (!File.Exists(path))
            {
               Write();
            }

            return store;
         }
      }

      private static void Write()
      {
         store.Unlink();
         string path = DataManager.Current.GetDataStoreLocationAndName();
         Directory.CreateDirectory(Path.GetDirectoryName(path));
         string temp = path + ".tmp";
         using (FileStream stream = File.Create(temp))
         {
            serializer.Serialize(stream, store);
         }

         if (File.Exists(path))
         {
            File.Delete(path);
         }

         File.Move(temp, path);
         storePath = path;
         storeStamp = File.GetLastWriteTimeUtc(path);
      }
   }

   public class PhoneBookSnapshot
   {
      internal PhoneBookSnapshot(IEnumerable<Contact> contacts, IEnumerable<PhoneNumber> phoneNumbers)
      {
         Contacts = contacts;
         PhoneNumbers = phoneNumbers;
      }

      public IEnumerable<Contact> Contacts { get; private set; }

      public IEnumerable<PhoneNumber> PhoneNumbers { get; private set; }
   }

   public static class DataServiceExtensions
   {
      /// <summary>Navigation properties are always loaded; the path only names them.</summary>
      public static IQueryable<T> Include<T>(this IQueryable<T> query, string path)
      {
         return query;
      }
   }
}
