/*
 * Settings dialog with a single drop-down list offering Decimal, Hexadecimal and Binary number
 * formats. Each change of selection is reported through NotifySettingsChanged. The inherited body
 * and footer panels are only resized and repositioned around it.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using WireDataTypes;
using CustomIO;

namespace ResultsBlockControls
{
	/// <summary>
	/// Summary description for DataGridSettings.
	/// </summary>
	[System.CLSCompliant(false)]
	internal class frmDataGridSettings : CustomForms.SettingsForm
	{
		private ArrayList _bin_width;
		private Label label1;
		/// <summary>
		/// Protected internal, so other code in this assembly can set or read the chosen format
		/// directly.
		/// </summary>
		protected internal ComboBox cmbNumberFormat;
		private System.ComponentModel.Container components = null;

		public frmDataGridSettings()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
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
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.cmbNumberFormat = new System.Windows.Forms.ComboBox();
			this.pnlBody.SuspendLayout();
			this.pnlFooter.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBody
			// 
			this.pnlBody.Controls.Add(this.cmbNumberFormat);
			this.pnlBody.Controls.Add(this.label1);
			this.pnlBody.Location = new System.Drawing.Point(8, 2);
			this.pnlBody.Size = new System.Drawing.Size(257, 89);
			// 
			// pnlFooter
			// 
			this.pnlFooter.Location = new System.Drawing.Point(8, 106);
			this.pnlFooter.Size = new System.Drawing.Size(257, 29);
			// 
			// btnApply
			// 
			this.btnApply.Location = new System.Drawing.Point(177, 0);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(89, 0);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(1, 0);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 15);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(82, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Number Format:";
			this.label1.Click += new System.EventHandler(this.label1_Click);
			// 
			// cmbNumberFormat
			// 
			this.cmbNumberFormat.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.cmbNumberFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbNumberFormat.FormattingEnabled = true;
			this.cmbNumberFormat.Items.AddRange(new object[] {
																 "Decimal",
																 "Hexadecimal",
																 "Binary"});
			this.cmbNumberFormat.Location = new System.Drawing.Point(92, 15);
			this.cmbNumberFormat.Name = "cmbNumberFormat";
			this.cmbNumberFormat.Size = new System.Drawing.Size(102, 21);
			this.cmbNumberFormat.TabIndex = 1;
			this.cmbNumberFormat.SelectedIndexChanged += new System.EventHandler(this.cmbNumberFormat_SelectedIndexChanged);
			// 
			// frmDataGridSettings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(270, 136);
			this.Name = "frmDataGridSettings";
			this.Text = "Data Grid Settings";
			this.pnlBody.ResumeLayout(false);
			this.pnlBody.PerformLayout();
			this.pnlFooter.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		protected override void OnLoadedSettings(EventArgs e)
		{
			// Adds nothing to the base behaviour; the selection is not changed here.
			base.OnLoadedSettings (e);
		}

		private void cmbNumberFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// This fires for selections made by code as well as by the user.
			NotifySettingsChanged();
		}

		private void label1_Click(object sender, System.EventArgs e)
		{
		
		}

	}
}
