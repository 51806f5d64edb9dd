/*
 * Checks the DVD record's own text rules, with no database or host: titles that start with an
 * article, the genre cut at a slash, and the cast split into actor names that are then read by
 * index.
 */
using Xunit;

namespace GUIDVDs.Tests
{
	public class DVDTests
	{
		[Fact]
		public void CleanTitleMovesEachLeadingPrefixBehindAComma()
		{
			DVD r = new DVD();
			r.OTitle = "The Matrix";
			r.cleanTitle();
			Assert.Equal("Matrix, The", r.OTitle);

			// Prefixes are tried in turn on the rewritten title; a prefix needs a space after it.
			r.OTitle = "The A Team";
			r.cleanTitle();
			// Traced: "The A Team" first becomes "A Team, The", and the "A " prefix then matches
			// the rewritten title, giving "Team, The, A".
			Assert.Equal("Team, The, A", r.OTitle);
			r.OTitle = "Theory";
			r.cleanTitle();
			Assert.Equal("Theory", r.OTitle);
		}

		[Fact]
		public void GenreKeepsThePartBeforeTheSlash()
		{
			DVD r = new DVD();
			r.Genre = "Drama/Comedy";
			Assert.Equal("Drama", r.Genre);
			// A slash at the first character cuts nothing. A null genre stays null rather than
			// becoming an empty string.
			r.Genre = "/Drama";
			Assert.Equal("/Drama", r.Genre);
			r.Genre = null;
			Assert.Null(r.Genre);
		}

		[Fact]
		public void SplitActorsTakesTheNamesOfNameAsRoleLines()
		{
			DVD r = new DVD();
			r.Cast = "Tom Hanks as Forrest\nRobin Wright as Jenny\nUncredited";
			r.SplitActors();
			// The second call must not add the names again, so the count stays at two. The line
			// without " as " adds no name.
			r.SplitActors();
			Assert.Equal(2, r.ActorCount());
			Assert.Equal("Tom Hanks", r.GetActor(0));
			Assert.Equal("Robin Wright", r.GetActor(1));

			// A single line gives no actor.
			r.Cast = "Tom Hanks as Forrest";
			r.SplitActors();
			Assert.False(r.HaveActor());
		}

		[Fact]
		public void GetActorOutOfRangeGivesAnEmptyName()
		{
			DVD r = new DVD();
			r.Cast = "A as B\nC as D";
			r.SplitActors();
			// Indexes past either end are expected to give "" rather than throw.
			Assert.Equal("", r.GetActor(2));
			Assert.Equal("", r.GetActor(-1));
		}
	}
}
