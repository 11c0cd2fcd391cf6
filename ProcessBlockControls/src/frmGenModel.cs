/*
 * Settings dialog for a generic simulation model block. It lets the user load a model file, pick a
 * model mode, view read-only properties and edit read/write properties in two grids, and see the
 * global timing fields. Importing a file goes through _ImportFile into the parent's CreateModel,
 * then _UpdateForm and _SetupModes rebuild the mode list and grids. The model that was active
 * before the first import is held in _oldModel. OK disposes it, while Cancel disposes the new
 * model and puts the held one back. Grid edits reach the model only when OnValidatingSettings
 * writes every row back through SetProp.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using RALDAREN.Signal;
using RALDAREN.Signal.Simulation;
using DataTypes;
using BaseBlockControls;

namespace ProcessBlockControls
{
	/// <summary>
	/// Summary description for frmGenModel.
	/// </summary>
	public class frmGenModel : CustomForms.SettingsForm
	{		
		/// <summary>
		/// Set only by the parameterized constructor; every handler reaches the model, globals and
		/// property storage through this block.
		/// </summary>
		private PB_GenModel _parent;
		private System.Windows.Forms.Label lblunit3;
		private System.Windows.Forms.Label lblunit1;
		private System.Windows.Forms.Label lblunit4;
		internal System.Windows.Forms.Label lblgp4;
		internal System.Windows.Forms.TextBox txtgp4;
		private System.Windows.Forms.Label lblversion;

		bool _allow_debug;
		bool _reload;
		/// <summary>
		/// Model that was active before the first import in this editing session; null means there
		/// is nothing to roll back or dispose.
		/// </summary>
		GenericSimulation _oldModel;
		
		internal System.Windows.Forms.OpenFileDialog ofdModel;
		internal System.Windows.Forms.TabControl tcSettings;
		internal System.Windows.Forms.TabPage tpGeneral;
		internal System.Windows.Forms.TabPage tpSimulation;
		internal System.Windows.Forms.GroupBox gbProp;
		internal System.Windows.Forms.DataGrid dgProp;
		internal System.Windows.Forms.GroupBox gbSettings;
		internal System.Windows.Forms.Label lblModelFile;
		internal System.Windows.Forms.TextBox txtModelFile;
		internal System.Windows.Forms.Button btnModelFile;
		internal System.Windows.Forms.GroupBox gbSimSettings;
		internal System.Windows.Forms.DataGrid dgSimSettings;
		internal System.Windows.Forms.Label lblMode;
		internal System.Windows.Forms.ComboBox cmbMode;
		internal System.Windows.Forms.GroupBox gbDebug;
		internal System.Windows.Forms.Label lblgp3;
		internal System.Windows.Forms.Label lblgp2;
		internal System.Windows.Forms.Label lblgp1;
		internal System.Windows.Forms.TextBox txtgp3;
		internal System.Windows.Forms.TextBox txtgp2;
		internal System.Windows.Forms.TextBox txtgp1;
		internal System.Windows.Forms.Label lbleq;
		internal System.Windows.Forms.CheckBox chkReload;

		/// <summary>
		/// Chains to the parameterless constructor so all controls exist before the parent is
		/// stored.
		/// </summary>
		public frmGenModel(PB_GenModel parent) : this()
		{
			_parent = parent;
			_oldModel = null;
		}

		public frmGenModel()
		{
			InitializeComponent();
			// Shows the file version of MOTIF.dll, or "unspecified" when it cannot be read.
			lblversion.Text = "Powered by MOTIF version " + _GetMotifVersion() + ".";
		}

		#region Windows Form Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.ofdModel = new System.Windows.Forms.OpenFileDialog();
			this.tcSettings = new System.Windows.Forms.TabControl();
			this.tpGeneral = new System.Windows.Forms.TabPage();
			this.gbDebug = new System.Windows.Forms.GroupBox();
			this.chkReload = new System.Windows.Forms.CheckBox();
			this.gbProp = new System.Windows.Forms.GroupBox();
			this.dgProp = new System.Windows.Forms.DataGrid();
			this.gbSettings = new System.Windows.Forms.GroupBox();
			this.lblunit4 = new System.Windows.Forms.Label();
			this.lblgp4 = new System.Windows.Forms.Label();
			this.txtgp4 = new System.Windows.Forms.TextBox();
			this.lblunit3 = new System.Windows.Forms.Label();
			this.lblunit1 = new System.Windows.Forms.Label();
			this.lbleq = new System.Windows.Forms.Label();
			this.lblgp3 = new System.Windows.Forms.Label();
			this.lblgp2 = new System.Windows.Forms.Label();
			this.lblgp1 = new System.Windows.Forms.Label();
			this.txtgp3 = new System.Windows.Forms.TextBox();
			this.txtgp2 = new System.Windows.Forms.TextBox();
			this.txtgp1 = new System.Windows.Forms.TextBox();
			this.txtModelFile = new System.Windows.Forms.TextBox();
			this.btnModelFile = new System.Windows.Forms.Button();
			this.lblModelFile = new System.Windows.Forms.Label();
			this.tpSimulation = new System.Windows.Forms.TabPage();
			this.cmbMode = new System.Windows.Forms.ComboBox();
			this.lblMode = new System.Windows.Forms.Label();
			this.gbSimSettings = new System.Windows.Forms.GroupBox();
			this.dgSimSettings = new System.Windows.Forms.DataGrid();
			this.lblversion = new System.Windows.Forms.Label();
			this.pnlBody.SuspendLayout();
			this.pnlFooter.SuspendLayout();
			this.tcSettings.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.gbDebug.SuspendLayout();
			this.gbProp.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgProp)).BeginInit();
			this.gbSettings.SuspendLayout();
			this.tpSimulation.SuspendLayout();
			this.gbSimSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgSimSettings)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlBody
			// 
			this.pnlBody.Controls.Add(this.tcSettings);
			this.pnlBody.Size = new System.Drawing.Size(584, 360);
			// 
			// pnlFooter
			// 
			this.pnlFooter.Controls.Add(this.lblversion);
			this.pnlFooter.Location = new System.Drawing.Point(8, 383);
			this.pnlFooter.Size = new System.Drawing.Size(584, 25);
			this.pnlFooter.Controls.SetChildIndex(this.btnApply, 0);
			this.pnlFooter.Controls.SetChildIndex(this.btnCancel, 0);
			this.pnlFooter.Controls.SetChildIndex(this.btnOK, 0);
			this.pnlFooter.Controls.SetChildIndex(this.lblversion, 0);
			// 
			// btnApply
			// 
			this.btnApply.Location = new System.Drawing.Point(504, 0);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(416, 0);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(328, 0);
			// 
			// ofdModel
			// 
			this.ofdModel.Filter = "Product Model Files (*.pmf; *.cmf; *.adc)|*.pmf; *.cmf; *.adc";
			this.ofdModel.Title = "Open Model File";
			this.ofdModel.FileOk += new CancelEventHandler(this.ofdModel_FileOk);
			// 
			// tcSettings
			// 
			this.tcSettings.Controls.Add(this.tpGeneral);
			this.tcSettings.Controls.Add(this.tpSimulation);
			this.tcSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcSettings.Location = new System.Drawing.Point(0, 0);
			this.tcSettings.Name = "tcSettings";
			this.tcSettings.SelectedIndex = 0;
			this.tcSettings.Size = new System.Drawing.Size(584, 360);
			this.tcSettings.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
			this.tcSettings.TabIndex = 31;
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.Add(this.gbDebug);
			this.tpGeneral.Controls.Add(this.gbProp);
			this.tpGeneral.Controls.Add(this.gbSettings);
			this.tpGeneral.Controls.Add(this.txtModelFile);
			this.tpGeneral.Controls.Add(this.btnModelFile);
			this.tpGeneral.Controls.Add(this.lblModelFile);
			this.tpGeneral.Location = new System.Drawing.Point(4, 22);
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.Size = new System.Drawing.Size(576, 334);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.Text = "General";
			// 
			// gbDebug
			// 
			this.gbDebug.Controls.Add(this.chkReload);
			this.gbDebug.Location = new System.Drawing.Point(8, 211);
			this.gbDebug.Name = "gbDebug";
			this.gbDebug.Size = new System.Drawing.Size(256, 110);
			this.gbDebug.TabIndex = 32;
			this.gbDebug.TabStop = false;
			this.gbDebug.Text = "Debug";
			// 
			// chkReload
			// 
			this.chkReload.Location = new System.Drawing.Point(8, 24);
			this.chkReload.Name = "chkReload";
			this.chkReload.Size = new System.Drawing.Size(240, 24);
			this.chkReload.TabIndex = 0;
			this.chkReload.Text = "Reload model on every update";
			this.chkReload.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
			// 
			// gbProp
			// 
			this.gbProp.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.gbProp.Controls.Add(this.dgProp);
			this.gbProp.Location = new System.Drawing.Point(272, 40);
			this.gbProp.Name = "gbProp";
			this.gbProp.Size = new System.Drawing.Size(296, 288);
			this.gbProp.TabIndex = 31;
			this.gbProp.TabStop = false;
			this.gbProp.Text = "Read-Only Properties";
			// 
			// dgProp
			// 
			this.dgProp.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.dgProp.CaptionVisible = false;
			this.dgProp.DataMember = "";
			this.dgProp.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgProp.Location = new System.Drawing.Point(8, 24);
			this.dgProp.Name = "dgProp";
			this.dgProp.Size = new System.Drawing.Size(280, 256);
			this.dgProp.TabIndex = 0;
			// 
			// gbSettings
			// 
			this.gbSettings.Controls.Add(this.lblunit4);
			this.gbSettings.Controls.Add(this.lblgp4);
			this.gbSettings.Controls.Add(this.txtgp4);
			this.gbSettings.Controls.Add(this.lblunit3);
			this.gbSettings.Controls.Add(this.lblunit1);
			this.gbSettings.Controls.Add(this.lbleq);
			this.gbSettings.Controls.Add(this.lblgp3);
			this.gbSettings.Controls.Add(this.lblgp2);
			this.gbSettings.Controls.Add(this.lblgp1);
			this.gbSettings.Controls.Add(this.txtgp3);
			this.gbSettings.Controls.Add(this.txtgp2);
			this.gbSettings.Controls.Add(this.txtgp1);
			this.gbSettings.Location = new System.Drawing.Point(8, 40);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(256, 157);
			this.gbSettings.TabIndex = 30;
			this.gbSettings.TabStop = false;
			this.gbSettings.Text = "Global Properties";
			// 
			// lblunit4
			// 
			this.lblunit4.AutoSize = true;
			this.lblunit4.Location = new System.Drawing.Point(210, 122);
			this.lblunit4.Name = "lblunit4";
			this.lblunit4.Size = new System.Drawing.Size(20, 13);
			this.lblunit4.TabIndex = 12;
			this.lblunit4.Text = "Hz";
			this.lblunit4.Visible = false;
			// 
			// lblgp4
			// 
			this.lblgp4.AutoSize = true;
			this.lblgp4.Location = new System.Drawing.Point(28, 122);
			this.lblgp4.Name = "lblgp4";
			this.lblgp4.Size = new System.Drawing.Size(25, 13);
			this.lblgp4.TabIndex = 11;
			this.lblgp4.Text = "gp4";
			this.lblgp4.Visible = false;
			// 
			// txtgp4
			// 
			this.txtgp4.Enabled = false;
			this.txtgp4.Location = new System.Drawing.Point(119, 122);
			this.txtgp4.Name = "txtgp4";
			this.txtgp4.Size = new System.Drawing.Size(83, 20);
			this.txtgp4.TabIndex = 10;
			this.txtgp4.Visible = false;
			// 
			// lblunit3
			// 
			this.lblunit3.AutoSize = true;
			this.lblunit3.Location = new System.Drawing.Point(210, 98);
			this.lblunit3.Name = "lblunit3";
			this.lblunit3.Size = new System.Drawing.Size(20, 13);
			this.lblunit3.TabIndex = 9;
			this.lblunit3.Text = "Hz";
			this.lblunit3.Visible = false;
			// 
			// lblunit1
			// 
			this.lblunit1.AutoSize = true;
			this.lblunit1.Location = new System.Drawing.Point(210, 48);
			this.lblunit1.Name = "lblunit1";
			this.lblunit1.Size = new System.Drawing.Size(12, 13);
			this.lblunit1.TabIndex = 7;
			this.lblunit1.Text = "s";
			this.lblunit1.Visible = false;
			// 
			// lbleq
			// 
			this.lbleq.AutoSize = true;
			this.lbleq.Location = new System.Drawing.Point(17, 24);
			this.lbleq.Name = "lbleq";
			this.lbleq.Size = new System.Drawing.Size(62, 13);
			this.lbleq.TabIndex = 6;
			this.lbleq.Text = "pi r squared";
			this.lbleq.Visible = false;
			// 
			// lblgp3
			// 
			this.lblgp3.AutoSize = true;
			this.lblgp3.Location = new System.Drawing.Point(28, 98);
			this.lblgp3.Name = "lblgp3";
			this.lblgp3.Size = new System.Drawing.Size(25, 13);
			this.lblgp3.TabIndex = 5;
			this.lblgp3.Text = "gp3";
			this.lblgp3.Visible = false;
			// 
			// lblgp2
			// 
			this.lblgp2.AutoSize = true;
			this.lblgp2.Location = new System.Drawing.Point(28, 72);
			this.lblgp2.Name = "lblgp2";
			this.lblgp2.Size = new System.Drawing.Size(25, 13);
			this.lblgp2.TabIndex = 4;
			this.lblgp2.Text = "gp2";
			this.lblgp2.Visible = false;
			// 
			// lblgp1
			// 
			this.lblgp1.AutoSize = true;
			this.lblgp1.Location = new System.Drawing.Point(28, 48);
			this.lblgp1.Name = "lblgp1";
			this.lblgp1.Size = new System.Drawing.Size(25, 13);
			this.lblgp1.TabIndex = 3;
			this.lblgp1.Text = "gp1";
			this.lblgp1.Visible = false;
			// 
			// txtgp3
			// 
			this.txtgp3.Enabled = false;
			this.txtgp3.Location = new System.Drawing.Point(119, 98);
			this.txtgp3.Name = "txtgp3";
			this.txtgp3.Size = new System.Drawing.Size(83, 20);
			this.txtgp3.TabIndex = 2;
			this.txtgp3.Visible = false;
			// 
			// txtgp2
			// 
			this.txtgp2.Enabled = false;
			this.txtgp2.Location = new System.Drawing.Point(119, 72);
			this.txtgp2.Name = "txtgp2";
			this.txtgp2.Size = new System.Drawing.Size(83, 20);
			this.txtgp2.TabIndex = 1;
			this.txtgp2.Visible = false;
			this.txtgp2.Validating += new CancelEventHandler(this.txtgp2_Validating);
			// 
			// txtgp1
			// 
			this.txtgp1.Enabled = false;
			this.txtgp1.Location = new System.Drawing.Point(119, 48);
			this.txtgp1.Name = "txtgp1";
			this.txtgp1.Size = new System.Drawing.Size(83, 20);
			this.txtgp1.TabIndex = 0;
			this.txtgp1.Visible = false;
			// 
			// txtModelFile
			// 
			this.txtModelFile.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.txtModelFile.Location = new System.Drawing.Point(96, 8);
			this.txtModelFile.Name = "txtModelFile";
			this.txtModelFile.ReadOnly = true;
			this.txtModelFile.Size = new System.Drawing.Size(384, 20);
			this.txtModelFile.TabIndex = 4;
			this.txtModelFile.TextChanged += new System.EventHandler(this.txt_TextChanged);
			// 
			// btnModelFile
			// 
			this.btnModelFile.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right);
			this.btnModelFile.Location = new System.Drawing.Point(488, 8);
			this.btnModelFile.Name = "btnModelFile";
			this.btnModelFile.Size = new System.Drawing.Size(80, 24);
			this.btnModelFile.TabIndex = 29;
			this.btnModelFile.Text = "Open...";
			this.btnModelFile.Click += new System.EventHandler(this.btnModelFile_Click);
			// 
			// lblModelFile
			// 
			this.lblModelFile.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblModelFile.Location = new System.Drawing.Point(8, 8);
			this.lblModelFile.Name = "lblModelFile";
			this.lblModelFile.Size = new System.Drawing.Size(80, 16);
			this.lblModelFile.TabIndex = 3;
			this.lblModelFile.Text = "Model File:";
			// 
			// tpSimulation
			// 
			this.tpSimulation.Controls.Add(this.cmbMode);
			this.tpSimulation.Controls.Add(this.lblMode);
			this.tpSimulation.Controls.Add(this.gbSimSettings);
			this.tpSimulation.Location = new System.Drawing.Point(4, 22);
			this.tpSimulation.Name = "tpSimulation";
			this.tpSimulation.Size = new System.Drawing.Size(576, 334);
			this.tpSimulation.TabIndex = 1;
			this.tpSimulation.Text = "Simulation";
			// 
			// cmbMode
			// 
			this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMode.Location = new System.Drawing.Point(96, 8);
			this.cmbMode.Name = "cmbMode";
			this.cmbMode.Size = new System.Drawing.Size(472, 21);
			this.cmbMode.TabIndex = 5;
			this.cmbMode.SelectedIndexChanged += new System.EventHandler(this.cmbMode_SelectedIndexChanged);
			// 
			// lblMode
			// 
			this.lblMode.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblMode.Location = new System.Drawing.Point(8, 8);
			this.lblMode.Name = "lblMode";
			this.lblMode.Size = new System.Drawing.Size(80, 16);
			this.lblMode.TabIndex = 4;
			this.lblMode.Text = "Mode:";
			// 
			// gbSimSettings
			// 
			this.gbSimSettings.Controls.Add(this.dgSimSettings);
			this.gbSimSettings.Location = new System.Drawing.Point(8, 40);
			this.gbSimSettings.Name = "gbSimSettings";
			this.gbSimSettings.Size = new System.Drawing.Size(560, 288);
			this.gbSimSettings.TabIndex = 0;
			this.gbSimSettings.TabStop = false;
			this.gbSimSettings.Text = "Settings";
			// 
			// dgSimSettings
			// 
			this.dgSimSettings.Anchor = (System.Windows.Forms.AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.dgSimSettings.CaptionVisible = false;
			this.dgSimSettings.DataMember = "";
			this.dgSimSettings.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.dgSimSettings.Location = new System.Drawing.Point(8, 24);
			this.dgSimSettings.Name = "dgSimSettings";
			this.dgSimSettings.Size = new System.Drawing.Size(544, 256);
			this.dgSimSettings.TabIndex = 1;
			// 
			// lblversion
			// 
			this.lblversion.AutoSize = true;
			this.lblversion.Location = new System.Drawing.Point(2, 4);
			this.lblversion.Name = "lblversion";
			this.lblversion.Size = new System.Drawing.Size(0, 13);
			this.lblversion.TabIndex = 5;
			// 
			// frmGenModel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(602, 416);
			this.Name = "frmGenModel";
			this.Text = "Generic Model Settings";
			this.pnlBody.ResumeLayout(false);
			this.pnlFooter.ResumeLayout(false);
			this.pnlFooter.PerformLayout();
			this.tcSettings.ResumeLayout(false);
			this.tpGeneral.ResumeLayout(false);
			this.tpGeneral.PerformLayout();
			this.gbDebug.ResumeLayout(false);
			this.gbProp.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgProp)).EndInit();
			this.gbSettings.ResumeLayout(false);
			this.gbSettings.PerformLayout();
			this.tpSimulation.ResumeLayout(false);
			this.gbSimSettings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgSimSettings)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		
		#region Properties

		/// <summary>
		/// Pass-through to the parent block, which owns property storage.
		/// </summary>
		private void SetProp(string blockName, string propName, string value)
		{
			_parent.SetProp(blockName, propName, value);
		}

		private string GetProp(string blockName, string propName)
		{
			return _parent.GetProp(blockName, propName);
		}
		#endregion
		
		#region Functions

		// --------------------------------------------
		// _OnLoadedSettings
		//
		// Published function.  Overridden to refresh
		// the display as well as the system value.
		// --------------------------------------------
		protected override void OnLoadedSettings(EventArgs e)
		{
			// Refreshes the model file text and the mode list (and through it the grids) before
			// the base raises the loaded event.
			_UpdateForm(false);
			base.OnLoadedSettings(e);
		}

		// --------------------------------------------
		// _OnCancel
		// 
		// Published function.  Overridden to restore
		// the previously loaded model
		// --------------------------------------------
		protected override void OnCancel(CancelEventArgs e)
		{
			// Only set when an import replaced the model, so the newly created model is disposed
			// and the earlier one restored.
			if (_oldModel != null)
			{
				_parent.Model.Dispose();
				_parent.Model = _oldModel;
			}
			_oldModel = null;
		}

		// --------------------------------------------
		// _OnValidatingSettings
		// 
		// Published function.  Overriden to apply the
		// edited simulation settings
		// --------------------------------------------
		protected override void OnValidatingSettings(CancelEventArgs e)
		{
			// Accepting keeps the imported model, so the pre-import model is released here and no
			// rollback remains.
			if (_oldModel != null) 
			{
				_oldModel.Dispose();
				_oldModel = null;
			}

			try {
				_parent.Reload = chkReload.Checked;
				if (_parent.Model != null)
				{
					// This is the ArrayList built by _GetTableSource, or null when the read/write
					// list was empty and _SetupGrid left the grid unbound.
					IList props = (IList)dgSimSettings.DataSource;
					if (props != null)
					{
						foreach (SimulationProperty p in props)
						{
							SetProp(p.BlockName, p.InternalName, p.Value);
						}
					}
				}
			} 
			catch (Exception except)
			{
				MessageBox.Show(except.Message, this.Text,
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				// Any failed write cancels validation, which skips the base call and keeps the
				// dialog open.
				e.Cancel = true;
			}

			if (!e.Cancel)
			{
				base.OnValidatingSettings(e);
			}
		}

		// --------------------------------------------
		// OnClosed
		// 
		// Published function.
		// --------------------------------------------
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
		}

		// --------------------------------------------
		// _GetMotifVersion
		// 
		// Attempts to load the version number from the MOTIF
		// library.
		// --------------------------------------------
		private string _GetMotifVersion()
		{
			string s = "unspecified";
			try
			{
				// Looks in the current working directory; any exception, such as a missing file,
				// leaves the default text.
				FileVersionInfo i = FileVersionInfo.GetVersionInfo(Environment.CurrentDirectory + "\\MOTIF.dll");
				if (i != null)
				{
					s = i.FileVersion;
				}
			}
			catch (Exception) {}

			return s;
		}

		// ------------------------------------------
		// btnModelFile_Click
		//
		// Event handler.
		//
		// Displays the file open dialog.
		// ------------------------------------------
		private void btnModelFile_Click(object sender, EventArgs e)
		{
			// With no model, browsing starts in Models\ADC under the startup folder; otherwise the
			// current model file is preselected.
			if (_parent.Model == null)
			{
				ofdModel.InitialDirectory = Application.StartupPath + "\\Models\\ADC";
			}
			else
			{
				ofdModel.FileName = _parent.Model.FileName;
			}
			try 
			{
				// The import itself runs in the FileOk handler while the dialog is still open.
				ofdModel.ShowDialog();
			} 
			catch (Exception ex) 
			{
				Console.WriteLine(ex.Message);
			}
		}

		// ------------------------------------------
		// ofdModel_FileOk
		//
		// Event handler.
		//
		// Imports the selected model file.
		// ------------------------------------------
		private void ofdModel_FileOk(object sender, CancelEventArgs e)
		{
			// _ImportFile reports its own failure, so the caption is refreshed whether or not
			// loading succeeded.
			_ImportFile(ofdModel.FileName);
			_parent.SetCaption();
		}

		// ------------------------------------------
		// rb_CheckedChanged
		//
		// Event handler.
		//
		// Marks the settings as changed
		// ------------------------------------------
		private void rb_CheckedChanged(object sender, EventArgs e)
		{
			RadioButton rad = (RadioButton)sender;
			NotifySettingsChanged();
		}

		// ------------------------------------------
		// txt_TextChanged
		//
		// Event handler.
		//
		// Marks the settings as changed
		// ------------------------------------------
		private void txt_TextChanged(object sender, EventArgs e)
		{
			NotifySettingsChanged();
		}

		// ------------------------------------------
		// cmbMode_SelectedIndexChanged
		//
		// Event handler.
		//
		// Sets the device mode.
		// ------------------------------------------
		private void cmbMode_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores changes while the list is empty. Otherwise it stores the mode on the model
			// and rebuilds both grids from the model's properties.
			if (cmbMode.Items.Count > 0 && _parent.Model != null)
			{
				_parent.Model.SelectedModeIndex = cmbMode.SelectedIndex;
				_SetupGrids();
				NotifySettingsChanged();
			}
		}

		private void table_ValueChanged(object sender, EventArgs e)
		{
			NotifySettingsChanged();
		}

		private void chk_CheckedChanged(object sender, EventArgs e)
		{
			NotifySettingsChanged();
		}

		private bool _ImportFile(string file_name)
		{
			try 
			{	// Create the model.
				// Only the first import in a session saves the previous model. For example, with A
				// loaded, importing B and then C leaves _oldModel as A, so Cancel restores A.
				if (_oldModel == null)
					_oldModel = _parent.Model;
				_parent.CreateModel(file_name);
				_UpdateForm(true);
				_SetupGlobals();
				NotifySettingsChanged();
				return true;
			} 
			catch (Exception) 
			{
				MessageBox.Show("Error loading model file.  Try loading a different file.", this.Text, 
					MessageBoxButtons.OK, MessageBoxIcon.Stop);
				// If CreateModel failed before replacing the model, both references are the same
				// object; clearing it stops OnCancel from disposing the active model and assigning
				// it back to itself.
				if (_oldModel == _parent.Model)
					_oldModel = null;
				_UpdateForm(true);
				NotifySettingsChanged();
				return false;
			}

		}

		/// <summary>
		/// The argument is not read; this refreshes the file text box and rebuilds modes and grids.
		/// </summary>
		private void _UpdateForm(bool set_jitter)
		{
			_SetModelText();
			_SetupModes();
		}

		/// <summary>
		/// Returns early when hidden, so calls made before the form is shown change nothing. The
		/// label Name in each slot is the key passed to DisplayedGlobal and checked by
		/// txtgp2_Validating.
		/// </summary>
		internal void _SetupGlobals() {
			if (_parent.Model == null)
				return;
			if(!this.Visible)
				return;

			lbleq.Visible = true;

			// Same domain uses one timing field in slot 1, dt for analog or fclk for digital, with
			// tessitura in slot 2 if the parent has it. Mixed domains use input timing in slot 1,
			// OSR in slot 2, output timing in slot 3 and tessitura in slot 4.
			if(_parent.Model.InterfaceInfo.InputDomain == _parent.Model.InterfaceInfo.OutputDomain) {	// analog <...> analog or digital <...> digital
				if(_parent.Model.InterfaceInfo.InputDomain == SignalDomain.Analog) {
					lblgp1.Name = "dt";
				}
				else {
					lblgp1.Name = "fclk";
				}
				lblgp1.Visible = true;
				txtgp1.Visible = true;
				lblgp1.Text = lblgp1.Name + " : ";
				txtgp1.Text = _parent.DisplayedGlobal(lblgp1.Name);
				lblgp2.Visible = false;
				txtgp2.Visible = false;
				lblgp3.Visible = false;
				txtgp3.Visible = false;
				lblgp4.Visible = false;
				txtgp4.Visible = false;
				lbleq.Visible = false;
				if(_parent._has_tessitura) {
					lblgp2.Name = "tessitura";
					lblgp2.Visible = true;
					txtgp2.Visible = true;
					lblgp2.Text = lblgp2.Name + " : ";
					txtgp2.Text = _parent.DisplayedGlobal(lblgp2.Name);
				}
				else {
					lblgp2.Visible = false;
					txtgp2.Visible = false;
				}
				double test_db;
				// A unit label appears only when the displayed global parses as a number.
				lblunit1.Visible = Double.TryParse(txtgp1.Text, out test_db);
				lblunit1.Text = (lblgp1.Name == "dt") ? "s" : "Hz";
				lblunit3.Visible = false;
				lblunit4.Visible = false;

			}
			else {	// analog <...> digital or digital <...> analog
				if(_parent.Model.InterfaceInfo.InputDomain == SignalDomain.Analog) {
					lblgp1.Name = "dt";
					lblgp3.Name = "fclk";
					lbleq.Text = "1 / dt = OSR * fclk";
				}
				else {
					lblgp1.Name = "fclk";
					lblgp3.Name = "dt";
					lbleq.Text = "fclk * OSR = 1 / dt";
				}
				lblgp2.Name = "OSR";
				lbleq.Visible = true;
				lblgp1.Visible = true;
				txtgp1.Visible = true;
				lblgp1.Text = lblgp1.Name + " : ";
				txtgp1.Text = _parent.DisplayedGlobal(lblgp1.Name);
				lblgp2.Visible = true;
				txtgp2.Visible = true;
				lblgp2.Text = lblgp2.Name + " : ";
				SimulationProperty temp = _parent.Model.ModelProperties["GLOBAL", "OSR"];
				txtgp2.Text = _parent.DisplayedGlobal(lblgp2.Name);
				// OSR is editable only when the model marks it writable and the displayed text is
				// not the literal name "OSR".
				txtgp2.Enabled = (temp.CanWrite && (txtgp2.Text != "OSR"));
				lblgp3.Visible = true;
				txtgp3.Visible = true;
				lblgp3.Text = lblgp3.Name + " : ";
				txtgp3.Text = _parent.DisplayedGlobal(lblgp3.Name);
				if(_parent._has_tessitura) {
					lblgp4.Name = "tessitura";
					lblgp4.Visible = true;
					txtgp4.Visible = true;
					lblgp4.Text = lblgp4.Name + " : ";
					txtgp4.Text = _parent.DisplayedGlobal(lblgp4.Name);
				}
				else {
					lblgp4.Visible = false;
					txtgp4.Visible = false;
				}

				double test_db;
				lblunit1.Visible = Double.TryParse(txtgp1.Text, out test_db);
				lblunit3.Visible = Double.TryParse(txtgp3.Text, out test_db);
				lblunit1.Text = (lblgp1.Name == "dt") ? "s" : "Hz";
				lblunit3.Text = (lblgp3.Name == "dt") ? "s" : "Hz";
				lblunit4.Visible = Double.TryParse(txtgp4.Text, out test_db);
			}
			// In debug mode the reload checkbox mirrors the parent, and the file filter also
			// accepts .xml models.
			if(_parent.AllowDebug) {
				chkReload.Checked = _parent.Reload;
				ofdModel.Filter = "Product Model Files (*.pmf; *.cmf; *.xml; *.adc)|*.pmf; *.cmf; *.xml; *.adc";
			}
		}

		private void _SetModelText() 
		{
			if (_parent.Model != null) 
			{
				txtModelFile.Text = _parent.Model.FileName;
			} 
			else 
			{
				txtModelFile.Text = String.Empty;
			}
		}

		private void _SetupModes() 
		{
			if (_parent.Model != null) 
			{
				// Detached so that rebinding the list and setting SelectedIndex neither write back
				// into the model nor mark the settings changed; the grids are rebuilt explicitly
				// below.
				cmbMode.SelectedIndexChanged -= new EventHandler(cmbMode_SelectedIndexChanged);
				tpSimulation.Enabled = true;
				cmbMode.DataSource = null;
				cmbMode.Items.Clear();
				cmbMode.DataSource = _parent.Model.Modes;
				cmbMode.DisplayMember = "Name";
				cmbMode.SelectedIndex = _parent.Model.SelectedModeIndex;
				cmbMode.SelectedIndexChanged += new EventHandler(cmbMode_SelectedIndexChanged);
				_SetupGrids();
			} 
			else 
			{
				tpSimulation.Enabled = false;
				cmbMode.DataSource = null;
				cmbMode.Items.Clear();
				// Without a model the whole Simulation tab is disabled.
				cmbMode.Text = "(This device does not support multiple modes)";
			}
		}

		private void _SetupGrids() 
		{
			// Each grid shows the list that FilterAgainst returns for its permission level. The
			// Read list is shown without limits and read-only, and the ReadWrite list with limits
			// and an editable Value column.
			if (_parent.Model != null)
			{
				// Read only props
				_SetupGrid(
					dgProp, 
					_parent.Model.ModelProperties.FilterAgainst("GLOBAL", null, SimulationProperty.PermissionLevel.Read),
					true, false, true);

				// Read/Write props
				_SetupGrid(
					dgSimSettings,
					_parent.Model.ModelProperties.FilterAgainst("GLOBAL", null, SimulationProperty.PermissionLevel.ReadWrite),
					true, true, false);
			}
		}

		private void _SetupGrid(
			System.Windows.Forms.DataGrid grid, 
			SimulationPropertyList props,
			bool show_block_names,
			bool show_limits,
			bool read_only
			)
		{
			// Old styles and rows are dropped first, so an empty list leaves a blank, disabled
			// grid.
			grid.TableStyles.Clear();
			grid.DataSource = null;

			if (props.Count > 0)
			{
				// Create the table
				DataGridTableStyle style = this._GetTableStyle(show_block_names, show_limits, read_only);
				// Width left after the 24-pixel row header and 8 pixels of margin is split evenly.
				// For example, a client width of 540 gives 508, so four columns get 127 each.
				int width = grid.ClientSize.Width - 24 - 8;
				grid.RowHeaderWidth = 24;
				style.RowHeaderWidth = 24;
				foreach(DataGridColumnStyle t in style.GridColumnStyles) 
				{
					t.Width = Convert.ToInt32(width / style.GridColumnStyles.Count);
				}
				grid.TableStyles.Add(style);
				grid.DataSource = this._GetTableSource(props);
				grid.Enabled = true;
			} 
			else 
			{
				grid.Enabled = false;
			}
		}

		/// <summary>
		/// Rows are copied into an ArrayList so that the list type name matches the style's
		/// MappingName "ArrayList", which DataGrid uses to pick the table style.
		/// </summary>
		private IList _GetTableSource(SimulationPropertyList props) 
		{
			ArrayList ret = new ArrayList();
			foreach (SimulationProperty p in props)
			{
				ret.Add(p);
			}
			return ret;
		}

		private DataGridTableStyle _GetTableStyle(bool show_block_names, bool show_limits, bool read_only) 
		{
			DataGridTableStyle style = new DataGridTableStyle();
			DataGridTextBoxColumn col;
			style.MappingName = "ArrayList";
			style.RowHeaderWidth = 32;

			if (show_block_names) 
			{
				col = new DataGridTextBoxColumn();
				col.HeaderText = "Block";
				col.MappingName = "BlockDisplayName";
				col.ReadOnly = true;
				// Placeholder width; _SetupGrid overwrites every column width.
				col.Width = 1;
				style.GridColumnStyles.Add(col);
			}

			col = new DataGridTextBoxColumn();
			col.HeaderText = "Property";
			col.MappingName = "Name";
			col.ReadOnly = true;
			col.Width = 1;
			style.GridColumnStyles.Add(col);

			if (show_limits) 
			{
				col = new DataGridTextBoxColumn();
				col.HeaderText = "Limits";
				col.MappingName = "Limits";
				col.ReadOnly = true;
				col.Width = 1;
				style.GridColumnStyles.Add(col);
			}

			col = new DataGridTextBoxColumn();
			col.HeaderText = "Value";
			col.MappingName = "Value";
			col.ReadOnly = read_only;
			col.Width = 1;
			if (!read_only) 
			{
				// Each keystroke in an editable value marks the settings changed; the values are
				// pushed to the model only in OnValidatingSettings.
				col.TextBox.TextChanged += new EventHandler(table_ValueChanged);
			}
			style.GridColumnStyles.Add(col);

			return style;
		}
		#endregion

		private void txtgp2_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Checks only when slot 2 holds OSR; in same-domain layouts slot 2 is tessitura and is
			// not checked here.
			if(lblgp2.Name == "OSR") {
				int new_OSR;
				bool decode_ans = Int32.TryParse(txtgp2.Text, out new_OSR);
				try {
					// Input such as "0", "-3" or "2.5" is rejected. The message is shown and
					// e.Cancel keeps focus in the box.
					if(!decode_ans || new_OSR < 1)
						throw new Exception("Must be a positive integer.");

					// A valid OSR is written to the model at once, not deferred to OK. The parent
					// then re-reads its displayed globals and the fields are redrawn so the
					// dependent dt or fclk value updates.
					_parent.Model.SetProp("GLOBAL", "OSR", new_OSR.ToString());
					_parent._PullDisplayedGlobals();
					_SetupGlobals();
				}
				catch(Exception ex) {
					System.Windows.Forms.MessageBox.Show(ex.Message, this.Text, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
					e.Cancel = true;
				}
			}
		}
	}
}
