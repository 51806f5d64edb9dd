using System;
using System.Windows.Forms;
using MediaPortal.Dialogs;
using MediaPortal.GUI.Library;
using Action = MediaPortal.GUI.Library.Action;
using MediaPortal.Profile;

namespace GUIDVDs
{
	/// <summary>
	/// This window allows users to filter their DVD collection by Choice: genre/Actor/Date/Titles.
	/// </summary>
	/// 
	public class GUIDVDsFilter : GUIWindow
	{
		#region Enums
		private enum View
		{
			VIEW_AS_LIST = 0,
			VIEW_AS_ICONS = 1,
			VIEW_AS_LARGEICONS = 2
		}
		enum Controls
		{
			CONTROL_BTNVIEWASICONS = 2,
			CONTROL_BTNPREVIOUS=3,
			CONTROL_LIST = 10,
			CONTROL_THUMBS = 11,
            CONTROL_IMAGE = 1000,
            CONTROL_STAR1 = 25,
            CONTROL_STAR2 = 26,
            CONTROL_STAR3 = 27,
            CONTROL_STAR4 = 28,
            CONTROL_STAR5 = 29,
		} ; 
		#endregion
		#region Variables
		MapSettings _MapSettings = new MapSettings();
		private string Selitem = "";
		private string Filter = "";
		int t_Item = -1;
		#endregion
		#region Dll functions
		/// <summary>
		/// constructor.
		/// </summary>
		public GUIDVDsFilter()
		{
		}
		#endregion
		#region BaseWindow Members
		/// <summary>
		/// returns the window ID.
		/// </summary>
		public override int GetID
		{
			get { return 7910; }
			set { base.GetID = value; }
		}
		
		/// <summary>
		/// Plugin/Window is Initialized
		/// this function is called once to initialize the Plugin.
		/// </summary>
		public override bool Init()
		{
			// The skin file must define every control id in Controls, since later casts assume
			// those controls exist.
			return Load(GUIGraphicsContext.Skin + @"\mydvdsfilter.xml");
		}

        /// <summary>
        /// OnAction is called every display refresh intervall (user changeable by the MediaPortal skin).
        /// This way we can process events in real time.
        /// </summary>
		public override void OnAction(Action action)
		{
			//check for exit (means go to previous window).
			if (action.wID==Action.ActionType.ACTION_PREVIOUS_MENU)
			{
				GUIWindowManager.ShowPreviousWindow();
				return;
			}
			base.OnAction (action);
			// The hover details are refreshed after every action so they follow the item the
			// cursor is on.
			Sethover();
		}

