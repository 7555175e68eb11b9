// The configuration store: the root object holding every settings object, serialized into the data store's "config" Setting.
namespace zalnomex.CallIt.Configuration
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using System.IO;
   using System.Linq;
   using System.Reflection;
   using System.Xml.Serialization;

   using DataModel;

   using Settings;

   using zalnomex.CallIt.Shared.Database;

   public interface IConfigurationManager
   {
      T GetSetting<T>() where T : class, new();
   }

   public class Configuration : IConfigurationManager
   {
      private static readonly Configuration current = new Configuration();
      private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

      private readonly Dictionary<Type, object> settings = new Dictionary<Type, object>();

      public static Configuration Current
      {
         get { return current; }
      }

      public static PhoneStorageModes PhoneStorageMode
      {
         get { return current.GetSetting<DeviceSettings>().PhoneStorageMode; }
         set { current.GetSetting<DeviceSettings>().PhoneStorageMode = value; }
      }

      public static DeviceConnectionType DeviceConnectionType
      {
         get { return current.GetSetting<DeviceSettings>().DeviceConnectionType; }
         set { current.GetSetting<DeviceSettings>().DeviceConnectionType = value; }
      }

      public static Configuration GetConfiguration()
      {
         return current;
      }

      /// <summary>
      /// Restores the factory defaults in the settings objects already handed out and stores them
      /// as the data store's "config" setting, so that the next load finds them.
      /// </summary>
      public static void Reset()
      {
         lock (current.settings)
         {
            foreach (KeyValuePair<Type, object> setting in current.settings.ToList())
            {
               Assign(setting.Value, Activator.CreateInstance(setting.Key));
            }
         }

         using (DataService dataService = DataService.Create())
         {
            Setting configSetting = dataService.CreateQuery<Setting>().FirstOrDefault(setting => setting.Name == "config");
            if (configSetting == null)
            {
               configSetting = new Setting();
               configSetting.Prepare("config");
               dataService.AddEntity(configSetting);
            }

            configSetting.Value = current.Serialize();
            dataService.SaveChanges();
         }
      }

      public T GetSetting<T>() where T : class, new()
      {
         lock (settings)
         {
            object setting;
            if (!settings.TryGetValue(typeof(T), out setting))
            {
               setting = new T();
               settings.Add(typeof(T), setting);
            }

            return (T)setting;
         }
      }

      public void SetSetting(string key, object value)
      {
         Type type = value.GetType();
         if (type.FullName != key && type.Name != key)
         {
            throw new ArgumentException("The key does not name the setting's type.", "key");
         }

         lock (settings)
         {
            object setting;
            if (settings.TryGetValue(type, out setting))
            {
               Assign(setting, value);
            }
            else
            {
               settings.Add(type, value);
            }
         }
      }

      public Configurations ReadConfigurations()
      {
         Configurations configurations = new Configurations();
         lock (settings)
         {
            foreach (KeyValuePair<Type, object> setting in settings)
            {
               configurations.Add(setting.Key.FullName, setting.Value);
            }
         }

         return configurations;
      }

      public string Serialize()
      {
         ConfigurationData data = new ConfigurationData();
         lock (settings)
         {
            foreach (KeyValuePair<Type, object> setting in settings)
            {
               StringWriter writer = new StringWriter();
               SerializerFor(setting.Key).Serialize(writer, setting.Value);
               data.Settings.Add(new ConfigurationData.Entry { Type = setting.Key.FullName, Value = writer.ToString() });
            }
         }

         StringWriter result = new StringWriter();
         SerializerFor(typeof(ConfigurationData)).Serialize(result, data);
         return result.ToString();
      }

      public void Deserialize(string xml)
      {
         if (string.IsNullOrEmpty(xml))
         {
            return;
         }

         ConfigurationData data = (ConfigurationData)SerializerFor(typeof(ConfigurationData)).Deserialize(new StringReader(xml));
         foreach (ConfigurationData.Entry entry in data.Settings)
         {
            Type type = typeof(Configuration).Assembly.GetType(entry.Type);
            if (type != null)
            {
               SetSetting(type.FullName, SerializerFor(type).Deserialize(new StringReader(entry.Value)));
            }
         }
      }

      private static XmlSerializer SerializerFor(Type type)
      {
         lock (serializers)
         {
            XmlSerializer serializer;
            if (!serializers.TryGetValue(type, out serializer))
            {
               serializer = new XmlSerializer(type);
               serializers.Add(type, serializer);
            }

            return serializer;
         }
      }

      private static void Assign(object target, object source)
      {
         IList list = target as IList;
         if (list != null && !ReferenceEquals(target, source))
         {
            list.Clear();
            foreach (object item in (IEnumerable)source)
            {
               list.Add(item);
            }
         }

         foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
         {
            if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
            {
               property.SetValue(target, property.GetValue(source, null), null);
            }
         }
      }
   }

   public class Configurations : Dictionary<string, object>
   {
   }

   public class ConfigurationManager : IConfigurationManager
   {
      private static readonly ConfigurationManager current = new ConfigurationManager();

      public event EventHandler DevicesChanged;

      public static ConfigurationManager Current
      {
         get { return current; }
      }

      public static ConfigurationManager Instance
      {
         get { return current; }
      }

      public static ConfigurationManager Default
      {
         get { return current; }
      }

      public static ConfigurationManager GetInstance()
      {
         return current;
      }

      public T GetSetting<T>() where T : class, new()
      {
         return Configuration.Current.GetSetting<T>();
      }

      /// <summary>Tells the listeners that the device list was (re)read.</summary>
      public void InitializeDevices()
      {
         EventHandler handler = DevicesChanged;
         if (handler != null)
         {
            handler(this, EventArgs.Empty);
         }
      }
   }
}

namespace zalnomex.CallIt.Configuration.DataModel
{
   using System.Collections.Generic;

   /// <summary>The stored form of the configuration: one XML text per settings object.</summary>
   public class ConfigurationData
   {
      public List<Entry> Settings = new List<Entry>();

      public class Entry
      {
         public string Type { get; set; }

         public string Value { get; set; }
      }
   }
}
