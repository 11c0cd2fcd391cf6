using System;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using System.ComponentModel;
using System.Drawing;

namespace ResultsBlockControls
{
	public class frmSaveSettings : CustomForms.SettingsForm
	{
		
		//Form overrides dispose to clean up the component list.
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
		
		//Required by the Windows Form Designer
		private System.ComponentModel.Container components = null;
		
		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		internal System.Windows.Forms.GroupBox gbSettings;
		internal System.Windows.Forms.ComboBox cmbFileFormat;
		internal System.Windows.Forms.Label lblFileFormat;
		internal System.Windows.Forms.GroupBox gbFile;
		internal System.Windows.Forms.CheckBox chkAutoSave;
		internal System.Windows.Forms.RadioButton optQ;
		internal System.Windows.Forms.RadioButton optI;
		internal System.Windows.Forms.Button btnBrowse;
		internal System.Windows.Forms.TextBox txtFile;
		internal System.Windows.Forms.CheckBox chkAppend;
		internal System.Windows.Forms.CheckBox chkDateTime;
		internal System.Windows.Forms.SaveFileDialog sfdFile;
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.gbSettings = new System.Windows.Forms.GroupBox();
			this.chkDateTime = new System.Windows.Forms.CheckBox();
			this.chkAppend = new System.Windows.Forms.CheckBox();
			this.cmbFileFormat = new System.Windows.Forms.ComboBox();
			this.lblFileFormat = new System.Windows.Forms.Label();
			this.gbFile = new System.Windows.Forms.GroupBox();
			this.optQ = new System.Windows.Forms.RadioButton();
			this.txtFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.optI = new System.Windows.Forms.RadioButton();
			this.chkAutoSave = new System.Windows.Forms.CheckBox();
			this.sfdFile = new System.Windows.Forms.SaveFileDialog();
			this.pnlBody.SuspendLayout();
			this.pnlFooter.SuspendLayout();
			this.gbSettings.SuspendLayout();
			this.gbFile.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBody
			// 
			this.pnlBody.Controls.Add(this.gbSettings);
			this.pnlBody.Size = new System.Drawing.Size(528, 168);
			// 
			// pnlFooter
			// 
			this.pnlFooter.Location = new System.Drawing.Point(8, 192);
			this.pnlFooter.Size = new System.Drawing.Size(528, 24);
			// 
			// btnApply
			// 
			this.btnApply.Location = new System.Drawing.Point(448, 0);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(360, 0);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(272, 0);
			// 
			// gbSettings
			// 
			this.gbSettings.Controls.Add(this.chkDateTime);
			this.gbSettings.Controls.Add(this.chkAppend);
			this.gbSettings.Controls.Add(this.cmbFileFormat);
			this.gbSettings.Controls.Add(this.lblFileFormat);
			this.gbSettings.Controls.Add(this.gbFile);
			this.gbSettings.Controls.Add(this.chkAutoSave);
			this.gbSettings.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbSettings.Location = new System.Drawing.Point(0, 0);
			this.gbSettings.Name = "gbSettings";
			this.gbSettings.Size = new System.Drawing.Size(528, 168);
			this.gbSettings.TabIndex = 0;
			this.gbSettings.TabStop = false;
			// 
			// chkDateTime
			// 
			this.chkDateTime.Location = new System.Drawing.Point(296, 136);
			this.chkDateTime.Name = "chkDateTime";
			this.chkDateTime.Size = new System.Drawing.Size(216, 24);
			this.chkDateTime.TabIndex = 30;
			this.chkDateTime.Text = "Insert Date/Time in File Name";
			this.chkDateTime.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
			// 
			// chkAppend
			// 
			this.chkAppend.Location = new System.Drawing.Point(144, 136);
			this.chkAppend.Name = "chkAppend";
			this.chkAppend.Size = new System.Drawing.Size(144, 24);
			this.chkAppend.TabIndex = 29;
			this.chkAppend.Text = "Append Existing";
			this.chkAppend.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
			// 
			// cmbFileFormat
			// 
			this.cmbFileFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFileFormat.Items.AddRange(new object[] {
            "I Only",
            "I/Q - Interleaved",
            "I/Q - Separate Files"});
			this.cmbFileFormat.Location = new System.Drawing.Point(216, 16);
			this.cmbFileFormat.Name = "cmbFileFormat";
			this.cmbFileFormat.Size = new System.Drawing.Size(304, 21);
			this.cmbFileFormat.TabIndex = 28;
			this.cmbFileFormat.SelectedIndexChanged += new System.EventHandler(this.cmbFileFormat_SelectedIndexChanged);
			// 
			// lblFileFormat
			// 
			this.lblFileFormat.ForeColor = System.Drawing.SystemColors.ControlText;
			this.lblFileFormat.Location = new System.Drawing.Point(8, 16);
			this.lblFileFormat.Name = "lblFileFormat";
			this.lblFileFormat.Size = new System.Drawing.Size(208, 16);
			this.lblFileFormat.TabIndex = 27;
			this.lblFileFormat.Text = "File Format (for Complex Data):";
			// 
			// gbFile
			// 
			this.gbFile.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.gbFile.Controls.Add(this.optQ);
			this.gbFile.Controls.Add(this.txtFile);
			this.gbFile.Controls.Add(this.btnBrowse);
			this.gbFile.Controls.Add(this.optI);
			this.gbFile.ForeColor = System.Drawing.SystemColors.ControlText;
			this.gbFile.Location = new System.Drawing.Point(8, 48);
			this.gbFile.Name = "gbFile";
			this.gbFile.Size = new System.Drawing.Size(512, 80);
			this.gbFile.TabIndex = 26;
			this.gbFile.TabStop = false;
			this.gbFile.Text = "Pattern File(s)";
			// 
			// optQ
			// 
			this.optQ.Location = new System.Drawing.Point(136, 24);
			this.optQ.Name = "optQ";
			this.optQ.Size = new System.Drawing.Size(128, 16);
			this.optQ.TabIndex = 13;
			this.optQ.Text = "Q";
			this.optQ.CheckedChanged += new System.EventHandler(this.optQ_CheckedChanged);
			// 
			// txtFile
			// 
			this.txtFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFile.ForeColor = System.Drawing.SystemColors.ControlText;
			this.txtFile.Location = new System.Drawing.Point(8, 48);
			this.txtFile.Name = "txtFile";
			this.txtFile.Size = new System.Drawing.Size(408, 20);
			this.txtFile.TabIndex = 7;
			this.txtFile.TextChanged += new System.EventHandler(this.txtFile_TextChanged);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnBrowse.BackColor = System.Drawing.SystemColors.Control;
			this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.btnBrowse.ForeColor = System.Drawing.SystemColors.ControlText;
			this.btnBrowse.Location = new System.Drawing.Point(424, 48);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(80, 24);
			this.btnBrowse.TabIndex = 5;
			this.btnBrowse.Text = "Browse...";
			this.btnBrowse.UseVisualStyleBackColor = false;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// optI
			// 
			this.optI.Location = new System.Drawing.Point(8, 24);
			this.optI.Name = "optI";
			this.optI.Size = new System.Drawing.Size(128, 16);
			this.optI.TabIndex = 12;
			this.optI.Text = "I";
			this.optI.CheckedChanged += new System.EventHandler(this.optI_CheckedChanged);
			// 
			// chkAutoSave
			// 
			this.chkAutoSave.Location = new System.Drawing.Point(8, 136);
			this.chkAutoSave.Name = "chkAutoSave";
			this.chkAutoSave.Size = new System.Drawing.Size(128, 24);
			this.chkAutoSave.TabIndex = 14;
			this.chkAutoSave.Text = "Save on Run";
			this.chkAutoSave.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
			// 
			// sfdFile
			// 
			this.sfdFile.Filter = "Text files (*.txt)|*.txt|Hex files (*.hex)|*.hex|Dec files (*.dec)|*.dec|All files" +
			" (*.*)|*.*";
			this.sfdFile.FileOk += new System.ComponentModel.CancelEventHandler(this.sfdFile_FileOk);
			// 
			// frmSaveSettings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(546, 224);
			this.Name = "frmSaveSettings";
			this.Text = "Pattern Saver Settings";
			this.pnlBody.ResumeLayout(false);
			this.pnlFooter.ResumeLayout(false);
			this.gbSettings.ResumeLayout(false);
			this.gbFile.ResumeLayout(false);
			this.gbFile.PerformLayout();
			this.ResumeLayout(false);

		}
		#region Private Variables
		
