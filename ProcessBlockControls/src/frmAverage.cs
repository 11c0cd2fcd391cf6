/*
 * Designer-built settings form with an iterations text box and a running-mode check box. Any edit
 * to either one raises NotifySettingsChanged on the base form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ProcessBlockControls
{
	/// <summary>
	/// Settings of the running memory blocks (Average, Peak Hold): the iteration count and the
	/// running (sliding) mode.
	/// </summary>
	public class frmAverage : CustomForms.SettingsForm
	{
		private System.ComponentModel.Container components = null;
		internal System.Windows.Forms.Label lblCount;
		/// <summary>
		/// Free text. TextChanged fires on every keystroke, and nothing here checks that the text
		/// is a number.
		/// </summary>
		internal System.Windows.Forms.TextBox txtCount;
		internal System.Windows.Forms.CheckBox ChkBxContData;

		public frmAverage()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.lblCount = new System.Windows.Forms.Label();
			this.txtCount = new System.Windows.Forms.TextBox();
			this.ChkBxContData = new System.Windows.Forms.CheckBox();
			this.pnlBody.SuspendLayout();
			this.SuspendLayout();
			this.pnlBody.Controls.Add(this.ChkBxContData);
			this.pnlBody.Controls.Add(this.txtCount);
			this.pnlBody.Controls.Add(this.lblCount);
			this.pnlBody.Size = new System.Drawing.Size(256, 64);
			this.pnlFooter.Location = new System.Drawing.Point(8, 88);
			this.lblCount.Location = new System.Drawing.Point(0, 8);
			this.lblCount.Name = "lblCount";
			this.lblCount.Size = new System.Drawing.Size(104, 16);
			this.lblCount.Text = "Iterations:";
			this.txtCount.Location = new System.Drawing.Point(112, 8);
			this.txtCount.Name = "txtCount";
			this.txtCount.Size = new System.Drawing.Size(64, 20);
			this.txtCount.TabIndex = 0;
			this.txtCount.TextChanged += new System.EventHandler(this.Control_Changed);
			this.ChkBxContData.Location = new System.Drawing.Point(0, 40);
			this.ChkBxContData.Name = "ChkBxContData";
			this.ChkBxContData.Size = new System.Drawing.Size(256, 17);
			this.ChkBxContData.TabIndex = 1;
			this.ChkBxContData.Text = "Running (last iterations only)";
			this.ChkBxContData.CheckedChanged += new System.EventHandler(this.Control_Changed);
			this.ClientSize = new System.Drawing.Size(274, 120);
			this.Name = "frmAverage";
			this.pnlBody.ResumeLayout(false);
			this.pnlBody.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Shared by both controls, so every edit notifies without saying which control changed.
		/// </summary>
		private void Control_Changed(object sender, System.EventArgs e)
		{
			NotifySettingsChanged();
		}
	}
}
