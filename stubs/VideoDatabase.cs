// Stand-in of the host's video library and its actor look-up (MediaPortal.Video.Database). The
// library is kept in memory for the run; actor pictures are searched in a local folder, "actors"
// under the working directory, in place of the host's online look-up.
using System;
using System.Collections.Generic;
using System.IO;
using MediaPortal.GUI.Library;

namespace MediaPortal.Video.Database
{
	public class IMDBMovie
	{
		public int ID = -1;
		public string Cast;
		public string CDLabel;
		public string Director;
		public string DVDLabel;
		public string File;
		public string Genre;
		public string IMDBNumber;
		public string MPARating;
		public string Path;
		public string Plot;
		public string PlotOutline;
		public float Rating;
		public int RunTime;
		public string SearchString;
		public string TagLine;
		public string ThumbURL;
		public string Title;
		public int Top250;
		public string Votes;
		public int Watched;
		public string WritingCredits;
		public int Year;
	}

	public class VideoDatabase
	{
		private static Dictionary<int, IMDBMovie> mMovies = new Dictionary<int, IMDBMovie>();

		public static int AddMovie(string strTitle, bool bHasSubtitles)
		{
			int iMovieId = mMovies.Count + 1;
			mMovies[iMovieId] = new IMDBMovie();
			Log.Info("video library: movie {0} added as {1}", strTitle, iMovieId);
			return iMovieId;
		}

		public static void SetMovieInfoById(int iMovieId, ref IMDBMovie details)
		{
			mMovies[iMovieId] = details;
			Log.Info("video library: details of movie {0} set ({1}, {2})", iMovieId, details.Title, details.Year);
		}
	}

	public class IMDBActor
	{
		public string ThumbnailUrl;
	}

	public class IMDBFetcher
	{
	}

	public class IMDB
	{
		public interface IProgress
		{
			void OnProgress(string line1, string line2, string line3, int percent);
		}

		private const string ActorFolder = "actors";
		private IProgress mProgress;
		private List<string> mFound = new List<string>();

		public IMDB()
		{
		}

		public IMDB(IProgress progress)
		{
			mProgress = progress;
		}

		/// <summary>
		/// Finds the pictures in the actor folder named after the actor, reporting each file looked at.
		/// </summary>
		public void FindActor(string strActor)
		{
			mFound.Clear();
			if (!Directory.Exists(ActorFolder))
				return;
			string[] files = Directory.GetFiles(ActorFolder);
			Array.Sort(files, StringComparer.Ordinal);
			for (int i = 0; i < files.Length; i++)
			{
				string strName = System.IO.Path.GetFileNameWithoutExtension(files[i]);
				if (mProgress != null)
					mProgress.OnProgress("Actor " + strActor, strName, "", Math.Max(1, (i + 1) * 100 / files.Length));
				if (string.Equals(strName, strActor, StringComparison.OrdinalIgnoreCase))
					mFound.Add(System.IO.Path.GetFullPath(files[i]));
			}
		}

		public int Count
		{
			get { return mFound.Count; }
		}

		public string this[int index]
		{
			get { return mFound[index]; }
		}

		public bool GetActorDetails(string strUrl, ref IMDBActor actor)
		{
			actor.ThumbnailUrl = strUrl;
			return true;
		}
	}
}
