using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BaseBlockControls
{
	/// <summary>
	/// Scrollable, double-buffered panel that hosts blocks and draws them itself.
	/// </summary>
	public class BlockCanvas : System.Windows.Forms.Panel
	{
	/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Registers with a designer container so that the container disposes the canvas.
		/// </summary>
		public BlockCanvas(System.ComponentModel.IContainer Container) : this()
		{
			Container.Add(this);
		}

		public BlockCanvas() : base()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
			// AllPaintingInWmPaint and DoubleBuffer together remove flicker; ResizeRedraw repaints
			// everything after a size change.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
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
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion
		public void SetDisplayRectLocation(Point location)
		{
			// maybe more involved, but for now we will just translate the display to the location.
			base.SetDisplayRectLocation(location.X, location.Y);
			// Recomputes the scrollbars so they match the scroll position just set.
			base.AdjustFormScrollbars(true);
		}
	}
}