		/// <summary>
		/// Shared instance handed out by Default. It is null until a form is constructed and again
		/// after that form closes.
		/// </summary>
		private static frmSaveSettings defaultInstance;

        #endregion
		
		public frmSaveSettings()
		{
			//This call is required by the Windows Form Designer.
			InitializeComponent();
			
			//Add any initialization after the
			//InitializeComponent() call
			if (defaultInstance == null)
			{
				// The first form constructed becomes the shared instance, even when it was not
				// created through Default.
				defaultInstance = this;
				FormClosed += defaultInstance_FormClosed;
			}
			
			// Slot 0 holds the I (or I/Q) file and slot 1 the Q file. Both start empty, so Browse
			// opens in the startup folder.
			_file_names = new string[] {"", ""};
		}
		
		public static frmSaveSettings Default
		{
			get
			{
				if (defaultInstance == null)
				{
					defaultInstance = new frmSaveSettings();
					// Clearing the instance on close means the next access builds a fresh form
					// instead of returning a disposed one.
					defaultInstance.FormClosed += defaultInstance_FormClosed;
				}
				
				return defaultInstance;
			}
		}
		
		static void defaultInstance_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
		{
			defaultInstance = null;
		}
		
		/// <summary>
		/// The handlers read indices 0 and 1, so an assigned array needs at least two elements.
		/// </summary>
		public string[] FileNames
		{
			get
			{
				return _file_names;
			}
			set
			{
				_file_names = value;
			}
		}
		
