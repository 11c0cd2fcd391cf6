/*
 * A settings dialog that edits the ADC simulation model owned by a PB_ADCModel parent. It covers
 * the model file, the spectral center (a frequency or a Nyquist zone), the external jitter, the
 * simulation mode, and the block properties shown in two DataGrids. When settings load,
 * _UpdateForm fills the controls from the parent's model. Control edits only call
 * NotifySettingsChanged; values are written back through SetProp only in OnValidatingSettings,
 * which cancels on bad input. Importing a file replaces the parent's model and parks the previous
 * one in _oldModel until the next validation disposes it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics; 

using RALDAREN.Scripting;
using RALDAREN.Signal;
using RALDAREN.Signal.Simulation; 
using RALDAREN.ADC.Simulation; 

using CustomForms;

using Collections; 


namespace EvalADC.Blocks
{
	/// <summary>
	/// pnlBody, pnlFooter, the OK/Cancel/Apply buttons and the load and validate hooks all come
	/// from the SettingsForm base.
	/// </summary>
	public class frmADCModel : CustomForms.SettingsForm
	{
		#region Designer Controls
		internal System.Windows.Forms.OpenFileDialog ofdModel;
		internal System.Windows.Forms.TabControl tcSettings;
		internal System.Windows.Forms.TabPage tpGeneral;
		internal System.Windows.Forms.GroupBox gbProp;
		internal System.Windows.Forms.DataGrid dgProp;
		internal System.Windows.Forms.GroupBox gbSettings;
		internal System.Windows.Forms.GroupBox gbCenter;
		internal System.Windows.Forms.TextBox txtNyquist;
		internal System.Windows.Forms.TextBox txtFrequency;
		internal System.Windows.Forms.RadioButton rbNyquist;
		internal System.Windows.Forms.RadioButton rbFrequency;
		internal System.Windows.Forms.Label lblJitter;
		internal System.Windows.Forms.TextBox txtJitter;
		internal System.Windows.Forms.Label lblModelFile;
		internal System.Windows.Forms.TextBox txtModelFile;
		internal System.Windows.Forms.Button btnModelFile;
		internal System.Windows.Forms.TabPage tpSimulation;
		internal System.Windows.Forms.GroupBox gbSimSettings;
		internal System.Windows.Forms.DataGrid dgSimSettings;
		internal System.Windows.Forms.Label lblMode;
		internal System.Windows.Forms.ComboBox cmbMode;
		internal System.Windows.Forms.GroupBox gbDebug;
		internal System.Windows.Forms.CheckBox chkReload;
		#endregion

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Members that read _parent need this constructor; the parameterless one leaves _parent
		/// null.
		/// </summary>
		[CLSCompliant(false)]
		public frmADCModel(PB_ADCModel parent): this()
		{
			_parent = parent;
		}

		public frmADCModel()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The text reads "unspecified" when _GetMotifVersion cannot read the file's version.
			lblversion.Text = "Powered by MOTIF version " + _GetMotifVersion() + ".";
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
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
			this.gbCenter = new System.Windows.Forms.GroupBox();
			this.txtNyquist = new System.Windows.Forms.TextBox();
			this.txtFrequency = new System.Windows.Forms.TextBox();
			this.rbNyquist = new System.Windows.Forms.RadioButton();
			this.rbFrequency = new System.Windows.Forms.RadioButton();
			this.lblJitter = new System.Windows.Forms.Label();
			this.txtJitter = new System.Windows.Forms.TextBox();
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
			this.gbCenter.SuspendLayout();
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
			this.ofdModel.Filter = "ADC Product Model Files (*.adc; *.pmf)|*.adc; *.pmf";
			this.ofdModel.Title = "Open Model File";
			this.ofdModel.FileOk += new System.ComponentModel.CancelEventHandler(this.ofdModel_FileOk);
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
			this.gbDebug.Location = new System.Drawing.Point(8, 200);
			this.gbDebug.Name = "gbDebug";
			this.gbDebug.Size = new System.Drawing.Size(256, 128);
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
			this.gbProp.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
            this.gbProp.Controls.Add(this.dgProp);
			this.gbProp.Location = new System.Drawing.Point(272, 40);
			this.gbProp.Name = "gbProp";
			this.gbProp.Size = new System.Drawing.Size(296, 288);
			this.gbProp.TabIndex = 31;
			this.gbProp.TabStop = false;
			this.gbProp.Text = "Properties";
			//
			// dgProp
			// 
			this.dgProp.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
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
			this.gbSettings.Controls.Add(this.gbCenter);
			this.gbSettings.Controls.Add(this.lblJitter);
			this.gbSettings.Controls.Add(this.txtJitter);
			this.gbSettings.Location = new System.Drawing.Point(8, 40);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(256, 152);
			this.gbSettings.TabIndex = 30;
			this.gbSettings.TabStop = false;
			this.gbSettings.Text = "Settings";
			// 
			// gbCenter
			// 
			this.gbCenter.Controls.Add(this.txtNyquist);
			this.gbCenter.Controls.Add(this.txtFrequency);
			this.gbCenter.Controls.Add(this.rbNyquist);
			this.gbCenter.Controls.Add(this.rbFrequency);
			this.gbCenter.ForeColor = System.Drawing.SystemColors.ControlText;
			this.gbCenter.Location = new System.Drawing.Point(8, 24);
			this.gbCenter.Name = "gbCenter";
			this.gbCenter.Size = new System.Drawing.Size(240, 80);
			this.gbCenter.TabIndex = 6;
			this.gbCenter.TabStop = false;
			this.gbCenter.Text = "Spectral Center";
			// 
			// txtNyquist
			// 
			this.txtNyquist.Location = new System.Drawing.Point(136, 48);
			this.txtNyquist.Name = "txtNyquist";
			this.txtNyquist.Size = new System.Drawing.Size(96, 20);
			this.txtNyquist.TabIndex = 3;
			this.txtNyquist.TextChanged += new System.EventHandler(this.txt_TextChanged);
			// 
			// txtFrequency
			// 
			this.txtFrequency.Location = new System.Drawing.Point(136, 24);
			this.txtFrequency.Name = "txtFrequency";
			this.txtFrequency.Size = new System.Drawing.Size(96, 20);
			this.txtFrequency.TabIndex = 2;
			this.txtFrequency.TextChanged += new System.EventHandler(this.txt_TextChanged);
			// 
			// rbNyquist
			// 
			this.rbNyquist.ForeColor = System.Drawing.SystemColors.ControlText;
			this.rbNyquist.Location = new System.Drawing.Point(8, 48);
			this.rbNyquist.Name = "rbNyquist";
			this.rbNyquist.Size = new System.Drawing.Size(120, 16);
			this.rbNyquist.TabIndex = 1;
			this.rbNyquist.Text = "Nyquist Zone:";
			this.rbNyquist.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// 
			// rbFrequency
			// 
			this.rbFrequency.ForeColor = System.Drawing.SystemColors.ControlText;
			this.rbFrequency.Location = new System.Drawing.Point(8, 24);
			this.rbFrequency.Name = "rbFrequency";
			this.rbFrequency.Size = new System.Drawing.Size(120, 16);
			this.rbFrequency.TabIndex = 0;
			this.rbFrequency.Text = "Frequency (MHz):";
			this.rbFrequency.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			// 
			// lblJitter
			// 
			this.lblJitter.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblJitter.Location = new System.Drawing.Point(8, 120);
			this.lblJitter.Name = "lblJitter";
			this.lblJitter.Size = new System.Drawing.Size(104, 23);
			this.lblJitter.TabIndex = 7;
			this.lblJitter.Text = "External Jitter (ps):";
			// 
			// txtJitter
			// 
			this.txtJitter.Location = new System.Drawing.Point(144, 120);
			this.txtJitter.Name = "txtJitter";
			this.txtJitter.Size = new System.Drawing.Size(104, 20);
			this.txtJitter.TabIndex = 8;
			this.txtJitter.TextChanged += new System.EventHandler(this.txt_TextChanged);
			// 
			// txtModelFile
			// 
			this.txtModelFile.Anchor = (System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.txtModelFile.Location = new System.Drawing.Point(96, 8);
			this.txtModelFile.Name = "txtModelFile";
			this.txtModelFile.ReadOnly = true;
			this.txtModelFile.Size = new System.Drawing.Size(384, 20);
			this.txtModelFile.TabIndex = 4;
			this.txtModelFile.TextChanged += new System.EventHandler(this.txt_TextChanged);
			//
			// btnModelFile
			// 
			this.btnModelFile.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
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
			this.dgSimSettings.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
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
			this.lblversion.Location = new System.Drawing.Point(2, 5);
			this.lblversion.Name = "lblversion";
			this.lblversion.Size = new System.Drawing.Size(0, 13);
			this.lblversion.TabIndex = 4;
			// 
			// frmADCModel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(602, 416);
			this.Name = "frmADCModel";
			this.Text = "ADC Model Settings";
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
			this.gbCenter.ResumeLayout(false);
			this.gbCenter.PerformLayout();
			this.tpSimulation.ResumeLayout(false);
			this.gbSimSettings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dgSimSettings)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Reads through the parent on each access, so it follows any model that CreateModel swaps
		/// in.
		/// </summary>
		[CLSCompliant(false)]
		public ADCSimulation Model
		{
			get {return _parent.Model;}
		}

		private PB_ADCModel _parent;
		/// <summary>
		/// Holds the model replaced by the last successful import until OnValidatingSettings
		/// disposes it.
		/// </summary>
		private ADCSimulation _oldModel = null; 
		private System.Windows.Forms.Label lblversion; 

		#region Property Dispatchers
		private void
			SetProp(string blockName, string propName, string value)
		{
			_parent.SetProp(
				blockName,
				propName,
				value
				);
		}

		private string
			GetProp(string blockName, string propName)
		{
			return _parent.GetProp(
				blockName,
				propName
				);
		}
		#endregion

		#region Load/Validating/Closed
		protected override void OnLoadedSettings(EventArgs e)
		{
			// The controls are filled before the base class runs its own load handling.
			_UpdateForm();
			base.OnLoadedSettings (e);
		}

		/// <summary>
		/// Disposes any replaced model, then writes settings in this order: the mode flags, the
		/// Nyquist zone or tessitura, the jitter, and the grid values. The first failure shows a
		/// message, sets Cancel and skips the base call. UseTessitura and Reload are already set on
		/// the parent by then.
		/// </summary>
		protected override void OnValidatingSettings(CancelEventArgs e)
		{
			if(_oldModel != null)
			{
				_oldModel.Dispose();
				_oldModel = null; 
			}

			
			try
			{
				if(_parent.Model != null)
				{
					_parent.UseTessitura	= rbFrequency.Checked;
					_parent.Reload			= chkReload.Checked;

					if(_parent.UseTessitura == false)
					{
						try
						{
							// "3" is stored as "3"; "0", "-1" and non-numeric text all reach the
							// catch through the explicit throw or the conversion error.
							int nth = Convert.ToInt32(txtNyquist.Text);

							if(nth > 0) SetProp("settings", "nthnyquist", nth.ToString());
							else throw new Exception();
						}
						catch(Exception)
						{
							MessageBox.Show("Please enter a valid Nyquist Zone > 0.", 
								"ADC Model Settings", 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Error);
							e.Cancel = true;
							return;
						}
					}

					if(_parent.UseTessitura)
					{
						try
						{
								// In frequency mode the Nyquist zone is stored as "0". The MHz
								// text is scaled by the MHz unit, and _SetupGlobals divides by the
								// same unit to display it.
								SetProp(
									"settings",
									"nthnyquist",
									"0"
									);
							SetProp(
								"GLOBAL",
								"tessitura",
								(Convert.ToDouble(txtFrequency.Text) * Convert.ToDouble(DotNETRoutines.Constants.FreqUnits.MHz)).ToString()
								);
						}
						catch(Exception)
						{
							MessageBox.Show("Please enter a valid Frequency (MHz).", 
								"ADC Model Settings", 
								MessageBoxButtons.OK, 
								MessageBoxIcon.Error);
							e.Cancel = true;
							return;
						}
					}

					try
					{
						// For example, 2.5 ps is stored as 2.5e-12 s.
						SetProp(
							"settings",
							"extjitter",
							(double.Parse(txtJitter.Text) / 1e12/* convert ps to s prior to save*/).ToString()
							);
					}
					catch(Exception)
					{
						MessageBox.Show("Please enter a valid External Jitter (ps) value.", 
							"ADC Model Settings", 
							MessageBoxButtons.OK, 
							MessageBoxIcon.Error);
						e.Cancel = true;
						return;
					}

					// This list is the one _GetTableSource built, so each entry carries the value
					// edited in the grid and is written to its own block.
					IList grid_props = (System.Collections.IList) dgSimSettings.DataSource;
					if(grid_props != null)
					{
						foreach(RALDAREN.Signal.Simulation.SimulationProperty p in grid_props)
						{
							SetProp(
								p.BlockName,
								p.InternalName,
								p.Value);
						}
					}
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show(ex.Message, 
					this.Text, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
				e.Cancel = true;
			}

			if(e.Cancel == false)
				base.OnValidatingSettings (e);
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);
		}
		#endregion

		#region _GetMotifVersion
		private string
			_GetMotifVersion()
		{
			string	version = "unspecified";

			try
			{
				FileVersionInfo	fvi;

				// The DLL is looked up in the current working directory; any exception keeps
				// "unspecified".
				fvi = FileVersionInfo.GetVersionInfo(Environment.CurrentDirectory + "\\MOTIF.dll");

				if(fvi != null) version = fvi.FileVersion;
			}
			catch(System.Exception)
			{
			}

			return version;
		}
		#endregion
		#region Event Handlers
		private void btnModelFile_Click(object sender, System.EventArgs e)
		{
			if(_parent.Model == null) 
				// verify that Model exists, if it does then try to initialize the file name from it 
			{
				// no file exists so try to provide a path to the models directory 
				ofdModel.InitialDirectory = Application.StartupPath + @"\Models\ADC"; 
				
			}
			else
			{
				// model exists so just initialize the open file dialog's filename
				ofdModel.FileName = _parent.Model.FileName; 
			}

			// call the dialog box
			ofdModel.ShowDialog(); 
		}

		/// <summary>
		/// The import runs while the dialog is still open. e.Cancel is never set, so the dialog
		/// closes and the caption is refreshed whether or not the import worked.
		/// </summary>
		private void ofdModel_FileOk(object sender, CancelEventArgs e)
		{
			_ImportFile(ofdModel.FileName); // import the file 

			_parent.SetCaption(); // update the caption of the parent 
		}

		private void rb_CheckedChanged(object sender, System.EventArgs e)
		{
			// Switching the option raises this event for both buttons, and only the newly checked
			// one updates the enables.
			if(((RadioButton)sender).Checked == true) _SetEnables();
			NotifySettingsChanged();
		}

		private void txt_TextChanged(object sender, System.EventArgs e)
		{
			NotifySettingsChanged();
		}

		private void cmbMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Setting the mode index on the model takes effect at once, not at validation. The
			// grids are then rebuilt to show that mode's properties.
			if(cmbMode.Items.Count > 0)
			{
				if(_parent.Model != null)
				{
					_parent.Model.SelectedModeIndex = cmbMode.SelectedIndex;

					_SetupGrids();

					NotifySettingsChanged();
				}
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

		#endregion

		#region Internal Routines

		/// <summary>
		/// previousModel is parked in _oldModel only after CreateModel returns, so a failed load
		/// leaves _oldModel unchanged. _SetupGlobals runs only on success. A parse error in it also
		/// lands in the catch, which redraws the form from whatever model the parent holds and
		/// returns false.
		/// </summary>
		private bool _ImportFile(string file_name)
		{
			try
			{
				// The current model is kept in _oldModel once a new one is created, to be
				// disposed when the settings are validated.
				ADCSimulation previousModel = _parent.Model; 
				_parent.CreateModel(file_name);
				_oldModel = previousModel; 
				_UpdateForm();
				_SetupGlobals();
				NotifySettingsChanged();

				return true;
			}
			catch(Exception)
			{
				MessageBox.Show("Error loading model file.  Try loading a different file.",
					this.Text, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error); 
				_UpdateForm(); 
				NotifySettingsChanged(); 
				return false; 
			}
		}


		private void _UpdateForm()
		{
			_SetModelText();
			_SetupModes();
			_SetupGrids();
		}

		/// <summary>
		/// Exactly one of the two text boxes is enabled, matching the checked option.
		/// </summary>
		private void _SetEnables()
		{
			txtFrequency.Enabled = rbFrequency.Checked;
			txtNyquist.Enabled = !txtFrequency.Enabled;
		}

		private void _SetModelText()
		{
			if(_parent.Model != null)
			{
				txtModelFile.Text = _parent.Model.FileName;
			}
			else
			{
				txtModelFile.Text = string.Empty;
			}
		}
		
		/// <summary>
		/// Returns early when there is no model or the form is hidden. The tessitura is divided by
		/// the MHz unit for display, and the jitter is scaled from seconds to picoseconds, so
		/// 2.5e-12 shows as 2.5. double.Parse throws if a stored value is not numeric. The debug
		/// group and the extra *.xml filter appear only when the parent allows debugging.
		/// </summary>
		internal void _SetupGlobals()
		{
			if(_parent.Model == null) return; // if no model then go away 
			if(this.Visible == false) return; // if form not visible then go away 
			rbFrequency.Checked	= _parent.UseTessitura;
			rbNyquist.Checked	= !rbFrequency.Checked;

			txtNyquist.Text = GetProp("settings", "nthnyquist");

			txtFrequency.Text = (double.Parse(GetProp("GLOBAL", "tessitura")) / Convert.ToDouble(DotNETRoutines.Constants.FreqUnits.MHz)).ToString();

			txtJitter.Text = (double.Parse(GetProp("settings", "extjitter")) * 1e12/* convert s to ps for display*/).ToString();

			gbDebug.Visible = _parent.AllowDebug;
			if(_parent.AllowDebug) 
			{
				chkReload.Checked = _parent.Reload; 
				ofdModel.Filter = "ADC Product Model Files (*.adc; *.pmf; *.xml)|*.adc; *.pmf; *.xml"; 
			}
		}

		/// <summary>
		/// The handler is detached while the combo is rebound, so setting DataSource and
		/// SelectedIndex does not write back to the model. With no model, the Simulation tab is
		/// disabled and the combo shows a notice instead.
		/// </summary>
		private void _SetupModes()
		{
			if(_parent.Model != null)
			{
				cmbMode.SelectedIndexChanged -= new EventHandler(this.cmbMode_SelectedIndexChanged);

				tpSimulation.Enabled = true;
				cmbMode.DataSource		= null;
				cmbMode.Items.Clear();
				cmbMode.DataSource		= _parent.Model.Modes;
				cmbMode.DisplayMember	= "Name";
				cmbMode.SelectedIndex	= _parent.Model.SelectedModeIndex;

				cmbMode.SelectedIndexChanged += new EventHandler(this.cmbMode_SelectedIndexChanged);

				_SetupGrids();
			}
			else
			{
				tpSimulation.Enabled = false;
				cmbMode.DataSource		= null;
				cmbMode.Items.Clear();
				cmbMode.Text = "(This device does not support multiple modes)";
			}
		}
		
		/// <summary>
		/// dgProp lists ADCProperties filtered at Read level, with read-only values and no block or
		/// limit columns. dgSimSettings lists ChipProperties at ReadWrite level, with editable
		/// values plus Block and Limits columns.
		/// </summary>
		private void _SetupGrids()
		{
			if(_parent.Model != null)
			{
				_SetupGrid(
					dgProp,
					_parent.Model.ADCProperties.FilterFor(
						null,
						null,
						RALDAREN.Signal.Simulation.SimulationProperty.PermissionLevel.Read),
					false,
					false,
					true);

				_SetupGrid(
					dgSimSettings,
					_parent.Model.ChipProperties.FilterFor(
						null,
						null,
						RALDAREN.Signal.Simulation.SimulationProperty.PermissionLevel.ReadWrite),
					true,
					true,
					false);
			}
		}

		/// <summary>
		/// Clears the old style and source first, so a list with no properties leaves the grid
		/// empty and disabled. Columns share the client width left after the 24-pixel row header
		/// and 8 pixels of margin: a 544-pixel client width leaves 512, so four columns get 128
		/// each.
		/// </summary>
		private void _SetupGrid(
			DataGrid						grid,
			SimulationPropertyList			props,
			bool							show_block_names,
			bool							show_limits,
			bool							read_only)
		{
			grid.TableStyles.Clear();
			grid.DataSource = null;

			if(props.Count > 0)
			{
				DataGridTableStyle tableStyle = _GetTableStyle(show_block_names, show_limits, read_only);
				// The row header width of 24 set here replaces the 32 set in _GetTableStyle.
				int					innerWidth = (grid.ClientSize.Width - 24 - 8);
				int					sWidth;

				grid.RowHeaderWidth		= 24;
				tableStyle.RowHeaderWidth = 24;
				sWidth = (innerWidth)/tableStyle.GridColumnStyles.Count;
				foreach(DataGridTextBoxColumn column in tableStyle.GridColumnStyles) column.Width = Convert.ToInt32(sWidth);
				grid.TableStyles.Add(tableStyle);
				grid.DataSource = _GetTableSource(props);
				grid.Enabled = true;
			}
			else
			{
				grid.Enabled = false;
			}
		}

		private IList
			_GetTableSource(SimulationPropertyList props)
		{
			// DataGrid matches a table style to an IList source by the list's type name, which is
			// why _GetTableStyle uses the MappingName "ArrayList".
			ArrayList source = new ArrayList();

			foreach(SimulationProperty p in props)
			{
				source.Add(p);
			}

			return source;
		}
		
		/// <summary>
		/// Builds the columns in order: Block (optional), Property, Limits (optional) and Value.
		/// The width of 1 is a placeholder that _SetupGrid overwrites. Only the Value column can be
		/// edited, and only when read_only is false. In that case its TextBox's TextChanged event
		/// marks the settings changed.
		/// </summary>
		private DataGridTableStyle
			_GetTableStyle(bool show_block_names, bool show_limits, bool read_only)
		{
			DataGridTableStyle	tableStyle = new	DataGridTableStyle();
			tableStyle.MappingName = "ArrayList";
			tableStyle.RowHeaderWidth = 32;
			DataGridTextBoxColumn dataColumn;

			// create a column for block name
			if(show_block_names)
			{
				dataColumn = new DataGridTextBoxColumn();	
				dataColumn.HeaderText = "Block";
				dataColumn.MappingName = "BlockDisplayName";
				dataColumn.ReadOnly = true;
				dataColumn.Width = 1;

				tableStyle.GridColumnStyles.Add(dataColumn);
			}

			// create a column for name
			dataColumn = new DataGridTextBoxColumn();	
			dataColumn.HeaderText = "Property";
			dataColumn.MappingName = "Name";
			dataColumn.ReadOnly = true;
			dataColumn.Width = 1;

			tableStyle.GridColumnStyles.Add(dataColumn);

			// create a column for limits
			if(show_limits)
			{
				dataColumn = new DataGridTextBoxColumn();	
				dataColumn.HeaderText = "Limits";
				dataColumn.MappingName = "Limits";
				dataColumn.ReadOnly = true;
				dataColumn.Width = 1;

				tableStyle.GridColumnStyles.Add(dataColumn);
			}

			// create a column for value
			dataColumn = new DataGridTextBoxColumn();	
			dataColumn.HeaderText = "Value";
			dataColumn.MappingName = "Value";
			dataColumn.ReadOnly = read_only;
			dataColumn.Width = 1;

			if(read_only == false)
				dataColumn.TextBox.TextChanged += new EventHandler(table_ValueChanged);

			tableStyle.GridColumnStyles.Add(dataColumn);
			
			return tableStyle;
		}
		#endregion
	}
}
