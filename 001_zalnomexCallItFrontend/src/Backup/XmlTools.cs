using System.IO;
using System.Linq;
using System.Xaml;
using System.Xml;
using System.Xml.Linq;

namespace zalnomex.CallIt.Frontend.Backup
{
	/// <summary>
	/// Writes an object graph as XAML text (plain values as attributes) and reads it back.
	/// </summary>
	public static class XmlTools
	{
		public static string ConvertToXaml(object value)
		{
			XElement root = XElement.Parse(XamlServices.Save(value));
			foreach (XElement member in root.Descendants().Where(e => e.Name.LocalName.Contains('.') && !e.HasElements && e.Parent.Name.LocalName == e.Name.LocalName.Split('.')[0]).ToList())
			{
				member.Parent.SetAttributeValue(member.Name.LocalName.Split('.')[1], member.Value);
				member.Remove();
			}
			return root.ToString();
		}

		public static object ParseFromXaml(string text)
		{
			return XamlServices.Parse(text);
		}

		public static string RemoveIllegalXmlCharacters(string text)
		{
			return new string(text.Where(XmlConvert.IsXmlChar).ToArray());
		}
	}
}
