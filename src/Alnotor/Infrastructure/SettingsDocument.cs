using System.Xml;

namespace Alnotor.Infrastructure
{
	/// <summary>
	/// The program's settings.xml: sections of &lt;add key="..." value="..." /&gt; elements.
	/// </summary>
	public class SettingsDocument
	{
		private readonly string path;
		private readonly XmlDocument document = new XmlDocument();

		public SettingsDocument(string path)
		{
			this.path = path;
			document.Load(path);
		}

		public SettingsSection this[string section]
		{
			get { return new SettingsSection(document, section); }
		}

		public SettingsSection AppSettings
		{
			get { return this["appSettings"]; }
		}

		/// <summary>
		/// Writes the settings back to the file.
		/// </summary>
		public void SaveDocument()
		{
			document.Save(path);
		}
	}

	/// <summary>
	/// A section of the settings. A missing key reads as null.
	/// </summary>
	public class SettingsSection
	{
		private readonly XmlDocument document;
		private readonly string name;

		internal SettingsSection(XmlDocument document, string name)
		{
			this.document = document;
			this.name = name;
		}

		private XmlElement Find(string key)
		{
			foreach (XmlElement add in document.DocumentElement.SelectNodes(name + "/add"))
			{
				if (add.GetAttribute("key") == key)
				{
					return add;
				}
			}
			return null;
		}

		public string this[string key]
		{
			get
			{
				XmlElement add = Find(key);
				return add == null ? null : add.GetAttribute("value");
			}
			set
			{
				XmlElement add = Find(key);
				if (add == null)
				{
					XmlNode section = document.DocumentElement[name] ?? document.DocumentElement.AppendChild(document.CreateElement(name));
					add = (XmlElement)section.AppendChild(document.CreateElement("add"));
					add.SetAttribute("key", key);
				}
				add.SetAttribute("value", value);
			}
		}

		/// <summary>
		/// The key's value as a bool, or defaultValue when it is missing or not a bool.
		/// </summary>
		public bool GetBoolean(string key, bool defaultValue = false)
		{
			bool result;
			return bool.TryParse(this[key], out result) ? result : defaultValue;
		}
	}
}
