/*
 * Runs the plug-in's scan over a collection folder written by Catalogue and reads the outcome back
 * through a new DVD_DB. Settings written to MediaPortal.xml name the folder and switch on copied
 * thumbnails, local cover images and actor pictures. The pictures are files made here, because the
 * stubs copy local paths and look actors up in the "actors" folder under the working directory.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Xunit;

namespace GUIDVDs.Tests
{
	public class ImportTests : Catalogue
	{
		[Fact]
		public void ScanImportsEachXmlFileOfTheFolder()
		{
			// The cover path does not exist, and with thumbnails off the scan still imports both
			// discs.
			WriteSettings("XMLDirName", WriteCollection("/nowhere/matrix.jpg"));
			GUIDVDs.OnScan();

			DVD_DB db = new DVD_DB();
			Assert.Equal(2, db.GetTitles("0", "All", "").Rows.Count);
			string[] strInfo = db.GetInfo("Matrix, The");
			Assert.Equal("Science Fiction", strInfo[2]);
			Assert.Equal("Keanu Reeves as Neo\nLaurence Fishburne as Morpheus", strInfo[4]);
			// Amelie's XML has no image, so the stored image is "unknown".
			Assert.Equal(new string[] {"3", "unknown", "0002.xml", "7.5"}, db.GetHover("Amelie"));
			Assert.Equal("Amelie", db.GetTitles("4", "unknown", "").GetField(0, 1));
		}

		/// <summary>
		/// Writes a blank PNG of the given size, creating its folder first.
		/// </summary>
		private static void WritePicture(string strFile, int iWidth, int iHeight)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(strFile));
			using (Bitmap picture = new Bitmap(iWidth, iHeight))
				picture.Save(strFile, ImageFormat.Png);
		}

		[Fact]
		public void ScanWithThumbnailsAndActorPicturesMakesThemLocally()
		{
			string strCover = Path.Combine(mDir, "matrix.png");
			// The cover is larger than both thumbnails, so the stub's CreateThumbnail scales it
			// down (its scale stays below 1) instead of keeping the size.
			WritePicture(strCover, 600, 800);
			foreach (string strName in new string[] {"Keanu Reeves", "Laurence Fishburne", "Lana Wachowski"})
				WritePicture(Path.Combine("actors", strName + ".png"), 300, 400);
			WriteSettings("XMLDirName", WriteCollection(strCover), "CopyThumbnails", "True", "LocalImage", "True", "ActorInfo", "True");
			GUIDVDs.OnScan();

			string strLarge = Path.Combine("thumbs", "MovieTitle", "Matrix, TheL.jpg");
			// With CopyThumbnails on, the disc's stored image becomes the relative path of the
			// large thumbnail, not the source cover.
			Assert.Equal(strLarge, new DVD_DB().GetSlotAndImage("Matrix, The")[1]);
			using (Image thumb = Image.FromFile(Path.Combine("thumbs", "MovieTitle", "Matrix, The.jpg")))
				Assert.Equal(128, thumb.Height);
			using (Image large = Image.FromFile(strLarge))
				Assert.Equal(512, large.Height);
			// One actor a disc by default, and the director.
			Assert.True(File.Exists(Path.Combine("thumbs", "MovieActors", "Keanu Reeves.jpg")));
			// A picture exists for this actor too; the file is missing only because one actor a
			// disc is taken.
			Assert.False(File.Exists(Path.Combine("thumbs", "MovieActors", "Laurence Fishburne.jpg")));
			Assert.True(File.Exists(Path.Combine("thumbs", "MovieActors", "Lana WachowskiL.jpg")));
		}

		[Fact]
		public void AFolderThatDoesNotExistLeavesTheCatalogue()
		{
			WriteSettings("XMLDirName", WriteCollection(""));
			GUIDVDs.OnScan();
			// The second scan points at a folder that was never made, and the two discs from the
			// first scan must remain.
			WriteSettings("XMLDirName", Path.Combine(mDir, "gone"));
			GUIDVDs.OnScan();
			Assert.Equal(2, new DVD_DB().GetTitles("0", "All", "").Rows.Count);
		}
	}
}
