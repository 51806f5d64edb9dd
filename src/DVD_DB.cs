/*
 * Keeps a DVD collection in a local SQLite file and answers the lookups used to browse it by
 * title, genre, year, director and actor. The constructor opens or creates database\DVDdatabase.db
 * under the working directory, and it builds the tables only when that file was new. The
 * connection lives in a static field, so every instance and every static Add helper share it, and
 * Close ends it for all of them. CreateRec is the write path: it normalizes a DVD record and can
 * fetch actor and director thumbnails through the IMDB scraper, add the movie to the video
 * database or copy its cover. It then inserts the dvd row, its info row and its year, director,
 * actor and genre lookup and link rows between a begin and an end statement. The Get and Count
 * methods read those tables back, and the IProgress callbacks push scraper progress into an
 * optional progress bar and labels.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using SQLite.NET;
using MediaPortal.Video.Database;
using MediaPortal.GUI.Library;
using MediaPortal.Player;
using MediaPortal.Util;

namespace GUIDVDs
{
	/// <summary>
	/// Implements IMDB.IProgress so that the scraper built in DownloadActors with new IMDB(this)
	/// reports its progress through OnProgress.
	/// </summary>
	public class DVD_DB:IMDB.IProgress
	{
	
		/// <summary>
		/// Static and reassigned by each constructor call, so every instance and every static
		/// helper run their SQL on whichever connection was opened last.
		/// </summary>
		private static SQLiteClient m_db;
		/// <summary>
		/// True only when the database file was already on disk before this constructor opened it;
		/// it decides whether CreateTables runs.
		/// </summary>
		private bool dbExists = false;

    	/// <summary>
    	/// With op_update set, CreateRec also adds the movie to MediaPortal's VideoDatabase and
    	/// writes the filled IMDBMovie details there.
    	/// </summary>
    	public bool op_update = false;
    	/// <summary>
    	/// With op_copy set, CreateRec makes local cover thumbnails from r.Image; op_image then
    	/// swaps r.Image for the large thumbnail path before it is stored.
    	/// </summary>
    	public bool op_copy = false;
    	public bool op_image = false;
    	/// <summary>
    	/// With op_format set, CreateRec calls cleanTitle on the record before anything else reads
    	/// its fields.
    	/// </summary>
    	public bool op_format = true;
    	/// <summary>
    	/// With op_actorInfo set, actor and director thumbnails are fetched before the inserts.
    	/// op_actorNum caps both how many cast lines are scraped and how many actors are linked to
    	/// each DVD.
    	/// </summary>
    	public bool op_actorInfo = false;
        public int op_actorNum = 1;

        /// <summary>
        /// Checked between scraper steps in DownloadActors, DownloadDirector and DownloadThumnail
        /// to abandon thumbnail downloads. It does not stop the database inserts in CreateRec.
        /// </summary>
        public bool stopRebuild = false;
        /// <summary>
        /// These are optional UI targets for OnProgress. Any of them may be left null, and the
        /// matching update is then skipped.
        /// </summary>
        public ProgressBar progressBar;
        public Label label1;
        public Label label2;

		public DVD_DB()
		{
			try
			{
		    	// CreateDirectory does nothing when the folder already exists. The path is
		    	// relative, so the database lands under the current working directory.
		    	Directory.CreateDirectory ("database");

				// The file is checked before the client opens it, so a file that opening creates
				// is not mistaken for an existing database.
				dbExists = File.Exists ("database\\DVDdatabase.db");
				
				m_db = new SQLiteClient(@"database\DVDdatabase.db");
				
				// An existing file is used as it is, and tables missing from it are not added.
				if (dbExists == false)
				{
					CreateTables();
				}
			}
			catch (SQLiteException ex)
			{
				// The error is only logged. m_db keeps its earlier value, which is null on the
				// very first construction.
				Log.Error("DVDdatabase exception err:{0} stack:{1}", ex.Message,ex.StackTrace);
			}
		}

		/// <summary>
		/// The finalizer does nothing. The connection is released only by Close.
		/// </summary>
		~DVD_DB()
		{
		}
		 
        
        /// <summary>
        /// Closes and disposes the shared static client. Every instance then uses a disposed client
        /// until another DVD_DB is constructed.
        /// </summary>
        public void Close()
        {
        	m_db.Close();
        	m_db.Dispose();
        }

//----------------------------------------------------------------------------
		private bool CreateTables()
		{
			// Returns false only when there is no connection. Once there is one it returns true
			// even if a statement fails, because AddTable logs the error and carries on.
			if (m_db == null)
				return false;

			// The column order matters: AddDVD inserts values by position, and GetSlotAndImage and
			// GetHover read fields 2 to 5 by index.
			AddTable("dvd", "CREATE TABLE dvd ( idDVD integer primary key, strLabel text, strSlot text, strFilename text, strFilePath text, strRating text)\n"); 

			// This table has no key of its own. idDVD is copied from the dvd row, and GetInfo
			// reads columns 1 to 7 by index.
			AddTable("dvdinfo", "CREATE TABLE dvdinfo ( idDVD integer, strLabel text, strYear text, strGenre text, strDirector text, strCast text, strPlot text, strReview text)\n"); 

			// Year, genre, actor and director tables hold one row per distinct name. Each link
			// table holds (id, idDVD) pairs, which GetTitles joins through.
			AddTable("year", "CREATE TABLE year ( idYear integer primary key, strYear text)\n"); 
			AddTable("yearlinkdvd", "CREATE TABLE yearlinkdvd ( idYear integer, idDVD integer)\n"); 

			AddTable("genre", "CREATE TABLE genre ( idGenre integer primary key, strGenre text)\n"); 
			AddTable("genrelinkdvd", "CREATE TABLE genrelinkdvd ( idGenre integer, idDVD integer)\n"); 

			AddTable("actors", "CREATE TABLE actors ( idActor integer primary key, strActor text )\n");
			AddTable("actorlinkdvd", "CREATE TABLE actorlinkdvd ( idActor integer, idDVD integer )\n");
						
			AddTable("directors", "CREATE TABLE directors ( idDirector integer primary key, strdirector text )\n");
			AddTable("directorslinkdvd", "CREATE TABLE directorslinkdvd ( iddirector integer, idDVD integer )\n");

			// CreateRec adds one image row per call, and duplicate names are not merged.
			AddTable("image", "CREATE TABLE image ( idImage integer primary key, strFilename text)\n"); 

			return true;
		}

		/// <summary>
		/// Empties every table but keeps the schema. The deletes are not wrapped in a transaction,
		/// so a failure stops at that statement and leaves the later tables untouched.
		/// </summary>
		public void Clear_All()
		{
			if (m_db == null)
				return;

			try 
			{
				m_db.Execute("delete from dvd");
				m_db.Execute("delete from dvdinfo");
				
				m_db.Execute("delete from year");
				m_db.Execute("delete from yearlinkdvd");
				
				m_db.Execute("delete from genre");
				m_db.Execute("delete from genrelinkdvd");

				m_db.Execute("delete from actors");
				m_db.Execute("delete from actorlinkdvd");
		
				m_db.Execute("delete from directors");
				m_db.Execute("delete from directorslinkdvd");

				m_db.Execute("delete from image");
			} 
            catch (SQLiteException ex)
			{
				Log.Error("DVDdatabase exception err:{0} stack:{1}", ex.Message,ex.StackTrace);
			}
		}

		/// <summary>
		/// Runs one DDL statement. A failure, such as a table that already exists, is logged and
		/// the caller continues.
		/// </summary>
		private void AddTable(string strTable, string strSQL)
		{
			if (m_db == null)
				return ;

			try 
			{
				m_db.Execute(strSQL);
			} 
            catch (SQLiteException ex)
			{
				Log.Error("DVDdatabase exception err:{0} stack:{1}", ex.Message,ex.StackTrace);
			}
		}

		/// <summary>
		/// Adds one DVD. It fills an IMDBMovie for the optional scraper and video database steps,
		/// then writes this database's rows in dependency order.
		/// </summary>
		public void CreateRec(DVD r)
		{
			IMDBMovie movieDetails = new IMDBMovie();
			
			if (op_format == true)
				r.cleanTitle();
			
			// Reshapes the cast into one actor per line, for example "Ann Lee .... Kate, Bob Roe
			// .... Sam" becomes "Ann Lee as Kate\nBob Roe as Sam". DownloadActors later splits on
			// those line breaks and on " as ".
			if (!string.IsNullOrEmpty(r.Cast)) {
				r.Cast = r.Cast.Replace("(as" ," as").Replace(", ", "\n").Replace("....","as");
			}
			
			// Null is turned into an empty string because DownloadActors calls Split on Cast.
			movieDetails.Cast = r.Cast;
			if (movieDetails.Cast == null)
				movieDetails.Cast = String.Empty;
			movieDetails.CDLabel = String.Empty;
			movieDetails.Director = r.Director;
			movieDetails.DVDLabel = String.Empty;
			movieDetails.File = String.Empty;
			movieDetails.Genre =r.Genre;
			movieDetails.IMDBNumber = String.Empty;
			movieDetails.MPARating = String.Empty;
			movieDetails.Path = String.Empty;
			movieDetails.Plot = r.Plot;
			movieDetails.PlotOutline = String.Empty;
			// float.TryParse uses the current culture. An unparsable rating, or one written with a
			// separator the culture does not accept, becomes 0.
			float val;
			if (float.TryParse (r.Rating, out val))
				movieDetails.Rating = val;
			else 
				movieDetails.Rating = 0;
			movieDetails.RunTime = 0;
			movieDetails.SearchString = String.Empty;
			movieDetails.TagLine = String.Empty;
			movieDetails.ThumbURL = String.Empty;
			movieDetails.Title = r.OTitle;
			movieDetails.Top250 = 0;
			movieDetails.Votes = String.Empty;
			movieDetails.Watched = 0;
			movieDetails.WritingCredits = String.Empty;
			int val1;
			// A failed parse leaves val1 at 0, so an unparsable year is stored in the movie
			// details as 0.
			int.TryParse (r.Year, out val1);
			movieDetails.Year = val1;

			// This network work runs before the transaction starts, and stopRebuild can end it
			// early without affecting the inserts.
			if (op_actorInfo) {
				DownloadActors(movieDetails);
				DownloadDirector(movieDetails);
			}

			if (op_update) {
				int lMovieid = VideoDatabase.AddMovie(movieDetails.Title, true);
				movieDetails.ID = lMovieid;
				VideoDatabase.SetMovieInfoById(lMovieid, ref movieDetails);
			}

			// CopyThumbnail returns "" for an empty image. With op_image that "" replaces r.Image,
			// and CleanStr later stores it as "unknown".
			if (op_copy) {
				string localImage = CopyThumbnail(Thumbs.MovieTitle, r.Image, movieDetails.Title);
				if (op_image == true)
					r.Image = localImage;
			}
				
			// This must run before HaveActor, ActorCount and GetActor are used below.
			r.SplitActors();
				
			// begin transaction
			m_db.Execute("begin");
				
			int lImageid = AddImage(r);
			
			// The id of the dvd row keys the info row and every link row that follows.
			int lDVDid = AddDVD(lImageid, r);
			
			AddDVDinfo(lDVDid, r);

			// AddYear and AddDirector reuse an existing row with the same name, so many DVDs share
			// one year or director row.
			int lYearid = AddYear(r);
			AddYearDVDLink(lYearid, lDVDid);
			
			int lDirector = AddDirector(r);
			AddDirectorDVDLink(lDirector, lDVDid);
			
			// Up to op_actorNum actors are linked. With five actors and op_actorNum 3, the first
			// three are linked, and with op_actorNum 0 none are. Without actors, AddActor links
			// the DVD to an "unknown" actor row.
			if (r.HaveActor()) {
				for (int i=0; i < r.ActorCount() && i < op_actorNum; i++ )
				{
					int lActorid = AddActorName(r.GetActor(i));
					AddActorDVDLink(lActorid, lDVDid);
				}
			} else {
				int lActorid = AddActor(r);
				AddActorDVDLink(lActorid, lDVDid);
			}

			int lGenreid = AddGenre(r);
			AddGenreDVDLink(lGenreid, lDVDid);

			//end transaction
			m_db.Execute("end");
		}

		/// <summary>
		/// Treats url as a local file path, not a download. It makes a 128 and a 512 pixel
		/// thumbnail only when the small one is not there yet. It returns the large path even when
		/// nothing was created, and "" only for a null or empty url.
		/// </summary>
		private string CopyThumbnail(string folder, string url, string name)
		{
			if (url == null)
				return "";
			if (url.Length == 0)
				return "";
			
			String localThumnail = Utils.GetCoverArtName(folder, name);
			string localLargeImage = Utils.GetLargeCoverArtName(folder, name);
			if (!System.IO.File.Exists(localThumnail))
			{
				string strExtension = System.IO.Path.GetExtension(url);
				if (strExtension.Length > 0)
				{
					if (System.IO.File.Exists(url))
					{
						Picture.CreateThumbnail(url, localThumnail, 128, 128, 0);
						Picture.CreateThumbnail(url, localLargeImage, 512, 512, 0);
					}
					else
						Log.Debug("Unable to download {0}->{1}", url, "");
				}
			}
			return localLargeImage;
		}

//----------------------------------------------------------------------------

		static int AddImage(DVD r) 
		{
	    	// CleanStr turns quotes into backticks, so the value can sit inside the single-quoted
	    	// SQL literal.
	    	string strImage = CleanStr(r.Image);
	    	
			String strSQL = String.Format("insert into image values (null, '{0}')", 
											strImage);
			m_db.Execute(strSQL);
			
			// The null primary key lets SQLite choose the id, and LastInsertID returns it.
			int lImageid = m_db.LastInsertID();
			return lImageid;
		}

//----------------------------------------------------------------------------

		static int AddDVD(int lImageid, DVD r) 
		{
			
			string strLabel = CleanStr(r.OTitle);
	    	string strSlot = CleanStr(r.Slot);
	    	string strImage = CleanStr(r.Image);
	    	string strFile = CleanStr(r.FileName);
	    	string strRating = CleanStr(r.Rating);
			
			String strSQL;
			// Values go in by position in the dvd column order, and null lets SQLite assign idDVD.
			strSQL = String.Format("insert into dvd values (null, '{0}', '{1}', '{2}', '{3}','{4}')",
									 strLabel, strSlot, strImage, strFile, strRating);
			m_db.Execute(strSQL);
			
			int lDVDid = m_db.LastInsertID();
			return lDVDid;
		}

//----------------------------------------------------------------------------

		static void AddDVDinfo(int lDVDid, DVD r)
		{
			
	    	string strLabel = CleanStr(r.OTitle);
	    	string strYear = CleanStr(r.Year);
	    	string strGenre = CleanStr(r.Genre);
	    	string strDirector = CleanStr(r.Director);
	    	string strCast = CleanStr(r.Cast);
	    	string strPlot = CleanStr(r.Plot);
	    	string strReview = CleanStr(r.Review);
			
			String strSQL;
			// The first value is an unquoted integer because idDVD is an integer column.
			strSQL = String.Format("insert into dvdinfo  values ({0}, '{1}', '{2}', '{3}', '{4}', '{5}', '{6}', '{7}')",
									 lDVDid, strLabel, strYear, strGenre, strDirector, strCast, strPlot, strReview);
			m_db.Execute(strSQL);
		}

//----------------------------------------------------------------------------

		static int AddYear(DVD r)
		{
			string strYear = CleanStr(r.Year);

			int lYearid = -1;
			SQLiteResultSet db_results;
			// LIKE with no wildcard works as a case-insensitive match for ASCII, so "drama" and
			// "Drama" share one row. A % or _ in the value would act as a wildcard.
			string strSQL = String.Format("select * from year where strYear like '{0}'", strYear);
			db_results = m_db.Execute(strSQL);
			// No match inserts a new row. Otherwise the id of the first matching row is read
			// through Get.
			if (db_results.Rows.Count == 0)
			{
				strSQL = String.Format("insert into year values( NULL, '{0}')", strYear);
				m_db.Execute(strSQL);
				lYearid = m_db.LastInsertID();
			}
			else
			{
				lYearid = Int32.Parse(Get(db_results, 0, "idYear"));
			}
			return lYearid;
		}

//----------------------------------------------------------------------------

		static void AddYearDVDLink(int lYearid, int lDVDid)
		{
			String strSQL;
			strSQL = String.Format("insert into yearlinkdvd values ({0}, {1})", lYearid, lDVDid);
			m_db.Execute(strSQL);
		}

//----------------------------------------------------------------------------

		static int AddDirector(DVD r)
		{
	    	string strDirector = CleanStr(r.Director);

			int lDirector = -1;
			SQLiteResultSet db_results;
			// strDirector finds the strdirector column because SQLite column names ignore case.
			string strSQL = String.Format("select * from directors where strDirector like '{0}'", strDirector);
			db_results = m_db.Execute(strSQL);
			if (db_results.Rows.Count == 0)
			{
				strSQL = String.Format("insert into directors values( NULL, '{0}')", strDirector);
				m_db.Execute(strSQL);
				lDirector = m_db.LastInsertID();
			}
			else
			{
				lDirector = Int32.Parse(Get(db_results, 0, "idDirector"));
			}
			return lDirector;
		}

//----------------------------------------------------------------------------

		static void AddDirectorDVDLink(int lDirector, int lDVDid)
		{
			String strSQL;
			strSQL = String.Format("insert into directorslinkdvd values ({0}, {1})", lDirector, lDVDid);
			m_db.Execute(strSQL);
		}

//----------------------------------------------------------------------------

		static int AddActor(DVD r)
		{
			// Every branch but the first gives "unknown", because CleanStr turns an empty string
			// into that word.
			string strActor = "";
			if (r.HaveActor())		
				strActor = CleanStr(r.GetActor(0));
			else if (!string.IsNullOrEmpty(r.Cast) && r.Cast.Length > 2)
				strActor = CleanStr("");
			else
				strActor = CleanStr("");

			int lActor = -1;
			SQLiteResultSet db_results;
			string strSQL = String.Format("select * from actors where strActor like '{0}'", strActor);
			db_results = m_db.Execute(strSQL);
			if (db_results.Rows.Count == 0)
			{
				strSQL = String.Format("insert into actors values( NULL, '{0}')", strActor);
				m_db.Execute(strSQL);
				lActor = m_db.LastInsertID();
			}
			else
			{
				lActor = Int32.Parse(Get(db_results, 0, "idActor"));
			}
			return lActor;
		}

		/// <summary>
		/// Same find-or-insert as AddYear, but keyed on a name the caller passes in, so CreateRec
		/// can add each split actor.
		/// </summary>
		static int AddActorName(string name)
		{
			string strActor = CleanStr(name);

			int lActor = -1;
			SQLiteResultSet db_results;
			string strSQL = String.Format("select * from actors where strActor like '{0}'", strActor);
			db_results = m_db.Execute(strSQL);
			if (db_results.Rows.Count == 0)
			{
				strSQL = String.Format("insert into actors values( NULL, '{0}')", strActor);
				m_db.Execute(strSQL);
				lActor = m_db.LastInsertID();
			}
			else
			{
				lActor = Int32.Parse(Get(db_results, 0, "idActor"));
			}
			return lActor;
		}

		static void AddActorDVDLink(int lActor, int lDVDid)
		{
			String strSQL;
			strSQL = String.Format("insert into actorlinkdvd values ({0}, {1})", lActor, lDVDid);
			m_db.Execute(strSQL);
		}

//----------------------------------------------------------------------------

		static int AddGenre(DVD r)
		{
			string strGenre = CleanStr(r.Genre);

			int lGenreid = -1;
			SQLiteResultSet db_results;
			string strSQL = String.Format("select * from genre where strGenre like '{0}'", strGenre);
			db_results = m_db.Execute(strSQL);
			if (db_results.Rows.Count == 0)
			{
				strSQL = String.Format("insert into genre values( NULL, '{0}')", strGenre);
				m_db.Execute(strSQL);
				lGenreid = m_db.LastInsertID();
			}
			else
			{
				lGenreid = Int32.Parse(Get(db_results, 0, "idGenre"));
			}
			return lGenreid;
		}

//----------------------------------------------------------------------------

		static void AddGenreDVDLink(int lGenreid, int lDVDid)
		{
			String strSQL;
			strSQL = String.Format("insert into genrelinkdvd values ({0}, {1})", lGenreid, lDVDid);
			m_db.Execute(strSQL);
		}
		
//----------------------------------------------------------------------------

		public SQLiteResultSet GetTitles(string Filter, string Item, string strFilter)
		{
			String strSQL = "";

			// "0" matches titles against strFilter as a LIKE pattern, for example "A%" for titles
			// starting with A. "1" to "4" list DVDs linked to the genre, year, director or actor
			// exactly equal to Item.
			switch (Filter)
			{
				case "0":	// All
					if (!string.IsNullOrEmpty(strFilter)) 
	                	strSQL = String.Format("select * from dvd where strLabel like '{0}'  order by strLabel", EscapeSql(strFilter));
					else
						strSQL = "select * from dvd order by strLabel";
					break;
				
				// Item must be in its stored form, so a name that had an apostrophe has to be
				// passed with the backtick CleanStr saved in its place.
				case "1":	// Genre
					strSQL = String.Format("select dvd.* from dvd, genre, genrelinkdvd where dvd.idDVD = genrelinkdvd.idDVD and genrelinkdvd.idGenre = genre.idGenre and genre.strGenre = '{0}' order by dvd.strLabel", EscapeSql(Item));
					break;
					
				case "2":	// Year
					strSQL = String.Format("select dvd.* from dvd, year, yearlinkdvd where dvd.idDVD = yearlinkdvd.idDVD and yearlinkdvd.idYear = year.idYear and year.strYear = '{0}' order by dvd.strLabel", EscapeSql(Item));
					break;
					
				case "3":	// Director
					strSQL = String.Format("select dvd.* from dvd, directors, directorslinkdvd where dvd.idDVD = directorslinkdvd.idDVD and directorslinkdvd.iddirector = directors.iddirector and directors.strdirector = '{0}' order by dvd.strLabel", EscapeSql(Item));
					break;
					
				case "4":	// Actors
					strSQL = String.Format("select dvd.* from dvd, actors, actorlinkdvd where dvd.idDVD = actorlinkdvd.idDVD and actorlinkdvd.idactor = actors.idactor and actors.stractor = '{0}' order by dvd.strLabel", EscapeSql(Item));
					break;

			}

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);
			return results;
		}
		
		/// <summary>
		/// strFilter is a LIKE pattern. EscapeSql doubles only quotes, so % and _ still act as
		/// wildcards, and an empty filter lists all rows in order.
		/// </summary>
		public SQLiteResultSet GetYears(string strFilter)
		{
			string strSQL = "";
			if (!string.IsNullOrEmpty(strFilter)) 
	            strSQL = String.Format("select * from year where strYear like '{0}' order by strYear", EscapeSql(strFilter));
			else
               strSQL = "select * from year order by strYear";

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);
			return results;
		}
		
		/// <summary>
		/// Same filter rules as GetYears, applied to genres.
		/// </summary>
		public SQLiteResultSet GetGenres(string strFilter)
		{
			string strSQL = "";
			if (!string.IsNullOrEmpty(strFilter)) 
	            strSQL = String.Format("select * from genre where strGenre like '{0}' order by strGenre", EscapeSql(strFilter));
			else
               strSQL = "select * from genre order by strGenre";

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);
			return results;
		}
		
		/// <summary>
		/// Same filter rules as GetYears, applied to directors.
		/// </summary>
		public SQLiteResultSet GetDirectors(string strFilter)
		{
			string strSQL = "";
			if (!string.IsNullOrEmpty(strFilter)) 
	            strSQL = String.Format("select * from directors where strdirector like '{0}' order by strDirector", EscapeSql(strFilter));
			else
               strSQL = "select * from directors order by strDirector";

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);
			return results;
		}
		
		/// <summary>
		/// Same filter rules as GetYears, applied to actors.
		/// </summary>
		public SQLiteResultSet GetActors(string strFilter)
		{
			string strSQL = "";

			if (!string.IsNullOrEmpty(strFilter)) 
	            strSQL = String.Format("select * from actors where stractor like '{0}'  order by strActor", EscapeSql(strFilter));
			else
               strSQL = "select * from actors order by strActor";

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);
			return results;
		}
		
//----------------------------------------------------------------------------

		public string[] GetInfo(string Item)
		{
			String strLabel = "";
			String strYear = "";
			String strGenre = "";
			String strDirector = "";
			String strCast = "";
			String strPlot = "";
			String strReview = "";

			String strSQL;
			strSQL = String.Format("select * from dvdinfo where strLabel = '{0}' order by strLabel", EscapeSql(Item));

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);
			if (results.Rows.Count > 0)
			{
				strLabel = results.GetField(0, 1);
				strYear = results.GetField(0, 2);
				strGenre =results.GetField(0, 3);
				strDirector =results.GetField(0, 4);
				strCast =results.GetField(0, 5);
				strPlot =results.GetField(0, 6);
				strReview =results.GetField(0, 7);
			}
			string[] Arg = {strLabel, strYear, strGenre, strDirector, strCast, strPlot, strReview};
			
			return Arg;
		}

		/// <summary>
		/// Returns slot and image from columns 2 and 3 of the first matching dvd row, or two empty
		/// strings.
		/// </summary>
		public string[] GetSlotAndImage(string Item)
		{
			String strSlot = "";
			String strImage = "";

			String strSQL;
			strSQL = String.Format("select * from dvd where strLabel = '{0}'", EscapeSql(Item));

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);
			if (results.Rows.Count > 0)
			{
				strSlot = results.GetField(0, 2);
				strImage = results.GetField(0, 3);
			}
			string[] Arg = {strSlot, strImage};
			
			return Arg;
		}

		public string[] GetHover(string Item)
		{
			String strSlot = "";
			String strImage = "";
			String strFile = "";
			String strRating = "";
			
			String strSQL;
			strSQL = String.Format("select * from dvd where strLabel = '{0}'", EscapeSql(Item));

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);
			if (results.Rows.Count > 0)
			{
				strSlot = results.GetField(0, 2);
				strImage =results.GetField(0, 3);
				// Only the file name is kept, for example "D:\Movies\Film.avi" gives "Film.avi".
				strFile = Path.GetFileName(results.GetField(0, 4));
				strRating = results.GetField(0, 5);
			}

			string[] tmp = {strSlot, strImage, strFile, strRating};
			
			return tmp;
		}
		
		/// <summary>
		/// Counts link rows for one year id and returns the count as text, "0" when none match. The
		/// integer affinity of the column lets the quoted '5' match 5.
		/// </summary>
		public string YearCount(string idYear)
		{
			string strSQL = "";

			strSQL = String.Format("select * from yearlinkdvd where idYear = '{0}'", EscapeSql(idYear));

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);

			return results.Rows.Count.ToString();
		}
		
		/// <summary>
		/// Same counting as YearCount, over genre links.
		/// </summary>
		public string GenreCount(string idGenre)
		{
			string strSQL = "";

			strSQL = String.Format("select * from genrelinkdvd where idGenre = '{0}'", EscapeSql(idGenre));

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);

			return results.Rows.Count.ToString();
		}
		
		/// <summary>
		/// Same counting as YearCount, over director links.
		/// </summary>
		public string DirectorCount(string idDirector)
		{
			string strSQL = "";

			strSQL = String.Format("select * from directorslinkdvd where iddirector = '{0}'", EscapeSql(idDirector));

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);

			return results.Rows.Count.ToString();
		}
		
		/// <summary>
		/// Same counting as YearCount, over actor links.
		/// </summary>
		public string ActorCount(string idActor)
		{
			string strSQL = "";

			strSQL = String.Format("select * from actorlinkdvd where idActor = '{0}'", EscapeSql(idActor));

			SQLiteResultSet results;
			results = m_db.Execute(strSQL);

			return results.Rows.Count.ToString();
		}
		
//----------------------------------------------------------------------------
		private static string CleanStr(string strTxt)
		{
			if (strTxt == null)
				strTxt = "";

			if (strTxt == "")
				strTxt = "unknown";
			
			strTxt = strTxt.Replace("'", "`");
			
            strTxt = strTxt.Replace("<br>", "\n");
            
			strTxt = strTxt.Trim();
			
			return strTxt;
		}

		/// <summary>
		/// Doubles single quotes for the query methods, so "Ann's" becomes "Ann''s". Null is
		/// returned as null.
		/// </summary>
		private static string EscapeSql(string strTxt)
		{
			if (strTxt == null)
				return strTxt;

			return strTxt.Replace("'", "''");
		}

		/// <summary>
		/// Finds the column by an exact, case-sensitive name match in ColumnNames and returns that
		/// field trimmed. It returns "" for null results or an unknown column name.
		/// </summary>
		static string Get(SQLiteResultSet results, int iRecord, string strColum)
		{
			if (results == null)
				return "";
			
			if (results.Rows.Count < iRecord)
				return "";
			
			SQLiteResultSet.Row arr = results.Rows[iRecord];

			int iCol = 0;
			
			foreach (string strName in results.ColumnNames)
			{
				if (strColum==strName)
					return ((string)arr.fields[iCol]).Trim();

				iCol++;
			}
			return "";
		}

		/// <summary>
		/// Looks the director up as an actor through a scraper that has no progress callback. It is
		/// skipped when a thumbnail for that name already exists.
		/// </summary>
		private void DownloadDirector(IMDBMovie movieDetails)
		{
			if (stopRebuild)
				return;
			
			IMDB scraper = new IMDB();
            string strDirector = movieDetails.Director;
            string strActorThumb = Utils.GetCoverArtName(Thumbs.MovieActors, strDirector);
			if (!System.IO.File.Exists(strActorThumb))
			{
				scraper.FindActor(strDirector);
				IMDBActor actor = new IMDBActor();
				// Stops at the first result with a non-empty thumbnail URL. Otherwise actor keeps
				// the details of the last result fetched.
				for (int i = 0; i < scraper.Count; ++i)
				{
					scraper.GetActorDetails(scraper[i], ref actor);
					if (actor.ThumbnailUrl != null)
					if (actor.ThumbnailUrl.Length > 0)
						break;
				}
				if (actor.ThumbnailUrl != null)
				{
					if (actor.ThumbnailUrl.Length > 0)
						DownloadThumnail(Thumbs.MovieActors, actor.ThumbnailUrl, strDirector);
					else
						Log.Debug("url=empty for actor {0}", strDirector);
				}
				else
					Log.Debug("url=null for actor {0}", strDirector);
			}
		}

		private void DownloadActors(IMDBMovie movieDetails)
		{
			IMDB scraper = new IMDB(this);
			
			String strCast = movieDetails.Cast;
			
			// Only a cast of more than one line is scraped, so a single-actor cast with no line
			// break downloads nothing.
			String[] parts = strCast.Split('\n');
			if (parts.Length > 1)
			{
				for (int i = 0; i < parts.Length && i < op_actorNum; i++)
				{
					if (stopRebuild)
						return;
					
					// For example "Ann Lee as Kate" gives index 7, so strActor is "Ann Lee". Lines
					// without " as " are skipped.
					int iSlask = parts[i].IndexOf(" as ");
					if (iSlask >= 0)
					{
						String strActor = parts[i].Substring(0, iSlask);
                        string strActorThumb = Utils.GetCoverArtName(Thumbs.MovieActors, strActor);
						if (!System.IO.File.Exists(strActorThumb))
						{
							scraper.FindActor(strActor);
							if (stopRebuild)
								return;
							IMDBActor actor = new IMDBActor();
							for (int j = 0; j < scraper.Count; ++j )
							{
								if (stopRebuild)
									return;
								scraper.GetActorDetails(scraper[j], ref actor);
								if (actor.ThumbnailUrl != null)
								if (actor.ThumbnailUrl.Length > 0)
									break;
							}
							if (stopRebuild)
								return;
							if (actor.ThumbnailUrl != null)
							{
                            	if (actor.ThumbnailUrl.Length > 0)
                                    DownloadThumnail(Thumbs.MovieActors, actor.ThumbnailUrl, strActor);
                                else
                                    Log.Debug("url=empty for actor {0}", strActor);
							}
							else
								Log.Debug("url=null for actor {0}", strActor);
						}
					}
				}
			}
		}

        /// <summary>
        /// A percent of 0 or less leaves the bar unchanged, and line3 is not shown. DoEvents
        /// processes pending window messages so the controls repaint while the scrape blocks.
        /// </summary>
        public void OnProgress(string line1, string line2, string line3, int percent)
        {
            if (progressBar != null && percent > 0)
                progressBar.Value = percent;

            if (label1 != null) 
                label1.Text = line1;

            if (label2 != null)
                label2.Text = line2;

            Application.DoEvents();
        }

        /// <summary>
        /// This and the following fetcher callbacks do nothing and return false.
        /// </summary>
        public bool OnDisableCancel(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnSearchStarted(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnSearchStarting(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnSearchEnd(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnMovieNotFound(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnDetailsStarted(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnDetailsStarting(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnDetailsEnd(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnActorsStarted(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnActorsStarting(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnActorsEnd(IMDBFetcher fetcher)
        {			
			return false;
        }

        public bool OnDetailsNotFound(IMDBFetcher fetcher)
        {			
			return false;
        }

        /// <summary>
        /// The out parameters get an empty title and -1 so the method can return false.
        /// </summary>
        public bool OnRequestMovieTitle(IMDBFetcher fetcher, out string movieName)
        {
            movieName = String.Empty;
            return false;
        }

        public bool OnSelectMovie(IMDBFetcher fetcher, out int selected)
        {
            selected = -1;
            return false;
        }

        /// <summary>
        /// The scan callbacks do nothing and return true.
        /// </summary>
        public bool OnScanStart(int total)
		{
			return true;
		}
		public bool OnScanEnd()
		{
			return true;
		}
		public bool OnScanIterating(int count)
		{
			return true;
		}
		public bool OnScanIterated(int count)
		{
			return true;

		}

		/// <summary>
		/// Downloads url to "temp" plus the URL's extension in the working directory, for example
		/// temp.jpg, and deletes it before and after. A URL without an extension, or a name that
		/// already has a thumbnail, is skipped.
		/// </summary>
		void DownloadThumnail(string folder, string url, string name)
		{
			if (stopRebuild)
				return;

			if (url == null)
				return;
			
			if (url.Length == 0)
				return;

			Application.DoEvents();
			
			String localThumnail = Utils.GetCoverArtName(folder, name);
			string localLargeImage = Utils.GetLargeCoverArtName(folder, name);
			if (!File.Exists(localThumnail))
			{
				string strExtension = Path.GetExtension(url);
				if (strExtension.Length > 0)
				{
					string strTemp = "temp";
					strTemp += strExtension;
					Utils.FileDelete(strTemp);
					Utils.DownLoadImage(url, strTemp);
					if (File.Exists(strTemp))
					{
						// The same 128 and 512 pixel sizes as CopyThumbnail, so both paths produce
						// matching small and large cover files.
						Picture.CreateThumbnail(strTemp, localThumnail, 128, 128, 0);
						Picture.CreateThumbnail(strTemp, localLargeImage, 512, 512, 0);
					}
					else
						Log.Debug("Unable to download {0}->{1}", url, strTemp);
					Utils.FileDelete(strTemp);
				}
			}
		}
	}
}
