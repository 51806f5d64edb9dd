/*
 * Drives the plug-in through the example host's Program as a user would. Each test writes settings
 * and the two-disc collection, starts the plug-in, scans, and opens window 7999. It then feeds
 * command lines such as select, click, sort, menu and back. Dialog answers come from a console
 * input string, printed output is captured, and the tests read back list items, labels,
 * properties, the active window and the star images.
 */
using System;
using System.IO;
using HostExample;
using MediaPortal.GUI.Library;
using Xunit;

namespace GUIDVDs.Tests
{
	/// <summary>
	/// The plug-in's windows as the example host joins them, driven by its commands.
	/// </summary>
	public class WindowTests : Catalogue
	{
		private GUIDVDs mPlugin;

		public WindowTests()
		{
			// The movie folder lies under the test directory, and the play test expects a disc's
			// folder there to be named "The Matrix".
			WriteSettings("XMLDirName", WriteCollection("/covers/matrix.jpg"), "MovieDirName", Path.Combine(mDir, "movies"), "MovieTemplate", "[DVDFOLDERNAME]");
			mPlugin = Program.Start();
			GUIDVDs.OnScan();
			GUIWindowManager.ActivateWindow(7999);
		}

		/// <summary>
		/// Runs the command lines; the dialogs read their answers from strAnswers. Returns what was printed.
		/// </summary>
		private string Run(string strCommands, string strAnswers)
		{
			// Output is swapped back in finally, so a failing command does not leave later test
			// output captured. Dialogs across all lines read their answers from the one input
			// string in the order they are shown.
			TextWriter oldOut = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetIn(new StringReader(strAnswers));
			Console.SetOut(output);
			try
			{
				foreach (string strLine in strCommands.Split('\n'))
					Program.Run(mPlugin, strLine);
			}
			finally
			{
				Console.SetOut(oldOut);
			}
			return output.ToString();
		}

		private static GUIControl Control(int iControl)
		{
			// Reads from whichever window is active now, so after a click that opens another
			// window the control numbers refer to that window.
			return GUIWindowManager.GetWindow(GUIWindowManager.ActiveWindow).GetControl(iControl);
		}

		/// <summary>
		/// Reads only the first visible of controls 10, 11 and 12, the views the view test cycles
		/// through, as "Label|Label2;". It gives "" when that list is empty or none is visible.
		/// </summary>
		private static string Items()
		{
			string strItems = "";
			foreach (int iList in new int[] {10, 11, 12})
			{
				GUIListControl list = (GUIListControl)Control(iList);
				if (!list.Visible)
					continue;
				foreach (GUIListItem item in list.ListItems)
					strItems += item.Label + "|" + item.Label2 + ";";
				break;
			}
			return strItems;
		}

		/// <summary>
		/// Controls 25 to 29 become five characters, "*" for a visible star and "." for a hidden
		/// one.
		/// </summary>
		private static string Stars()
		{
			string strStars = "";
			for (int iStar = 25; iStar <= 29; iStar++)
				strStars += Control(iStar).Visible ? "*" : ".";
			return strStars;
		}

		[Fact]
		public void MainWindowListsTheTitlesWithSlotsAndHover()
		{
			Assert.Equal("Amelie|3;Matrix, The|12;", Items());
			Run("select 1", "");
			// The main window shows two spaces after "Slot", while the details and filtered
			// windows show one.
			Assert.Equal("Slot  12", GUIPropertyManager.GetProperty("#slotnumber"));
			Assert.Equal("0001.xml", GUIPropertyManager.GetProperty("#xmlf"));
			Assert.Equal("/covers/matrix.jpg", ((GUIImage)Control(1000)).FileName);
			// A rating of 8.7 shows four of the five stars; Amelie's 7.5 does too, as a later test
			// checks.
			Assert.Equal("****.", Stars());

			File.WriteAllText(Path.Combine(mDir, "collection", "0003.xml"), "<DVD><Slot>9</Slot><OTitle>Alien</OTitle></DVD>");
			// Control 66 scans again, so the disc written after start-up joins the list in title
			// order.
			Run("click 66", "");
			Assert.Equal("Alien|9;Amelie|3;Matrix, The|12;", Items());
		}

