// Example host: does the media centre's part for the plug-in and no more. It makes the plug-in's
// three windows, loads their skins, registers them, lists the plug-in as the host would and
// activates the main window; then it reads commands from standard input, one a line, and prints
// the active window's state after each.
using System;
using System.Windows.Forms;
using MediaPortal.GUI.Library;
using GUIDVDs;
using Action = MediaPortal.GUI.Library.Action;

namespace HostExample
{
	public class Program
	{
		/// <summary>
		/// The global properties that PrintState prints after each command, skipping any whose
		/// value is empty.
		/// </summary>
		private static readonly string[] mProperties = {"#itemcount", "#selecteditem", "#slotnumber", "#xmlf", "#filteritem", "#DVDgenre", "#DVDyear"};
		/// <summary>
		/// The list control ids. "select" sets the same index on all three, while PrintState prints
		/// only the first of them that exists and is visible.
		/// </summary>
		private static readonly int[] mLists = {10, 11, 12};

		/// <summary>
		/// Makes the plug-in's windows, loads their skins and registers them, as the host does.
		/// </summary>
		public static GUIDVDs.GUIDVDs Start()
		{
			GUIDVDs.GUIDVDs plugin = new GUIDVDs.GUIDVDs();
			// The three windows are initialised and registered in this order. A failed Init is
			// only reported, and the window is still registered.
			foreach (GUIWindow window in new GUIWindow[] {plugin, new GUIDVDsFilter(), new GUIDVDsInfo()})
			{
				if (!window.Init())
					Console.WriteLine("window {0}: skin file not found", window.GetID);
				// Windows are keyed by GetID, so a window with the same id as one already added
				// replaces it.
				GUIWindowManager.Add(window);
			}
			return plugin;
		}

		[STAThread]
		public static void Main()
		{
			GUIDVDs.GUIDVDs plugin = Start();
			string strText, strImage, strImageFocus, strPicture;
			plugin.GetHome(out strText, out strImage, out strImageFocus, out strPicture);
			Console.WriteLine("plug-in: {0} - {1} ({2}), window {3}, setup: {4}", plugin.PluginName(), plugin.Description(), plugin.Author(), plugin.GetWindowId(), plugin.HasSetup() ? "yes" : "no");
			Console.WriteLine("home menu: \"{0}\", picture {1}", strText, strPicture);
			Console.WriteLine("commands: setup, click ID, select N, sort N asc|desc, menu, back, quit");

			// Activating pushes the current window (home, 0) onto the history, so "back" from the
			// main window can return to home. No window is registered for home, so PrintState then
			// shows "(home)".
			GUIWindowManager.ActivateWindow(plugin.GetWindowId());
			PrintState();
			string strLine;
			// The loop ends at end of input or on "quit", with surrounding spaces ignored. Blank
			// lines are skipped without printing the state again.
			while ((strLine = Console.ReadLine()) != null && strLine.Trim() != "quit")
			{
				if (strLine.Trim().Length == 0)
					continue;
				// Exceptions thrown inside a window's OnMessage or OnAction are caught by
				// GUIWindowManager. The exceptions that reach this point come from parsing the
				// command's arguments or from direct calls such as ShowPlugin and
				// RaiseSortChanged. The state is printed after a failure as well.
				try
				{
					Run(plugin, strLine);
				}
				catch (Exception ex)
				{
					Log.Error("command {0}: {1}", strLine, ex);
					Console.WriteLine("command failed: {0}", ex.Message);
				}
				PrintState();
			}
		}

