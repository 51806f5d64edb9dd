// Stand-in of the host's settings file (MediaPortal.Profile.Settings): an XML file of sections and
// entries in the working directory, read when opened and saved on Dispose.
using System;
using System.IO;
using System.Xml;

namespace MediaPortal.Profile
{
	public class Settings : IDisposable
	{
		private string mFileName;
		private XmlDocument mDoc = new XmlDocument();

		public Settings(string strFileName)
		{
			mFileName = strFileName.Replace('\\', Path.DirectorySeparatorChar);
			if (File.Exists(mFileName))
				mDoc.Load(mFileName);
			else
				mDoc.AppendChild(mDoc.CreateElement("profile"));
		}

		private XmlElement Section(string strSection, bool bCreate)
		{
			foreach (XmlElement node in mDoc.DocumentElement.SelectNodes("section"))
			{
				if (node.GetAttribute("name") == strSection)
					return node;
			}
			if (!bCreate)
				return null;
			XmlElement section = mDoc.CreateElement("section");
			section.SetAttribute("name", strSection);
			return (XmlElement)mDoc.DocumentElement.AppendChild(section);
		}

		private XmlElement Find(XmlElement section, string strEntry)
		{
			if (section != null)
			{
				foreach (XmlElement entry in section.SelectNodes("entry"))
				{
					if (entry.GetAttribute("name") == strEntry)
						return entry;
				}
			}
			return null;
		}

		public string GetValue(string strSection, string strEntry)
		{
			return GetValueAsString(strSection, strEntry, "");
		}

		public string GetValueAsString(string strSection, string strEntry, string strDefault)
		{
			XmlElement entry = Find(Section(strSection, false), strEntry);
			return entry == null ? strDefault : entry.InnerText;
		}

		/// <summary>
		/// "yes" or "no", the form MediaPortal's own SetValueAsBool stores, fails bool.TryParse
		/// here and gives the default.
		/// </summary>
		public bool GetValueAsBool(string strSection, string strEntry, bool bDefault)
		{
			bool bValue;
			return bool.TryParse(GetValue(strSection, strEntry), out bValue) ? bValue : bDefault;
		}

		public int GetValueAsInt(string strSection, string strEntry, int iDefault)
		{
			int iValue;
			return int.TryParse(GetValue(strSection, strEntry), out iValue) ? iValue : iDefault;
		}

		public void SetValue(string strSection, string strEntry, object value)
		{
			XmlElement section = Section(strSection, true);
			XmlElement entry = Find(section, strEntry);
			if (entry == null)
			{
				entry = mDoc.CreateElement("entry");
				entry.SetAttribute("name", strEntry);
				section.AppendChild(entry);
			}
			entry.InnerText = value == null ? "" : value.ToString();
		}

		public void Dispose()
		{
			mDoc.Save(mFileName);
		}
	}
}
