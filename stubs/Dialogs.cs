// Stand-in of the host's dialogs (MediaPortal.Dialogs): they print to the console and read the
// answer from standard input, one line each, in place of the host's on-screen dialogs.
using System;
using System.Collections.Generic;
using MediaPortal.GUI.Library;

namespace MediaPortal.Dialogs
{
	public class GUIDialogOK : GUIWindow
	{
		private string mHeading = "";
		private SortedDictionary<int, string> mLines = new SortedDictionary<int, string>();

		public GUIDialogOK()
		{
			GetID = (int)Window.WINDOW_DIALOG_OK;
		}

		public void SetHeading(string strHeading)
		{
			mHeading = strHeading;
		}

		public void SetLine(int iLine, string strLine)
		{
			mLines[iLine] = strLine;
		}

		public void DoModal(int iParentId)
		{
			Console.WriteLine("[OK] {0}", mHeading);
			foreach (string strLine in mLines.Values)
				Console.WriteLine("[OK] {0}", strLine);
		}
	}

	/// <summary>
	/// Prints the numbered entries and reads the chosen number, 1-based; an empty or wrong line
	/// gives -1.
	/// </summary>
	public class GUIDialogMenu : GUIWindow
	{
		private List<string> mEntries = new List<string>();
		private int mSelectedId = -1;

		public GUIDialogMenu()
		{
			GetID = (int)Window.WINDOW_DIALOG_MENU;
		}

		public void Reset()
		{
			mEntries.Clear();
			mSelectedId = -1;
		}

		public void Add(string strEntry)
		{
			mEntries.Add(strEntry);
		}

		public int SelectedId
		{
			get { return mSelectedId; }
		}

		public void DoModal(int iParentId)
		{
			for (int i = 0; i < mEntries.Count; i++)
				Console.WriteLine("[menu] {0} {1}", i + 1, mEntries[i]);
			Console.WriteLine("[menu] number?");
			int iChoice;
			string strLine = Console.ReadLine();
			mSelectedId = int.TryParse(strLine, out iChoice) && iChoice >= 1 && iChoice <= mEntries.Count ? iChoice : -1;
		}
	}

	/// <summary>
	/// Reads the text, then the kind of search: 0 starts with, 1 contains, 2 ends with, 3 is. An
	/// empty text line cancels.
	/// </summary>
	public class VirtualKeyboard : GUIWindow
	{
		public string Text = "";
		public string Title = "";
		public int KindOfSearch;
		private bool mConfirmed;

		public VirtualKeyboard()
		{
			GetID = 10002;
		}

		public void Reset()
		{
			Text = "";
			KindOfSearch = 0;
			mConfirmed = false;
		}

		public bool IsConfirmed
		{
			get { return mConfirmed; }
		}

		public void DoModal(int iParentId)
		{
			Console.WriteLine("[keyboard] {0}: text? (now \"{1}\", empty cancels)", Title, Text);
			string strText = Console.ReadLine();
			mConfirmed = !string.IsNullOrEmpty(strText);
			if (!mConfirmed)
				return;
			Text = strText;
			Console.WriteLine("[keyboard] kind of search? 0 starts with, 1 contains, 2 ends with, 3 is");
			int.TryParse(Console.ReadLine(), out KindOfSearch);
		}
	}
}