        /// <summary>
        /// When a mouse button or remote clicks on a control, OnMessage is called by the internal process.
        /// This is the place where we can act on button events associated with controls.
        /// </summary>
		public override bool OnMessage(GUIMessage message)
		{
			switch (message.Message)
			{
				case GUIMessage.MessageType.GUI_MSG_WINDOW_INIT:
					base.OnMessage(message);
					// Items are loaded before the list is focused so the selection restored in
					// LoadTitles is in place. Each time the window opens it starts in list view,
					// with the thumbnails hidden.
					LoadTitles();
					_MapSettings.ViewAs=(int)View.VIEW_AS_LIST;
					GUIControl.SetControlLabel(GetID,(int)Controls.CONTROL_BTNVIEWASICONS,GUILocalizeStrings.Get(101));
					GUIControl.DisableControl(GetID,(int)Controls.CONTROL_THUMBS);
					GUIControl.HideControl(GetID,(int)Controls.CONTROL_THUMBS);
					GUIControl.EnableControl(GetID,(int)Controls.CONTROL_LIST);
					GUIControl.ShowControl(GetID,(int)Controls.CONTROL_LIST);
					GUIControl.FocusControl(GetID,(int)Controls.CONTROL_LIST);
					return true;
				case GUIMessage.MessageType.GUI_MSG_CLICKED:
					int iControl=message.SenderControlId;
					if (iControl==(int)Controls.CONTROL_BTNVIEWASICONS)
					{
						string strLine="";
						// The button cycles list, then icons, then large icons, then back to list.
						// Icons and large icons share the thumbnail panel and differ only by
						// ShowBigIcons.
						switch ((View)_MapSettings.ViewAs)
						{
							case View.VIEW_AS_LIST:
								_MapSettings.ViewAs=(int)View.VIEW_AS_ICONS;
								strLine=GUILocalizeStrings.Get(100);
								GUIControl.DisableControl(GetID,(int)Controls.CONTROL_LIST);
								GUIControl.HideControl(GetID,(int)Controls.CONTROL_LIST);
								GUIControl.EnableControl(GetID,(int)Controls.CONTROL_THUMBS);
								GUIControl.ShowControl(GetID,(int)Controls.CONTROL_THUMBS);
								GUIThumbnailPanel thumbs=(GUIThumbnailPanel)GetControl((int)Controls.CONTROL_THUMBS);
								thumbs.ShowBigIcons(false);
								break;

							case View.VIEW_AS_ICONS:
								_MapSettings.ViewAs=(int)View.VIEW_AS_LARGEICONS;
								strLine=GUILocalizeStrings.Get(417);
								GUIThumbnailPanel thumbLarge=(GUIThumbnailPanel)GetControl((int)Controls.CONTROL_THUMBS);
								thumbLarge.ShowBigIcons(true);
								break;

							case View.VIEW_AS_LARGEICONS:
								_MapSettings.ViewAs=(int)View.VIEW_AS_LIST;
								strLine=GUILocalizeStrings.Get(101);
								GUIControl.DisableControl(GetID,(int)Controls.CONTROL_THUMBS);
								GUIControl.HideControl(GetID,(int)Controls.CONTROL_THUMBS);
								GUIControl.EnableControl(GetID,(int)Controls.CONTROL_LIST);
								GUIControl.ShowControl(GetID,(int)Controls.CONTROL_LIST);
								break;
						}
						GUIControl.FocusControl(GetID,iControl);
						GUIControl.SetControlLabel(GetID,(int)Controls.CONTROL_BTNVIEWASICONS,strLine);
					}
					if (iControl==(int)Controls.CONTROL_BTNPREVIOUS)
					{
						GUIWindowManager.ShowPreviousWindow();
					}
					if (iControl==(int)Controls.CONTROL_LIST || iControl==(int)Controls.CONTROL_THUMBS)
					{
						// Sending ITEM_SELECTED to the clicked control makes it report its
						// selected index in msg.Param1.
						GUIMessage msg=new GUIMessage(GUIMessage.MessageType.GUI_MSG_ITEM_SELECTED,GetID,0,iControl,0,0,null);
						OnMessage(msg);
						
						int iItem=msg.Param1;
						int iAction=message.Param1;
						// Only a select action opens the detail screen. Other clicks on the list
						// just move the selection.
						if (iAction==(int)Action.ActionType.ACTION_SELECT_ITEM)
						{
							OnClick(iItem);
						}
					}
					break;
			}
			return base.OnMessage(message);
		} 

        /// <summary>
        /// This is where we load titles to the GUI list(GUIList or GUIThumbPanel)
        /// </summary>
		private void LoadTitles()
		{
            // The filter category and value are read on every window init, so a choice saved by
            // another screen takes effect when this one reopens.
            using (Settings xmlreader = new Settings("MyDVDs.xml")) // reading from MyDVDs.xml config file
            {
                Selitem = xmlreader.GetValue("myDVDs", "filter");
				Filter = xmlreader.GetValue("myDVDs", "filterid");
			}

            // Both views are cleared and then filled with the same items so switching views needs
            // no reload.
            GUIControl.ClearControl(GetID, (int)Controls.CONTROL_LIST);
            GUIControl.ClearControl(GetID, (int)Controls.CONTROL_THUMBS);

			DVD_DB _DVDdb = new DVD_DB();
			SQLite.NET.SQLiteResultSet _tbl = _DVDdb.GetTitles(Filter,Selitem,string.Empty);

			//Load items
			for (int i = 0; i < _tbl.Rows.Count; i++)
			{
                GUIListItem item = new GUIListItem();
                // Row field 1 is the title, 2 the second label and 3 the cover used for both
                // thumbnail sizes.
                item.Label = _tbl.GetField(i, 1).Replace("\"", "'");
                item.Label2 = _tbl.GetField(i, 2);
                item.ThumbnailImage = _tbl.GetField(i, 3);
                item.IconImageBig = _tbl.GetField(i, 3);
                GUIControl.AddListItemControl(GetID, (int)Controls.CONTROL_LIST, item);
                GUIControl.AddListItemControl(GetID, (int)Controls.CONTROL_THUMBS, item);
            } // end of for load

			// The remembered position is only restored when it is above 0. The first item is where
			// a new list starts anyway.
			if (t_Item > 0)
			{
				GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_LIST, t_Item);
				GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_THUMBS, t_Item);
			}