		/// <summary>
		/// Carries out one command line on the active window.
		/// </summary>
		public static void Run(GUIDVDs.GUIDVDs plugin, string strLine)
		{
			// Empty entries are dropped, so "click   5" works. Main passes only non-blank lines,
			// so strArgs[0] always exists there.
			string[] strArgs = strLine.Split(new char[] {' '}, StringSplitOptions.RemoveEmptyEntries);
			int iWindow = GUIWindowManager.ActiveWindow;
			switch (strArgs[0])
			{
				case "setup":
					plugin.ShowPlugin();
					break;
				case "click":
					int iControl = int.Parse(strArgs[1]);
					// This acts as a click on control iControl of the active window: the message's
					// sender and target are both that control, and Param1 is the select action.
					GUIWindowManager.SendMessage(new GUIMessage(GUIMessage.MessageType.GUI_MSG_CLICKED, iWindow, iControl, iControl, (int)Action.ActionType.ACTION_SELECT_ITEM, 0, null));
					break;
				case "select":
					// Lists that do not exist in the window are skipped, and an index outside a
					// list's range leaves its selection unchanged. The mouse-move action that
					// follows goes to the window that is active afterwards.
					foreach (int iList in mLists)
						GUIControl.SelectItemControl(iWindow, iList, int.Parse(strArgs[1]));
					GUIWindowManager.OnAction(new Action(Action.ActionType.ACTION_MOUSE_MOVE));
					break;
				case "sort":
					// "sort 2" selects sort item 2 in ascending order. Any third word other than
					// "desc" also means ascending.
					GUISortButtonControl button = (GUISortButtonControl)GUIWindowManager.GetWindow(iWindow).GetControl(4);
					button.SelectedItem = int.Parse(strArgs[1]);
					button.RaiseSortChanged(strArgs.Length > 2 && strArgs[2] == "desc" ? SortOrder.Descending : SortOrder.Ascending);
					break;
				case "menu":
					GUIWindowManager.OnAction(new Action(Action.ActionType.ACTION_CONTEXT_MENU));
					break;
				case "back":
					GUIWindowManager.OnAction(new Action(Action.ActionType.ACTION_PREVIOUS_MENU));
					break;
				default:
					Console.WriteLine("unknown command {0}", strArgs[0]);
					break;
			}
		}

		private static void PrintState()
		{
			int iWindow = GUIWindowManager.ActiveWindow;
			GUIWindow window = GUIWindowManager.GetWindow(iWindow);
			Console.WriteLine("== window {0}{1}", iWindow, window == null ? " (home)" : "");
			if (window == null)
				return;
			foreach (int iList in mLists)
			{
				GUIListControl list = window.GetControl(iList) as GUIListControl;
				if (list == null || !list.Visible)
					continue;
				for (int i = 0; i < list.ListItems.Count; i++)
					Console.WriteLine("{0} {1} | {2}", i == list.SelectedListItemIndex ? ">" : " ", list.ListItems[i].Label, list.ListItems[i].Label2);
				// Only one list is printed. If list 10 is hidden and list 11 is visible, list 11
				// is printed and list 12 is not looked at.
				break;
			}
			foreach (string strProperty in mProperties)
			{
				string strValue = GUIPropertyManager.GetProperty(strProperty);
				if (strValue.Length > 0)
					Console.WriteLine("{0} = {1}", strProperty, strValue);
			}
			foreach (int iControl in new int[] {20, 2})
			{
				GUIControl control = window.GetControl(iControl);
				if (control != null && control.Label.Length > 0)
					Console.WriteLine("label {0} = {1}", iControl, control.Label.Replace("\n", "\n    "));
			}
			GUIImage image = window.GetControl(1000) as GUIImage;
			if (image != null && image.Visible)
				Console.WriteLine("image 1000 = {0}", image.FileName);
			GUIFilmstripControl filmstrip = window.GetControl(12) as GUIFilmstripControl;
			if (filmstrip != null && filmstrip.Visible)
				Console.WriteLine("filmstrip info image = {0}", filmstrip.InfoImageFileName);
			string strStars = "";
			// Star controls 25 to 29 that are visible are collected. If 25, 26 and 27 are visible,
			// this prints "stars shown: 25 26 27". The line is printed only when the window has
			// control 25.
			for (int iStar = 25; iStar <= 29; iStar++)
			{
				GUIControl star = window.GetControl(iStar);
				if (star != null && star.Visible)
					strStars += " " + iStar;
			}
			if (window.GetControl(25) != null)
				Console.WriteLine("stars shown:{0}", strStars.Length > 0 ? strStars : " none");
		}
	}
}
