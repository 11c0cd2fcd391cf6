/*
 * Settings dialog for a number format: a format drop-down list, resolution and alignment spinners
 * (each 1 to 32, starting at 16) and two enable check boxes. Every change to any of these controls
 * calls NotifySettingsChanged from the SettingsForm base class. A HistogramControl can be attached
 * once, after which the form grows to hold it and passes its change notifications on the same way.
 * The constructor can hide the check boxes and close the gap they leave.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ProcessBlockControls
{
	/// <summary>
	/// Summary description for frmNumberFormat.
	/// </summary>
	public class frmNumberFormat : CustomForms.SettingsForm
	{
		#region Class data

		private ProcessBlockControls.HistogramControl _hist_control;
		private System.ComponentModel.Container components = null;
		internal System.Windows.Forms.ComboBox cmbNumberFormat;
		protected 
		internal System.Windows.Forms.Label lblNumberFormat;
		protected 
		internal System.Windows.Forms.Label lblResolution;
		protected 
		internal System.Windows.Forms.NumericUpDown nudResolution;
		protected 
		internal System.Windows.Forms.Label lblAlignment;
		protected 
		internal System.Windows.Forms.NumericUpDown nudAlignment;
		internal System.Windows.Forms.CheckBox chkBxEnWh;
		internal System.Windows.Forms.CheckBox chkBxEnCon;
		internal System.Windows.Forms.GroupBox gbBitSettings;

		#endregion
		#region Construction and destruction

		public frmNumberFormat()
            : this(true)
		{		}

        /// <summary>
        /// Passing false hides both enable check boxes, then moves the bit-settings group up and
        /// shrinks the form by one check box height plus an 8-pixel gap, so no empty band is left.
        /// </summary>
        public frmNumberFormat(bool show_enables)
		{
			InitializeComponent ();

            if (!show_enables)
            {
                chkBxEnCon.Visible = false;
                chkBxEnWh.Visible = false;
                gbBitSettings.Top -= (chkBxEnCon.Height + 8);
                this.Height -= (chkBxEnCon.Height + 8);
            }

            _hist_control = null;
		}

		protected override void Dispose( bool disposing )
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion
		#region Component Designer generated code
		
		/// <summary>
		/// Required method for Designer support - do not delete
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
            this.cmbNumberFormat = new System.Windows.Forms.ComboBox();
            this.lblNumberFormat = new System.Windows.Forms.Label();
            this.lblResolution = new System.Windows.Forms.Label();
            this.nudResolution = new System.Windows.Forms.NumericUpDown();
            this.lblAlignment = new System.Windows.Forms.Label();
            this.nudAlignment = new System.Windows.Forms.NumericUpDown();
            this.gbBitSettings = new System.Windows.Forms.GroupBox();
            this.chkBxEnCon = new System.Windows.Forms.CheckBox();
            this.chkBxEnWh = new System.Windows.Forms.CheckBox();
            this.pnlBody.SuspendLayout();
            this.pnlFooter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudResolution)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAlignment)).BeginInit();
            this.gbBitSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Controls.Add(this.chkBxEnWh);
            this.pnlBody.Controls.Add(this.chkBxEnCon);
            this.pnlBody.Controls.Add(this.gbBitSettings);
            this.pnlBody.Controls.Add(this.lblNumberFormat);
            this.pnlBody.Controls.Add(this.cmbNumberFormat);
            this.pnlBody.Size = new System.Drawing.Size(256, 150);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Location = new System.Drawing.Point(8, 174);
            // 
            // cmbNumberFormat
            // 
            this.cmbNumberFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNumberFormat.Location = new System.Drawing.Point(112, 8);
            this.cmbNumberFormat.Name = "cmbNumberFormat";
            this.cmbNumberFormat.Size = new System.Drawing.Size(144, 21);
            this.cmbNumberFormat.TabIndex = 35;
            this.cmbNumberFormat.SelectedIndexChanged += new System.EventHandler(this.cmbNumberFormat_SelectedIndexChanged);
            // 
            // lblNumberFormat
            // 
            this.lblNumberFormat.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblNumberFormat.Location = new System.Drawing.Point(0, 8);
            this.lblNumberFormat.Name = "lblNumberFormat";
            this.lblNumberFormat.Size = new System.Drawing.Size(104, 16);
            this.lblNumberFormat.TabIndex = 34;
            this.lblNumberFormat.Text = "Number Format:";
            // 
            // lblResolution
            // 
            this.lblResolution.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblResolution.Location = new System.Drawing.Point(8, 24);
            this.lblResolution.Name = "lblResolution";
            this.lblResolution.Size = new System.Drawing.Size(96, 16);
            this.lblResolution.TabIndex = 33;
            this.lblResolution.Text = "Resolution:";
            // 
            // nudResolution
            // 
            this.nudResolution.BackColor = System.Drawing.SystemColors.Window;
            this.nudResolution.Location = new System.Drawing.Point(112, 24);
            this.nudResolution.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.nudResolution.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudResolution.Name = "nudResolution";
            this.nudResolution.Size = new System.Drawing.Size(64, 20);
            this.nudResolution.TabIndex = 32;
            this.nudResolution.Value = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.nudResolution.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
            // 
            // lblAlignment
            // 
            this.lblAlignment.ForeColor = System.Drawing.SystemColors.ControlText;
            this.lblAlignment.Location = new System.Drawing.Point(8, 56);
            this.lblAlignment.Name = "lblAlignment";
            this.lblAlignment.Size = new System.Drawing.Size(96, 16);
            this.lblAlignment.TabIndex = 37;
            this.lblAlignment.Text = "Alignment";
            // 
            // nudAlignment
            // 
            this.nudAlignment.BackColor = System.Drawing.SystemColors.Window;
            this.nudAlignment.Location = new System.Drawing.Point(112, 56);
            this.nudAlignment.Maximum = new decimal(new int[] {
            32,
            0,
            0,
            0});
            this.nudAlignment.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudAlignment.Name = "nudAlignment";
            this.nudAlignment.Size = new System.Drawing.Size(64, 20);
            this.nudAlignment.TabIndex = 36;
            this.nudAlignment.Value = new decimal(new int[] {
            16,
            0,
            0,
            0});
            this.nudAlignment.ValueChanged += new System.EventHandler(this.nud_ValueChanged);
            // 
            // gbBitSettings
            // 
            this.gbBitSettings.Controls.Add(this.nudAlignment);
            this.gbBitSettings.Controls.Add(this.lblAlignment);
            this.gbBitSettings.Controls.Add(this.lblResolution);
            this.gbBitSettings.Controls.Add(this.nudResolution);
            this.gbBitSettings.Location = new System.Drawing.Point(0, 60);
            this.gbBitSettings.Name = "gbBitSettings";
            this.gbBitSettings.Size = new System.Drawing.Size(256, 88);
            this.gbBitSettings.TabIndex = 38;
            this.gbBitSettings.TabStop = false;
            this.gbBitSettings.Text = "Bit Settings";
            // 
            // chkBxEnCon
            // 
            this.chkBxEnCon.AutoSize = true;
            this.chkBxEnCon.Location = new System.Drawing.Point(4, 37);
            this.chkBxEnCon.Name = "chkBxEnCon";
            this.chkBxEnCon.Size = new System.Drawing.Size(115, 17);
            this.chkBxEnCon.TabIndex = 39;
            this.chkBxEnCon.Text = "Enable Conversion";
            this.chkBxEnCon.UseVisualStyleBackColor = true;
            this.chkBxEnCon.CheckedChanged += new System.EventHandler(this.chkBxEnCon_CheckedChanged);
            // 
            // chkBxEnWh
            // 
            this.chkBxEnWh.AutoSize = true;
            this.chkBxEnWh.Location = new System.Drawing.Point(140, 37);
            this.chkBxEnWh.Name = "chkBxEnWh";
            this.chkBxEnWh.Size = new System.Drawing.Size(110, 17);
            this.chkBxEnWh.TabIndex = 40;
            this.chkBxEnWh.Text = "Enable Weighting";
            this.chkBxEnWh.UseVisualStyleBackColor = true;
            this.chkBxEnWh.CheckedChanged += new System.EventHandler(this.chkBxEnWh_CheckedChanged);
            // 
            // frmNumberFormat
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(274, 206);
            this.Name = "frmNumberFormat";
            this.Text = "Number Format Settings";
            this.pnlBody.ResumeLayout(false);
            this.pnlBody.PerformLayout();
            this.pnlFooter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.nudResolution)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudAlignment)).EndInit();
            this.gbBitSettings.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
		#region Properties

		/// <summary>
		/// Stays null until AddHistogramControl attaches a control.
		/// </summary>
		public ProcessBlockControls.HistogramControl HistControl
		{
			get { return _hist_control; }
		}

		#endregion
		#region Event handler

		private void nud_ValueChanged(object sender, System.EventArgs e)
		{
			NotifySettingsChanged();
		}

		private void cmbNumberFormat_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			NotifySettingsChanged();
		}

        private void chkBxEnCon_CheckedChanged(object sender, System.EventArgs e)
        {
            NotifySettingsChanged();
        }

        private void chkBxEnWh_CheckedChanged(object sender, System.EventArgs e)
        {
            NotifySettingsChanged();
        }
		#endregion
		#region Methods

		/// <summary>
		/// Only the first call attaches a control; any later call returns at once, even if it
		/// passes a different control. The form grows by the control's height plus an 8-pixel gap,
		/// and the control goes into pnlBody just below the bit-settings group.
		/// </summary>
		public void AddHistogramControl(ProcessBlockControls.HistogramControl control)
		{
			if (_hist_control != null)
				return;
			_hist_control = control;
			this.Height += control.Height + 8;
			pnlBody.Controls.Add(_hist_control);
			// The position is taken from gbBitSettings.Bottom, so it already includes any upward
			// shift the constructor made when the check boxes were hidden.
			_hist_control.Top = gbBitSettings.Bottom + 8;
			_hist_control.Show();

			// Through this subscription, a change inside the histogram raises this form's own
			// settings-changed notification.
			_hist_control.NotifySettingsChanged += new EventHandler(control_NotifySettingsChanged);
		}
		#endregion

		private void control_NotifySettingsChanged(object sender, EventArgs e)
		{
			NotifySettingsChanged();
		}
	}
}