		public PatternFileFormat FileFormat
		{
			get
			{
				// The combo item order must match the PatternFileFormat order. Index 2 maps to
				// IQSeparate. If nothing is selected, the index is -1, which is not a defined
				// member.
				return (PatternFileFormat) cmbFileFormat.SelectedIndex;
			}
			set
			{
				// Convert.ToInt32 gives the underlying value, so IQSeparate selects the third
				// item. A changed index raises cmbFileFormat_SelectedIndexChanged.
				cmbFileFormat.SelectedIndex = Convert.ToInt32(value);
			}
		}
		protected override void OnLoadedSettings(EventArgs e)
		{
			// Same layout rules as cmbFileFormat_SelectedIndexChanged, but without
			// NotifySettingsChanged, so loading is not reported as a user change.
			if (cmbFileFormat.SelectedIndex == 0)
			{
				optI.Text = "I";
				optQ.Visible = false;
			} else if (cmbFileFormat.SelectedIndex == 1)
			{
				optI.Text = "I/Q";
				optQ.Visible = false;
			} else if (cmbFileFormat.SelectedIndex == 2)
			{
				optI.Text = "I";
				optQ.Enabled = true;
				optQ.Visible = true;
			}
			// Selects the first channel so the text box shows _file_names[0] after loading.
			optI.Checked = true;
			_SetEnables();
			base.OnLoadedSettings(e);
		}
		
		#region Form Events
		
		#region Object-Defined Events
		
		#region GUI Controls
		
