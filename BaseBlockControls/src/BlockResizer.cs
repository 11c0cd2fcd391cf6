/*
 * Draws a resize grip and reports presses on it, but never resizes anything itself. When
 * AllowResize is on, OnPaint draws a 16-pixel horizontal bar centred in the control, white with a
 * black copy one pixel lower. In Diagonal mode it also draws a small corner mark near the right
 * edge. OnMouseMove and OnMouseDown test the same regions, setting the cursor and raising
 * ResizerMouseDown with the matching mode. The min, max and step values are only stored, with
 * change events, for other code to read.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace BaseBlockControls
{
	public class BlockResizer : BlockPanel 
	{
	#region Event Objects
		public delegate void ResizerMouseDownEventHandler(object sender, ResizeMouseEventArgs e);
		private ResizerMouseDownEventHandler ResizerMouseDownEvent;
		
		public delegate void MaxHeightChangedEventHandler(object Sender, EventArgs e);
		private MaxHeightChangedEventHandler MaxHeightChangedEvent;
			
		public delegate void MaxWidthChangedEventHandler(object Sender, EventArgs e);
		private MaxWidthChangedEventHandler MaxWidthChangedEvent;
			
		public delegate void MinHeightChangedEventHandler(object Sender, EventArgs e);
		private MinHeightChangedEventHandler MinHeightChangedEvent;
			
		public delegate void MinWidthChangedEventHandler(object Sender, EventArgs e);
		private MinWidthChangedEventHandler MinWidthChangedEvent;

		public event ResizerMouseDownEventHandler ResizerMouseDown
		{
			add { ResizerMouseDownEvent += value; }
			remove { ResizerMouseDownEvent -= value; }
		}
		
		public event MaxHeightChangedEventHandler MaxHeightChanged
		{
			add	{ MaxHeightChangedEvent += value; }
			remove { MaxHeightChangedEvent -= value; }
		}

		public event MaxWidthChangedEventHandler MaxWidthChanged
		{
			add	{ MaxWidthChangedEvent += value; }
			remove { MaxWidthChangedEvent -= value; }
		}

		public event MinHeightChangedEventHandler MinHeightChanged
		{
			add	{ MinHeightChangedEvent += value; }
			remove { MinHeightChangedEvent -= value; }
		}

		public event MinWidthChangedEventHandler MinWidthChanged
		{
			add	{ MinWidthChangedEvent += value; }
			remove { MinWidthChangedEvent -= value; }
		}
		#endregion

		protected internal BlockResizer(System.ComponentModel.IContainer Container) : this()
		{
			Container.Add(this);
		}

		private bool mAllowResize;
		private ResizeMode mResizeMode;
		/// <summary>
		/// The maximums start at -1; the setters store any value without range checks.
		/// </summary>
		private int mMinHeight = 96;
		private int mMaxHeight = -1;
		private int mMinWidth = 96;
		private int mMaxWidth = -1;
		private int mStepSize = 16;

		protected internal BlockResizer()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated Code
		private System.ComponentModel.Container components;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		[System.ComponentModel.Category("Layout")]
		public bool AllowResize
		{
			get { return mAllowResize; }
			set 
			{
				mAllowResize = value;
				// Repaints so the grip appears or disappears straight away.
				this.Refresh();
			}
		}

		[System.ComponentModel.Category("Layout")]
		public ResizeMode ResizeMode
		{
			get { return mResizeMode; }
			set 
			{ 
					mResizeMode = value; 
			}
		}
        
		[System.ComponentModel.Category("Layout")]
		public int MaxBlockHeight
		{
			get	
			{	
				return mMaxHeight;
			}
			set 
			{ 
				// The changed event fires only when the value actually differs.
				if(mMaxHeight != value)
				{
					mMaxHeight = value;
					this.OnMaxHeightChanged(new EventArgs());
				}
			}
		}

		[System.ComponentModel.Category("Layout")]
		public int MaxBlockWidth
		{
			get { return mMaxWidth; }
			set { if(mMaxWidth != value) { mMaxWidth = value; OnMaxWidthChanged(new EventArgs());}	}
		}

		[System.ComponentModel.Category("Layout")]
		public int MinBlockHeight
		{
			get	{ return mMinHeight; }
			set { if(mMinHeight != value) { mMinHeight = value; OnMinHeightChanged(new EventArgs()); } }
		}

		[System.ComponentModel.Category("Layout")]
		public int MinBlockWidth
		{
			get { return mMinWidth; }
			set { if(mMinWidth != value) { mMinWidth = value; OnMinWidthChanged(new EventArgs()); } }
		}

		[System.ComponentModel.Category("Layout")]
		public int ResizeStepSize
		{
			get { return mStepSize; }
			// Only stored; no event is raised and nothing here uses it.
			set { mStepSize = value; }
		}
	
		protected void OnMaxHeightChanged(EventArgs e)
		{
			if(MaxHeightChangedEvent != null)
			{
				MaxHeightChangedEvent(this, e);
			}
		}

		protected void OnMaxWidthChanged(EventArgs e)
		{
			if(MaxWidthChangedEvent != null)
			{
				MaxWidthChangedEvent(this, e);
			}
		}

		protected void OnMinHeightChanged(EventArgs e)
		{
			if(MinHeightChangedEvent != null)
			{
				MinHeightChangedEvent(this, e);
			}
		}

		protected void OnMinWidthChanged(EventArgs e)
		{
			if(MinWidthChangedEvent != null)
			{
				MinWidthChangedEvent(this, e);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if(mAllowResize == true)
			{
				Pen Pen = new Pen(Color.White);
				// Integer division happens before the conversion, so width 101 gives (85)/2 = 42,
				// not 42.5.
				PointF Pt1 = new PointF(Convert.ToSingle(((this.Width - 16) / 2)), Convert.ToSingle((this.Height / 2)));
				PointF Pt2 = new PointF(Convert.ToSingle(((this.Width + 16) / 2)), Convert.ToSingle((this.Height / 2)));

				e.Graphics.DrawLine(Pen, Pt1, Pt2);

				Pen.Color = Color.Black;
				// Shifts the second line down one pixel for a shadow. ResetTransform then clears
				// the shift so later drawing is not offset.
				e.Graphics.TranslateTransform(0.0f, 1.0f);
				e.Graphics.DrawLine(Pen, Pt1, Pt2);
				e.Graphics.ResetTransform();

				if(mResizeMode == ResizeMode.Diagonal)
				{
					GraphicsPath Path = new GraphicsPath();
					// An L shape in black from 10 to 5 pixels left of the right edge, rising 6
					// pixels, with a white diagonal closing it.
					Pt1 = new PointF((this.Width - 10), Convert.ToSingle((this.Height / 2) + 1));
					Pt2 = new PointF((this.Width - 5), Convert.ToSingle((this.Height / 2) + 1));
					PointF Pt3 = new PointF((this.Width - 5), Convert.ToSingle((this.Height / 2) - 5));
					
					Path.AddLine(Pt1, Pt2);
					Path.AddLine(Pt2, Pt3);

					Pen.Color = Color.White;
					e.Graphics.DrawLine(Pen, Pt1, Pt3);
					Pen.Color = Color.Black;
					e.Graphics.DrawPath(Pen, Path);
					
					Path.Dispose();
				}
				Pen.Dispose();
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if(mAllowResize == true)
			{
				Point Pt = this.PointToClient(Control.MousePosition);
				// The bar zone is strictly between the bar's ends: with width 100, X from 43 to
				// 57. It is tested first, so it wins over the corner zone on narrow controls.
				if(Pt.X > ((this.Width - 16) / 2) && Pt.X < ((this.Width + 16) / 2))
				{
					this.Cursor = Cursors.SizeNS;
				}
				else if(mResizeMode == ResizeMode.Diagonal && Pt.X > (this.Width - 8))
				{
					this.Cursor = Cursors.SizeNWSE;
				}
				else
				{
					this.Cursor = Cursors.Default;
				}
			}
			else
			{
				this.Cursor = Cursors.Default;
			}
			
			base.OnMouseMove(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if(mAllowResize == true)
			{
				Point Pt = this.PointToClient(Control.MousePosition);
				// The position is read from Control.MousePosition at handling time, not from e,
				// but the same zones as OnMouseMove decide the mode. Presses outside both zones
				// fall through to the base handler.
				if(Pt.X > ((this.Width - 16) / 2) && Pt.X < ((this.Width + 16) / 2))
				{
					this.OnResizerMouseDown(new ResizeMouseEventArgs(ResizeMode.Vertical, e));
				}
				else if(mResizeMode == ResizeMode.Diagonal && Pt.X > (this.Width - 8))
				{
					this.OnResizerMouseDown(new ResizeMouseEventArgs(ResizeMode.Diagonal, e));
				}
				else
				{
					base.OnMouseDown(e);
				}
			}
			else
			{
				base.OnMouseDown(e);
			}
		}

		protected void OnResizerMouseDown(ResizeMouseEventArgs e)
		{
			if(ResizerMouseDownEvent != null)
			{
				ResizerMouseDownEvent(this, e);
			}
		}
	}
}
