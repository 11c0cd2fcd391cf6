/*
 * Draws a small cross centered in the control, adding a one-pixel 3D frame while the base class
 * reports hover or press.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CustomForms
{
	public class FlatCloseButton : FlatButtonBase
	{
		private const int xWidth = 6;
		private System.ComponentModel.Container components = null;

		public FlatCloseButton()
		{
			//
			// This call is required by the Windows.Forms Designer.
			//
			InitializeComponent();
			this.Invalidate();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
			this.Name = "CloseButton";
			this.Size = new System.Drawing.Size(12, 12);
		}

		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			// Top-left of the 6-pixel cross, centered by integer division; a 12x12 button gives X1
			// = Y1 = 3, with strokes from (3,3) to (9,9) and from (3,9) to (9,3).
			int X1 = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(((this.Width - xWidth) / 2)));
			int Y1 = Convert.ToInt32(Microsoft.VisualBasic.Conversion.Int(((this.Height - xWidth) / 2)));
			Pen p = new Pen(this.ForeColor);
			base.OnPaint(e);

			if ((this.State == System.Windows.Forms.ButtonState.Pushed) || (this.State == System.Windows.Forms.ButtonState.Normal))
			{
				// Hover draws a raised frame, white top-left and black bottom-right, and press
				// swaps the colors to look sunken; the far edges sit at Width-1 and Height-1 to
				// stay inside.
				Pen p2 = new Pen((this.State == System.Windows.Forms.ButtonState.Pushed) ? Color.Black : Color.White);
				Pen p3 = new Pen((this.State == ButtonState.Pushed) ? Color.White : Color.Black);
				e.Graphics.DrawLine(p3, this.Width - 1, this.Height - 1, this.Width - 1, 0);
				e.Graphics.DrawLine(p3, this.Width - 1, this.Height - 1, 0, this.Height - 1);
				e.Graphics.DrawLine(p2, 0, 0, this.Width - 1, 0);
				e.Graphics.DrawLine(p2, 0, 0, 0, this.Height - 1);
				p2.Dispose();
				p3.Dispose();
			}

			e.Graphics.DrawLine(p, X1, Y1, X1 + 6, Y1 + 6);
			e.Graphics.DrawLine(p, X1, Y1 + 6, X1 + 6, Y1);
			p.Dispose();
		}

	}
}
