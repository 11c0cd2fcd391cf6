using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics;

namespace BaseBlockControls
{	
	//	This is the panel that paints a shaded caption for a block.

	/// <summary>
	/// Summary description for BlockHeader.
	/// </summary>
	public class BlockHeader : BlockPanel
	{
	/// <summary> 
	/// Required designer variable.
	/// </summary>
		private System.ComponentModel.Container components = null;

		protected string msCaption = "";

		protected internal BlockHeader(System.ComponentModel.IContainer Container) : this()
		{
			Container.Add(this);
		}
	
		protected internal BlockHeader() : base()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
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
		[DebuggerStepThrough]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion

		#region properties
		public string Caption
		{
			set
			{
				msCaption = value;
				Invalidate();
			}
			get
			{
				return msCaption;
			}
		}
		#endregion

		#region override
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);

			//	Paint the caption shading
			Rectangle gradRect = new Rectangle(new Point(ClientRectangle.Left, ClientRectangle.Top - (ClientRectangle.Height / 2)), new Size(ClientRectangle.Width, (ClientRectangle.Height * 3/2)));
			
			// The gradient rectangle starts half a height above the client area and is 1.5 heights
			// tall. The visible part therefore begins partway through the blend. For a 20 px
			// header it spans y=-10 to 20.
			LinearGradientBrush Gr = new LinearGradientBrush(gradRect, BackColor, ForeColor, LinearGradientMode.Vertical);
			SolidBrush textbrsh = new SolidBrush(Color.White);
			e.Graphics.FillRectangle(Gr, gradRect);
			SizeF strSize = e.Graphics.MeasureString(msCaption, Font);
			e.Graphics.ResetTransform();
			// Centres the caption horizontally, rounded down, 2 px from the top. A caption wider
			// than the panel gets a negative x and is clipped on both sides.
			e.Graphics.DrawString(msCaption, Font, textbrsh, Convert.ToInt32(System.Math.Floor(((Width - strSize.Width)/2))), 2);
			Gr.Dispose();
			textbrsh.Dispose();
		}
		#endregion
	}
}
