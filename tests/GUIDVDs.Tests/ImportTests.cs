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
			WriteSettings("XMLDirName", WriteCollection("/nowhere/matrix.jpg"));
			GUIDVDs.OnScan();

			DVD_DB db = new DVD_DB();
			Assert.Equal(2, db.GetTitles("0", "All", "").Rows.Count);
			string[] strInfo = db.GetInfo1("Matrix, The");
			Assert.Equal("Science Fiction", strInfo[2]);
			Assert.Equal("Keanu Reeves as Neo\nLaurence Fishburne as Morpheus", strInfo[4]);
			Assert.Equal(new string[] {"3", "unknown", "0002.xml", "7.5"}, db.GetHover("Amelie"));
			Assert.Equal("Amelie", db.GetTitles("4", "unknown", "").GetField(0, 1));
		}

		[Fact]
		public void ScanWithThumbnailsStoresTheLocalLargeCover()
		{
			string strCover = Path.Combine(mDir, "matrix.png");
			using (Bitmap picture = new Bitmap(600, 800))
				picture.Save(strCover, ImageFormat.Png);
			WriteSettings("XMLDirName", WriteCollection(strCover), "CopyThumbnails", "True", "LocalImage", "True");
			GUIDVDs.OnScan();

			string strLarge = Path.Combine("thumbs", "MovieTitle", "Matrix, TheL.jpg");
			Assert.Equal(strLarge, new DVD_DB().GetInfo2("Matrix, The")[1]);
			using (Image thumb = Image.FromFile(Path.Combine("thumbs", "MovieTitle", "Matrix, The.jpg")))
				Assert.Equal(128, thumb.Height);
			using (Image large = Image.FromFile(strLarge))
				Assert.Equal(512, large.Height);
		}

		[Fact]
		public void AFolderThatDoesNotExistLeavesTheCatalogue()
		{
			WriteSettings("XMLDirName", WriteCollection(""));
			GUIDVDs.OnScan();
			WriteSettings("XMLDirName", Path.Combine(mDir, "gone"));
			GUIDVDs.OnScan();
			Assert.Equal(2, new DVD_DB().GetTitles("0", "All", "").Rows.Count);
		}
	}
}
