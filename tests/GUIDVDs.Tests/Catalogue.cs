using System;
using System.IO;
using MediaPortal.GUI.Library;
using Xunit;

// One shared static database connection and one host: no parallel test runs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GUIDVDs.Tests
{
	/// <summary>
	/// Each test runs in a new temporary working directory, where the plug-in keeps its database,
	/// settings and thumbnails.
	/// </summary>
	public abstract class Catalogue : IDisposable
	{
		private readonly string mOldDir = Environment.CurrentDirectory;
		protected readonly string mDir;

		protected Catalogue()
		{
			mDir = Path.Combine(Path.GetTempPath(), "dvds-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(mDir);
			Environment.CurrentDirectory = mDir;
			GUIGraphicsContext.Skin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "skin", "mce");
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = mOldDir;
			Directory.Delete(mDir, true);
		}

		/// <summary>
		/// Writes the two discs of the collection: a title starting with "The", a genre with a
		/// slash and a cast of two, and a disc with no cast.
		/// </summary>
		protected string WriteCollection(string strCover)
		{
			string strFolder = Path.Combine(mDir, "collection");
			Directory.CreateDirectory(strFolder);
			File.WriteAllText(Path.Combine(strFolder, "0001.xml"), "<DVD><Slot>12</Slot><OTitle>The Matrix</OTitle>" +
				"<Genre>Science Fiction/Action</Genre><Year>1999</Year><Director>Lana Wachowski</Director>" +
				"<Cast>Keanu Reeves .... Neo, Laurence Fishburne .... Morpheus</Cast><Plot>A hacker wakes up.</Plot>" +
				"<Review>Holds up.</Review><Image>" + strCover + "</Image><Rating>8.7</Rating></DVD>");
			File.WriteAllText(Path.Combine(strFolder, "0002.xml"), "<DVD><Slot>3</Slot><OTitle>Amelie</OTitle>" +
				"<Genre>Comedy</Genre><Year>2001</Year><Director>Jean-Pierre Jeunet</Director><Rating>7.5</Rating></DVD>");
			return strFolder;
		}

		/// <summary>
		/// Writes the section "MyDVDs" of MediaPortal.xml from name and value pairs.
		/// </summary>
		protected void WriteSettings(params string[] strEntries)
		{
			using (MediaPortal.Profile.Settings xmlwriter = new MediaPortal.Profile.Settings("MediaPortal.xml"))
			{
				for (int i = 0; i < strEntries.Length; i += 2)
					xmlwriter.SetValue("MyDVDs", strEntries[i], strEntries[i + 1]);
			}
		}
	}
}
