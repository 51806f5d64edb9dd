/*
 * A MediaPortal window that browses a DVD catalogue by title, genre, year, director or actor and
 * plays the chosen title. The current category in s_BtnType picks which loader Check_Type runs.
 * Each loader queries DVD_DB, fills the list controls and ends with Sethover, which publishes the
 * focused item's label as the "#selecteditem" property. OnPlay and the per-category branches of
 * Sethover read that property back, so Sethover has to run after every reload or focus change. A
 * click saves the choice to MyDVDs.xml and opens a details or titles window; the context menu sets
 * a text filter or picks the title rows' second label, which also drives sorting through Compare.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MediaPortal;
using MediaPortal.GUI.Library;
using MediaPortal.Dialogs;
using SQLite.NET;
using MediaPortal.Profile;
using MediaPortal.Player;
using MediaPortal.Util;
using MyDVD;

namespace GUIDVDs
{
  /// <summary>
  /// The window also serves as the list comparer for sorting, as the home-screen plugin entry and
  /// as the setup entry, so one instance holds both the browsing state and the plugin metadata.
  /// </summary>
  public class GUIDVDs : GUIWindow, System.Collections.Generic.IComparer<GUIListItem>, IShowPlugin, ISetupForm
  {
    /// <summary>
    /// Holds the current display mode as a View value cast to int; a new instance starts in list
    /// view.
    /// </summary>
    public class MapSettings 
		{
			protected int _ViewAs;

			public MapSettings()
			{				
				_ViewAs = (int)View.VIEW_AS_LIST;
			}

      public int ViewAs
			{
				get { return _ViewAs; }
        set { _ViewAs = value; }
			}
    };

    #region constructor
    
    public GUIDVDs()
    {
    }

    #endregion

    #region overrides

    #region AboutInterface
    public string PluginName() { return "My DVDs"; }
    public string Description() { return "A DVD Catalog plugin. Ver: 1.03"; }
    public string Author() { return "Sam Carter & Lee Morgan"; }

    /// <summary>
    /// Opens the MyDVDs form modally, which the plugin manager shows as the setup dialog.
    /// </summary>
    public void ShowPlugin()
    {
      MyDVDs menu = new MyDVDs();
      menu.ShowDialog();
    }

    public bool ShowDefaultHome() { return true; }

    public bool DefaultEnabled() { return false; }
    public bool CanEnable() {return true;}
    public bool HasSetup() { return true; }

    public int GetWindowId()
    {
      return WINDOW_MYDVDS;
    }

    /// <summary>
    /// The button text comes from localized string 50 and falls back to "My DVDs" when that lookup
    /// is empty; only the hover picture is set, and both button images stay empty.
    /// </summary>
    public bool GetHome(out string strButtonText, out string strButtonImage,
                     out string strButtonImageFocus, out string strPictureImage)
    {
      strButtonText = GUILocalizeStrings.Get(50);
      if (string.IsNullOrEmpty(strButtonText))
        strButtonText = "My DVDs";

      strButtonImage = "";
      strButtonImageFocus = "";
      strPictureImage = "hover_dvdstack.png";
      return true;      
    }
    #endregion

    /// <summary>
    /// Window ids: this browser, the single-title details window, the filtered titles window opened
    /// for a category row, and the virtual keyboard used to enter the filter.
    /// </summary>
    private const int WINDOW_MYDVDS = 7999;
    private const int WINDOW_MYDVDSDETAILS = 7920;
    private const int WINDOW_MYDVDSTITLES = 7910;
    private const int WINDOW_VIRTUAL_KEYBOARD = 10002;

    /// <summary>
    /// Skin control ids, which must match the ids used in mydvds.xml; the star ids 25 to 29 are
    /// shown in sequence to draw a rating.
    /// </summary>
    enum Controls
    {
      CONTROL_BTNVIEWASICONS = 2,
      CONTROL_BTNPLAY = 6,
      CONTROL_BTNSCAN = 66,
      CONTROL_BTNTYPE = 3,
      CONTROL_BTNSORTBY = 4,
      CONTROL_LIST = 10,
      CONTROL_THUMBS = 11,
      CONTROL_FILM = 12,
      CONTROL_IMAGE = 1000,
      CONTROL_STAR1 = 25,
      CONTROL_STAR2 = 26,
      CONTROL_STAR3 = 27,
      CONTROL_STAR4 = 28,
      CONTROL_STAR5 = 29
    }

    /// <summary>
    /// The attribute binds each field to the skin control with that id when the skin is loaded, so
    /// these fields are null until Init has loaded mydvds.xml.
    /// </summary>
    [SkinControlAttribute((int)Controls.CONTROL_BTNSORTBY)]     protected GUISortButtonControl btnSortBy=null;
    [SkinControlAttribute((int)Controls.CONTROL_LIST)]          protected GUIListControl listView=null;
    [SkinControlAttribute((int)Controls.CONTROL_FILM)]          protected GUIFilmstripControl  filmstrip=null;

    /// <summary>
    /// The category of the last clicked row, as a Types value; it stays -1 until OnClick has run.
    /// </summary>
    public int Filter { get { return FilterType; } }

    enum View
		{
			VIEW_AS_LIST=0,
			VIEW_AS_ICONS=1,
			VIEW_AS_LARGEICONS=2,
			VIEW_AS_FILMSTRIP=3
		};

    enum Types
    {
      /// <summary>
      /// These values equal the dialog position minus one in GetView and also index the five
      /// category loaders in Check_Type.
      /// </summary>
      TYPE_TITLES = 0,
      TYPE_GENRES = 1,
      TYPE_YEARS = 2,
      TYPE_DIRECTORS = 3,
      TYPE_ACTORS = 4
    }

    // The Info menu's 1-based positions give the second label of a title row.
    enum Label
    {
      TITLE = 0,
      SLOTN = 1,
      GENRE = 2,
      YEARS = 3,
      RATING = 4
    }

    // Columns of the dvd table.
    enum STitle
    {
      TITLE = 1,
      SLOT = 2,
      COVER = 3,
      RATING = 5
    }

    // Positions in DVD_DB.GetInfo.
    enum SInfo
    {
      INFO_YEAR = 1,
      INFO_GENRE = 2
    }

    // 1-based positions in the context menu.
    enum Dialog
    {
      FILTER = 1,
      INFO = 2
    }

    // The virtual keyboard's kinds of search.
    enum Search
    {
      STARTS = 0,
      CONTAINS = 1,
      ENDSWITH = 2,
      EQUALS = 3
    }
    /// <summary>
    /// Set from s_BtnType in OnClick; -1 means no row has been opened yet.
    /// </summary>
    protected int FilterType = -1;
    /// <summary>
    /// Read by Compare; SortChanged sets it from the sort button, and it stays false until the
    /// first change.
    /// </summary>
    public bool _SortAscending;
    private MapSettings _MapSettings = new MapSettings();
    /// <summary>
    /// The current category as a Types value; it starts at 0, so the window opens on titles.
    /// </summary>
    private int s_BtnType;
    /// <summary>
    /// Last clicked index per category (titles, genres, years, directors, actors), restored by the
    /// matching loader; -1 means none.
    /// </summary>
    private int t_Item = -1;
    private int g_Item = -1;
    private int y_Item = -1;
    private int d_Item = -1;
    private int a_Item = -1;
    /// <summary>
    /// The filter text passed to every query, with "%" wildcards added by GetUserInputString; it is
    /// cleared on window init and on each category change.
    /// </summary>
    private string strFilterString = string.Empty;
    
    /// <summary>
    /// The getter always returns WINDOW_MYDVDS no matter what was assigned, so this window keeps
    /// its fixed id.
    /// </summary>
    public override int GetID
    {
      get
      {
        return WINDOW_MYDVDS;
      }
      set
      {
        base.GetID = value;
      }
    }

    /// <summary>
    /// Builds the window from mydvds.xml in the active skin folder; the result says whether loading
    /// succeeded.
    /// </summary>
    public override bool Init()
    {
      return Load(GUIGraphicsContext.Skin + @"\mydvds.xml");
    }

    /// <summary>
    /// Back goes straight to the home window without the base handling. Any other action runs the
    /// base handler first, so focus has moved before Sethover reads the new selection.
    /// </summary>
    public override void OnAction(MediaPortal.GUI.Library.Action action)
    {
      if (action.wID == MediaPortal.GUI.Library.Action.ActionType.ACTION_PREVIOUS_MENU)
      {
        GUIWindowManager.ActivateWindow((int)GUIWindow.Window.WINDOW_HOME);
        return;
      }
      base.OnAction(action);
      Sethover();
    }

    /// <summary>
    /// Chooses the second label of title rows and also the sort key in Compare; it starts as the
    /// slot number.
    /// </summary>
    private int infoType = (int)Label.SLOTN;
    public override bool OnMessage(GUIMessage message)
    {
      switch (message.Message)
      {
        // Each time the window opens, the filter is dropped and the current category and view are
        // reloaded from the database.
        case GUIMessage.MessageType.GUI_MSG_WINDOW_INIT:
          {
            base.OnMessage(message);

            strFilterString = string.Empty;
            Check_Type();
            Sethover();

            return true;
          }
        case GUIMessage.MessageType.GUI_MSG_CLICKED:
          {
            // The checks below are separate ifs and not else-ifs, but each tests one control id,
            // so only one branch can run per click.
            int iControl = message.SenderControlId;
            //setup sort button
            if (iControl == (int)Controls.CONTROL_BTNSORTBY)
            {
              OnSort();
            }
            //setup play button
            if (iControl == (int)Controls.CONTROL_BTNPLAY)
            {
              OnPlay();
            }
            //setup scan button
            if (iControl == (int)Controls.CONTROL_BTNSCAN)
            {
              // The import may change the catalogue, so the current category is reloaded and the
              // hover refreshed afterwards.
              OnScan();
              Check_Type();
              Sethover();
            }
            //btnviewasicons
            if (iControl == (int)Controls.CONTROL_BTNVIEWASICONS && s_BtnType == (int)Types.TYPE_TITLES)
            {
              string strLine = "";
              switch ((View)_MapSettings.ViewAs)
              {
                case View.VIEW_AS_LIST:
                  {
                    // Moving from list to icons swaps the list control for the thumbnail panel;
                    // the list-to-icons step is the only one that hides the list, because
                    // filmstrip already hid it when it came from large icons.
                    _MapSettings.ViewAs = (int)View.VIEW_AS_ICONS;
                    strLine = GUILocalizeStrings.Get(100);
                    GUIControl.DisableControl(GetID, (int)Controls.CONTROL_LIST);
                    GUIControl.HideControl(GetID, (int)Controls.CONTROL_LIST);
                    GUIControl.EnableControl(GetID, (int)Controls.CONTROL_THUMBS);
                    GUIControl.ShowControl(GetID, (int)Controls.CONTROL_THUMBS);
                    GUIThumbnailPanel thumbpanel_list = (GUIThumbnailPanel)GetControl((int)Controls.CONTROL_THUMBS);
                    thumbpanel_list.ShowBigIcons(false);
                  }
                  break;

                case View.VIEW_AS_ICONS:
                  {
                    // Icons and large icons share the thumbnail panel, so only its icon size
                    // changes here.
                    _MapSettings.ViewAs = (int)View.VIEW_AS_LARGEICONS;
                    strLine = GUILocalizeStrings.Get(417);
                    GUIThumbnailPanel thumbpanel = (GUIThumbnailPanel)GetControl((int)Controls.CONTROL_THUMBS);
                    thumbpanel.ShowBigIcons(true);
                  }
                  break;

                case View.VIEW_AS_LARGEICONS:
                  {
                    _MapSettings.ViewAs = (int)View.VIEW_AS_FILMSTRIP;
                    strLine = GUILocalizeStrings.Get(733);
                    GUIControl.DisableControl(GetID, (int)Controls.CONTROL_LIST);
                    GUIControl.HideControl(GetID, (int)Controls.CONTROL_LIST);
                    GUIControl.DisableControl(GetID, (int)Controls.CONTROL_THUMBS);
                    GUIControl.HideControl(GetID, (int)Controls.CONTROL_THUMBS);
                    GUIControl.EnableControl(GetID, (int)Controls.CONTROL_FILM);
                    GUIControl.ShowControl(GetID, (int)Controls.CONTROL_FILM);
                  }
                  break;

                case View.VIEW_AS_FILMSTRIP:
                  {
                    _MapSettings.ViewAs = (int)View.VIEW_AS_LIST;
                    strLine = GUILocalizeStrings.Get(101);
                    GUIControl.DisableControl(GetID, (int)Controls.CONTROL_THUMBS);
                    GUIControl.HideControl(GetID, (int)Controls.CONTROL_THUMBS);
                    GUIControl.DisableControl(GetID, (int)Controls.CONTROL_FILM);
                    GUIControl.HideControl(GetID, (int)Controls.CONTROL_FILM);
                    GUIControl.EnableControl(GetID, (int)Controls.CONTROL_LIST);
                    GUIControl.ShowControl(GetID, (int)Controls.CONTROL_LIST);
                  }
                  break;

              }
              GUIControl.FocusControl(GetID, iControl);
              GUIControl.SetControlLabel(GetID, (int)Controls.CONTROL_BTNVIEWASICONS, strLine);
            }

            //setup type button
            if (iControl == (int)Controls.CONTROL_BTNTYPE)
            {
              // The item-selected message is sent to this window before the category dialog opens;
              // its result is not used.
              GUIMessage msg = new GUIMessage(GUIMessage.MessageType.GUI_MSG_ITEM_SELECTED, GetID, 0, iControl, 0, 0, null);
              OnMessage(msg);

              s_BtnType = GetView();
              // Only titles support the icon and filmstrip views, so choosing any other category
              // forces list view and resets the view button's label.
              if (s_BtnType == (int)Types.TYPE_GENRES || s_BtnType == (int)Types.TYPE_YEARS ||
                  s_BtnType == (int)Types.TYPE_DIRECTORS || s_BtnType == (int)Types.TYPE_ACTORS)
              {
                //reset to list
                _MapSettings.ViewAs = (int)View.VIEW_AS_LIST;
                string strLine = GUILocalizeStrings.Get(101);
                GUIControl.DisableControl(GetID, (int)Controls.CONTROL_THUMBS);
                GUIControl.HideControl(GetID, (int)Controls.CONTROL_THUMBS);
                GUIControl.DisableControl(GetID, (int)Controls.CONTROL_FILM);
                GUIControl.HideControl(GetID, (int)Controls.CONTROL_FILM);
                GUIControl.EnableControl(GetID, (int)Controls.CONTROL_LIST);
                GUIControl.ShowControl(GetID, (int)Controls.CONTROL_LIST);
                GUIControl.FocusControl(GetID, iControl);
                GUIControl.SetControlLabel(GetID, (int)Controls.CONTROL_BTNVIEWASICONS, strLine);
              }

              // A filter typed for one category would not suit another, so it is cleared before
              // the new category loads.
              strFilterString = string.Empty;
              Check_Type();
            }
            
            //setup item click
            if (iControl == (int)Controls.CONTROL_LIST ||
                iControl == (int)Controls.CONTROL_THUMBS ||
                iControl == (int)Controls.CONTROL_FILM)
            {
              //Selected Item
              GUIMessage msg = new GUIMessage(GUIMessage.MessageType.GUI_MSG_ITEM_SELECTED, GetID, 0, iControl, 0, 0, null);
              OnMessage(msg);
                        
              int iItem = msg.Param1;

              //Check Click
              int iActionType = message.Param1;
              if (iActionType == (int)MediaPortal.GUI.Library.Action.ActionType.ACTION_SELECT_ITEM)
              {
                OnClick(iItem);
              }
            }
            break;
          }
      }
      return base.OnMessage(message);
    }

    /// <summary>
    /// Runs the loader for s_BtnType. Play is shown only for titles, because the other categories
    /// list groups and not playable discs.
    /// </summary>
    public void Check_Type()
    {
      switch (s_BtnType)
      {
        //TITLE
        case (int)Types.TYPE_TITLES:
          GUIControl.ShowControl(GetID, (int)Controls.CONTROL_BTNPLAY);
          LoadAllTitles();

          // In list view the other two title controls are disabled as well as hidden, so focus
          // cannot land on them; the icon and filmstrip views are left as the view button set
          // them.
          if (_MapSettings.ViewAs == (int)View.VIEW_AS_LIST)
          {
            GUIControl.DisableControl(GetID, (int)Controls.CONTROL_THUMBS);
            GUIControl.HideControl(GetID, (int)Controls.CONTROL_THUMBS);
            GUIControl.DisableControl(GetID, (int)Controls.CONTROL_FILM);
            GUIControl.HideControl(GetID, (int)Controls.CONTROL_FILM);
            GUIControl.EnableControl(GetID, (int)Controls.CONTROL_LIST);
            GUIControl.ShowControl(GetID, (int)Controls.CONTROL_LIST);
            GUIControl.FocusControl(GetID, (int)Controls.CONTROL_LIST);
          }
          break;
        //GENRES
        case (int)Types.TYPE_GENRES:
          GUIControl.HideControl(GetID, (int)Controls.CONTROL_BTNPLAY);
          LoadAllGenres();
          break;
        //YEARS
        case (int)Types.TYPE_YEARS:
          GUIControl.HideControl(GetID, (int)Controls.CONTROL_BTNPLAY);
          LoadAllYears();
          break;
        //DIRECTORS
        case (int)Types.TYPE_DIRECTORS:
          GUIControl.HideControl(GetID, (int)Controls.CONTROL_BTNPLAY);
          LoadAllDirectors();
          break;
        //ACTORS
        case (int)Types.TYPE_ACTORS:
          GUIControl.HideControl(GetID, (int)Controls.CONTROL_BTNPLAY);
          LoadAllActors();
          break;
      }
    }

    /// <summary>
    /// Fills all three title controls from the same items, so switching view later needs no reload.
    /// </summary>
    private void LoadAllTitles()
    {
      GUIControl.ClearControl(GetID, (int)Controls.CONTROL_LIST);
      GUIControl.ClearControl(GetID, (int)Controls.CONTROL_THUMBS);
      GUIControl.ClearControl(GetID, (int)Controls.CONTROL_FILM);

      DVD_DB dvddb = new DVD_DB();

      SQLiteResultSet set;
      // The stored filter string is passed as the last argument; an empty filter is what init and
      // a category change leave behind.
      set = dvddb.GetTitles("0",  "All", strFilterString);

      for (int i = 0; i < set.Rows.Count; i++)
      {
        GUIListItem item = new GUIListItem();
        item.Label = set.GetField(i, (int)STitle.TITLE);
        // GetInfo runs once for each row; its result is used only when the second label is genre
        // or year.
        string[] strInfo = dvddb.GetInfo(set.GetField(i, (int)STitle.TITLE));
        
        // A TITLE infoType matches none of these branches and leaves Label2 unset; OnSort maps
        // TITLE to SLOTN so it never reaches here from sorting.
        if (infoType == (int)Label.SLOTN)
        {
          item.Label2 = set.GetField(i, (int)STitle.SLOT);
        }
        else if (infoType == (int)Label.GENRE)
        {
          item.Label2 = strInfo[(int)SInfo.INFO_GENRE];
        }
        else if (infoType == (int)Label.YEARS)
        {
          item.Label2 = strInfo[(int)SInfo.INFO_YEAR];
        }
        else if (infoType == (int)Label.RATING)
        {
          item.Label2 = set.GetField(i, (int)STitle.RATING);
        }
        
        // The cover path feeds both the small thumbnail and the large icon, so icon and filmstrip
        // views show the same picture.
        item.ThumbnailImage = set.GetField(i, (int)STitle.COVER);
        item.IconImageBig = set.GetField(i, (int)STitle.COVER);
        GUIControl.AddListItemControl(GetID, (int)Controls.CONTROL_LIST, item);
        GUIControl.AddListItemControl(GetID, (int)Controls.CONTROL_THUMBS, item);
        GUIControl.AddListItemControl(GetID, (int)Controls.CONTROL_FILM, item);
      }

      //restore item selection
      if (t_Item > 0)
      {
        GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_LIST, t_Item);
        GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_THUMBS, t_Item);
        GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_FILM, t_Item);
      }

      // For example, 42 rows give "42" followed by localized string 632 in #itemcount.
      string strObjects = string.Format("{0} {1}", set.Rows.Count, GUILocalizeStrings.Get(632));
      GUIPropertyManager.SetProperty("#itemcount", strObjects);

      Sethover();
    }

    //Years
    private void LoadAllYears()
    {
      // Only the list control is filled, because any category other than titles is always shown as
      // a list.
      GUIControl.ClearControl(GetID, (int)Controls.CONTROL_LIST);

      DVD_DB dvddb = new DVD_DB();
      SQLiteResultSet set;
      set = dvddb.GetYears(strFilterString);
      
      for (int i = 0; i < set.Rows.Count; i++)
      {
        GUIListItem item = new GUIListItem();
        item.Label = set.GetField(i, 1);
        item.Label2 = dvddb.YearCount(set.GetField(i, 0));
        GUIControl.AddListItemControl(GetID, (int)Controls.CONTROL_LIST, item);
      }
      //restore item selection
      if (y_Item > 0)
      {
        GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_LIST, y_Item);
      }

      string strObjects = string.Format("{0} {1}", set.Rows.Count, GUILocalizeStrings.Get(632));
      GUIPropertyManager.SetProperty("#itemcount", strObjects);

      Sethover();
    }

    //Genres
    private void LoadAllGenres()
    {
      GUIControl.ClearControl(GetID, (int)Controls.CONTROL_LIST);

      DVD_DB dvddb = new DVD_DB();
      SQLiteResultSet set;
      set = dvddb.GetGenres(strFilterString);
      
      for (int i = 0; i < set.Rows.Count; i++)
      {
        GUIListItem item = new GUIListItem();
        item.Label = set.GetField(i, 1);
        item.Label2 = dvddb.GenreCount(set.GetField(i, 0));
        GUIControl.AddListItemControl(GetID, (int)Controls.CONTROL_LIST, item);
      }

      //restore item selection
      if (g_Item > 0)
      {
        GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_LIST, g_Item);
      }

      string strObjects = string.Format("{0} {1}", set.Rows.Count, GUILocalizeStrings.Get(632));
      GUIPropertyManager.SetProperty("#itemcount", strObjects);

      Sethover();
    }

    //Directors
    private void LoadAllDirectors()
    {
      GUIControl.ClearControl(GetID, (int)Controls.CONTROL_LIST);

      DVD_DB dvddb = new DVD_DB();
      SQLiteResultSet set;
      set = dvddb.GetDirectors(strFilterString);

      for (int i = 0; i < set.Rows.Count; i++)
      {
        GUIListItem item = new GUIListItem();
        item.Label = set.GetField(i, 1);
        item.Label2 = dvddb.DirectorCount(set.GetField(i, 0));
        GUIControl.AddListItemControl(GetID, (int)Controls.CONTROL_LIST, item);
      }

      //restore item selection
      if (d_Item > 0)
      {
        GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_LIST, d_Item);
      }

      string strObjects = string.Format("{0} {1}", set.Rows.Count, GUILocalizeStrings.Get(632));
      GUIPropertyManager.SetProperty("#itemcount", strObjects);

      Sethover();
    }

    //Actors
    private void LoadAllActors()
    {
      GUIControl.ClearControl(GetID, (int)Controls.CONTROL_LIST);

      DVD_DB dvddb = new DVD_DB();
      SQLiteResultSet set;
      set = dvddb.GetActors(strFilterString);

      for (int i = 0; i < set.Rows.Count; i++)
      {
        GUIListItem item = new GUIListItem();
        item.Label = set.GetField(i, 1);
        item.Label2 = dvddb.ActorCount(set.GetField(i, 0));
        GUIControl.AddListItemControl(GetID, (int)Controls.CONTROL_LIST, item);
      }
      //restore item selection
      if (a_Item > 0)
      {
        GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_LIST, a_Item);
      }

      string strObjects = string.Format("{0} {1}", set.Rows.Count, GUILocalizeStrings.Get(632));
      GUIPropertyManager.SetProperty("#itemcount", strObjects);

      Sethover();
    }

    /// <summary>
    /// Refreshes the hover panel for the focused row: "#selecteditem", slot text, cover image and
    /// rating stars.
    /// </summary>
    private void Sethover()
    {
      DVD_DB dvddb = new DVD_DB();
      string strCurrentFile, strPicture;
      GUIListItem itemHover = GetSelectedItem();
      // An empty list has no selected item, and then the hover shows nothing.
      GUIPropertyManager.SetProperty("#selecteditem", itemHover == null ? "" : itemHover.Label);

      GUIImage image = (GUIImage)GetControl((int)Controls.CONTROL_IMAGE);
      // All five stars are hidden first, so only the stars for the current rating show and nothing
      // is left from the previous row.
      GUIControl.HideControl(GetID, (int)Controls.CONTROL_STAR1);
      GUIControl.HideControl(GetID, (int)Controls.CONTROL_STAR2);
      GUIControl.HideControl(GetID, (int)Controls.CONTROL_STAR3);
      GUIControl.HideControl(GetID, (int)Controls.CONTROL_STAR4);
      GUIControl.HideControl(GetID, (int)Controls.CONTROL_STAR5);
      switch (s_BtnType)
      {
        case (int)Types.TYPE_TITLES:
          {
            string itemHoverLabel = GUIPropertyManager.GetProperty("#selecteditem");
            // The hover data is read by position: 0 slot, 1 cover path, 2 the value for "#xmlf", 3
            // rating text.
            string[] strHover = dvddb.GetHover(itemHoverLabel);

            // For example, slot 12 gives "Slot  12", since the format adds a space after the
            // literal's own trailing space.
            string strSlot = string.Format("{0} {1}", "Slot ", strHover[0]);
            GUIPropertyManager.SetProperty("#slotnumber", strSlot);
            GUIPropertyManager.SetProperty("#xmlf", strHover[2]);

            image.ColourDiffuse = 0xffffffff;
            Log.Info("Load thurmbnail from :{0}", strHover[1]);
            if ((int)View.VIEW_AS_FILMSTRIP == _MapSettings.ViewAs)
            {
              GUIControl.HideControl(GetID, (int)Controls.CONTROL_IMAGE);
              // In filmstrip view the separate image is hidden and the cover goes to the
              // filmstrip's own info image. In both cases a doubled backquote in the stored path
              // is turned back into a double quote.
              filmstrip.InfoImageFileName = strHover[1].Replace(@"``", "\"");
            }
            else
            {
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_IMAGE);
              image.SetFileName(strHover[1].Replace(@"``", "\""));
            }

            // The checks match rating text by its leading digit and a dot, two points per star:
            // "7.3" matches "7." and shows stars 1 to 4, and "10" shows all five. Text that
            // matches none of them, such as "0.5", leaves every star hidden.
            if (strHover[3].Contains("1.") || strHover[3].Contains("2."))
            {
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR1);
            }

            if (strHover[3].Contains("3.") || strHover[3].Contains("4."))
            {
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR1);
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR2);
            }

            if (strHover[3].Contains("5.") || strHover[3].Contains("6."))
            {
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR1);
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR2);
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR3);
            }

            if (strHover[3].Contains("7.") || strHover[3].Contains("8."))
            {
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR1);
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR2);
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR3);
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR4);
            }
            if (strHover[3].Contains("9.") || strHover[3].Contains("10"))
            {
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR1);
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR2);
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR3);
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR4);
              GUIControl.ShowControl(GetID, (int)Controls.CONTROL_STAR5);
            }
          }
          break;
        // Genre and year rows have no picture of their own, so the stack image is shown and the
        // slot and #xmlf properties are cleared.
        case (int)Types.TYPE_GENRES:
          GUIPropertyManager.SetProperty("#slotnumber", "");
          GUIPropertyManager.SetProperty("#xmlf", "");
          image.ColourDiffuse = 0xffffffff;
          image.SetFileName(@"skin\mce\Media\hover_dvdstack.png");
          break;
        case (int)Types.TYPE_YEARS:
          GUIPropertyManager.SetProperty("#slotnumber", "");
          GUIPropertyManager.SetProperty("#xmlf", "");
          image.ColourDiffuse = 0xffffffff;
          image.SetFileName(@"skin\mce\Media\hover_dvdstack.png");
          break;
        case (int)Types.TYPE_DIRECTORS:
          GUIPropertyManager.SetProperty("#slotnumber", "");
          GUIPropertyManager.SetProperty("#xmlf", "");
          image.ColourDiffuse = 0xffffffff;
          // Director and actor rows look up a cover-art image named after the selected label and
          // fall back to the stack image when no such file exists.
          GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_LIST, listView.SelectedListItemIndex);
          strCurrentFile = GUIPropertyManager.GetProperty("#selecteditem");
          strPicture = Utils.GetCoverArtName(Thumbs.MovieActors, strCurrentFile);
          if (System.IO.File.Exists(strPicture))
          {
            image.SetFileName(strPicture);
          }
          else
          {
            image.SetFileName(@"skin\mce\Media\hover_dvdstack.png");
          }
          break;
        case (int)Types.TYPE_ACTORS:
          GUIPropertyManager.SetProperty("#slotnumber", "");
          GUIPropertyManager.SetProperty("#xmlf", "");
          image.ColourDiffuse = 0xffffffff;
          GUIControl.SelectItemControl(GetID, (int)Controls.CONTROL_LIST, listView.SelectedListItemIndex);
          strCurrentFile = GUIPropertyManager.GetProperty("#selecteditem");
          strPicture = Utils.GetCoverArtName(Thumbs.MovieActors, strCurrentFile);
          if (System.IO.File.Exists(strPicture))
          {
            image.SetFileName(strPicture);
          }
          else
          {
            image.SetFileName(@"skin\mce\Media\hover_dvdstack.png");
          }
          break;
      }
    }

    /// <summary>
    /// Records the current category as the filter kind before anything else, so FilterType is set
    /// even when no row is selected.
    /// </summary>
    private void OnClick(int iItem)
    {
      FilterType = s_BtnType;
      GUIListItem item = GetSelectedItem();
      if (item == null)
        return;
      // The label and category are written to MyDVDs.xml as "selitem", "filter" and "filterid"
      // before the next window is activated. Disposing the settings object ends the using block.
      using (MediaPortal.Profile.Settings xmlreader = new MediaPortal.Profile.Settings("MyDVDs.xml"))
			{
        xmlreader.SetValue("myDVDs", "selitem", item.Label);
        xmlreader.SetValue("myDVDs", "filter", item.Label);
        xmlreader.SetValue("myDVDs", "filterid", FilterType.ToString());
			}
      switch (FilterType)
      {
        // The clicked index is kept for the current category so its loader can restore the
        // selection on return. A title opens the details window, and any other category opens the
        // titles window.
        case (int)Types.TYPE_TITLES:
          t_Item = iItem;
          GUIWindowManager.ActivateWindow(WINDOW_MYDVDSDETAILS);
          break;
        case (int)Types.TYPE_GENRES:
          g_Item = iItem;
          GUIWindowManager.ActivateWindow(WINDOW_MYDVDSTITLES);
          break;
        case (int)Types.TYPE_YEARS:
          y_Item = iItem;
          GUIWindowManager.ActivateWindow(WINDOW_MYDVDSTITLES);
          break;
        case (int)Types.TYPE_DIRECTORS:
          d_Item = iItem;
          GUIWindowManager.ActivateWindow(WINDOW_MYDVDSTITLES);
          break;
        case (int)Types.TYPE_ACTORS:
          a_Item = iItem;
          GUIWindowManager.ActivateWindow(WINDOW_MYDVDSTITLES);
          break;
      }
    }

    /// <summary>
    /// Picks the control that matches the view: list view uses the list, icons and large icons use
    /// the thumbnail panel, and filmstrip overrides that with the filmstrip. Returns null when that
    /// control has no selection.
    /// </summary>
    private GUIListItem GetSelectedItem()
    {
      int n = (int)(Controls.CONTROL_LIST);
      if ((int)View.VIEW_AS_LIST != _MapSettings.ViewAs)
      {
        n = (int)(Controls.CONTROL_THUMBS);
      }
      if ((int)View.VIEW_AS_FILMSTRIP == _MapSettings.ViewAs)
      {
        n = (int)(Controls.CONTROL_FILM);
      }
      GUIListItem item = GUIControl.GetSelectedListItem(GetID, n);
      return item;
    }

    protected override void OnPageLoad()
    {
      base.OnPageLoad();
      // The sort handler is attached on each page load; it is taken off first, so that it is
      // attached once however often the window is shown.
      btnSortBy.SortChanged -= new SortEventHandler(SortChanged);
      btnSortBy.SortChanged += new SortEventHandler(SortChanged);
    }

    #region methods

    /// <summary>
    /// Plays the hovered title from disk when a matching file exists, and otherwise asks for the
    /// disc by slot and starts DVD playback.
    /// </summary>
    public static void OnPlay()
    {
      string strDvdMount;
      string strMovieTemplate;
      string strPlay = string.Empty;

      DVD_DB dvd = new DVD_DB();
      string itemHoverLabel = GUIPropertyManager.GetProperty("#selecteditem");
      string[] strHover = dvd.GetHover(itemHoverLabel);
      // The slot text is built before the label is changed, because the hover lookup needs the
      // label as it is displayed.
      string strSlot = string.Format("{0} {1}", "with slot number ", strHover[0]);

      //Filter out silly characters
      itemHoverLabel = itemHoverLabel.Replace(", The", "");
      // ", Az" has to be removed before ", A", or the shorter pattern would strip only ", A" and
      // leave a stray "z". For example "Bourne Identity, The" becomes "BourneIdentity" before the
      // file-name filter.
      itemHoverLabel = itemHoverLabel.Replace(", Az", "");
      itemHoverLabel = itemHoverLabel.Replace(", A", "");
      itemHoverLabel = itemHoverLabel.Replace(", Les", "");
      itemHoverLabel = itemHoverLabel.Replace(" ", "");
      itemHoverLabel = Utils.FilterFileName(itemHoverLabel);

      // The mount folder and name template come from the main settings file. An unknown or empty
      // template, or a mount folder that is not there, leaves nothing to play and falls through
      // to the disc prompt.
      using (Settings xmlreader = new Settings("MediaPortal.xml"))
			{
				strDvdMount = xmlreader.GetValueAsString("MyDVDs", "MovieDirName", "");
				strMovieTemplate = xmlreader.GetValueAsString("MyDVDs", "MovieTemplate", "");
			}

      //DVD_FOLDERNAME;
      switch (Directory.Exists(strDvdMount) ? strMovieTemplate : "")
      {
        case "[DVDFOLDERNAME]":
          string[] dirs = Directory.GetDirectories(strDvdMount);
          // This default path is kept when no folder matches; it is still checked for existence
          // before playing.
          strPlay = strDvdMount + @"\" + itemHoverLabel.Trim() + @"\VIDEO_TS\VIDEO_TS.IFO";

          foreach (string filename in dirs)
          {
            string filenameFilter = Utils.FilterFileName(filename);
            filenameFilter = filenameFilter.Replace(" ", "");
            // A folder counts only if it contains VIDEO_TS\VIDEO_TS.IFO, so a matching name with
            // no DVD structure is skipped.
            if (filenameFilter.ToUpper().Contains(itemHoverLabel.ToUpper().Trim() ) && 
                File.Exists(filename + @"\VIDEO_TS\VIDEO_TS.IFO"))
            {
              strPlay = filename + @"\VIDEO_TS\VIDEO_TS.IFO";
              break;
            }
          }
          break;
        case "[AVIFOLDERNAME]":
          string[] dirsAvi = Directory.GetDirectories(strDvdMount);

          foreach (string filename in dirsAvi)
          {
            string filenameFilter = Utils.FilterFileName(filename);
            filenameFilter = filenameFilter.Replace(" ", "");
            if (filenameFilter.ToUpper().Contains(itemHoverLabel.ToUpper().Trim()))
            {
              // Only the first matching folder is searched: its first .avi is taken, and the loop
              // stops there even when the folder has no .avi.
              string[] dirsAviFile = Directory.GetFiles(filename, "*.avi");
              foreach (string subDirsAviFile in dirsAviFile)
              {
                strPlay = subDirsAviFile;
                break;
              }
              break;
            }
          }
          break;

        case "[AVIFILENAME]":
          string[] dirsAvi2 =  Directory.GetFiles(strDvdMount, "*.avi");
          foreach (string filename in dirsAvi2)
          {
            string filenameFilter = Utils.FilterFileName(filename);
            filenameFilter = filenameFilter.Replace(" ", "");
            if (filenameFilter.ToUpper().Contains(itemHoverLabel.ToUpper().Trim()))
            {
                strPlay = filename;          
              break;
            }
          }
          break;
        case "[ISOFILENAME]":
          string[] dirsIso = Directory.GetFiles(strDvdMount, "*.ISO");
          foreach (string filename in dirsIso)
          {
            string filenameFilter = Utils.FilterFileName(filename);
            filenameFilter = filenameFilter.Replace(" ", "");
            if (filenameFilter.ToUpper().Contains(itemHoverLabel.ToUpper().Trim()))
            {
              strPlay = filename;
              break;
            }
          }
          break;
      }
      Log.Info("My DVDs : Try playing file : {0}", strPlay);
      // An empty path, or a path that does not exist, leads to the disc prompt, which shows the
      // cleaned label as heading and the slot number.
      if (!string.IsNullOrEmpty(strPlay) && File.Exists(strPlay))
      {
        g_Player.Play(strPlay);
      }
      else
      {
        GUIDialogOK dlgOk = (GUIDialogOK)GUIWindowManager.GetWindow((int)GUIWindow.Window.WINDOW_DIALOG_OK);
        dlgOk.SetHeading(itemHoverLabel);
        dlgOk.SetLine(1, "Local movie file not found!");
        dlgOk.SetLine(2, "Please insert disc ");
        dlgOk.SetLine(3, strSlot);
        dlgOk.DoModal(GUIWindowManager.ActiveWindow);
        g_Player.PlayDVD();
      }
    }

    /// <summary>
    /// A TITLE choice from the sort button falls back to slot number. The list is reloaded with
    /// that second label and then sorted with Compare, and the hover is refreshed for the new
    /// order.
    /// </summary>
    protected void OnSort()
    {
      infoType = btnSortBy.SelectedItem;
      if (infoType == (int)Label.TITLE)
        infoType = (int)Label.SLOTN;
      Check_Type();
      listView.Sort(this);
      Sethover();
    }

    /// <summary>
    /// Runs the setup form's load and import handlers directly, with no window shown; null stands
    /// in for the sender and event arguments.
    /// </summary>
    public static void OnScan()
    {
      MyDVDs setup = new MyDVDs(1);

      setup.MyDVDs_Load(null, null);
      setup.ButImport_Click(null, null);
    }

    /// <summary>
    /// Offers Filter always and Info only for titles, so position 2 exists only when the list shows
    /// titles.
    /// </summary>
    protected override void OnShowContextMenu()
    {
      GUIDialogMenu dlg = (GUIDialogMenu)GUIWindowManager.GetWindow((int)GUIWindow.Window.WINDOW_DIALOG_MENU);

      // Wildcards are stripped so the keyboard shows the plain text typed before.
      strFilterString = strFilterString.Replace("%", "");
      if (dlg == null) return;
      dlg.Reset();

      dlg.Add("Filter");
      if (s_BtnType == (int)Types.TYPE_TITLES)
        dlg.Add("Info");

      dlg.DoModal(GetID);
      if (dlg.SelectedId == -1)
        return;
      switch (dlg.SelectedId)
      {
        //Filter
        case (int)Dialog.FILTER:
          {
            // The list reloads only when the keyboard was confirmed.
            if (GetUserInputString(ref strFilterString))
            {
              Check_Type();
            }
          }
          break;

        //INFO
        case (int)Dialog.INFO:
          if (s_BtnType == (int)Types.TYPE_TITLES)
          {
            GUIDialogMenu dlg2 = (GUIDialogMenu)GUIWindowManager.GetWindow((int)GUIWindow.Window.WINDOW_DIALOG_MENU);
            if (dlg2 == null) return;
            dlg2.Reset();
            dlg2.Add("Slot number");
            dlg2.Add("Genre");
            dlg2.Add("Year");
            dlg2.Add("Rating");
            dlg2.DoModal(GetID);
            if (dlg2.SelectedId == -1)
              return;

            // The positions 1 to 4 of this menu are stored as they are, so picking Genre (2) makes
            // infoType GENRE.
            infoType = dlg2.SelectedId;
            Check_Type();
          }
          break;
      }
    }
    /// <summary>
    /// Shows the virtual keyboard seeded with the current text. The text changes only on confirm,
    /// but the kind of search is read back in either case.
    /// </summary>
    private bool GetUserInputString(ref string sString, ref int iSearch)
    {
      VirtualKeyboard keyboard = (VirtualKeyboard)GUIWindowManager.GetWindow(WINDOW_VIRTUAL_KEYBOARD);
      if (keyboard == null) return false;
      keyboard.Reset();
      keyboard.Text = sString;
      keyboard.Title = "Filter";
      keyboard.DoModal(GetID);
      if (keyboard.IsConfirmed) sString = keyboard.Text.Trim();

      iSearch = keyboard.KindOfSearch;
      return keyboard.IsConfirmed;
    }
    /// <summary>
    /// Asks for a category; position 1 to 5 minus one gives the Types value, for example 3 (years)
    /// becomes TYPE_YEARS. A cancelled or missing dialog keeps the current category.
    /// </summary>
    private int GetView()
    {
      GUIDialogMenu dlg = (GUIDialogMenu)GUIWindowManager.GetWindow((int)GUIWindow.Window.WINDOW_DIALOG_MENU);

      strFilterString = strFilterString.Replace("%", "");
      if (dlg == null) return s_BtnType;
      dlg.Reset();

      dlg.Add(GUILocalizeStrings.Get(369));
      dlg.Add(GUILocalizeStrings.Get(135));
      dlg.Add(GUILocalizeStrings.Get(345));
      dlg.Add(GUILocalizeStrings.Get(199));
      dlg.Add(GUILocalizeStrings.Get(484));

      dlg.DoModal(GetID);
      if (dlg.SelectedId == -1)
        return s_BtnType;
      return (dlg.SelectedId - 1);
    }

    /// <summary>
    /// Wraps the entered text in wildcards by the chosen kind of search: "abc" becomes "%abc%" for
    /// contains, "abc%" for starts-with and "%abc" for ends-with.
    /// </summary>
    private bool GetUserInputString(ref string sString)
    {
      int iSrch = 0;
      bool bRet = GetUserInputString(ref sString, ref iSrch);
      switch (iSrch)
      {
        //contains
        case (int)Search.CONTAINS:
          // The chosen kind of search decides where the "%" wildcards go before the text reaches
          // the database query. Equals and an unknown kind leave the text with no wildcard at all.
          sString = "%" + sString + "%";
          break;

        //starts with
        case (int)Search.STARTS:
          sString = sString + "%";
          break;

        //endswith
        case (int)Search.ENDSWITH:
          sString = "%" + sString;
          break;

        //equals
        case (int)Search.EQUALS:
          break;
      }
      return bRet;
    }

    #endregion
    #endregion


    #region IComparer members
    /// <summary>
    /// Two references to the same item compare equal; a null on either side sorts first.
    /// </summary>
    public int Compare(GUIListItem item1, GUIListItem item2)
    {
      if (item1 == item2) return 0;
      if (item1 == null) return -1;
      if (item2 == null) return -1;

      switch (infoType)
      {
        case (int)Label.TITLE:
          if (_SortAscending) return String.Compare(item1.Label, item2.Label, true);
          else
            return String.Compare(item2.Label, item1.Label, true);

        // Slot numbers are compared as text left-padded to four characters, so "9" becomes "   9"
        // and sorts before "  12", as numbers would.
        case (int)Label.SLOTN:
          if (_SortAscending) return String.Compare(item1.Label2.PadLeft(4), item2.Label2.PadLeft(4), true);
          else
            return String.Compare(item2.Label2.PadLeft(4), item1.Label2.PadLeft(4), true);

        // Year, genre and rating compare the second label case-insensitively as plain text, with
        // the arguments swapped for descending order.
        case (int)Label.YEARS:
          if (_SortAscending) return String.Compare(item1.Label2, item2.Label2, true);
          else
            return String.Compare(item2.Label2, item1.Label2, true);

        case (int)Label.GENRE:
          if (_SortAscending) return String.Compare(item1.Label2, item2.Label2, true);
          else
            return String.Compare(item2.Label2, item1.Label2, true);

        case (int)Label.RATING:
          if (_SortAscending) return String.Compare(item1.Label2, item2.Label2, true);
          else
            return String.Compare(item2.Label2, item1.Label2, true);

        default:
          return -1;
      }
    }
    #endregion

    /// <summary>
    /// Ascending is any order other than Descending. After re-sorting, focus goes back to the sort
    /// button that raised the event, because the reload may have moved it.
    /// </summary>
    private void SortChanged(object sender, SortEventArgs e)
    {
      _SortAscending = (e.Order != System.Windows.Forms.SortOrder.Descending);
      OnSort();
      GUIControl.FocusControl(GetID, ((GUIControl)sender).GetID);
    }    
  }
}