		[Fact]
		public void TypeButtonSwitchesToGenresWithCounts()
		{
			// Answer "2" to the type dialog picks genres, and each row's Label2 then holds the
			// disc count. A group list shows no stars.
			Run("click 3", "2\n");
			Assert.Equal("Comedy|1;Science Fiction|1;", Items());
			Assert.Equal("View: List", Control(2).Label);
			Assert.Equal(".....", Stars());
		}

		[Fact]
		public void SortOrdersTheTitlesByTheChosenColumn()
		{
			// Label2 follows the sort column: the year for column 3, and the slot for the title
			// choice.
			Run("sort 3 asc", "");
			Assert.Equal("Matrix, The|1999;Amelie|2001;", Items());
			// The title choice sorts by slot.
			Run("sort 0 desc", "");
			Assert.Equal("Matrix, The|12;Amelie|3;", Items());
		}

		[Fact]
		public void FilterFromTheContextMenuNarrowsTheList()
		{
			// Each menu run reads the menu choice, then the keyboard text, then the match choice.
			Run("menu", "1\natri\n1\n");
			Assert.Equal("Matrix, The|12;", Items());
			Assert.Equal("1 Objects", GUIPropertyManager.GetProperty("#itemcount"));
			// A cancelled keyboard keeps the list.
			Run("menu", "1\n\n");
			Assert.Equal("Matrix, The|12;", Items());
			Run("menu", "1\nam\n0\n");
			Assert.Equal("Amelie|3;", Items());
			Assert.Equal("****.", Stars());
			// "Is" takes the whole title: nothing matches, and the empty list shows no hover.
			Run("menu\nclick 10", "1\nam\n3\n");
			Assert.Equal("", Items());
			Assert.Equal(".....", Stars());
			Assert.Equal(7999, GUIWindowManager.ActiveWindow);
			Assert.DoesNotContain("NullReferenceException", File.ReadAllText("MediaPortal.log"));
		}

		[Fact]
		public void ClickOnATitleOpensItsDetails()
		{
			// Clicking a title in the main list opens the details window 7920.
			Run("select 1\nclick 10", "");
			Assert.Equal(7920, GUIWindowManager.ActiveWindow);
			Assert.Equal("Genre: Science Fiction", GUIPropertyManager.GetProperty("#DVDgenre"));
			Assert.Equal("Year: 1999", GUIPropertyManager.GetProperty("#DVDyear"));
			Assert.Equal("Slot 12", GUIPropertyManager.GetProperty("#slotnumber"));
			// Control 20 joins plot, review and cast under their headings, with a blank line
			// between sections.
			Assert.Equal("Plot\nA hacker wakes up.\n\nReview\nHolds up.\n\nCast:\nKeanu Reeves as Neo\nLaurence Fishburne as Morpheus", Control(20).Label);
		}

		[Fact]
		public void ClickOnAGenreOpensItsTitlesAndBackReturns()
		{
			// Opening a genre goes to window 7910, which lists only that genre's titles.
			Run("click 3\nselect 1\nclick 10", "2\n");
			Assert.Equal(7910, GUIWindowManager.ActiveWindow);
			Assert.Equal("Science Fiction", GUIPropertyManager.GetProperty("#filteritem"));
			Assert.Equal("Matrix, The|12;", Items());
			Assert.Equal("Slot 12", GUIPropertyManager.GetProperty("#slotnumber"));

			// Switches to icons, then clicks the item in panel 11, making it the selected item.
			Run("click 2\nclick 11", "");
			Assert.Equal("Matrix, The", GUIPropertyManager.GetProperty("#selecteditem"));
			Run("back", "");
			Assert.Equal(7910, GUIWindowManager.ActiveWindow);
			// The window opens again in list view, and the view button goes on from there.
			Assert.Equal("View: List", Control(2).Label);
			Run("click 2", "");
			Assert.True(Control(11).Visible && !Control(10).Visible);
			Run("back", "");
			Assert.Equal(7999, GUIWindowManager.ActiveWindow);
			Run("back", "");
			// Back from the main window goes to the host's home window.
			Assert.Equal((int)GUIWindow.Window.WINDOW_HOME, GUIWindowManager.ActiveWindow);
		}

