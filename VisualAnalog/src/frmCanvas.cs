#region Imports

using System;
using System.IO;
using System.Xml;
using System.Drawing;
using System.Threading;
using System.Diagnostics;
using System.Reflection;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using RALDAREN;
using RALDAREN.Scripting;

using DataTypes;
using CustomIO;
using CustomForms;
using BaseBlockControls;

#endregion

namespace VisualAnalog
{
	public class frmCanvas : MDIChildForm, IScriptable, IScriptableProvider
	{
        #region Local Data

        private bool mDataChanged;

        #endregion

        #region Local Controls

        internal System.Windows.Forms.Timer tmrUpdate;
        internal System.Windows.Forms.MenuStrip mnuMain;
        internal System.Windows.Forms.ToolStripMenuItem mnuEdit;
        internal System.Windows.Forms.ToolStripSeparator mnuEditSep0;
        internal System.Windows.Forms.ToolStripMenuItem mnuCut;
        internal System.Windows.Forms.ToolStripMenuItem mnuCopy;
        internal System.Windows.Forms.ToolStripMenuItem mnuPaste;
        internal System.Windows.Forms.ToolStripSeparator mnuEditSep1;
        internal System.Windows.Forms.ToolStripMenuItem mnuSelectAll;
        internal System.Windows.Forms.ToolStripMenuItem mnuDelete;

        #endregion

        #region Form Members

        #region Overloaded Constructors

        public frmCanvas()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Avoid scrolling/scaling issues that can sometimes prevent the background image from being visible.
            this.AutoScaleMode = AutoScaleMode.None;
            // Initialize fields and controls.
            this.mDataChanged = false;

            // Event Handlers
            this.GotFocus += new EventHandler(onFocus);

            // Assign the default script name and increment the unique canvas script number
            this._script_name = "Canvas" + frmCanvas._key.ToString();
            frmCanvas._key += 1;

            this._hidden = false;
        }

        public frmCanvas(string FileName)
            : this()
        {
            this.Open(FileName);
        }

        public frmCanvas(IStatusNotify StatusNotify)
            : this()
        {
            this.SetNotify(StatusNotify);
        }

        public frmCanvas(string FileName, IStatusNotify StatusNotify)
            : this()
        {
            this.SetNotify(StatusNotify);
            this.Open(FileName);
        }

