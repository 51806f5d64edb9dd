/*
 * Setup form of the plug-in. MyDVDs_Load fills the controls from the "MyDVDs" section of
 * MediaPortal.xml, and OK writes them back before closing. Import reads every .xml file of the
 * chosen folder in ordinal name order and turns each one into a DVD by copying the root's child
 * elements named in mElements onto the DVD properties of the same name. Each DVD goes to a new
 * DVD_DB that carries the form's options and progress controls. That DVD_DB is kept in mDVDdb so
 * that Stop can set its stop flag, which the import loop checks before each file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MediaPortal.Profile;
using GUIDVDs;

namespace MyDVD
{
	/// <summary>
	/// Setup dialog of the plugin: the folder of the collection's XML files, the import options, the
	/// movie folder used by Play, and the import that rebuilds the catalogue from that folder.
	/// </summary>
	public class MyDVDs : Form
	{
		#region private variables
		private TextBox txtXMLDir;
		private CheckBox chkFormat;
		private CheckBox chkUpdate;
		private CheckBox chkCopy;
		private CheckBox chkImage;
		private CheckBox chkActorInfo;
		private NumericUpDown numActorNum;
		private TextBox txtMovieDir;
		private ComboBox cboTemplate;
		private ProgressBar progressBar;
		private Label label1;
		private Label label2;
		private Button butImport;
		private Button butStop;
		private Button butOK;

		/// <summary>
		/// Set by each Import and read by Stop; it stays null until the first Import, so Stop does
		/// nothing before then.
		/// </summary>
		private DVD_DB mDVDdb;

		// The elements of a disc's XML file, named after the DVD properties they fill.
		private static readonly string[] mElements = {"Slot", "OTitle", "Genre", "Year", "Director", "Cast", "Plot", "Review", "Image", "Rating"};
		#endregion

		public MyDVDs()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Made by the main window's Scan button, which loads the settings and runs the import
		/// without showing the form.
		/// </summary>
		public MyDVDs(int iScan) : this()
		{
		}

		/// <summary>
		/// The rows are stacked with AddRow at 28 pixels each, starting at 10, and the buttons sit
		/// below the last row. With the 12 rows here, iTop ends at 10 + 12 * 28 = 346, so the
		/// buttons are at y 346 and the client area is 480 by 386.
		/// </summary>
		private void InitializeComponent()
		{
			txtXMLDir = new TextBox();
			chkFormat = new CheckBox();
			chkUpdate = new CheckBox();
			chkCopy = new CheckBox();
			chkImage = new CheckBox();
			chkActorInfo = new CheckBox();
			numActorNum = new NumericUpDown();
			txtMovieDir = new TextBox();
			cboTemplate = new ComboBox();
			progressBar = new ProgressBar();
			label1 = new Label();
			label2 = new Label();
			butImport = new Button();
			butStop = new Button();
			butOK = new Button();

			int iTop = 10;
			AddRow("Folder of the XML files", txtXMLDir, ref iTop);
			AddRow("", chkFormat, ref iTop);
			chkFormat.Text = "Format titles (The Matrix becomes Matrix, The)";
			AddRow("", chkUpdate, ref iTop);
			chkUpdate.Text = "Add each disc to the video library";
			AddRow("", chkCopy, ref iTop);
			chkCopy.Text = "Make cover thumbnails";
			AddRow("", chkImage, ref iTop);
			chkImage.Text = "Store the local large cover as the disc's image";
			AddRow("", chkActorInfo, ref iTop);
			chkActorInfo.Text = "Look up actor pictures";
			AddRow("Actors per disc", numActorNum, ref iTop);
			numActorNum.Minimum = 0;
			numActorNum.Maximum = 99;
			AddRow("Movie folder", txtMovieDir, ref iTop);
			AddRow("Movie name template", cboTemplate, ref iTop);
			cboTemplate.DropDownStyle = ComboBoxStyle.DropDownList;
			cboTemplate.Items.AddRange(new object[] {"[DVDFOLDERNAME]", "[AVIFOLDERNAME]", "[AVIFILENAME]", "[ISOFILENAME]"});
			AddRow("", progressBar, ref iTop);
			AddRow("", label1, ref iTop);
			AddRow("", label2, ref iTop);

			butImport.Text = "Import";
			butImport.Location = new Point(170, iTop);
			butImport.Click += new EventHandler(ButImport_Click);
			butStop.Text = "Stop";
			butStop.Location = new Point(260, iTop);
			butStop.Click += new EventHandler(ButStop_Click);
			butOK.Text = "OK";
			butOK.Location = new Point(350, iTop);
			butOK.Click += new EventHandler(ButOK_Click);
			Controls.AddRange(new Control[] {butImport, butStop, butOK});

			Text = "My DVDs setup";
			ClientSize = new Size(480, iTop + 40);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Load += new EventHandler(MyDVDs_Load);
		}

		/// <summary>
		/// The caption is drawn only when the text is non-empty, and 3 pixels lower so it lines up
		/// with the control. Every control is placed at x 170 and sized 300 by 22, and iTop
		/// advances by 28 either way.
		/// </summary>
		private void AddRow(string strLabel, Control control, ref int iTop)
		{
			if (strLabel.Length > 0)
			{
				Label caption = new Label();
				caption.Text = strLabel;
				caption.Location = new Point(10, iTop + 3);
				caption.Size = new Size(155, 20);
				Controls.Add(caption);
			}
			control.Location = new Point(170, iTop);
			control.Size = new Size(300, 22);
			Controls.Add(control);
			iTop += 28;
		}

		/// <summary>
		/// Fills the controls from MediaPortal.xml, section "MyDVDs".
		/// </summary>
		public void MyDVDs_Load(object sender, EventArgs e)
		{
			// Missing entries take these defaults: titles formatted, actor count 1, template
			// [DVDFOLDERNAME]. A stored template that is not one of the four combo items leaves
			// nothing selected. A stored actor count outside 0 to 99 makes NumericUpDown.Value
			// throw.
			using (Settings xmlreader = new Settings("MediaPortal.xml"))
			{
				txtXMLDir.Text = xmlreader.GetValueAsString("MyDVDs", "XMLDirName", "");
				chkFormat.Checked = xmlreader.GetValueAsBool("MyDVDs", "FormatTitles", true);
				chkUpdate.Checked = xmlreader.GetValueAsBool("MyDVDs", "UpdateVideoDatabase", false);
				chkCopy.Checked = xmlreader.GetValueAsBool("MyDVDs", "CopyThumbnails", false);
				chkImage.Checked = xmlreader.GetValueAsBool("MyDVDs", "LocalImage", false);
				chkActorInfo.Checked = xmlreader.GetValueAsBool("MyDVDs", "ActorInfo", false);
				numActorNum.Value = xmlreader.GetValueAsInt("MyDVDs", "ActorNum", 1);
				txtMovieDir.Text = xmlreader.GetValueAsString("MyDVDs", "MovieDirName", "");
				cboTemplate.SelectedItem = xmlreader.GetValueAsString("MyDVDs", "MovieTemplate", "[DVDFOLDERNAME]");
			}
		}

		private void ButOK_Click(object sender, EventArgs e)
		{
			// Text fields are trimmed before saving. Bools are written as "True" or "False", which
			// GetValueAsBool reads back. With no template selected, SelectedItem is null and the
			// entry is saved empty.
			using (Settings xmlwriter = new Settings("MediaPortal.xml"))
			{
				xmlwriter.SetValue("MyDVDs", "XMLDirName", txtXMLDir.Text.Trim());
				xmlwriter.SetValue("MyDVDs", "FormatTitles", chkFormat.Checked);
				xmlwriter.SetValue("MyDVDs", "UpdateVideoDatabase", chkUpdate.Checked);
				xmlwriter.SetValue("MyDVDs", "CopyThumbnails", chkCopy.Checked);
				xmlwriter.SetValue("MyDVDs", "LocalImage", chkImage.Checked);
				xmlwriter.SetValue("MyDVDs", "ActorInfo", chkActorInfo.Checked);
				xmlwriter.SetValue("MyDVDs", "ActorNum", (int)numActorNum.Value);
				xmlwriter.SetValue("MyDVDs", "MovieDirName", txtMovieDir.Text.Trim());
				xmlwriter.SetValue("MyDVDs", "MovieTemplate", cboTemplate.SelectedItem);
			}
			DialogResult = DialogResult.OK;
			Close();
		}

		private void ButStop_Click(object sender, EventArgs e)
		{
			if (mDVDdb != null)
				mDVDdb.stopRebuild = true;
		}

		/// <summary>
		/// Rebuilds the catalogue from the XML files of the folder, one file a disc, in name order.
		/// </summary>
		public void ButImport_Click(object sender, EventArgs e)
		{
			string strFolder = txtXMLDir.Text.Trim();
			if (strFolder.Length == 0 || !Directory.Exists(strFolder))
			{
				label1.Text = string.Format("Folder of the XML files not found: {0}", strFolder);
				return;
			}

			mDVDdb = new DVD_DB();
			mDVDdb.op_format = chkFormat.Checked;
			mDVDdb.op_update = chkUpdate.Checked;
			mDVDdb.op_copy = chkCopy.Checked;
			mDVDdb.op_image = chkImage.Checked;
			mDVDdb.op_actorInfo = chkActorInfo.Checked;
			mDVDdb.op_actorNum = (int)numActorNum.Value;
			mDVDdb.progressBar = progressBar;
			mDVDdb.label1 = label1;
			mDVDdb.label2 = label2;
			mDVDdb.Clear_All();

			string[] strFiles = Directory.GetFiles(strFolder, "*.xml");
			// An ordinal sort makes the import order independent of culture: "B.xml" comes before
			// "a.xml".
			Array.Sort(strFiles, StringComparer.Ordinal);
			int iCount = 0;
			// The loop stops before the next file once stopRebuild is set, and iCount counts only
			// the files handled. Stopping after two of five files therefore reports "2 of 5 discs
			// imported".
			for (int i = 0; i < strFiles.Length && !mDVDdb.stopRebuild; i++)
			{
				DVD r = ReadDVD(strFiles[i]);
				// The percentage uses integer division: with 3 files it goes 33, 66, 100, and the
				// last file always gives 100.
				mDVDdb.OnProgress(r.OTitle, Path.GetFileName(strFiles[i]), "", (i + 1) * 100 / strFiles.Length);
				mDVDdb.CreateRec(r);
				iCount++;
			}
			mDVDdb.Close();
			label1.Text = string.Format("{0} of {1} discs imported", iCount, strFiles.Length);
			label2.Text = "";
		}

		/// <summary>
		/// Only direct children of the root element are read. A missing element leaves that DVD
		/// property at its default. Each name in mElements must match a DVD property that takes a
		/// string, since the element's text is set on it by reflection. FileName gets the full path
		/// of the file.
		/// </summary>
		private static DVD ReadDVD(string strFile)
		{
			DVD r = new DVD();
			XmlDocument doc = new XmlDocument();
			doc.Load(strFile);
			foreach (string strElement in mElements)
			{
				XmlNode node = doc.DocumentElement.SelectSingleNode(strElement);
				if (node != null)
					typeof(DVD).GetProperty(strElement).SetValue(r, node.InnerText, null);
			}
			r.FileName = strFile;
			return r;
		}
	}
}
