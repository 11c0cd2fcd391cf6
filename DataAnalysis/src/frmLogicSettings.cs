/*
 * Lets the user pick the highest and lowest bit of the logic analysis with two spin boxes on a
 * SettingsForm, each limited to 0 through 31. A change to either value goes through _Changed to
 * NotifySettingsChanged. The boxes are internal, so code in the same assembly reads and sets them
 * directly.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using RALDAREN.Forms;

#endregion

namespace DataAnalysis
{
	/// <summary>
	/// Settings of the logic analysis: the highest and lowest bit shown.
	/// </summary>
	[CLSCompliant(false)]
	public class frmLogicSettings: SettingsForm
	{
		#region Variables
		private System.ComponentModel.Container components;
		private Label lblHighBit;
		private Label lblLowBit;
		internal NumericUpDown nudHighBit;
		internal NumericUpDown nudLowBit;
		#endregion

		#region Constructor
		public frmLogicSettings()
		{
			InitializeComponent();
		}
		#endregion

		#region VB.NET Framework Helper Functions
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void _Changed(object sender, EventArgs e)
		{
			NotifySettingsChanged();
		}

		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			this.lblHighBit = new Label();
			this.lblLowBit = new Label();
			this.nudHighBit = new NumericUpDown();
			this.nudLowBit = new NumericUpDown();
			this.pnlBody.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblHighBit, nudHighBit, lblLowBit, nudLowBit
			// 
			this.lblHighBit.Location = new System.Drawing.Point(0, 4);
			this.lblHighBit.Size = new System.Drawing.Size(72, 16);
			this.lblHighBit.Text = "High bit:";
			this.nudHighBit.Location = new System.Drawing.Point(80, 0);
			this.nudHighBit.Maximum = 31;
			this.nudHighBit.Name = "nudHighBit";
			this.nudHighBit.Size = new System.Drawing.Size(64, 20);
			this.nudHighBit.ValueChanged += new EventHandler(this._Changed);
			this.lblLowBit.Location = new System.Drawing.Point(0, 32);
			this.lblLowBit.Size = new System.Drawing.Size(72, 16);
			this.lblLowBit.Text = "Low bit:";
			this.nudLowBit.Location = new System.Drawing.Point(80, 28);
			this.nudLowBit.Maximum = 31;
			this.nudLowBit.Name = "nudLowBit";
			this.nudLowBit.Size = new System.Drawing.Size(64, 20);
			this.nudLowBit.ValueChanged += new EventHandler(this._Changed);
			// 
			// pnlBody
			// 
			this.pnlBody.Controls.AddRange(new Control[] {this.lblHighBit, this.nudHighBit, this.lblLowBit, this.nudLowBit});
			this.pnlBody.Name = "pnlBody";
			this.pnlBody.Size = new System.Drawing.Size(264, 56);
			// 
			// pnlFooter
			// 
			this.pnlFooter.Location = new System.Drawing.Point(8, 80);
			this.pnlFooter.Name = "pnlFooter";
			this.pnlFooter.Size = new System.Drawing.Size(264, 24);
			// 
			// frmLogicSettings
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(280, 112);
			this.Name = "frmLogicSettings";
			this.Text = "Logic Analysis Settings";
			this.pnlBody.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
