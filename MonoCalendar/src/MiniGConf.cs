using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Xml;

namespace MonoCalendar
{
	/// <summary>
	/// Typed settings kept in an XML file, one element a key with the type and the value:
	/// &lt;key name="Width" type="System.Int32"&gt;680&lt;/key&gt;. Every Set writes the file at once.
	/// </summary>
	public class MiniGConf
	{
		public delegate void KeyHandler(string key, object value);

		/// <summary>
		/// Raised on every Set, also when the value is unchanged.
		/// </summary>
		public event KeyHandler OnChange;

		private string path;
		private Hashtable values = new Hashtable();

		public MiniGConf(string path)
		{
			this.path = path;

			if (File.Exists(path))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(path);
				foreach (XmlElement key in doc.DocumentElement.SelectNodes("key"))
				{
					Type type = Type.GetType(key.GetAttribute("type"));
					values[key.GetAttribute("name")] = Convert.ChangeType(
						key.InnerText, type, CultureInfo.InvariantCulture);
				}
			}
		}

		public object Get(string key, object defaultValue)
		{
			if (values.ContainsKey(key))
			{
				return values[key];
			}
			return defaultValue;
		}

		public void Set(string key, object value)
		{
			values[key] = value;
			Save();

			if (OnChange != null)
			{
				OnChange(key, value);
			}
		}

		private void Save()
		{
			XmlDocument doc = new XmlDocument();
			doc.AppendChild(doc.CreateElement("settings"));

			foreach (DictionaryEntry entry in values)
			{
				XmlElement key = doc.CreateElement("key");
				key.SetAttribute("name", (string)entry.Key);
				key.SetAttribute("type", entry.Value.GetType().FullName);
				key.InnerText = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);
				doc.DocumentElement.AppendChild(key);
			}
			doc.Save(path);
		}
	}
}
