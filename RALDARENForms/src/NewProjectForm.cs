/*
 * Runs a three-tab dialog for starting work: New picks a template from a category tree read from
 * XML, Existing browses folders for .vac and .xml files, and Recent lists file paths supplied by
 * the caller. The category tree is filled once, from the Ini "startup_form" object in the
 * constructor or from a file through LoadFromFile. The caller sets FileName, RecentFiles, Category
 * and TemplateIndex, and OnLoadedSettings uses them to preselect a file, a category path and a
 * template, and to fill the recent list. On confirmation, OnValidatingSettings turns the active
 * tab's selection into either a builder with arguments or a checked file path, read back through
 * Builder, Args, FileName and OpenNewFile. Folder browsing keeps the current directory in
 * _working_path and rebuilds the Browser tree from it, with icons indexed into the system small
 * image list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.IO;
using System.Collections;

using RALDAREN.App;
using RALDAREN.Drawing;

namespace RALDAREN.Forms
{
	public class NewProjectForm : SettingsForm
	{
		#region Controls

		private System.Windows.Forms.TabControl tbCntlMain;
		private System.Windows.Forms.TabPage tbPgNew;
		private System.Windows.Forms.Panel pnlTemplates;
		private System.Windows.Forms.TabPage tbPgExisting;
		private System.Windows.Forms.Panel pnlPath;
		private System.Windows.Forms.Label lblCWD;
		private Microsoft.VisualBasic.Compatibility.VB6.DriveListBox drvLsBxExisting;
		private System.Windows.Forms.TextBox txtFileName;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnUpDir;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TreeView Browser;
		private System.Windows.Forms.TabPage tbPgRecent;
		private System.Windows.Forms.Label lblRecent;
		private System.Windows.Forms.ListBox lstRecentFiles;
		private System.Windows.Forms.ImageList imgLstCategories;
		private System.Windows.Forms.ImageList imgLstTemplates;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListView lstVwTemplates;
		private System.Windows.Forms.Panel pnlCategories;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TreeView trVwCategories;
		private System.Windows.Forms.Panel pnlStatus;
		private System.Windows.Forms.Splitter splCategories;
		private System.Windows.Forms.ToolTip ttMain;
		private System.ComponentModel.IContainer components;

		#endregion

		//--------------------------------------------------------------------
		//	Data Members

		private ArrayList _recent_files;
		/// <summary>
		/// Directory whose folders and files the Existing tab shows; pnlPath paints it, and every
		/// navigation handler sets it before calling _UpdateBrowser.
		/// </summary>
		private string _working_path;
		/// <summary>
		/// Builder and arguments of the chosen template, set by OnValidatingSettings and cleared to
		/// empty when a file is chosen or validation fails.
		/// </summary>
		private string _builder;
		private string _args;
		/// <summary>
		/// Both input and output: before loading it names a file to preselect in the browser, and
		/// after validation it holds the chosen path, or an empty string for a new file.
		/// </summary>
		private string _file_name;
		/// <summary>
		/// Backslash-separated category path, matched segment by segment against node texts, for
		/// example "Docs\Letters"; it is written back from TreeNode.FullPath.
		/// </summary>
		private string _category;
		/// <summary>
		/// Only pnlStatus_Paint reads it, so a new value shows on the panel's next repaint.
		/// </summary>
		private string _status_text;
		/// <summary>
		/// Position of the selected template in lstVwTemplates; at load it is used only if it is
		/// below the item count, otherwise item 0 is selected.
		/// </summary>
		private int _template_index;

		//--------------------------------------------------------------------
		//	Constructor

		public NewProjectForm()
		{
			InitializeComponent();
			// The root of the current drive (c:\ on Windows, / here).
			_working_path = Path.GetPathRoot(Environment.CurrentDirectory);
			_file_name = string.Empty;
			_recent_files = new ArrayList();
			_category = "";
			_template_index = 0;
			_status_text = "";

			// Loading categories after the defaults means the Ini's cat_tree path and index
			// override the empty category and zero index set above.
			if (RALDAREN.App.Ini.Loaded)
			{
				IniObject obj = RALDAREN.App.Ini.Config.ConfigObject("startup_form");
				if (obj != null)
					_LoadCategories(obj.SourceElement);
			}
		}

		protected override void Dispose( bool disposing )
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region auto-generated

		/// <summary>
		/// Shown or hidden through AllowUpdates; a click raises UpdatesClick.
		/// </summary>
		private System.Windows.Forms.Button btnUpdates;
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewProjectForm));
			this.tbCntlMain = new System.Windows.Forms.TabControl();
			this.tbPgNew = new System.Windows.Forms.TabPage();
			this.pnlTemplates = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.lstVwTemplates = new System.Windows.Forms.ListView();
			this.imgLstTemplates = new System.Windows.Forms.ImageList(this.components);
			this.splCategories = new System.Windows.Forms.Splitter();
			this.pnlCategories = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.trVwCategories = new System.Windows.Forms.TreeView();
			this.imgLstCategories = new System.Windows.Forms.ImageList(this.components);
			this.tbPgExisting = new System.Windows.Forms.TabPage();
			this.pnlPath = new System.Windows.Forms.Panel();
			this.lblCWD = new System.Windows.Forms.Label();
			this.drvLsBxExisting = new Microsoft.VisualBasic.Compatibility.VB6.DriveListBox();
			this.txtFileName = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.btnUpDir = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.Browser = new System.Windows.Forms.TreeView();
			this.tbPgRecent = new System.Windows.Forms.TabPage();
			this.lblRecent = new System.Windows.Forms.Label();
			this.lstRecentFiles = new System.Windows.Forms.ListBox();
			this.ttMain = new System.Windows.Forms.ToolTip(this.components);
			this.pnlStatus = new System.Windows.Forms.Panel();
			this.btnUpdates = new System.Windows.Forms.Button();
			this.pnlBody.SuspendLayout();
			this.pnlFooter.SuspendLayout();
			this.tbCntlMain.SuspendLayout();
			this.tbPgNew.SuspendLayout();
			this.pnlTemplates.SuspendLayout();
			this.pnlCategories.SuspendLayout();
			this.tbPgExisting.SuspendLayout();
			this.tbPgRecent.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBody
			// 
			this.pnlBody.Controls.Add(this.tbCntlMain);
			this.pnlBody.Location = new System.Drawing.Point(10, 10);
			this.pnlBody.Size = new System.Drawing.Size(550, 318);
			// 
			// pnlFooter
			// 
			this.pnlFooter.Controls.Add(this.btnUpdates);
			this.pnlFooter.Location = new System.Drawing.Point(10, 344);
			this.pnlFooter.Size = new System.Drawing.Size(550, 24);
			this.pnlFooter.Controls.SetChildIndex(this.btnUpdates, 0);
			// 
			// tbCntlMain
			// 
			this.tbCntlMain.Controls.Add(this.tbPgNew);
			this.tbCntlMain.Controls.Add(this.tbPgExisting);
			this.tbCntlMain.Controls.Add(this.tbPgRecent);
			this.tbCntlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tbCntlMain.Location = new System.Drawing.Point(0, 0);
			this.tbCntlMain.Name = "tbCntlMain";
			this.tbCntlMain.SelectedIndex = 0;
			this.tbCntlMain.Size = new System.Drawing.Size(550, 318);
			this.tbCntlMain.TabIndex = 1;
			// 
			// tbPgNew
			// 
			this.tbPgNew.Controls.Add(this.pnlTemplates);
			this.tbPgNew.Controls.Add(this.splCategories);
			this.tbPgNew.Controls.Add(this.pnlCategories);
			this.tbPgNew.Location = new System.Drawing.Point(4, 22);
			this.tbPgNew.Name = "tbPgNew";
			this.tbPgNew.Size = new System.Drawing.Size(542, 292);
			this.tbPgNew.TabIndex = 0;
			this.tbPgNew.Text = "New";
			// 
			// pnlTemplates
			// 
			this.pnlTemplates.Controls.Add(this.label2);
			this.pnlTemplates.Controls.Add(this.lstVwTemplates);
			this.pnlTemplates.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlTemplates.Location = new System.Drawing.Point(212, 0);
			this.pnlTemplates.Name = "pnlTemplates";
			this.pnlTemplates.Size = new System.Drawing.Size(330, 292);
			this.pnlTemplates.TabIndex = 5;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(2, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(304, 16);
			this.label2.TabIndex = 6;
			this.label2.Text = "Templates:";
			// 
			// lstVwTemplates
			// 
			this.lstVwTemplates.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lstVwTemplates.LargeImageList = this.imgLstTemplates;
			this.lstVwTemplates.Location = new System.Drawing.Point(0, 28);
			this.lstVwTemplates.MultiSelect = false;
			this.lstVwTemplates.Name = "lstVwTemplates";
			this.lstVwTemplates.Size = new System.Drawing.Size(330, 264);
			this.lstVwTemplates.TabIndex = 5;
			this.lstVwTemplates.UseCompatibleStateImageBehavior = false;
			this.lstVwTemplates.DoubleClick += new System.EventHandler(this.DoubleClickTemplate);
			this.lstVwTemplates.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstVwTemplates_KeyUp);
			// 
			// imgLstTemplates
			// 
			this.imgLstTemplates.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLstTemplates.ImageStream")));
			this.imgLstTemplates.TransparentColor = System.Drawing.Color.Transparent;
			this.imgLstTemplates.Images.SetKeyName(0, "lstTemp0.bmp");
			this.imgLstTemplates.Images.SetKeyName(1, "lstTemp1.bmp");
			this.imgLstTemplates.Images.SetKeyName(2, "lstTemp2.bmp");
			this.imgLstTemplates.Images.SetKeyName(3, "lstTemp3.bmp");
			this.imgLstTemplates.Images.SetKeyName(4, "lstTemp4.bmp");
			this.imgLstTemplates.Images.SetKeyName(5, "lstTemp5.bmp");
			// 
			// splCategories
			// 
			this.splCategories.Enabled = false;
			this.splCategories.Location = new System.Drawing.Point(208, 0);
			this.splCategories.Name = "splCategories";
			this.splCategories.Size = new System.Drawing.Size(4, 292);
			this.splCategories.TabIndex = 7;
			this.splCategories.TabStop = false;
			// 
			// pnlCategories
			// 
			this.pnlCategories.Controls.Add(this.label1);
			this.pnlCategories.Controls.Add(this.trVwCategories);
			this.pnlCategories.Dock = System.Windows.Forms.DockStyle.Left;
			this.pnlCategories.Location = new System.Drawing.Point(0, 0);
			this.pnlCategories.Name = "pnlCategories";
			this.pnlCategories.Size = new System.Drawing.Size(208, 292);
			this.pnlCategories.TabIndex = 6;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(182, 16);
			this.label1.TabIndex = 4;
			this.label1.Text = "Categories:";
			// 
			// trVwCategories
			// 
			this.trVwCategories.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.trVwCategories.ImageIndex = 0;
			this.trVwCategories.ImageList = this.imgLstCategories;
			this.trVwCategories.Location = new System.Drawing.Point(0, 28);
			this.trVwCategories.Name = "trVwCategories";
			this.trVwCategories.SelectedImageIndex = 0;
			this.trVwCategories.Size = new System.Drawing.Size(208, 264);
			this.trVwCategories.TabIndex = 3;
			this.trVwCategories.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.trVwCategories_AfterSelect);
			// 
			// imgLstCategories
			// 
			this.imgLstCategories.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgLstCategories.ImageStream")));
			this.imgLstCategories.TransparentColor = System.Drawing.Color.Transparent;
			this.imgLstCategories.Images.SetKeyName(0, "lstCat0.bmp");
			this.imgLstCategories.Images.SetKeyName(1, "lstCat1.bmp");
			this.imgLstCategories.Images.SetKeyName(2, "lstCat2.bmp");
			this.imgLstCategories.Images.SetKeyName(3, "lstCat3.bmp");
			this.imgLstCategories.Images.SetKeyName(4, "lstCat4.bmp");
			// 
			// tbPgExisting
			// 
			this.tbPgExisting.Controls.Add(this.pnlPath);
			this.tbPgExisting.Controls.Add(this.lblCWD);
			this.tbPgExisting.Controls.Add(this.drvLsBxExisting);
			this.tbPgExisting.Controls.Add(this.txtFileName);
			this.tbPgExisting.Controls.Add(this.label4);
			this.tbPgExisting.Controls.Add(this.btnUpDir);
			this.tbPgExisting.Controls.Add(this.label3);
			this.tbPgExisting.Controls.Add(this.Browser);
			this.tbPgExisting.Location = new System.Drawing.Point(4, 22);
			this.tbPgExisting.Name = "tbPgExisting";
			this.tbPgExisting.Size = new System.Drawing.Size(542, 292);
			this.tbPgExisting.TabIndex = 1;
			this.tbPgExisting.Text = "Existing";
			this.tbPgExisting.Visible = false;
			// 
			// pnlPath
			// 
			this.pnlPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.pnlPath.Location = new System.Drawing.Point(88, 32);
			this.pnlPath.Name = "pnlPath";
			this.pnlPath.Size = new System.Drawing.Size(454, 20);
			this.pnlPath.TabIndex = 11;
			this.pnlPath.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlPath_Paint);
			// 
			// lblCWD
			// 
			this.lblCWD.Location = new System.Drawing.Point(2, 32);
			this.lblCWD.Name = "lblCWD";
			this.lblCWD.Size = new System.Drawing.Size(80, 16);
			this.lblCWD.TabIndex = 10;
			this.lblCWD.Text = "Path:";
			// 
			// drvLsBxExisting
			// 
			this.drvLsBxExisting.FormattingEnabled = true;
			this.drvLsBxExisting.Location = new System.Drawing.Point(88, 8);
			this.drvLsBxExisting.Name = "drvLsBxExisting";
			this.drvLsBxExisting.Size = new System.Drawing.Size(296, 21);
			this.drvLsBxExisting.TabIndex = 8;
			this.drvLsBxExisting.SelectedIndexChanged += new System.EventHandler(this.drvLsBxExisting_SelectedIndexChanged);
			// 
			// txtFileName
			// 
			this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtFileName.Location = new System.Drawing.Point(88, 272);
			this.txtFileName.Name = "txtFileName";
			this.txtFileName.Size = new System.Drawing.Size(454, 20);
			this.txtFileName.TabIndex = 6;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(0, 272);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(80, 16);
			this.label4.TabIndex = 5;
			this.label4.Text = "File &name:";
			// 
			// btnUpDir
			// 
			this.btnUpDir.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnUpDir.ImageIndex = 2;
			this.btnUpDir.ImageList = this.imgLstCategories;
			this.btnUpDir.Location = new System.Drawing.Point(392, 8);
			this.btnUpDir.Name = "btnUpDir";
			this.btnUpDir.Size = new System.Drawing.Size(20, 20);
			this.btnUpDir.TabIndex = 4;
			this.btnUpDir.Click += new System.EventHandler(this.btnUpDir_Click);
			// 
			// label3
			// 
			this.label3.Location = new System.Drawing.Point(2, 8);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 20);
			this.label3.TabIndex = 2;
			this.label3.Text = "Look &in:";
			// 
			// Browser
			// 
			this.Browser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.Browser.Location = new System.Drawing.Point(0, 56);
			this.Browser.Name = "Browser";
			this.Browser.Size = new System.Drawing.Size(542, 208);
			this.Browser.TabIndex = 1;
			this.Browser.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.Browser_AfterSelect);
			this.Browser.DoubleClick += new System.EventHandler(this.BrowserDoubleClick);
			this.Browser.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Browser_KeyUp);
			// 
			// tbPgRecent
			// 
			this.tbPgRecent.Controls.Add(this.lblRecent);
			this.tbPgRecent.Controls.Add(this.lstRecentFiles);
			this.tbPgRecent.Location = new System.Drawing.Point(4, 22);
			this.tbPgRecent.Name = "tbPgRecent";
			this.tbPgRecent.Size = new System.Drawing.Size(542, 292);
			this.tbPgRecent.TabIndex = 2;
			this.tbPgRecent.Text = "Recent";
			this.tbPgRecent.Visible = false;
			// 
			// lblRecent
			// 
			this.lblRecent.Location = new System.Drawing.Point(0, 8);
			this.lblRecent.Name = "lblRecent";
			this.lblRecent.Size = new System.Drawing.Size(100, 16);
			this.lblRecent.TabIndex = 5;
			this.lblRecent.Text = "Recent Files:";
			// 
			// lstRecentFiles
			// 
			this.lstRecentFiles.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lstRecentFiles.HorizontalScrollbar = true;
			this.lstRecentFiles.IntegralHeight = false;
			this.lstRecentFiles.Location = new System.Drawing.Point(0, 28);
			this.lstRecentFiles.Name = "lstRecentFiles";
			this.lstRecentFiles.Size = new System.Drawing.Size(542, 264);
			this.lstRecentFiles.TabIndex = 4;
			this.lstRecentFiles.DoubleClick += new System.EventHandler(this.DoubleClickRecentFile);
			this.lstRecentFiles.KeyUp += new System.Windows.Forms.KeyEventHandler(this.lstRecentFiles_KeyUp);
			// 
			// pnlStatus
			// 
			this.pnlStatus.BackColor = System.Drawing.SystemColors.Info;
			this.pnlStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlStatus.Location = new System.Drawing.Point(2, 378);
			this.pnlStatus.Name = "pnlStatus";
			this.pnlStatus.Size = new System.Drawing.Size(566, 20);
			this.pnlStatus.TabIndex = 12;
			this.pnlStatus.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlStatus_Paint);
			// 
			// btnUpdates
			// 
			this.btnUpdates.Location = new System.Drawing.Point(0, 1);
			this.btnUpdates.Name = "btnUpdates";
			this.btnUpdates.Size = new System.Drawing.Size(120, 23);
			this.btnUpdates.TabIndex = 1;
			this.btnUpdates.Text = "Update Available";
			this.btnUpdates.Click += new System.EventHandler(this.btnUpdates_Click);
			this.btnUpdates.UseVisualStyleBackColor = true;
			// 
			// NewProjectForm
			// 
			this.AcceptButton = null;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = null;
			this.ClientSize = new System.Drawing.Size(570, 400);
			this.Controls.Add(this.pnlStatus);
			this.Name = "NewProjectForm";
			this.OKText = "Open";
			this.Padding = new System.Windows.Forms.Padding(2);
			this.ShowApply = false;
			this.Text = "New Template";
			this.Controls.SetChildIndex(this.pnlBody, 0);
			this.Controls.SetChildIndex(this.pnlFooter, 0);
			this.Controls.SetChildIndex(this.pnlStatus, 0);
			this.pnlBody.ResumeLayout(false);
			this.pnlFooter.ResumeLayout(false);
			this.tbCntlMain.ResumeLayout(false);
			this.tbPgNew.ResumeLayout(false);
			this.pnlTemplates.ResumeLayout(false);
			this.pnlCategories.ResumeLayout(false);
			this.tbPgExisting.ResumeLayout(false);
			this.tbPgExisting.PerformLayout();
			this.tbPgRecent.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

		//--------------------------------------------------------------------
		//	Types

		public enum Tabs : int
		{
			/// <summary>
			/// Values equal the tab indexes, because the pages are added to tbCntlMain in the order
			/// New, Existing, Recent; CurrentTab casts between the two.
			/// </summary>
			New = 0,
			Existing = 1,
			Recent = 2,
		}

		//--------------------------------------------------------------------
		//	Events

		public event EventHandler UpdatesClick;

		//--------------------------------------------------------------------
		//	Properties

		public string FileName
		{
			get { return _file_name; }
			set { _file_name = value; }
		}

		public string[] RecentFiles
		{
			// Returns a new array, so changing it does not touch the stored list.
			get { return (string[])_recent_files.ToArray(typeof(string)); }
			set
			{
				_recent_files.Clear();
				// The list box is filled from this list only in OnLoadedSettings, so the value
				// must be set before loading; AddRange throws ArgumentNullException on null.
				_recent_files.AddRange(value);
			}
		}

		public string Category
		{
			get { return _category; }
			set
			{
				_category = value;
			}
		}

		public int TemplateIndex
		{
			get { return _template_index; }
			set { _template_index = value; }
		}

		public bool AllowUpdates
		{
			get { return btnUpdates.Visible; }
			set { btnUpdates.Visible = value; }
		}

		public Tabs CurrentTab
		{
			get { return (Tabs)tbCntlMain.SelectedIndex; }
			set { tbCntlMain.SelectedIndex = (int)value; }
		}

		public string StatusText
		{
			get { return _status_text; }
			set { _status_text = value; }
		}

		public Color StatusColor
		{
			get { return pnlStatus.ForeColor;}
			set { pnlStatus.ForeColor = value; }
		}

		/// <summary>
		/// Builder, Args and OpenNewFile are results of OnValidatingSettings and are meaningful
		/// only after a successful validation.
		/// </summary>
		public string Builder
		{
			get { return _builder; }
		}

		public string Args
		{
			get { return _args; }
		}

		public bool OpenNewFile
		{
			get { return _open_new_file; }
		}

		//--------------------------------------------------------------------
		//	Protected Methods
		
		protected virtual void OnUpdatesClick(EventArgs e)
		{
			if (UpdatesClick != null)
				UpdatesClick(this, e);
		}

		//--------------------------------------------------------------------
		//	Control Event Handlers

		private void btnUpdates_Click(object sender, System.EventArgs e)
		{
			OnUpdatesClick(e);
		}

		protected override void OnLoadedSettings(EventArgs e)
		{
			// Attaches the system small image list before any nodes are added, so the shell icon
			// indices stored by _UpdateBrowser display the right icons.
			SetImageList();

			if (File.Exists(_file_name))
			{
				string file = Path.GetFileName(_file_name);
				// Builds the drive text to search for, for example "C:\proj\a.vac" gives root
				// "C:\" and then "C:", which FindString matches against the start of a drive
				// entry.
				int index = drvLsBxExisting.FindString(Path.GetPathRoot(_file_name).Replace("\\", ""));
				if (index > -1)
				{
					// Selecting the drive can run drvLsBxExisting_SelectedIndexChanged, which
					// resets _working_path to the drive root; setting the file's directory
					// afterwards keeps the browser in that folder.
					drvLsBxExisting.SelectedIndex = index;
					_working_path = Path.GetDirectoryName(_file_name);
					_UpdateBrowser(_working_path);
					// Only top-level nodes are compared, and the match is on the exact file name
					// text.
					foreach (TreeNode node in Browser.Nodes)
					{
						if (node.Text.Equals(file))
						{
							Browser.SelectedNode = node;
							break;
						}
					}
				}
				else
					_UpdateBrowser(_working_path);
			}
			else
				_UpdateBrowser(_working_path);

			// Walks the category tree one segment at a time; for "A\B\C" with no "C" under "B",
			// the loop stops and "B" stays selected.
			if (!_category.Equals(string.Empty) && trVwCategories.Nodes.Count > 0)
			{
				string[] path_parts = _category.Split('\\');
				TreeNodeCollection nodes = trVwCategories.Nodes;
				for (int i = 0; i < path_parts.Length; i++)
				{
					bool found = false;
					foreach (TreeNode node in nodes)
					{
						if (node.Text.Equals(path_parts[i]))
						{
							// Each selection raises trVwCategories_AfterSelect, so by the end the
							// template list holds the templates of the deepest matched node.
							trVwCategories.SelectedNode = node;
							nodes = node.Nodes;
							found = true;
							break; // from foreach
						}
					}
					if (!found)
						break; // from for loop
				}
			}
			if (lstVwTemplates.Items.Count > 0)
			{
				lstVwTemplates.Select();
				lstVwTemplates.SelectedItems.Clear();
				// Clamps the saved index: with 3 templates and _template_index 5, item 0 is
				// selected.
				lstVwTemplates.Items[_template_index < lstVwTemplates.Items.Count ? _template_index : 0].Selected = true;
			}

			lstRecentFiles.Items.Clear();
			for (int i = 0; i < _recent_files.Count; i++)
				lstRecentFiles.Items.Add(_recent_files[i] as string);

			// Starts each load with no new-file request, so a value from an earlier showing of the
			// form does not carry over.
			_open_new_file = false;
			base.OnLoadedSettings(e);
		}

		protected override void OnValidatingSettings(CancelEventArgs e)
		{
			string file = "";
			Template template = null;

			try
			{
				if (tbCntlMain.SelectedTab.Equals(tbPgNew))
				{
					// With no category selected, template stays null and file stays empty, so the
					// code below throws "Please select a file." and the catch shows it.
					if (trVwCategories.SelectedNode != null)
					{
						_category = trVwCategories.SelectedNode.FullPath;
						if (lstVwTemplates.SelectedItems.Count > 0)
						{
							template = lstVwTemplates.SelectedItems[0].Tag as Template;
							_template_index = lstVwTemplates.SelectedIndices[0];
						}
						else
						{
							// A category without a selected template cancels silently, with no
							// message box.
							e.Cancel = true;
							return;
						}
					}
				}
				else if (tbCntlMain.SelectedTab.Equals(tbPgExisting))
					file = _working_path + "\\" + txtFileName.Text;
				else if (lstRecentFiles.SelectedItem != null)
					file = lstRecentFiles.SelectedItem.ToString();
				else
				{
					// Reached only on the Recent tab with no item selected.
					e.Cancel = true;
					return;
				}

				if (template != null)
				{
					// This path leaves _file_name unchanged; callers tell the two cases apart
					// through OpenNewFile.
					_builder = template.FileName;
					_args = template.Args;
					_open_new_file = true;
				}
				else
				{
					_builder = "";
					_args = "";
					if (file.Equals(string.Empty))
						throw new FileNotFoundException("Please select a file.");
					else if (file.Equals("(none)"))
					{
						// The literal "(none)" entry in the recent list stands for starting a new
						// empty file without a builder.
						_file_name = "";
						_open_new_file = true;
					}
					else
					{
						// Both Existing and Recent paths are checked here, so a recent entry whose
						// file is gone also fails with this message.
						if (!File.Exists(file))
							throw new FileNotFoundException(string.Format("\"{0}\" does not exist. Please select a valid file.", file));
						_file_name = file;
					}
				}
				// The base call sits inside the try, so an exception it throws also resets the
				// results and cancels.
				base.OnValidatingSettings(e);
			}
			catch (Exception ex)
			{
				// Any failure clears every result field, so callers never see a half-filled
				// selection.
				_builder = "";
				_args = "";
				_file_name = "";
				_open_new_file = false;
				e.Cancel = true;

				MessageBox.Show(this,
					ex.Message,
					this.Text,
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}

		//--------------------------------------------------------------------
		//	Private Methods

		private ImageList ImageListFromString(string imgLst)
		{
			return null;
		}

		private void trVwCategories_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			// Every node the loaders put in trVwCategories carries a TierAttributes tag, including
			// parent and "[All Items]" nodes.
			TierAttributes attributes = trVwCategories.SelectedNode.Tag as TierAttributes;
			if (attributes.HasTemplates)
			{
				lstVwTemplates.Items.Clear();
				for (int i = 0; i < attributes.Templates.Count; i++)
				{
					Template template = attributes.Templates[i] as Template;					
					lstVwTemplates.Items.Add(template.Title, template.ImageIndex);
					// After the Clear, item i is the i-th template added, so the index lines up
					// with the Tag assignment.
					lstVwTemplates.Items[i].Tag = template;
				}
			}
			else
				lstVwTemplates.Items.Clear();
		}

		//--------------------------------------------------------------------
		//	Shell Image Lists and Browsing

		[DllImport("shell32.dll")]
		private static extern IntPtr SHGetFileInfo(
			string pszPath,
			uint dwFileAttributes,
			ref SHFILEINFO psfi,
			uint cbSizeFileInfo,
			uint uFlags
		);

		[DllImport("user32.dll")]
		private static extern uint SendMessage(
			IntPtr hWnd, uint Msg,
			uint wParam, uint lParam);

		/// <summary>
		/// Used with TVM_SETIMAGELIST, where a wParam of zero (TVSIL_NORMAL) replaces the tree's
		/// normal image list rather than its state list.
		/// </summary>
		[DllImport("user32.dll")]
		private static extern IntPtr SendMessage(
			IntPtr hWnd, uint Msg,
			IntPtr wParam, IntPtr lParam);

		private const uint SHGFI_ICON = 0x000000100;     // get icon
		
		/// <summary>
		/// Chooses between the small and large icon flags in GetImageIndex and
		/// GetSystemImageListHandle.
		/// </summary>
		private enum IconSize:int
		{
			Small = 0,
			Large = 1,
		}

		private const uint SHGFI_LARGEICON = 0x000000000;    // get large icon
		private const uint SHGFI_SMALLICON = 0x000000001;    // get small icon

		private const uint TV_FIRST               = 0x1100;      // TreeView messages
		private const uint TVSIL_NORMAL           = 0;
		private const uint TVSIL_STATE            = 2;

		private const uint TVM_SETIMAGELIST       =(TV_FIRST + 9);
		private const uint TVM_GETNEXTITEM        =(TV_FIRST + 10);
		private const uint TVIF_HANDLE            = 0x0010;
		private const uint TVIF_STATE             = 0x0008;
		private const uint TVIS_STATEIMAGEMASK    = 0xF000;
		private const uint TVM_SETITEM            =(TV_FIRST + 13);
		private const uint TVGN_ROOT              = 0x0;

		// Specifies the maximum length for `szDisplayName`.
		private const int MAX_PATH = 256;
		private const int FILE_ATTRIBUTE_NORMAL = 0x00000080;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto, Pack=8)] 
		private struct TVITEM
		{ 
			public uint mask; 
			public IntPtr hItem; 
			public uint state; 
			public uint stateMask; 
			public IntPtr pszText; 
			public int cchTextMax; 
			public int iImage; 
			public int iSelectedImage; 
			public int cChildren; 
			public IntPtr lParam; 
		} 

		/// <summary>
		/// Its size is passed to SHGetFileInfo through Marshal.SizeOf, so the fields must keep this
		/// order and the fixed string lengths.
		/// </summary>
		private struct SHFILEINFO
		{
			public IntPtr hIcon;
			public int iIcon;
			public int dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=MAX_PATH)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
			public string szTypeName;
		}
  
		#region SHGetFileInfoConstants
		//	Retrieves various types of information about an object stored in a file. 
		[DllImportAttribute("shell32")]
		private static extern IntPtr SHGetFileInfo(string pszPath, int dwFileAttributes,ref SHFILEINFO psfi, uint cbFileInfo, uint uFlags); 

		/// <summary>
		/// Values are combined with OR; SHGFI_SYSICONINDEX plus SHGFI_SMALLICON asks for an index
		/// into the system small image list.
		/// </summary>
		[Flags]
		private enum SHGetFileInfoConstants:int
		{
			SHGFI_ICON              = 0x100,     // get icon
			SHGFI_DISPLAYNAME       = 0x200,     // get display name
			SHGFI_TYPENAME          = 0x400,     // get type name
			SHGFI_ATTRIBUTES        = 0x800,     // get attributes
			SHGFI_ICONLOCATION      = 0x1000,    // get icon location
			SHGFI_EXETYPE           = 0x2000,    // return exe type
			SHGFI_SYSICONINDEX      = 0x4000,    // get system icon index
			SHGFI_LINKOVERLAY       = 0x8000,    // put a link overlay on icon
			SHGFI_SELECTED          = 0x10000,   // show icon in selected state
			SHGFI_ATTR_SPECIFIED    = 0x20000,   // get only specified attributes
			SHGFI_LARGEICON         = 0x0,    // get large icon
			SHGFI_SMALLICON         = 0x1,    // get small icon
			SHGFI_OPENICON          = 0x2,    // get open icon
			SHGFI_SHELLICONSIZE     = 0x4,    // get shell size icon
			SHGFI_PIDL              = 0x8,    // pszPath is a pidl
			SHGFI_USEFILEATTRIBUTES = 0x10,    // use passed dwFileAttribute
			SHGFI_ADDOVERLAYS       = 0x20,     // apply the appropriate overlays
			SHGFI_OVERLAYINDEX      = 0x40,     // Get the index of the overlay
		}
		#endregion

		/// <summary>
		/// Returns the file's icon position in the system image list; the value is written into
		/// iIcon by SHGetFileInfo and is used directly as a TreeNode image index.
		/// </summary>
		private int GetImageIndex(string file, IconSize size)
		{
			SHFILEINFO shfi;
			shfi = new SHFILEINFO();

			SHGetFileInfoConstants flags = SHGetFileInfoConstants.SHGFI_SYSICONINDEX;
			
			if (size == IconSize.Small)
				flags |= SHGetFileInfoConstants.SHGFI_SMALLICON;
			else 
				flags |= SHGetFileInfoConstants.SHGFI_LARGEICON;
			
			SHGetFileInfo(file, FILE_ATTRIBUTE_NORMAL, ref shfi, (uint)Marshal.SizeOf(shfi), (uint)flags);

			return shfi.iIcon;
		}

		private void SetImageList()
		{
			// Accessing Browser.Handle creates the native tree if needed, so this works before the
			// form is shown.
			SendMessage(Browser.Handle, TVM_SETIMAGELIST, IntPtr.Zero, GetSystemImageListHandle(IconSize.Small));
		}

		// Uses the `SHGetFileInfo` with the `SHGFI_SYSICONINDEX` flag to get a handle to the system image lists

		private IntPtr GetSystemImageListHandle(IconSize size)
		{
			SHGetFileInfoConstants flags = SHGetFileInfoConstants.SHGFI_SYSICONINDEX;
			
			if (size == IconSize.Small)
				flags |= SHGetFileInfoConstants.SHGFI_SMALLICON;
			else 
				flags |= SHGetFileInfoConstants.SHGFI_LARGEICON;

			SHFILEINFO shfi = new SHFILEINFO();
			uint cbFileInfo	= (uint)Marshal.SizeOf(shfi.GetType());
			// With SHGFI_SYSICONINDEX the return value is the image list handle itself; the path
			// only gives the call something to query.
			return SHGetFileInfo(@"c:\", FILE_ATTRIBUTE_NORMAL, ref shfi, cbFileInfo,(uint)flags);
		}

		// Browser
		private void _UpdateBrowser(string path)
		{
			// Clears first so a failing directory read leaves only the entries read before the
			// error.
			Browser.Nodes.Clear();			
			// Repaints the path panel, which draws _working_path; callers in this class always
			// pass that same value.
			pnlPath.Refresh();

			try
			{
				foreach (string str in Directory.GetDirectories(path))
				{
					TreeNode node = Browser.Nodes.Add(Path.GetFileName(str));
					// A directory node's Tag holds its full path; file nodes get a null Tag, and
					// the double-click, Enter and AfterSelect handlers rely on this to tell them
					// apart.
					node.Tag = str;
					node.ImageIndex = GetImageIndex(str, IconSize.Small);
					node.SelectedImageIndex = node.ImageIndex;
				}
				
				foreach (string str in Directory.GetFiles(path))
				{				
					// ToUpper makes the match case-insensitive, so "a.Xml" is listed too.
					string ext = Path.GetExtension(str).ToUpper();
					if (ext.Equals(".VAC") || ext.Equals(".XML"))
					{
						TreeNode node = Browser.Nodes.Add(Path.GetFileName(str));
						node.Tag = null;
						node.ImageIndex = GetImageIndex(str, IconSize.Small);
						node.SelectedImageIndex = node.ImageIndex;
					}
				}
			}
			catch (Exception ex)
			{				
				// Errors such as an unreadable folder are shown as information, and the partial
				// listing stays.
				MessageBox.Show(
					this,
					ex.Message,
					this.Text,
					MessageBoxButtons.OK,
					MessageBoxIcon.Information);
			}

			// Selecting the first node raises Browser_AfterSelect, which copies a file node's name
			// into txtFileName.
			if (Browser.Nodes.Count > 0)
				Browser.SelectedNode = Browser.Nodes[0];
		}

		/// <summary>
		/// A folder node opens that folder; a file node confirms the dialog, and
		/// OnValidatingSettings then joins _working_path with txtFileName. Exceptions, such as no
		/// selected node, are ignored.
		/// </summary>
		private void BrowserDoubleClick(object sender, EventArgs e)
		{
			try
			{
				string path = Browser.SelectedNode.Tag as string;
				if (path != null)
				{
					_working_path = path;
					_UpdateBrowser(_working_path);
				}
				else
					ForceResponse(Response.OK);
			}
			catch {}
		}

		private void Browser_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
			{
				try
				{
					string path = Browser.SelectedNode.Tag as string;
					if (path != null)
					{
						_working_path = path;
						_UpdateBrowser(_working_path);
					}
					else
						ForceResponse(Response.OK);
				}
				catch {}
			}
			else if (e.KeyCode == System.Windows.Forms.Keys.Back)
			{
				// Backspace moves to the parent folder; Directory.GetParent returns null at a
				// root, and then nothing changes.
				DirectoryInfo parent = Directory.GetParent(_working_path);
				if (parent != null)
				{
					_working_path = parent.ToString();
					_UpdateBrowser(_working_path);

				}
			}
		}

		private void btnUpDir_Click(object sender, System.EventArgs e)
		{
			// Path.GetDirectoryName returns null for a root such as "C:\", so the button does
			// nothing there.
			string path = Path.GetDirectoryName(_working_path);
			if (path != null)
			{
				_working_path = path;
				_UpdateBrowser(_working_path);
				txtFileName.Text = "";
			}
		}

		private void Browser_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
			try
			{
				// Path.GetExtension returns null only for the null Tag of a file node; a folder's
				// path gives "" or an extension, so only file names reach the text box.
				if (Path.GetExtension(Browser.SelectedNode.Tag as string) == null)
					txtFileName.Text = Browser.SelectedNode.Text;
			}
			catch {}
		}

		private void drvLsBxExisting_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Only the first two characters of the drive text, such as "c:", are kept, and a
			// backslash is added to form the root.
			// A root such as "/" (no drive letter, on Mono) keeps its own separator.
			_working_path = drvLsBxExisting.Drive.Split(' ')[0].TrimEnd('/') + Path.DirectorySeparatorChar;
			_UpdateBrowser(_working_path);
		}

		/// <summary>
		/// Set by OnValidatingSettings when a template or "(none)" is chosen, and exposed through
		/// OpenNewFile.
		/// </summary>
		private bool _open_new_file;

		#region ListView/Tree Events

		/// <summary>
		/// Confirms with whatever is selected; with nothing selected, OnValidatingSettings cancels.
		/// </summary>
		private void DoubleClickRecentFile(object sender, System.EventArgs e)
		{
			ForceResponse(Response.OK);
		}

		private void lstRecentFiles_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
				ForceResponse(Response.OK);
		}

		private void DoubleClickTemplate(object sender, System.EventArgs e)
		{
			ForceResponse(Response.OK);
		}

		private void lstVwTemplates_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Enter)
				ForceResponse(Response.OK);
		}

		#endregion

		#region PaintMethods
		
		private void pnlPath_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// EllipsisPath shortens the middle of long paths so both the drive and the last folder
			// stay visible.
			_PaintSunkenPanel(e.Graphics, pnlPath, _working_path, SystemColors.ControlText, StringTrimming.EllipsisPath, 0);
		}

		private void pnlStatus_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Pads the text 6 pixels from each side and uses pnlStatus.ForeColor, which
			// StatusColor sets.
			_PaintSunkenPanel(e.Graphics, pnlStatus, _status_text, pnlStatus.ForeColor, StringTrimming.EllipsisCharacter, 6);
		}

		/// <summary>
		/// Draws a one-pixel sunken border, fills inside it with the panel's back color, then draws
		/// the text vertically centred in the remaining area.
		/// </summary>
		private void _PaintSunkenPanel(Graphics gr, Panel pnl, string text, Color color, StringTrimming trimming, int pad_lr)
		{
			Brush brush = new SolidBrush(color);
			Brush bkgnd = new SolidBrush(pnl.BackColor);
			
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			Rectangle rect = pnl.ClientRectangle;

			format.Trimming = trimming;
			format.Alignment = StringAlignment.Near;

			ControlPaint.DrawBorder3D(gr, rect, Border3DStyle.SunkenOuter, Border3DSide.All);
			// Shrinks past the border so the fill does not paint over it.
			rect.Inflate(-1, -1);
	
			gr.FillRectangle(bkgnd, rect);

			if (pad_lr > 0)
				rect.Inflate(-pad_lr, 0);
				
			RALDAREN.Drawing.Text.DrawCaption(gr, text, rect, pnl.Font, brush, format, RALDAREN.Drawing.VerticalAlignment.Middle);

			bkgnd.Dispose();
			brush.Dispose();
			// The tooltip holds the full text, since the painted text may be cut off with an
			// ellipsis.
			ttMain.SetToolTip(pnl, text);
		}

		#endregion
		
		#region Load/Save

		/// <summary>
		/// Builds a tree node from a &lt;node name="..."&gt; element that holds child &lt;node&gt;
		/// elements or &lt;item&gt; templates; returns null when nothing under it yields templates,
		/// so empty branches are dropped.
		/// </summary>
		private TreeNode _LoadNode(XmlElement node)
		{
			TreeNode tree_node = new TreeNode(node.GetAttribute("name"));
			// GetElementsByTagName returns all descendants, not just children, so the ParentNode
			// check below keeps only direct children.
			XmlNodeList node_list = node.GetElementsByTagName("node");
			if (node_list.Count > 0)
			{
				tree_node.ImageIndex = 0;
				tree_node.SelectedImageIndex = 1;
				tree_node.Tag = new TierAttributes();
				
				foreach (XmlElement element in node_list)
				{
					if (element.ParentNode == node)
					{
						TreeNode added_node = _LoadNode(element);
						if (added_node != null)
							tree_node.Nodes.Add(added_node);
					}
				}

				// An "[All Items]" entry is added only when at least two child categories
				// survived; it goes first, at index 0.
				if (tree_node.Nodes.Count > 1)
				{
					TreeNode all_node = new TreeNode("[All Items]", 0, 1);
					if (_LoadAllTemplates(all_node, node))
					{
						all_node.Tag = new TierAttributes();
						tree_node.Nodes.Insert(0, all_node);
					}
				}

				if (tree_node.Nodes.Count > 0)
					return tree_node;
			}
			else if (_LoadTemplates(tree_node, node))
				return tree_node;

			return null;
		}

		/// <summary>
		/// Reads each &lt;item&gt; into a Template from its name, builder, args and image
		/// attributes; a missing or non-numeric image attribute makes Convert.ToInt32 throw
		/// FormatException.
		/// </summary>
		private bool _LoadTemplates(TreeNode tree_node, XmlElement node)
		{
			XmlNodeList item_list = node.GetElementsByTagName("item");
			if (item_list.Count > 0)
			{
				tree_node.ImageIndex = 0;
				tree_node.SelectedImageIndex = 1;
				TierAttributes attributes = new TierAttributes();

				foreach (XmlElement element in item_list)
				{
					attributes.Templates.Add(new Template(
						element.GetAttribute("name"),
						element.GetAttribute("builder"),
						element.GetAttribute("args"),
						Convert.ToInt32(element.GetAttribute("image"))));
				}

				tree_node.Tag = attributes;
				return attributes.HasTemplates;
			}

			return false;
		}

		/// <summary>
		/// Copies into tree_node every leaf category (one with no nested &lt;node&gt;) lying below
		/// node's direct children, kept sorted by name; returns whether any were added.
		/// </summary>
		private bool _LoadAllTemplates(TreeNode tree_node, XmlElement node)
		{
			XmlNodeList node_list = node.GetElementsByTagName("node");

			if (node_list.Count > 0)
			{
				foreach (XmlElement element in node_list)
				{
					// Direct children of node are skipped, so only grandchildren and deeper leaves
					// are gathered.
					if (element.ParentNode != node && element.GetElementsByTagName("node").Count == 0)
					{
						TreeNode added_node = new TreeNode(element.GetAttribute("name"));
						if (_LoadTemplates(added_node, element))
						{
							bool inserted = false;
							for (int i = 0; i < tree_node.Nodes.Count; i++)
							{
								// Insertion sort: "Beta" then "Alpha" gives Alpha, Beta, because a
								// new name goes before the first existing name it does not exceed.
								if (string.Compare(added_node.Text, tree_node.Nodes[i].Text) <= 0)
								{
									tree_node.Nodes.Insert(i, added_node);
									inserted = true;
									break;
								}
							}
							if (!inserted)
								tree_node.Nodes.Add(added_node);
						}
					}
				}
			}
			return (tree_node.Nodes.Count > 0);
		}

		/// <summary>
		/// Reads the &lt;cat_tree&gt; child of a startup_form element, adds its top-level
		/// categories to the tree and takes its path and index attributes as the default selection.
		/// </summary>
		private void _LoadCategories(XmlElement node)
		{
			XmlElement cat_node = node["cat_tree"];
			if (cat_node != null)
			{
				foreach (XmlElement element in cat_node.GetElementsByTagName("node"))
				{
					if (element.ParentNode == cat_node)
					{
						TreeNode added_node = _LoadNode(element);
						if (added_node != null)
							trVwCategories.Nodes.Add(added_node);
					}
				}
				_category = cat_node.GetAttribute("path");
				// A missing index attribute gives an empty string, which Convert.ToInt32 rejects
				// with FormatException.
				_template_index = Convert.ToInt32(cat_node.GetAttribute("index"));
			}
		}

		/// <summary>
		/// Restores only the saved category path and template index, leaving them as they are when
		/// no &lt;category&gt; child exists; it always returns true.
		/// </summary>
		public bool FromXmlNode(XmlDocument doc, XmlElement node)
		{
			XmlElement _category_node = node["category"];
			if (_category_node != null)
			{
				_category = _category_node.GetAttribute("path");
				_template_index = Convert.ToInt32(_category_node.GetAttribute("index"));
			}
			return true;
		}

		/// <summary>
		/// Appends a new &lt;category&gt; element each call, without removing one written earlier.
		/// </summary>
		public bool ToXmlNode(XmlDocument doc, XmlElement node)
		{
			XmlElement _element = doc.CreateElement("category");
			_element.SetAttribute("path", _category);
			_element.SetAttribute("index", _template_index.ToString());
			node.AppendChild(_element);
			return true;
		}

		/// <summary>
		/// Creates a form and fills its categories from the first &lt;object
		/// name="startup_form"&gt; found under the &lt;configuration&gt; root; these are added
		/// after any the constructor loaded from the Ini.
		/// </summary>
		public static NewProjectForm LoadFromFile(string file_name)
		{
			XmlDocument doc = new XmlDocument();
			// A null resolver stops the document from fetching external entities or DTDs while
			// loading.
			doc.XmlResolver = null;
			NewProjectForm frm = new NewProjectForm();

			doc.Load(file_name);
			foreach (XmlElement element in doc["configuration"].GetElementsByTagName("object"))
			{
				if (element.GetAttribute("name") == "startup_form")
				{
					frm._LoadCategories(element);
					break;
				}
			}

			return frm;
		}

		#endregion		
	}
}
