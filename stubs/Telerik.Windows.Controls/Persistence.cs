// Stand-in for Telerik UI for WPF persistence framework: saves registered objects' properties to isolated storage (the client registers none).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using System.Xml.Serialization;
using Telerik.Windows.Persistence.Extensions;
using Telerik.Windows.Persistence.Services;

namespace Telerik.Windows.Persistence.Services
{
    public interface ICustomPropertyProvider
    {
        CustomPropertyInfo[] GetCustomProperties();
        object ProvideValue(CustomPropertyInfo customPropertyInfo, object context);
        void InitializeObject(object context);
        void RestoreValue(CustomPropertyInfo customPropertyInfo, object context, object value);
        object InitializeValue(CustomPropertyInfo customPropertyInfo, object context);
    }

    public class CustomPropertyInfo
    {
        public CustomPropertyInfo(string name, Type propertyType)
        {
            Name = name;
            PropertyType = propertyType;
        }

        public string Name { get; }
        public Type PropertyType { get; }
    }

    public static class ServiceProvider
    {
        private static readonly Dictionary<Type, ICustomPropertyProvider> Providers = new Dictionary<Type, ICustomPropertyProvider>();

        internal static ICustomPropertyProvider Find(Type type)
        {
            for (; type != null; type = type.BaseType)
            {
                if (Providers.TryGetValue(type, out var provider))
                {
                    return provider;
                }
            }
            return null;
        }
    }
}

namespace Telerik.Windows.Persistence
{
    public class PersistenceManager
    {
        private static readonly Dictionary<string, WeakReference> Registered = new Dictionary<string, WeakReference>();

        internal static IEnumerable<string> StorageIds => Registered.Keys.ToList();

        internal static object Find(string storageId) => Registered.TryGetValue(storageId, out var reference) ? reference.Target : null;

        // Writes the values that the object's custom property provider gives.
        public Stream Save(object obj)
        {
            var root = new XElement("Properties");
            var provider = ServiceProvider.Find(obj.GetType());
            foreach (var info in provider?.GetCustomProperties() ?? new CustomPropertyInfo[0])
            {
                var value = provider.ProvideValue(info, obj);
                if (value != null)
                {
                    var text = new StringWriter();
                    new XmlSerializer(value.GetType()).Serialize(text, value);
                    root.Add(new XElement("Property", new XAttribute("Name", info.Name), new XAttribute("Type", value.GetType().AssemblyQualifiedName), XElement.Parse(text.ToString())));
                }
            }
            var stream = new MemoryStream();
            root.Save(stream);
            stream.Position = 0;
            return stream;
        }

        public void Load(object obj, Stream stream)
        {
            var provider = ServiceProvider.Find(obj.GetType());
            if (provider == null)
            {
                return;
            }
            provider.InitializeObject(obj);
            var saved = XElement.Load(stream).Elements("Property").ToDictionary(p => (string)p.Attribute("Name"));
            foreach (var info in provider.GetCustomProperties())
            {
                var type = saved.TryGetValue(info.Name, out var property) ? Type.GetType((string)property.Attribute("Type")) : null;
                if (type != null && provider.InitializeValue(info, obj) != null)
                {
                    provider.RestoreValue(info, obj, new XmlSerializer(type).Deserialize(property.Elements().First().CreateReader()));
                }
            }
        }
    }
}

namespace Telerik.Windows.Persistence.Extensions
{
    public static class IsolatedStorageExtensions
    {
        public static string ToStorageFileName(this string storageId) => "Persistence_" + string.Concat(storageId.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c)) + ".xml";
    }
}

namespace Telerik.Windows.Persistence.Storage
{
    public class IsolatedStorageProvider
    {
        private string[] _storeIds;

        public IsolatedStorageProvider() => Current = this;

        public static IsolatedStorageProvider Current { get; private set; }

        // Makes the store belong to these storage ids and loads what was saved for them.
        public void InitializeStore(string[] storageIds)
        {
            _storeIds = storageIds;
            LoadFromStorage(storageIds);
        }

        public void Save() => SaveToStorage(_storeIds ?? new string[0]);

        public void SaveToStorage(params string[] storageIds)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                foreach (var id in Select(storageIds))
                {
                    var obj = PersistenceManager.Find(id);
                    if (obj == null)
                    {
                        continue;
                    }
                    using (var data = new PersistenceManager().Save(obj))
                    using (var file = store.CreateFile(id.ToStorageFileName()))
                    {
                        data.CopyTo(file);
                    }
                }
            }
        }

        public void LoadFromStorage(params string[] storageIds)
        {
            using (var store = IsolatedStorageFile.GetUserStoreForAssembly())
            {
                foreach (var id in Select(storageIds))
                {
                    var obj = PersistenceManager.Find(id);
                    if (obj == null || !store.FileExists(id.ToStorageFileName()))
                    {
                        continue;
                    }
                    using (var file = store.OpenFile(id.ToStorageFileName(), FileMode.Open))
                    {
                        new PersistenceManager().Load(obj, file);
                    }
                }
            }
        }

        private static IEnumerable<string> Select(string[] storageIds) => storageIds == null || storageIds.Length == 0 ? PersistenceManager.StorageIds : storageIds;
    }
}