        #endregion 

        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		#region Win Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCanvas));
            this.bvMain = new BaseBlockControls.BlockView();
            this.tmrUpdate = new System.Windows.Forms.Timer( this.components );
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditSep0 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuCut = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuEditSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // bvMain
            // 
            this.bvMain.AllowDrop = true;
            this.bvMain.AutoRefresh = false;
            this.bvMain.AutoScroll = true;
            this.bvMain.BlockMargin = new System.Drawing.Size(8, 8);
            this.bvMain.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.bvMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bvMain.GridSize = new System.Drawing.Size(8, 8);
            this.bvMain.Location = new System.Drawing.Point(0, 0);
            this.bvMain.Name = "bvMain";
            this.bvMain.PanelMargin = new System.Drawing.Size(32, 32);
            this.bvMain.Size = new System.Drawing.Size(752, 549);
            this.bvMain.TabIndex = 0;
            this.bvMain.DragDrop += new System.Windows.Forms.DragEventHandler(this.bvMain_DragDrop);
            this.bvMain.DragEnter += new System.Windows.Forms.DragEventHandler(this.bvMain_DragEnter);
            this.bvMain.DataChanged += new BaseBlockControls.BlockView.DataChangedEventHandler(this.bvMain_DataChanged);
            this.bvMain.ScriptChangeRequest += new System.EventHandler(this.bvMain_ScriptChangeRequest);
            this.bvMain.UserActionOccurred += new DataTypes.UserActionOccurredEventHandler(this.bvMain_UserActionOccurred);
            // 
            // tmrUpdate
            // 
            this.tmrUpdate.Interval = 500;
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEdit});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Size = new System.Drawing.Size(752, 24);
            this.mnuMain.TabIndex = 1;
            this.mnuMain.Visible = false;
            // 
            // mnuEdit
            // 
            this.mnuEdit.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuEditSep0,
            this.mnuCut,
            this.mnuCopy,
            this.mnuPaste,
            this.mnuEditSep1,
            this.mnuSelectAll,
            this.mnuDelete});
            this.mnuEdit.MergeAction = System.Windows.Forms.MergeAction.MatchOnly;
            this.mnuEdit.MergeIndex = 1;
            this.mnuEdit.Name = "mnuEdit";
            this.mnuEdit.Overflow = System.Windows.Forms.ToolStripItemOverflow.AsNeeded;
            this.mnuEdit.Size = new System.Drawing.Size(37, 20);
            this.mnuEdit.Text = "&Edit";
            // 
            // mnuEditSep0
            // 
            this.mnuEditSep0.MergeIndex = 1;
            this.mnuEditSep0.Name = "mnuEditSep0";
            this.mnuEditSep0.Size = new System.Drawing.Size(149, 6);
            // 
            // mnuCut
            // 
            this.mnuCut.MergeIndex = 1;
            this.mnuCut.Name = "mnuCut";
            this.mnuCut.Size = new System.Drawing.Size(152, 22);
            this.mnuCut.Text = "Cu&t";
            this.mnuCut.Click += new System.EventHandler(this.mnuCut_Click);
            // 
            // mnuCopy
            // 
            this.mnuCopy.MergeIndex = 1;
            this.mnuCopy.Name = "mnuCopy";
            this.mnuCopy.Size = new System.Drawing.Size(152, 22);
            this.mnuCopy.Text = "&Copy";
            this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
            // 
            // mnuPaste
            // 
            this.mnuPaste.MergeIndex = 1;
            this.mnuPaste.Name = "mnuPaste";
            this.mnuPaste.Size = new System.Drawing.Size(152, 22);
            this.mnuPaste.Text = "&Paste";
            this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
            // 
            // mnuEditSep1
            // 
            this.mnuEditSep1.MergeIndex = 1;
            this.mnuEditSep1.Name = "mnuEditSep1";
            this.mnuEditSep1.Size = new System.Drawing.Size(149, 6);
            // 
            // mnuSelectAll
            // 
            this.mnuSelectAll.MergeIndex = 1;
            this.mnuSelectAll.Name = "mnuSelectAll";
            this.mnuSelectAll.Size = new System.Drawing.Size(152, 22);
            this.mnuSelectAll.Text = "Select &All";
            this.mnuSelectAll.Click += new System.EventHandler(this.mnuSelectAll_Click);
            // 
            // mnuDelete
            // 
            this.mnuDelete.MergeIndex = 1;
            this.mnuDelete.Name = "mnuDelete";
            this.mnuDelete.Size = new System.Drawing.Size(152, 22);
            this.mnuDelete.Text = "&Delete";
            this.mnuDelete.Click += new System.EventHandler(this.mnuDelete_Click);
            // 
            // frmCanvas
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(752, 549);
            this.Controls.Add(this.bvMain);
            this.Controls.Add(this.mnuMain);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.mnuMain;
            this.Name = "frmCanvas";
            this.Text = "Canvas";
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

        #region IScriptable Members
        public string Description
        {
            get
            {
                return base.Description;
            }
            set
            {
                base.Description = value;
            }
        }

        public string Name
        {
            get
            {
                return this.NameInScript;
            }
            set
            {
                this.NameInScript = value;
            }
        }

        public string NameInScript
        {
            get
            {
                return _script_name;
            }
            set
            {
                _script_name = value;
            }
        }
        #endregion

        #region IScriptableProvider Members

        /// <summary>
        /// Exposing the blocks that have an IScriptable interface
        /// to the IScriptableProvider interface.
        /// </summary>
        [CLSCompliant(false)]
        public IScriptable[] ScriptItems
        {
            get
            {
                if (bvMain.Blocks.Count > 0)
                {
                    IScriptable[] temp_array = new IScriptable[bvMain.Blocks.Count - 1 + 1];
                    bvMain.Blocks.CopyTo(temp_array);
                    return temp_array;
                }
                else
                    return new IScriptable[0];
            }
        }

        #endregion

        #endregion

        #region MDIChildForm Members

        public bool Hidden
        {
            get
            {
                return _hidden;
            }
            set
            {
                _hidden = value;
            }
        }

        private bool _hidden;

        public bool Locked
        {
            get
            {
                return bvMain.Locked;
            }
            set
            {
                bvMain.Locked = value;
            }
        }

        public bool AllowContinuous
        {
            get
            {
                return bvMain.AllowContinuous;
            }
        }

    	// Summary:
        //      Adds the dragged blocktreenode to this canvas. This happens
        // when the block is dropped
        private void bvMain_DragDrop(object sender, DragEventArgs e)
        {
            if (!bvMain.Locked)
            {
                if (e.Data.GetDataPresent("BaseBlockControls.BlockTreeNode", false))
                {
                    TreeNode trn = (TreeNode)e.Data.GetData("BaseBlockControls.BlockTreeNode");
                    if (trn is BlockTreeNode)
                    {
                        bvMain.Blocks.Add(((BlockTreeNode)trn).GetBlock(), bvMain.PointToClient(new Point(e.X, e.Y)));
                    }
                }
            }
            else
            {
                MessageBox.Show("This canvas is currently locked.  To place a component, you must unlock the canvas.  Click the menu 'Canvas->" + DisplayName + " Properties...' to view and change this property.", "VisualAnalog - Canvas is Locked", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void bvMain_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Adds the block to the this canvas.
        /// </summary>
        /// <param name="value"></param>
        public void AddBlock(BaseBlock value)
        {
            if (!bvMain.Locked)
            {
                bvMain.Blocks.Add(value);
            }
            else
            {
                MessageBox.Show("This canvas is currently locked.  To place a component, you must unlock the canvas.  Click the menu 'Canvas->" + DisplayName + " Properties...' to view and change this property.", "VisualAnalog - Canvas is Locked", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        #region Script Events

        /// <summary>
        /// This script gets fired every time a block is added (configured) to a canvas.
        /// </summary>
        public event BlockAddedEventHandler BlockAdded;

        /// <summary>
        /// This event gets raised when a change has been made to the script data.
        /// </summary>
        public event EventHandler ScriptChangeRequest;

        /// <summary>
        /// This script gets fired everytime a configuration is removed.
        /// </summary>
        public event BlockRemovedEventHandler BlockRemoved;
        #endregion

        #endregion

        #region Event Handlers

        protected virtual void OnScriptChangeRequest(EventArgs e)
        {
            if (this.ScriptChangeRequest != null)
                this.ScriptChangeRequest(this, e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            bvMain.ProcessOnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            bvMain.ProcessOnKeyUp(e);
        }

        private void bvMain_DataChanged(object sender, EventArgs e)
        {
            SetDataChanged(true);
        }

        private void bvMain_ScriptChangeRequest(object sender, EventArgs e)
        {
            this.OnScriptChangeRequest(e);
        }

        public override bool Open(String file_name)
        {
            bool rc = false;

            // Check input file
            if (CustomIO.FileChecker.CheckInput(file_name))
            {
                // Set language for program
                System.Globalization.CultureInfo OldCulture = System.Globalization.CultureInfo.CurrentUICulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag("en-US");

                // Variables
                CustomForms.StatusMessage OldMessage;
                XmlDocument xmlData = new XmlDocument();
                xmlData.XmlResolver = null;

                // Update Status
                OldMessage = this.SetStatusMessage(new CustomForms.StatusMessage("Loading Component Configuration...", CustomForms.StatusConstants.Busy));

                // Load and copy configuration
                this.bvMain.Clear();

                //open the xml document
                xmlData.Load(file_name);

                XmlElement e = xmlData["canvas"];
                if (e != null)
                {
                    // Loading entire canvas description

                    // Display Name
                    this.DisplayName = e.GetAttribute("display_name");

                    // Script Name
                    _script_name = e.GetAttribute("s_name");

                    // Description
                    this.Description = e.GetAttribute("description");

                    // Locked
                    if (e.HasAttribute("locked"))
                        this.bvMain.Locked = Convert.ToBoolean(e.GetAttribute("locked"));
                    else
                        this.bvMain.Locked = true;

                    // Hidden
                    if (e.HasAttribute("hidden"))
                        _hidden = Convert.ToBoolean(e.GetAttribute("hidden"));
                    else
                        _hidden = true;

                    // impt:  this has to be done BEFORE loading the block config because
                    // encrypted data will not be loaded unless the right security level has been set
                    // in advanced.
                    if (e.HasAttribute("securityLevel"))
                        bvMain.SecurityLevel = (DataSecurityLevel)Enum.Parse(typeof(DataSecurityLevel), e.GetAttribute("securityLevel"));
                }
                else
                {
                    // Loading just the block config
                    this.DisplayName = Path.GetFileNameWithoutExtension(file_name);
                    _script_name = this.DisplayName;
                    _script_name = _script_name.Replace(" ", "_");
                    this.Description = "";
                    this.bvMain.Locked = false;
                    _hidden = false;
                    bvMain.SecurityLevel = DataSecurityLevel.None;
                    e = (XmlElement)xmlData.SelectSingleNode("BlockConfig");
                }

                if ((e != null) && (this.bvMain.LoadConfig(xmlData, e)))
                {
                    // We always want to point the file pointer to the canvas file,
                    // which will now be in the ".vac" format,
                    // so just in case this is a backwards compatible version,
                    // the file will be converted if needed, otherwise we can load it normally
                    string file_ext = Path.GetExtension(file_name).Trim().ToUpper();
                    if (file_ext == ".VAC")
                    {
                        SetFileName(file_name);
                    }
                    else if (file_ext.Equals(".XML"))
                    {
                        // .XML file is passed to us
                        // just change the extension
                        SetFileName(Path.ChangeExtension(file_name, ".vac"));
                    }

                    // Restore last status and return success
                    this.SetStatusMessage(OldMessage);
                    rc = true;
                }
                else
                {
                    // Error Loading Block File
                    if (this.StatusNotify.Message.Code == CustomForms.StatusConstants.Busy)
                        this.SetStatusMessage(new CustomForms.StatusMessage("Error loading configuration.", CustomForms.StatusConstants.Error));
                }

                // reset language for program
                System.Threading.Thread.CurrentThread.CurrentUICulture = OldCulture;
            }

            return rc;
        }

        public override bool Save()
        {
            bool rc = false;

            if (this.FileName != "")
            {
                // Previously saved so simply update file
                rc = SaveAs(this.FileName);
            }

            return rc;
        }

        public override bool SaveAs(String file_name)
        {
            bool rc = false;

            // Check input file
            if (CustomIO.FileChecker.CheckOutput(file_name))
            {
                // Set language for program
                System.Globalization.CultureInfo OldCulture = System.Globalization.CultureInfo.CurrentUICulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfoByIetfLanguageTag("en-US");

                // Variables
                CustomForms.StatusMessage OldMessage;
                XmlDocument xmlData = new XmlDocument();

                // Update Status
                OldMessage = this.SetStatusMessage(new CustomForms.StatusMessage("Saving Canvas Configuration...", CustomForms.StatusConstants.Busy));

                // Add declaration and comment
                xmlData.AppendChild(xmlData.CreateXmlDeclaration("1.0", "", ""));
                xmlData.AppendChild(xmlData.CreateComment("VisualAnalog Canvas File - DO NOT EDIT MANUALLY"));

                // Add canvas information
                XmlElement e2 = xmlData.CreateElement("canvas");
                e2.SetAttribute("program_version", Assembly.GetExecutingAssembly().GetName().Version.ToString());
                e2.SetAttribute("display_name", this.DisplayName);
                e2.SetAttribute("s_name", _script_name);
                e2.SetAttribute("description", this.Description);
                e2.SetAttribute("hidden", _hidden.ToString());
                e2.SetAttribute("locked", this.bvMain.Locked.ToString());
                e2.SetAttribute("securityLevel", bvMain.SecurityLevel.ToString());
                xmlData.AppendChild(e2);

                // Save and copy configuration
                if (this.bvMain.SaveConfig(xmlData, e2))
                {
                    // Saving to new file, update file name
                    xmlData.Save(file_name);
                    this.SetFileName(file_name); // This function updates the title
                    this.SetStatusMessage(OldMessage);
                    this.SetStateChanged(false);

                    // Return success
                    rc = true;
                }

                // reset language for program
                System.Threading.Thread.CurrentThread.CurrentUICulture = OldCulture;
            }

            return rc;
        }

        protected override void OnSetNotify(EventArgs e)
        {
            this.bvMain.SetNotify(this.StatusNotify);
        }

        public bool Run(BlockView.RefreshConstants mode, int count)
        {
            if (!bvMain.Refreshing)
            {
                this.SetStatusMessage(new CustomForms.StatusMessage("Ready", CustomForms.StatusConstants.Normal));
                bvMain.RefreshData(mode, 1);
                return true;
            }

            return false;
        }

        [ScriptableAttribute(Description = "Runs the canvas and waits for execution to finish.")]
        public int Run()
        {
            return RunCount(1);
        }

        [ScriptableAttribute(Description = "Runs the canvas the given number of times and waits for execution to finish.")]
        public int RunCount(int count)
        {
            _Run d = delegate()
            {
                if (!bvMain.Refreshing)
                {
                    this.SetStatusMessage(new CustomForms.StatusMessage("Ready", CustomForms.StatusConstants.Normal));
                    this.Focus(); // bring to front

                    for (int i = 0; i < count; i++)
                    {
                        bvMain.RefreshData(BlockView.RefreshConstants.Once, 1);

                        while (bvMain.Refreshing)
                        {
                            Application.DoEvents();
                            // MUST have this in between checking of IsBusy or else the check will be too frequent to yeild
                            // correct reporting values
                            Thread.Sleep(10);
                        }
                    }

                    GC.Collect(); // Force a garbage collection after executing block

                    return 1;
                }

                return 0;
            };

            if (InvokeRequired)
            {
                return (int)Invoke(d);
            }
            else
            {
                return d.Invoke();
            }
        }

        [ScriptableAttribute(Description = "Stops the canvas, if it is currently running.")]
        public void Stop()
        {
            bvMain.StopRefresh();
        }

        [ScriptableAttribute(Description = "Returns 1 if the canvas is running, 0 otherwise.")]
        public int IsBusy()
        {
            return Convert.ToInt32(bvMain.Refreshing ? 1 : 0);
        }

        private void SetDataChanged(bool Value)
        {
            if (Value != mDataChanged)
            {
                mDataChanged = Value;
            }
        }

        private void bvMain_UserActionOccurred(object sender, UserActionEventArgs e)
        {
            // The user has taken an action that can then later be undone
            UndoStack.Push(e.Action);
        }

        #region menu functions

        private void mnuCut_Click(object sender, EventArgs e)
        {
            bvMain.Cut();
        }

        private void mnuCopy_Click(object sender, EventArgs e)
        {
            bvMain.Copy();
        }
        private void mnuPaste_Click(object sender, EventArgs e)
        {
            bvMain.Paste();
        }

        private void mnuDelete_Click(object sender, EventArgs e)
        {
            bvMain.Delete();
        }
        
        private void mnuSelectAll_Click(object sender, EventArgs e)
        {
            bvMain.SelectAll();
        }

        private void mnuUpdate_Click(object sender, EventArgs e)
        {
            this.SetStatusMessage(new CustomForms.StatusMessage("Ready", CustomForms.StatusConstants.Normal));
            bvMain.RefreshData(BlockView.RefreshConstants.Once, 1);
        }
        private void mnuUpdateCont_Click(object sender, EventArgs e)
        {
            if (bvMain.RefreshMode == BlockView.RefreshConstants.Continuous)
            {
                bvMain.StopRefresh();
            }
            else if (bvMain.RefreshMode != BlockView.RefreshConstants.Once)
            {
                this.SetStatusMessage(new CustomForms.StatusMessage("Ready", CustomForms.StatusConstants.Normal));
                bvMain.RefreshData(BlockView.RefreshConstants.Continuous, 1);
            }
        }
        #endregion

        protected override void OnClosing(CancelEventArgs e)
        {
            HideSettings(); // when the parent form is closed, make sure the settings form is also closed

            base.OnClosing(e);

            if (!e.Cancel)
            {
                bvMain.Clear();
            }
        }
        #endregion

        #region MDIChild Settings Members
        
        public override bool HasSettings
        {
            get
            {
                return true;
            }
        }

        public override void ShowSettings()
        {
            if (_frm_settings == null)
            {
                _frm_settings = new frmCanvasSettings();

                // Set events to respond to settings form
                _frm_settings.LoadingSettings += new CancelEventHandler(this._frm_settings_LoadingSettings);
                _frm_settings.ValidatingSettings += new CancelEventHandler(this._frm_settings_ValidatingSettings);
                _frm_settings.Closed += new EventHandler(this._frm_settings_Closed);
                
                // Now display the form
                _frm_settings.ShowDialog((IWin32Window)this);
            }
            else
            {
                // Already visible, show frmCanvasSettings form
                _frm_settings.Activate();
            }
        }

        public override void HideSettings()
        {
            if (_frm_settings != null)
            {
                _frm_settings.Close();
            }
        }

        private void _frm_settings_LoadingSettings(object sender, CancelEventArgs e)
        {
            _frm_settings.lblScriptName.Visible = AllowAutomation;
            _frm_settings.txtScriptName.Visible = AllowAutomation;

            // Set the settings form when being shown
            _frm_settings.txtDispName.Text = this.DisplayName;
            _frm_settings.txtScriptName.Text = _script_name;
            _frm_settings.txtDesc.Text = this.Description;
            _frm_settings.chkHidden.Checked = _hidden;
            _frm_settings.chkLocked.Checked = this.bvMain.Locked;
            _frm_settings.chkEncryptedInput.Checked = ((this.bvMain.SecurityLevel == DataSecurityLevel.None) ? false : true);
            _frm_settings.chkEncryptedInput.Enabled = !this.bvMain.IsSecurityLocked;
        }

        private void _frm_settings_ValidatingSettings(object sender, CancelEventArgs e)
        {
            DataSecurityLevel new_security_level = _frm_settings.chkEncryptedInput.Checked ? DataSecurityLevel.Data : DataSecurityLevel.None; 
            if (!DisplayName.Equals(_frm_settings.txtDispName.Text) || !_script_name.Equals(_frm_settings.txtScriptName.Text) || !Description.Equals(_frm_settings.txtDesc.Text) || _hidden != _frm_settings.chkHidden.Checked || bvMain.Locked != _frm_settings.chkLocked.Checked || bvMain.SecurityLevel != new_security_level)
            {
                DisplayName = _frm_settings.txtDispName.Text;
				_script_name = _frm_settings.txtScriptName.Text;
				Description = _frm_settings.txtDesc.Text;
                _hidden = _frm_settings.chkHidden.Checked;
                bvMain.Locked = _frm_settings.chkLocked.Checked;
                bvMain.SecurityLevel = new_security_level;
                NotifySettingsChanged();
            }
        }

        private void _frm_settings_Closed(object sender, EventArgs e)
        {
            // Remove component
            _frm_settings.Dispose();
            _frm_settings = null;
        }
        #endregion

        /// <summary>
        /// This function is used to set the current canvas in true the application.
        /// If this canvas came to the foreground, either in the mdi interface, or
        /// using the window menu, then this function will execute, which will tell
        /// the main form in the app that the current canvas isn this one.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void onFocus(object sender, EventArgs e)
        {
            if ((Parent.Parent) is frmMain)
            {
                ((frmMain)Parent.Parent).canvasFocusChanged(this);
            }
        }

        public Bitmap getBitmap(bool useLastRect)
        {            
            Size size = this.ClientSize;

            FormWindowState state = this.WindowState;

            this.Focus(); // otherwise blocks stay in focused shape / color

            this.WindowState = FormWindowState.Normal;

            Rectangle rect = this.bvMain.panelView.ClientRectangle;

            // Add a little "air" to the snapshot so there is space between the 
            // blocks and the edge of the image, which is the default.
            this.ClientSize = Size.Add(rect.Size, new Size(24, 24));

            Bitmap bitmap = new Bitmap(rect.Width, rect.Height);

            Rectangle boundingRectangle = Rectangle.Intersect(rect, bvMain.lastRectangle);

            if (boundingRectangle.Equals(new Rectangle(0, 0, 0, 0)) || !useLastRect)
            {
                boundingRectangle = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            }

            this.bvMain.DrawToBitmap(bitmap, rect);
            // Mono's DrawToBitmap leaves out the child controls (the blocks): they are painted over it.
            DrawChildren(this.bvMain, bitmap, this.bvMain.PointToScreen(Point.Empty));

            // If this option is selected, the boundingRectangle represents a subset fo the entire canvas
            // that will be used (the blocks are contained within this rectangle)
            bitmap = bitmap.Clone(boundingRectangle, bitmap.PixelFormat);

            // Copy to the clipboard, ready for pasting
            Clipboard.SetData(System.Windows.Forms.DataFormats.Bitmap, bitmap);
            this.ClientSize = size;
            this.WindowState = state;

            return bitmap;
        }

        private static void DrawChildren(Control parent, Bitmap bitmap, Point origin)
        {
            for (int i = parent.Controls.Count - 1; i >= 0; i--)
            {
                Control child = parent.Controls[i];
                if (child.Visible)
                {
                    Point pt = child.PointToScreen(Point.Empty);
                    child.DrawToBitmap(bitmap, new Rectangle(pt.X - origin.X, pt.Y - origin.Y, child.Width, child.Height));
                    DrawChildren(child, bitmap, origin);
                }
            }
        }

        #region Frame globals

        // These are used to uniquely generate string keys to identify this canvas.
        private static ArrayList _key_list = new ArrayList();
        private static int _key = 1;
        #endregion

        #region Form Variables

        private String _script_name;
        private frmCanvasSettings _frm_settings;
        private System.ComponentModel.Container components;
        internal BaseBlockControls.BlockView bvMain;

        public delegate void BlockAddedEventHandler(object sender, BlockEventArgs e);
        public delegate void BlockRemovedEventHandler(object sender, BlockEventArgs e);
        private delegate int _Run();
        
        #endregion
    }
}
