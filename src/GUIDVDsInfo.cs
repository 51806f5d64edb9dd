/*
 * Shows the details of one DVD in its own MediaPortal window. When the window opens, it reads the
 * selected item from MyDVDs.xml and looks up its info, slot and cover image in DVD_DB. It then
 * publishes them as GUI properties, the text box label and the image file. Clicking play hands off
 * to GUIDVDs.OnPlay, and back or previous returns to the prior window.
 */
using System;
using MediaPortal.Player;
using MediaPortal.Dialogs;
using MediaPortal.GUI.Library;
using Action = MediaPortal.GUI.Library.Action;
using MediaPortal.Profile;
using System.Collections.Generic;
using MediaPortal.Util;
using MyDVD;
using System.Data;


namespace GUIDVDs
{
    public class GUIDVDsInfo : GUIWindow
    {
        /// <summary>
        /// Holds a view mode that starts as the facade's List mode.
        /// </summary>
        private MapSettings _MapSettings = new MapSettings();
        /// <summary>
        /// Key of the shown item, re-read from settings on each window init and passed to both
        /// DVD_DB lookups.
        /// </summary>
        private String Selitem = "";
        private String Filter = "";

        #region Controls
        enum Controls
        {
            CONTROL_BTNPREVIOUS = 3,
            CONTROL_BTNPLAY = 6,
            CONTROL_TEXTBOX = 20,
            CONTROL_IMAGE = 1000
        }
        #endregion

        public GUIDVDsInfo()
        {
        }

        public override int GetID
        {
            get
            {
                return 7920;
            }
            set { base.GetID = value; }
        }


        public override bool Init()
        {
            // The Controls ids must match the control ids in this skin file.
            return Load(GUIGraphicsContext.Skin + @"\mydvdsinfo.xml");
        }


public override void OnAction(Action action)
{
// The back action is handled here and not passed on to the base class.
if (action.wID == Action.ActionType.ACTION_PREVIOUS_MENU)
{
GUIWindowManager.ShowPreviousWindow();
return;
}
base.OnAction(action);
}


public override bool OnMessage(GUIMessage message)
{
switch (message.Message)
{
// The base class handles the init first, so LoadInfo then fills an already initialised window.
case GUIMessage.MessageType.GUI_MSG_WINDOW_INIT:
base.OnMessage(message);
LoadInfo();
return true;
case GUIMessage.MessageType.GUI_MSG_CLICKED:
int iControl=message.SenderControlId;
if (iControl == (int)Controls.CONTROL_BTNPLAY) GUIDVDs.OnPlay();
if (iControl == (int)Controls.CONTROL_BTNPREVIOUS) GUIWindowManager.ShowPreviousWindow();
// Clicks on other controls also fall through to the base handler.
break;
}
return base.OnMessage(message);
}


private void LoadInfo()
{
using(MediaPortal.Profile.Settings xmlreader=new MediaPortal.Profile.Settings("MyDVDs.xml"))
{Selitem = xmlreader.GetValue("myDVDs", "selitem");
Filter = xmlreader.GetValue("myDVDs", "filterid");}
DVD_DB dvddatabase = new DVD_DB();
// The GetInfo array is read by position: 0 is the title, 1 the year, 2 the genre, 4, 5 and 6 feed
// the text box.
String[] values = dvddatabase.GetInfo(Selitem);
// Only one item is shown, so the count is always 1.
string strLine = string.Format("1 {0}", GUILocalizeStrings.Get(632));
GUIPropertyManager.SetProperty("#itemcount", strLine);
GUIPropertyManager.SetProperty("#selecteditem", values[0]);
strLine = string.Format("{0} {1}", GUILocalizeStrings.Get(174), values[2]);
GUIPropertyManager.SetProperty("#DVDgenre", strLine);
strLine = string.Format("{0} {1}", GUILocalizeStrings.Get(201), values[1]);
GUIPropertyManager.SetProperty("#DVDyear", strLine);
// The template holds three label and value blocks; for example values 5, 6 and 4 follow labels
// 203, 177 and 206.
string strLine1 = "{0}\n{1}\n\n{2}\n{3}\n\n{4}:\n{5}";
//Handle " in text
strLine = string.Format(strLine1, GUILocalizeStrings.Get(203), values[5],
GUILocalizeStrings.Get(177), values[6], GUILocalizeStrings.Get(206), values[4]);
// Double quotes in the text become single quotes.
strLine = strLine.Replace(@"""", @"'");
GUIControl.SetControlLabel(GetID, (int)Controls.CONTROL_TEXTBOX, strLine);
// Slot is at position 0 and the image file name at position 1.
String[] values1 = dvddatabase.GetSlotAndImage(Selitem);
strLine = string.Format("{0} {1}", "Slot", values1[0]);
GUIPropertyManager.SetProperty("#slotnumber", strLine);
// The skin must hold a GUIImage under this id or this cast fails.
GUIImage image = (GUIImage)GetControl((int)Controls.CONTROL_IMAGE);
// Opaque white diffuse draws the image with its own colours.
image.ColourDiffuse = 0xffFFFFFF;
image.SetFileName(values1[1]);
}


        public class MapSettings
        {
            protected int _ViewAs;
            public MapSettings()
            {
                _ViewAs = (int)GUIFacadeControl.ViewMode.List;
            }

            public int ViewAs
            {
                get { return _ViewAs; }
                set { _ViewAs = value; }
            }
        }
    }
}
