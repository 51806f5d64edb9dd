// Stand-in of the host's GUI library (MediaPortal.GUI.Library): not the host itself, only the
// members the plug-in calls, written from its calls so that its windows can run without the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace MediaPortal.GUI.Library
{
	/// <summary>
	/// Binds a window field to the skin control with this id when the skin file is loaded.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class SkinControlAttribute : Attribute
	{
		private int mID;

		public SkinControlAttribute(int id)
		{
			mID = id;
		}

		public int ID
		{
			get { return mID; }
		}
	}

	public class GUIWindow
	{
		public enum Window
		{
			WINDOW_HOME = 0,
			WINDOW_DIALOG_OK = 2001,
			WINDOW_DIALOG_MENU = 2002
		}

		private int mWindowId = -1;
		private List<GUIControl> mControls = new List<GUIControl>();

		public virtual int GetID
		{
			get { return mWindowId; }
			set { mWindowId = value; }
		}

		public virtual bool Init()
		{
			return true;
		}

		/// <summary>
		/// Reads the skin file and makes one control per &lt;control&gt; element from its type and
		/// id, then fills the fields marked with SkinControlAttribute.
		/// </summary>
		public bool Load(string strSkinFile)
		{
			string strFile = strSkinFile.Replace('\\', Path.DirectorySeparatorChar);
			if (!File.Exists(strFile))
			{
				Log.Error("skin file {0} not found", strFile);
				return false;
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(strFile);
			mControls.Clear();
			foreach (XmlNode node in doc.SelectNodes("//control"))
			{
				GUIControl control = MakeControl(node.SelectSingleNode("type").InnerText.Trim());
				control.GetID = int.Parse(node.SelectSingleNode("id").InnerText.Trim());
				mControls.Add(control);
			}
			for (Type type = GetType(); type != null; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object[] attributes = field.GetCustomAttributes(typeof(SkinControlAttribute), false);
					if (attributes.Length > 0)
						field.SetValue(this, GetControl(((SkinControlAttribute)attributes[0]).ID));
				}
			}
			return true;
		}

		private static GUIControl MakeControl(string strType)
		{
			switch (strType)
			{
				case "listcontrol": return new GUIListControl();
				case "thumbnailpanel": return new GUIThumbnailPanel();
				case "filmstrip": return new GUIFilmstripControl();
				case "sortbutton": return new GUISortButtonControl();
				case "image": return new GUIImage();
				default: return new GUIControl();
			}
		}

		public GUIControl GetControl(int iControlId)
		{
			foreach (GUIControl control in mControls)
			{
				if (control.GetID == iControlId)
					return control;
			}
			return null;
		}

		public virtual bool OnMessage(GUIMessage message)
		{
			switch (message.Message)
			{
				case GUIMessage.MessageType.GUI_MSG_WINDOW_INIT:
					OnPageLoad();
					return true;
				case GUIMessage.MessageType.GUI_MSG_ITEM_SELECTED:
					GUIListControl list = GetControl(message.TargetControlId) as GUIListControl;
					if (list != null)
						message.Param1 = list.SelectedListItemIndex;
					return true;
			}
			return false;
		}

		public virtual void OnAction(Action action)
		{
			if (action.wID == Action.ActionType.ACTION_CONTEXT_MENU)
				OnShowContextMenu();
		}

		protected virtual void OnPageLoad()
		{
		}

		protected virtual void OnShowContextMenu()
		{
		}
	}

	public class GUIControl
	{
		private int mControlId;
		private bool mVisible = true;
		private bool mEnabled = true;
		private bool mFocus = false;
		private string mLabel = "";

		public virtual int GetID
		{
			get { return mControlId; }
			set { mControlId = value; }
		}

		public bool Visible
		{
			get { return mVisible; }
			set { mVisible = value; }
		}

		public bool Enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public bool Focus
		{
			get { return mFocus; }
			set { mFocus = value; }
		}

		public string Label
		{
			get { return mLabel; }
			set { mLabel = value; }
		}

		private static GUIControl Find(int iWindowId, int iControlId)
		{
			GUIWindow window = GUIWindowManager.GetWindow(iWindowId);
			return window == null ? null : window.GetControl(iControlId);
		}

		public static void ShowControl(int iWindowId, int iControlId)
		{
			GUIControl control = Find(iWindowId, iControlId);
			if (control != null) control.Visible = true;
		}

		public static void HideControl(int iWindowId, int iControlId)
		{
			GUIControl control = Find(iWindowId, iControlId);
			if (control != null) control.Visible = false;
		}

		public static void EnableControl(int iWindowId, int iControlId)
		{
			GUIControl control = Find(iWindowId, iControlId);
			if (control != null) control.Enabled = true;
		}

		public static void DisableControl(int iWindowId, int iControlId)
		{
			GUIControl control = Find(iWindowId, iControlId);
			if (control != null) control.Enabled = false;
		}

		public static void FocusControl(int iWindowId, int iControlId)
		{
			GUIControl control = Find(iWindowId, iControlId);
			if (control != null) control.Focus = true;
		}

		public static void SetControlLabel(int iWindowId, int iControlId, string strLabel)
		{
			GUIControl control = Find(iWindowId, iControlId);
			if (control != null) control.Label = strLabel;
		}

		public static void ClearControl(int iWindowId, int iControlId)
		{
			GUIListControl list = Find(iWindowId, iControlId) as GUIListControl;
			if (list != null) list.Clear();
		}

		public static void AddListItemControl(int iWindowId, int iControlId, GUIListItem item)
		{
			GUIListControl list = Find(iWindowId, iControlId) as GUIListControl;
			if (list != null) list.Add(item);
		}

		public static void SelectItemControl(int iWindowId, int iControlId, int iItem)
		{
			GUIListControl list = Find(iWindowId, iControlId) as GUIListControl;
			if (list != null) list.SelectedListItemIndex = iItem;
		}

		public static GUIListItem GetSelectedListItem(int iWindowId, int iControlId)
		{
			GUIListControl list = Find(iWindowId, iControlId) as GUIListControl;
			return list == null ? null : list.SelectedListItem;
		}
	}

	public class GUIListItem
	{
		public string Label = "";
		public string Label2 = "";
		public string ThumbnailImage = "";
		public string IconImageBig = "";
	}

	/// <summary>
	/// A list of items with one selected. While it is visible it keeps the property #selecteditem
	/// equal to the selected item's label, as the host does for the list that has the cursor.
	/// </summary>
	public class GUIListControl : GUIControl
	{
		private List<GUIListItem> mItems = new List<GUIListItem>();
		private int mSelected = -1;

		public List<GUIListItem> ListItems
		{
			get { return mItems; }
		}

		public int SelectedListItemIndex
		{
			get { return mSelected; }
			set
			{
				if (value >= 0 && value < mItems.Count)
				{
					mSelected = value;
					Changed();
				}
			}
		}

		public GUIListItem SelectedListItem
		{
			get { return mSelected >= 0 ? mItems[mSelected] : null; }
		}

		public void Clear()
		{
			mItems.Clear();
			mSelected = -1;
			Changed();
		}

		public void Add(GUIListItem item)
		{
			mItems.Add(item);
			if (mSelected < 0)
				SelectedListItemIndex = 0;
		}

		public void Sort(IComparer<GUIListItem> comparer)
		{
			mItems.Sort(comparer);
			Changed();
		}

		private void Changed()
		{
			if (Visible)
				GUIPropertyManager.SetProperty("#selecteditem", SelectedListItem == null ? "" : SelectedListItem.Label);
		}
	}

	public class GUIThumbnailPanel : GUIListControl
	{
		public bool BigIcons;

		public void ShowBigIcons(bool bOnOff)
		{
			BigIcons = bOnOff;
		}
	}

	public class GUIFilmstripControl : GUIListControl
	{
		public string InfoImageFileName = "";
	}

	public delegate void SortEventHandler(object sender, SortEventArgs e);

	public class SortEventArgs : EventArgs
	{
		private SortOrder mOrder;

		public SortEventArgs(SortOrder order)
		{
			mOrder = order;
		}

		public SortOrder Order
		{
			get { return mOrder; }
		}
	}

	public class GUISortButtonControl : GUIControl
	{
		public int SelectedItem;

		public event SortEventHandler SortChanged;

		/// <summary>
		/// What the host does when the user turns the sort order on the button.
		/// </summary>
		public void RaiseSortChanged(SortOrder order)
		{
			if (SortChanged != null)
				SortChanged(this, new SortEventArgs(order));
		}
	}

	public class GUIImage : GUIControl
	{
		public long ColourDiffuse;
		public string FileName = "";

		public void SetFileName(string strFileName)
		{
			FileName = strFileName;
		}
	}

	public class GUIFacadeControl
	{
		public enum ViewMode
		{
			List
		}
	}

	public class GUIMessage
	{
		public enum MessageType
		{
			GUI_MSG_WINDOW_INIT,
			GUI_MSG_CLICKED,
			GUI_MSG_ITEM_SELECTED
		}

		public MessageType Message;
		public int TargetWindowId;
		public int SenderControlId;
		public int TargetControlId;
		public int Param1;

		/// <summary>
		/// This stub drops iParam2 and obj. MediaPortal's GUIMessage keeps them as Param2 and
		/// Object.
		/// </summary>
		public GUIMessage(MessageType message, int iWindowId, int iSenderId, int iControlId, int iParam1, int iParam2, object obj)
		{
			Message = message;
			TargetWindowId = iWindowId;
			SenderControlId = iSenderId;
			TargetControlId = iControlId;
			Param1 = iParam1;
		}
	}

	public class Action
	{
		public enum ActionType
		{
			ACTION_SELECT_ITEM,
			ACTION_PREVIOUS_MENU,
			ACTION_CONTEXT_MENU,
			ACTION_MOUSE_MOVE
		}

		public ActionType wID;

		public Action(ActionType actionType)
		{
			wID = actionType;
		}
	}

	/// <summary>
	/// Keeps the registered windows and which one is active. The host's own dialogs are
	/// registered here; an exception thrown by a window is logged and the host goes on.
	/// </summary>
	public class GUIWindowManager
	{
		private static Dictionary<int, GUIWindow> mWindows = new Dictionary<int, GUIWindow>();
		private static Stack<int> mHistory = new Stack<int>();
		private static int mActiveWindow = (int)GUIWindow.Window.WINDOW_HOME;

		static GUIWindowManager()
		{
			Add(new MediaPortal.Dialogs.GUIDialogOK());
			Add(new MediaPortal.Dialogs.GUIDialogMenu());
			Add(new MediaPortal.Dialogs.VirtualKeyboard());
		}

		public static void Add(GUIWindow window)
		{
			mWindows[window.GetID] = window;
		}

		public static GUIWindow GetWindow(int iWindowId)
		{
			GUIWindow window;
			return mWindows.TryGetValue(iWindowId, out window) ? window : null;
		}

		public static int ActiveWindow
		{
			get { return mActiveWindow; }
		}

		public static void ActivateWindow(int iWindowId)
		{
			mHistory.Push(mActiveWindow);
			Show(iWindowId);
		}

		public static void ShowPreviousWindow()
		{
			if (mHistory.Count > 0)
				Show(mHistory.Pop());
		}

		private static void Show(int iWindowId)
		{
			mActiveWindow = iWindowId;
			SendMessage(new GUIMessage(GUIMessage.MessageType.GUI_MSG_WINDOW_INIT, iWindowId, 0, 0, 0, 0, null));
		}

		public static void SendMessage(GUIMessage message)
		{
			GUIWindow window = GetWindow(message.TargetWindowId);
			if (window == null)
				return;
			try
			{
				window.OnMessage(message);
			}
			catch (Exception ex)
			{
				Failed(window, ex);
			}
		}

		public static void OnAction(Action action)
		{
			GUIWindow window = GetWindow(mActiveWindow);
			if (window == null)
				return;
			try
			{
				window.OnAction(action);
			}
			catch (Exception ex)
			{
				Failed(window, ex);
			}
		}

		private static void Failed(GUIWindow window, Exception ex)
		{
			Log.Error("window {0}: {1}", window.GetID, ex);
			Console.Error.WriteLine("window {0} failed: {1} (see the log)", window.GetID, ex.Message);
		}
	}

	public class GUIPropertyManager
	{
		private static Dictionary<string, string> mProperties = new Dictionary<string, string>();

		public static void SetProperty(string strTag, string strValue)
		{
			mProperties[strTag] = strValue;
		}

		public static string GetProperty(string strTag)
		{
			string strValue;
			return mProperties.TryGetValue(strTag, out strValue) ? strValue : "";
		}
	}

	/// <summary>
	/// Texts by id from the small strings file shipped inside this assembly; an unknown id gives "".
	/// </summary>
	public class GUILocalizeStrings
	{
		private static Dictionary<int, string> mStrings;

		public static string Get(int iId)
		{
			if (mStrings == null)
			{
				mStrings = new Dictionary<int, string>();
				XmlDocument doc = new XmlDocument();
				doc.Load(typeof(GUILocalizeStrings).Assembly.GetManifestResourceStream("strings.xml"));
				foreach (XmlNode node in doc.SelectNodes("//string"))
					mStrings[int.Parse(node.Attributes["id"].Value)] = node.InnerText;
			}
			string strText;
			return mStrings.TryGetValue(iId, out strText) ? strText : "";
		}
	}

	public class GUIGraphicsContext
	{
		public static string Skin = @"skin\mce";
	}

	public class Log
	{
		private const string FileName = "MediaPortal.log";

		private static void Write(string strLevel, string strFormat, object[] arg)
		{
			File.AppendAllText(FileName, string.Format("{0:yyyy-MM-dd HH:mm:ss} [{1}] {2}\n", DateTime.Now, strLevel, string.Format(strFormat, arg)));
		}

		public static void Info(string strFormat, params object[] arg)
		{
			Write("Info", strFormat, arg);
		}

		public static void Debug(string strFormat, params object[] arg)
		{
			Write("Debug", strFormat, arg);
		}

		public static void Error(string strFormat, params object[] arg)
		{
			Write("Error", strFormat, arg);
		}
	}

	public interface ISetupForm
	{
		string PluginName();
		string Description();
		string Author();
		void ShowPlugin();
		bool CanEnable();
		bool DefaultEnabled();
		bool HasSetup();
		int GetWindowId();
		bool GetHome(out string strButtonText, out string strButtonImage, out string strButtonImageFocus, out string strPictureImage);
	}

	public interface IShowPlugin
	{
		bool ShowDefaultHome();
	}
}