            // The count shows the number of rows returned for the current filter, and zero rows
            // give "0" plus the localized word.
            string strObjects = string.Format("{0} {1}", _tbl.Rows.Count, GUILocalizeStrings.Get(632));
            GUIPropertyManager.SetProperty("#itemcount", strObjects); 
            GUIPropertyManager.SetProperty("#filteritem", Selitem);

			Sethover();
		}// end of load

		/// <summary>
		/// put Item in properties
		/// </summary>
		private void Sethover()
		{
			DVD_DB _DVDdb = new DVD_DB();
			// List labels had double quotes turned into single quotes when loaded, so the change
			// is reversed here to match the stored title for the lookup.
			string Title = GUIPropertyManager.GetProperty("#selecteditem").Replace("'", "\"");
			// Hover is read by position: 0 slot, 1 cover image, 2 the value shown as #xmlf, 3
			// rating text. At least four entries are required.
			string[] Hover =_DVDdb.GetHover(Title);

			//Load Image
			string Slot = string.Format("{0} {1}", "Slot", Hover[0]);
			GUIPropertyManager.SetProperty("#slotnumber", Slot);

			GUIPropertyManager.SetProperty("#xmlf", Hover[2]);

			GUIImage imgx = (GUIImage)GetControl((int)Controls.CONTROL_IMAGE);
			// A full-white diffuse shows the cover with its own colours.
			imgx.ColourDiffuse = 0xffffffff;
			imgx.SetFileName(Hover[1]);

			//Disable Rating star
			GUIControl.HideControl(GetID, (int)Controls.CONTROL_STAR1);
			GUIControl.HideControl(GetID, (int)Controls.CONTROL_STAR2);
			GUIControl.HideControl(GetID, (int)Controls.CONTROL_STAR3);
			GUIControl.HideControl(GetID, (int)Controls.CONTROL_STAR4);
			GUIControl.HideControl(GetID, (int)Controls.CONTROL_STAR5);
			
			// Stars come from substring tests on the rating text, not a parsed number: "7.5"
			// contains "7." and shows four stars, and "10" shows five. The tests are not
			// exclusive, so text matching several bands shows the most stars any of them turns on.
			if (Hover[3].Contains("1.") || Hover[3].Contains("2."))
			{
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR1);
			}
			if (Hover[3].Contains("3.") || Hover[3].Contains("4."))
			{
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR1);
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR2);
			}
			if (Hover[3].Contains("5.") || Hover[3].Contains("6."))
			{
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR1);
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR2);
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR3);
			}
			if (Hover[3].Contains("7.") || Hover[3].Contains("8."))
			{
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR1);
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR2);
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR3);
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR4);
			}
			if (Hover[3].Contains("9.") || Hover[3].Contains("10"))
			{
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR1);
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR2);
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR3);
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR4);
				GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR5);
			}
		} // End of Sethover

      
		/// <summary>
		/// signals a dialog in list(list or thumbpanel)
		/// have been clicked, use in OnMessage
		/// </summary>
		/// <param name="iItem"></param>
		private void OnClick(int iItem)
		{
			GUIListItem item=GetSelectedItem();
			using(Settings xmlreader = new Settings("MyDVDs.xml"))
			{
				// The chosen title is written to MyDVDs.xml before the switch so the detail window
				// 7920 can read it as "selitem", with its double quotes back as LoadTitles found them.
				xmlreader.SetValue("myDVDs", "selitem", item.Label.Replace("'", "\""));
			}
			// The index is kept so the same item is reselected when this window is loaded again.
			t_Item = iItem;
			GUIWindowManager.ActivateWindow(7920);
		} // End of OnClick

		/// <summary>
		/// get the element selected in active show list/thumbs
		/// </summary>
		/// <returns></returns>
		private GUIListItem GetSelectedItem()
		{
			int iControl=(int)Controls.CONTROL_LIST;
			// Both thumbnail modes read from the thumbnail panel. Only list mode reads from the
			// list.
			if (_MapSettings.ViewAs!=(int)View.VIEW_AS_LIST) iControl=(int)Controls.CONTROL_THUMBS;
			GUIListItem item=GUIControl.GetSelectedListItem(GetID, iControl);
			return item;
		} // End of GetSelectedItem
		#endregion

		#region BaseWindow Members
		public class MapSettings
		{
			protected int _ViewAs;
			
			public MapSettings()
			{
				_ViewAs=(int)View.VIEW_AS_LIST;
			}

			#region
			public int ViewAs
			{
				get { return _ViewAs;}
				set{ _ViewAs=value;}
			}
			#endregion
		}
		#endregion
	}
}
