using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using zalnomex.CallIt.Configuration.DataModel;

namespace zalnomex.CallIt.Frontend.Backup
{
	/// <summary>
	/// Writes a backup as XML text and reads it back; each configuration is stored as the data store stores it.
	/// </summary>
	public static class XmlTools
	{
		private static readonly XmlSerializer BackupSerializer = CreateBackupSerializer();
		private static readonly XmlSerializer ConfigurationSerializer = new XmlSerializer(typeof(ConfigurationData));

		public static string ConvertToXaml(object value)
		{
			Backup backup = (Backup)value;
			XElement root = XElement.Parse(Serialize(BackupSerializer, backup));
			ConfigurationData data = new ConfigurationData();
			foreach (var configuration in backup.Configurations)
			{
				data.Settings.Add(new ConfigurationData.Entry { Type = configuration.Key, Value = Serialize(new XmlSerializer(configuration.Value.GetType()), configuration.Value) });
			}
			root.Add(new XElement("Configurations", XElement.Parse(Serialize(ConfigurationSerializer, data))));
			return root.ToString();
		}

		public static object ParseFromXaml(string text)
		{
			XElement root = XElement.Parse(text);
			XElement configurations = root.Element("Configurations");
			if (configurations != null)
			{
				configurations.Remove();
			}
			Backup backup = (Backup)BackupSerializer.Deserialize(root.CreateReader());
			if (configurations != null)
			{
				foreach (ConfigurationData.Entry entry in ((ConfigurationData)ConfigurationSerializer.Deserialize(configurations.Elements().First().CreateReader())).Settings)
				{
					Type type = typeof(Configuration.Configuration).Assembly.GetType(entry.Type);
					if (type != null)
					{
						backup.Configurations.Add(entry.Type, new XmlSerializer(type).Deserialize(new StringReader(entry.Value)));
					}
				}
			}
			return backup;
		}

		public static string RemoveIllegalXmlCharacters(string text)
		{
			return new string(text.Where(XmlConvert.IsXmlChar).ToArray());
		}

		private static XmlSerializer CreateBackupSerializer()
		{
			XmlAttributeOverrides overrides = new XmlAttributeOverrides();
			overrides.Add(typeof(Backup), "Configurations", new XmlAttributes { XmlIgnore = true });
			overrides.Add(typeof(Backup), "ApplicationVersion", new XmlAttributes { XmlAttribute = new XmlAttributeAttribute() });
			return new XmlSerializer(typeof(Backup), overrides, null, new XmlRootAttribute("zalnomex:Backup"), null);
		}

		private static string Serialize(XmlSerializer serializer, object value)
		{
			XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
			namespaces.Add(string.Empty, string.Empty);
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, value, namespaces);
			return writer.ToString();
		}
	}
}
