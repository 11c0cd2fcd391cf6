using System;
using System.Windows.Forms;

namespace CustomForms
{
	public class FlatBarMenuButton : FlatBarButton
	{
		private ToolStripMenuItem mMenuItem;

		public FlatBarMenuButton()
		{
			//
			// This call is required by the Windows.Forms Designer.
			//
			this.InitializeComponent();
			this.Invalidate();
		}

		private System.ComponentModel.Container components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		#endregion

		public ToolStripMenuItem MenuItem
		{
			get
			{
				return mMenuItem;
			}
			set
			{
				mMenuItem = value;
			}
		}

		/// <summary>
		/// The linked menu command runs before the button's own Click handlers.
		/// </summary>
		protected override void OnClick(EventArgs e)
		{
			if (mMenuItem != null)
			{
				mMenuItem.PerformClick();
			}
			base.OnClick(e);
		}

		/// <summary>
		/// Pushes the button's enabled state to the menu item; the reverse direction is not kept in
		/// step.
		/// </summary>
		protected override void OnEnabledChanged(EventArgs e)
		{
			if (mMenuItem != null)
			{
				mMenuItem.Enabled = this.Enabled;
			}
			base.OnEnabledChanged(e);
		}

	}
}
