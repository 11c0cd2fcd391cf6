/*
 * Dialog for power and phase output settings. Output 1 chooses magnitude or power, and power
 * chooses between 10 Log and 20 Log. Output 2 chooses degrees or radians. Each check box and radio
 * button change first brings the group enable states in line with the controls, then raises
 * NotifySettingsChanged. Loading settings also refreshes the enable states.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ProcessBlockControls
{
	/// <summary>
	/// Summary description for frmPowerSettings.
	/// </summary>
	public class frmPowerSettings : CustomForms.SettingsForm
	{
		#region Class data

		private System.ComponentModel.Container components = null;
		internal System.Windows.Forms.GroupBox gbOutput;
		internal System.Windows.Forms.RadioButton rbMagnitude;
		internal System.Windows.Forms.RadioButton rbRadians;
		internal System.Windows.Forms.RadioButton rbDegrees;
		internal System.Windows.Forms.RadioButton rb20Log;
		internal System.Windows.Forms.RadioButton rb10Log;
		internal System.Windows.Forms.GroupBox gbOutput2;
		internal System.Windows.Forms.GroupBox gbOutput1;
		internal System.Windows.Forms.GroupBox gbPower;
		internal System.Windows.Forms.RadioButton rbPower;
		internal System.Windows.Forms.CheckBox chkOutput2;
		internal System.Windows.Forms.CheckBox chkOutput1;

		#endregion
		#region Construction and destruction

		public frmPowerSettings()
		{
			InitializeComponent ();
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
		// NOTE: The following procedure is required by the Windows Form Designer
		//       and may be modified using the Windows Form Designer.  Do not modify
		//       using the code editor.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.gbOutput = new System.Windows.Forms.GroupBox();
			this.gbOutput2 = new System.Windows.Forms.GroupBox();
			this.rbRadians = new System.Windows.Forms.RadioButton();
			this.rbRadians.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			this.rbDegrees = new System.Windows.Forms.RadioButton();
			this.rbDegrees.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			this.gbOutput1 = new System.Windows.Forms.GroupBox();
			this.rbPower = new System.Windows.Forms.RadioButton();
			this.rbPower.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			this.gbPower = new System.Windows.Forms.GroupBox();
			this.rb20Log = new System.Windows.Forms.RadioButton();
			this.rb20Log.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			this.rb10Log = new System.Windows.Forms.RadioButton();
			this.rb10Log.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			this.rbMagnitude = new System.Windows.Forms.RadioButton();
			this.rbMagnitude.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
			this.chkOutput2 = new System.Windows.Forms.CheckBox();
			this.chkOutput2.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
			this.chkOutput1 = new System.Windows.Forms.CheckBox();
			this.chkOutput1.CheckedChanged += new System.EventHandler(this.chk_CheckedChanged);
			this.pnlBody.SuspendLayout();
			this.pnlFooter.SuspendLayout();
			this.gbOutput.SuspendLayout();
			this.gbOutput2.SuspendLayout();
			this.gbOutput1.SuspendLayout();
			this.gbPower.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlBody
			// 
			this.pnlBody.Controls.Add(this.gbOutput);
			this.pnlBody.Name = "pnlBody";
			this.pnlBody.Size = new System.Drawing.Size(360, 200);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(104, 0);
			this.btnOK.Name = "btnOK";
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(192, 0);
			this.btnCancel.Name = "btnCancel";
			// 
			// btnApply
			// 
			this.btnApply.Location = new System.Drawing.Point(280, 0);
			this.btnApply.Name = "btnApply";
			// 
			// pnlFooter
			// 
			this.pnlFooter.Location = new System.Drawing.Point(8, 224);
			this.pnlFooter.Name = "pnlFooter";
			this.pnlFooter.Size = new System.Drawing.Size(360, 24);
			// 
			// gbOutput
			// 
			this.gbOutput.Controls.Add(this.gbOutput2);
			this.gbOutput.Controls.Add(this.gbOutput1);
			this.gbOutput.Controls.Add(this.chkOutput2);
			this.gbOutput.Controls.Add(this.chkOutput1);
			this.gbOutput.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gbOutput.Location = new System.Drawing.Point(0, 0);
			this.gbOutput.Name = "gbOutput";
			this.gbOutput.Size = new System.Drawing.Size(360, 200);
			this.gbOutput.TabIndex = 0;
			this.gbOutput.TabStop = false;
			this.gbOutput.Text = "Output Settings";
			// 
			// gbOutput2
			// 
			this.gbOutput2.Controls.Add(this.rbRadians);
			this.gbOutput2.Controls.Add(this.rbDegrees);
			this.gbOutput2.Location = new System.Drawing.Point(232, 48);
			this.gbOutput2.Name = "gbOutput2";
			this.gbOutput2.Size = new System.Drawing.Size(120, 144);
			this.gbOutput2.TabIndex = 3;
			this.gbOutput2.TabStop = false;
			// 
			// rbRadians
			// 
			this.rbRadians.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rbRadians.Location = new System.Drawing.Point(8, 40);
			this.rbRadians.Name = "rbRadians";
			this.rbRadians.TabIndex = 1;
			this.rbRadians.Text = "Radians";
			// 
			// rbDegrees
			// 
			this.rbDegrees.Checked = true;
			this.rbDegrees.Location = new System.Drawing.Point(8, 16);
			this.rbDegrees.Name = "rbDegrees";
			this.rbDegrees.TabIndex = 0;
			this.rbDegrees.TabStop = true;
			this.rbDegrees.Text = "Degrees";
			// 
			// gbOutput1
			// 
			this.gbOutput1.Controls.Add(this.rbPower);
			this.gbOutput1.Controls.Add(this.gbPower);
			this.gbOutput1.Controls.Add(this.rbMagnitude);
			this.gbOutput1.Location = new System.Drawing.Point(8, 48);
			this.gbOutput1.Name = "gbOutput1";
			this.gbOutput1.Size = new System.Drawing.Size(216, 144);
			this.gbOutput1.TabIndex = 2;
			this.gbOutput1.TabStop = false;
			// 
			// rbPower
			// 
			this.rbPower.Checked = true;
			this.rbPower.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rbPower.Location = new System.Drawing.Point(8, 40);
			this.rbPower.Name = "rbPower";
			this.rbPower.TabIndex = 4;
			this.rbPower.TabStop = true;
			this.rbPower.Text = "Power";
			// 
			// gbPower
			// 
			this.gbPower.Controls.Add(this.rb20Log);
			this.gbPower.Controls.Add(this.rb10Log);
			this.gbPower.Location = new System.Drawing.Point(8, 72);
			this.gbPower.Name = "gbPower";
			this.gbPower.Size = new System.Drawing.Size(200, 64);
			this.gbPower.TabIndex = 3;
			this.gbPower.TabStop = false;
			this.gbPower.Text = "Real Input Calculation";
			// 
			// rb20Log
			// 
			this.rb20Log.Checked = true;
			this.rb20Log.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rb20Log.Location = new System.Drawing.Point(104, 24);
			this.rb20Log.Name = "rb20Log";
			this.rb20Log.Size = new System.Drawing.Size(88, 28);
			this.rb20Log.TabIndex = 4;
			this.rb20Log.TabStop = true;
			this.rb20Log.Text = "20 Log ( )";
			// 
			// rb10Log
			// 
			this.rb10Log.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rb10Log.Location = new System.Drawing.Point(12, 24);
			this.rb10Log.Name = "rb10Log";
			this.rb10Log.Size = new System.Drawing.Size(84, 28);
			this.rb10Log.TabIndex = 3;
			this.rb10Log.Text = "10 Log ( )";
			// 
			// rbMagnitude
			// 
			this.rbMagnitude.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.rbMagnitude.Location = new System.Drawing.Point(8, 16);
			this.rbMagnitude.Name = "rbMagnitude";
			this.rbMagnitude.TabIndex = 0;
			this.rbMagnitude.Text = "Magnitude";
			// 
			// chkOutput2
			// 
			this.chkOutput2.Checked = true;
			this.chkOutput2.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkOutput2.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkOutput2.Location = new System.Drawing.Point(232, 24);
			this.chkOutput2.Name = "chkOutput2";
			this.chkOutput2.Size = new System.Drawing.Size(120, 24);
			this.chkOutput2.TabIndex = 1;
			this.chkOutput2.Text = "Output 2: Phase";
			// 
			// chkOutput1
			// 
			this.chkOutput1.Checked = true;
			this.chkOutput1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkOutput1.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.chkOutput1.Location = new System.Drawing.Point(8, 24);
			this.chkOutput1.Name = "chkOutput1";
			this.chkOutput1.Size = new System.Drawing.Size(216, 24);
			this.chkOutput1.TabIndex = 0;
			this.chkOutput1.Text = "Output 1: Magnitude or Power";
			// 
			// frmPowerSettings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(378, 256);
			this.Name = "frmPowerSettings";
			this.Text = "Power / Phase Settings";
			this.pnlBody.ResumeLayout(false);
			this.pnlFooter.ResumeLayout(false);
			this.gbOutput.ResumeLayout(false);
			this.gbOutput2.ResumeLayout(false);
			this.gbOutput1.ResumeLayout(false);
			this.gbPower.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Event handlers

		private void chk_CheckedChanged(object sender, System.EventArgs e)
		{
			_SetEnables ();
			NotifySettingsChanged ();
		}

		/// <summary>
		/// In a radio group, CheckedChanged fires on both the button being cleared and the one
		/// being set, so a single switch runs this handler twice.
		/// </summary>
		private void rb_CheckedChanged(object sender, System.EventArgs e)
		{
			_SetEnables ();
			NotifySettingsChanged ();
		}
		#endregion
		#region Methods

		/// <summary>
		/// gbPower sits inside gbOutput1, so unchecking Output 1 greys out the 10/20 Log choice
		/// even while gbPower.Enabled is still true.
		/// </summary>
		private void _SetEnables ()
		{
			gbOutput1.Enabled = chkOutput1.Checked;
			gbOutput2.Enabled = chkOutput2.Checked;
			gbPower.Enabled = rbPower.Checked;
		}

		/// <summary>
		/// Loaded values can change check states, so the enables are refreshed before
		/// base.OnLoadedSettings runs.
		/// </summary>
		protected override void OnLoadedSettings (System.EventArgs e)
		{
			_SetEnables ();
			base.OnLoadedSettings (e);
		}
		#endregion	
	}
}