		[Fact]
		public void DirectorsHoverKeepsItsOwnSelection()
		{
			// Answers "2" then "4" pick genres, then directors. The directors list starts at its
			// own first entry, not at the genre row opened before.
			Run("click 3\nselect 1\nclick 10\nback\nclick 3", "2\n4\n");
			Assert.Equal("Jean-Pierre Jeunet", GUIPropertyManager.GetProperty("#selecteditem"));
			// Back from a director's titles, the cursor moves on from the director opened.
			Run("select 1\nclick 10\nback\nselect 0", "");
			Assert.Equal("Jean-Pierre Jeunet", GUIPropertyManager.GetProperty("#selecteditem"));
			// Answer "5" picks actors. Row 1 is "unknown", so going back and selecting 0 lands on
			// "Keanu Reeves".
			Run("click 3\nselect 1\nclick 10\nback\nselect 0", "5\n");
			Assert.Equal("Keanu Reeves", GUIPropertyManager.GetProperty("#selecteditem"));
		}

		[Fact]
		public void ViewButtonCyclesListIconsLargeIconsFilmstrip()
		{
			Run("click 2", "");
			Assert.Equal("View: Icons", Control(2).Label);
			Assert.True(Control(11).Visible && !Control(10).Visible);
			Run("click 2", "");
			Assert.True(((GUIThumbnailPanel)Control(11)).BigIcons);
			Run("click 2\nselect 1", "");
			Assert.Equal("View: Filmstrip", Control(2).Label);
			// The filmstrip hides the cover image control 1000 and shows the selected cover as its
			// own info image instead.
			Assert.True(Control(12).Visible && !Control(11).Visible && !Control(1000).Visible);
			Assert.Equal("/covers/matrix.jpg", ((GUIFilmstripControl)Control(12)).InfoImageFileName);
			Run("click 2", "");
			Assert.Equal("View: List", Control(2).Label);
			Assert.True(Control(10).Visible && !Control(12).Visible);
		}

		[Fact]
		public void PlayFindsTheDiscFolderOrAsksForTheDisc()
		{
			// An empty VIDEO_TS.IFO in the title's folder is enough for play to find the disc
			// folder.
			string strIfo = Path.Combine(mDir, "movies", "The Matrix", "VIDEO_TS", "VIDEO_TS.IFO");
			Directory.CreateDirectory(Path.GetDirectoryName(strIfo));
			File.WriteAllText(strIfo, "");
			string strOutput = Run("select 1\nclick 6", "");
			// The expected path joins the IFO part with backslashes on every platform.
			Assert.Contains("[player] play " + Path.Combine(mDir, "movies", "The Matrix") + "\\VIDEO_TS\\VIDEO_TS.IFO", strOutput);

			// Amelie has no folder under the movie folder, so play asks for its slot before
			// playing the drive.
			strOutput = Run("select 0\nclick 6", "");
			Assert.Contains("[OK] with slot number  3", strOutput);
			Assert.Contains("[player] play the disc drive", strOutput);

			// With no movie folder set, the disc is asked for.
			WriteSettings("MovieDirName", "");
			strOutput = Run("select 1\nclick 6", "");
			Assert.Contains("[OK] with slot number  12", strOutput);
		}
	}
}
