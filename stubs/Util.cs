// Stand-in of the host's utilities (MediaPortal.Util): cover art names, thumbnail folders and
// pictures, written from the plug-in's calls. Thumbnails are made for real with System.Drawing.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using MediaPortal.GUI.Library;

namespace MediaPortal.Util
{
	public class Utils
	{
		private const string InvalidFileNameChars = "\\/:*?\"<>|";

		public static string GetCoverArtName(string strFolder, string strName)
		{
			return Path.Combine(strFolder, FilterFileName(strName) + ".jpg");
		}

		public static string GetLargeCoverArtName(string strFolder, string strName)
		{
			return Path.Combine(strFolder, FilterFileName(strName) + "L.jpg");
		}

		/// <summary>
		/// Drops the characters that are not allowed in a file name.
		/// </summary>
		public static string FilterFileName(string strName)
		{
			if (strName == null)
				return "";
			foreach (char c in InvalidFileNameChars)
				strName = strName.Replace(c.ToString(), "");
			return strName;
		}

		public static void FileDelete(string strFile)
		{
			try
			{
				File.Delete(strFile.Replace('\\', Path.DirectorySeparatorChar));
			}
			catch (Exception ex)
			{
				Log.Debug("unable to delete {0}: {1}", strFile, ex.Message);
			}
		}

		/// <summary>
		/// Copies the picture at a URL or a local path to a file.
		/// </summary>
		public static void DownLoadImage(string strUrl, string strFile)
		{
			string strPath = strUrl.Replace('\\', Path.DirectorySeparatorChar);
			strFile = strFile.Replace('\\', Path.DirectorySeparatorChar);
			try
			{
				if (File.Exists(strPath))
					File.Copy(strPath, strFile, true);
				else
					using (WebClient client = new WebClient())
						client.DownloadFile(strUrl, strFile);
			}
			catch (Exception ex)
			{
				Log.Error("unable to download {0}: {1}", strUrl, ex.Message);
			}
		}
	}

	public class Thumbs
	{
		public static readonly string MovieTitle = Path.Combine("thumbs", "MovieTitle");
		public static readonly string MovieActors = Path.Combine("thumbs", "MovieActors");
	}

	public class Picture
	{
		/// <summary>
		/// Saves a copy of the picture scaled to fit the size as JPEG, creating the folder.
		/// </summary>
		public static bool CreateThumbnail(string strSource, string strThumb, int iMaxWidth, int iMaxHeight, int iRotate)
		{
			strSource = strSource.Replace('\\', Path.DirectorySeparatorChar);
			strThumb = strThumb.Replace('\\', Path.DirectorySeparatorChar);
			try
			{
				using (Image source = Image.FromFile(strSource))
				{
					double dScale = Math.Min(1.0, Math.Min((double)iMaxWidth / source.Width, (double)iMaxHeight / source.Height));
					int iWidth = Math.Max(1, (int)(source.Width * dScale));
					int iHeight = Math.Max(1, (int)(source.Height * dScale));
					using (Bitmap thumb = new Bitmap(source, iWidth, iHeight))
					{
						Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(strThumb)));
						thumb.Save(strThumb, ImageFormat.Jpeg);
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				Log.Error("unable to make thumbnail {0}: {1}", strThumb, ex.Message);
				return false;
			}
		}
	}
}
