/*
 * Fills a fresh DVD_DB in each test's temporary directory with two discs through CreateRec, then
 * checks its queries. These cover the title lists for each filter type, the group lists with their
 * counts, the detail and hover reads by stored title, and filters that hold an apostrophe. Titles
 * come back as CreateRec stored them, so "The Matrix" is read as "Matrix, The".
 */
using SQLite.NET;
using Xunit;

namespace GUIDVDs.Tests
{
	public class DVD_DBTests : Catalogue
	{
		private DVD_DB mDB;

		public DVD_DBTests()
		{
			mDB = new DVD_DB();
			DVD r = new DVD();
			r.Slot = "12";
			r.OTitle = "The Matrix";
			r.Genre = "Science Fiction/Action";
			r.Year = "1999";
			r.Director = "Lana Wachowski";
			r.Cast = "Keanu Reeves .... Neo, Laurence Fishburne .... Morpheus";
			r.Plot = "A hacker wakes up.";
			r.Review = "Holds up.";
			r.Image = "/covers/matrix.jpg";
			r.Rating = "8.7";
			r.FileName = "/collection/0001.xml";
			mDB.CreateRec(r);
			r = new DVD();
			r.Slot = "3";
			r.OTitle = "Amelie";
			r.Genre = "Comedy";
			// Amelie is given 1999 here, not the 2001 of the written collection, so the year list
			// has one row that counts both discs.
			r.Year = "1999";
			r.Director = "Jean-Pierre Jeunet";
			// This disc has no cast, plot, review, image, rating or file name, so the tests can
			// see how missing values are stored.
			mDB.CreateRec(r);
		}

		/// <summary>
		/// Joins column 1 of the rows with "|" in row order. An empty result gives "". The group
		/// lists are read through the same column for their names.
		/// </summary>
		private static string Titles(SQLiteResultSet results)
		{
			string strTitles = "";
			for (int i = 0; i < results.Rows.Count; i++)
				strTitles += (i > 0 ? "|" : "") + results.GetField(i, 1);
			return strTitles;
		}

		[Fact]
		public void GetTitlesFiltersByEachType()
		{
			// The first argument picks the filter: "0" matches the third argument as a LIKE
			// pattern over all titles, and "1" to "4" take the second argument as genre, year,
			// director or actor. "All" with an empty pattern lists both discs, sorted by stored
			// title.
			Assert.Equal("Amelie|Matrix, The", Titles(mDB.GetTitles("0", "All", "")));
			Assert.Equal("Matrix, The", Titles(mDB.GetTitles("0", "All", "%mat%")));
			Assert.Equal("Matrix, The", Titles(mDB.GetTitles("1", "Science Fiction", "")));
			Assert.Equal("Amelie|Matrix, The", Titles(mDB.GetTitles("2", "1999", "")));
			Assert.Equal("Amelie", Titles(mDB.GetTitles("3", "Jean-Pierre Jeunet", "")));
			Assert.Equal("Matrix, The", Titles(mDB.GetTitles("4", "Keanu Reeves", "")));
			// With op_actorNum at 1 only the first actor is linked; a disc with no cast gets "unknown".
			Assert.Equal("", Titles(mDB.GetTitles("4", "Laurence Fishburne", "")));
			Assert.Equal("Amelie", Titles(mDB.GetTitles("4", "unknown", "")));
		}

		[Fact]
		public void CountsGiveTheDiscsOfEachGroup()
		{
			SQLiteResultSet years = mDB.GetYears("");
			Assert.Equal("1999", Titles(years));
			// Column 0 of a group row is what the count methods take, and the count comes back as
			// text.
			Assert.Equal("2", mDB.YearCount(years.GetField(0, 0)));
			SQLiteResultSet genres = mDB.GetGenres("");
			Assert.Equal("Comedy|Science Fiction", Titles(genres));
			// Row 1 is "Science Fiction", which sorts after "Comedy" and was stored without the
			// "/Action" part.
			Assert.Equal("1", mDB.GenreCount(genres.GetField(1, 0)));
			SQLiteResultSet directors = mDB.GetDirectors("Lana%");
			Assert.Equal("1", mDB.DirectorCount(directors.GetField(0, 0)));
			SQLiteResultSet actors = mDB.GetActors("");
			Assert.Equal("Keanu Reeves|unknown", Titles(actors));
			Assert.Equal("1", mDB.ActorCount(actors.GetField(0, 0)));
		}

		[Fact]
		public void InfoAndHoverReadTheDiscByTitle()
		{
			// The cast was given as "Name .... Role" pairs split by commas and is read back as one
			// "Name as Role" line per actor, both actors included.
			Assert.Equal(new string[] {"Matrix, The", "1999", "Science Fiction", "Lana Wachowski",
				"Keanu Reeves as Neo\nLaurence Fishburne as Morpheus", "A hacker wakes up.", "Holds up."}, mDB.GetInfo("Matrix, The"));
			Assert.Equal(new string[] {"12", "/covers/matrix.jpg"}, mDB.GetSlotAndImage("Matrix, The"));
			// The hover gives slot, image, the file name without its folder, and the rating.
			Assert.Equal(new string[] {"12", "/covers/matrix.jpg", "0001.xml", "8.7"}, mDB.GetHover("Matrix, The"));
			// Missing values are stored as "unknown"; an unknown title gives empty fields.
			Assert.Equal("unknown", mDB.GetInfo("Amelie")[5]);
			Assert.Equal(new string[] {"", "", "", ""}, mDB.GetHover("Alien"));
		}

		[Fact]
		public void AnApostropheInAFilterIsNoSqlError()
		{
			DVD r = new DVD();
			r.OTitle = "Ocean's Eleven";
			mDB.CreateRec(r);
			// The apostrophe is stored as a backquote, so a filter written with an apostrophe
			// finds nothing and must not raise an SQLiteException.
			Assert.Equal("Ocean`s Eleven", Titles(mDB.GetTitles("0", "All", "Ocean%")));
			Assert.Equal("", Titles(mDB.GetTitles("0", "All", "Ocean's%")));
			Assert.Equal("", Titles(mDB.GetTitles("1", "Ocean's", "")));
			Assert.Equal("", Titles(mDB.GetActors("O'Brien")));
			Assert.Equal("", mDB.GetInfo("Ocean's Eleven")[0]);
		}
	}
}
