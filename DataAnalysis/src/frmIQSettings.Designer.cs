#region Using Directives

using System;
using RALDAREN.Forms;

#endregion

namespace DataAnalysis  
{
	/// <summary>
	/// Defines class frmIQSettings
	/// </summary>
	[CLSCompliant(false)]
	public class frmIQSettings: SettingsForm
	{
		#region Variables
		private System.ComponentModel.Container components;
		#endregion

		#region Constructor
		public frmIQSettings()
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

		[System.Diagnostics.DebuggerStepThrough()]private void InitializeComponent()
		{
			this.SuspendLayout();
            // 
            // pnlBody
            // 
            this.pnlBody.Name = "pnlBody";
            this.pnlBody.Size = new System.Drawing.Size(354, 58);
            // 
            // pnlFooter
            // 
            this.pnlFooter.Location = new System.Drawing.Point(8, 82);
            this.pnlFooter.Name = "pnlFooter";
            this.pnlFooter.Size = new System.Drawing.Size(354, 24);
            // 
            // frmIQSettings
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(370, 112);
            this.Name = "frmIQSettings";
            this.ResumeLayout(false);
		}
		#endregion
	}
}