		private void chk_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			_SetEnables();
			NotifySettingsChanged();
		}
		
		private void cmbFileFormat_SelectedIndexChanged(System.Object sender, System.EventArgs e)
		{
			if (cmbFileFormat.SelectedIndex == 0)
			{
				optI.Text = "I";
				optI.Checked = true;
				optQ.Visible = false;
			} else if (cmbFileFormat.SelectedIndex == 1)
			{
				optI.Text = "I/Q";
				optI.Checked = true;
				optQ.Visible = false;
			} else if (cmbFileFormat.SelectedIndex == 2)
			{
				optI.Text = "I";
				optQ.Enabled = true;
				optQ.Visible = true;
			}
            NotifySettingsChanged();
		}
		
		private void optI_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (optI.Checked)
			{
				// Set before txtFile.Text changes, so showing the stored name is not written back
				// or reported as a user edit.
				_file_changing = true;
				_file_index = 0;
				// Setting optI.Checked also unchecks optQ, but optQ_CheckedChanged only acts when
				// its button becomes checked.
				txtFile.Text = _file_names[_file_index];
				_file_changing = false;
			}
		}
		
		private void optQ_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			if (optQ.Checked)
			{
                _file_changing = true;
				_file_index = 1;
				txtFile.Text = _file_names[_file_index];
				_file_changing = false;
			}
		}

		private void btnBrowse_Click(System.Object sender, System.EventArgs e)
		{
			string sFile;
			
			// The dialog is seeded from the slot of the selected channel.
			sFile = _file_names[_file_index];
			
			// An existing name pre-fills the dialog. Otherwise the dialog starts in the
			// application folder.
			if (sFile != "")
			{
				sfdFile.FileName = sFile;
			} else
			{
				sfdFile.InitialDirectory = Application.StartupPath;
			}
			// The return value is not used. A chosen name arrives only through sfdFile_FileOk.
			sfdFile.ShowDialog(this);
		}
		
		private void sfdFile_FileOk(System.Object sender, System.ComponentModel.CancelEventArgs e)
		{
			// This assignment raises txtFile_TextChanged with _file_changing false, so the name is
			// stored and a change is reported.
			txtFile.Text = sfdFile.FileName;
		}
		
		private void txtFile_TextChanged(System.Object sender, System.EventArgs e)
		{
			if (!_file_changing)
			{
				// Browse results also arrive here via sfdFile_FileOk, so they go to the channel
				// that is currently selected.
				_file_names[_file_index] = txtFile.Text;
				NotifySettingsChanged();
			}
		}

		#endregion
		#endregion
		#endregion
		#region Private Methods
		/// <summary>
		/// Called after every check box change and after loading, so the date/time box always
		/// reflects the append state.
		/// </summary>
		private void _SetEnables()
		{
			// Appending and a date/time file name cannot both be on. Clearing chkDateTime raises
			// chk_CheckedChanged again, but that second pass finds chkAppend unchanged and stops.
			if (chkAppend.Checked)
			{
				chkDateTime.Checked = false;
				chkDateTime.Enabled = false;
			} else
			{
				// Clearing append makes the date/time option available again, but it stays
				// unchecked.
				chkDateTime.Enabled = true;
			}
		}
        #endregion

		#region I/Q Pattern Constants

        /// <summary>
        /// The values are the cmbFileFormat item indices: 0, 1 and 2.
        /// </summary>
        public enum PatternFileFormat : int
		{
			IOnly,
			IQInterleaved,
			IQSeparate
		}
		#endregion
		
		#region Private Variables
		private string[] _file_names;
		/// <summary>
		/// 0 or 1, set only by the radio handlers. It starts at 0 because int fields default to
		/// zero.
		/// </summary>
		private int _file_index;
		/// <summary>
		/// While this is true, txtFile_TextChanged neither stores the text nor raises a settings
		/// change.
		/// </summary>
		private bool _file_changing;
        #endregion
    }
}
