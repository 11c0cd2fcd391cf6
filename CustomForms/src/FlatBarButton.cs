/*
 * Paints a flat toolbar button on top of FlatButtonBase's hover and press states, and exposes the
 * extra data a bar needs through IFlatBarItem. OnPaint works in three passes that share ImageRect.
 * First it draws a filled, outlined box when the button is checked, hovered or pressed. Next it
 * draws the image, made transparent on its top-left pixel, with a shadow when hovered or grayed
 * out when disabled. Last it draws the caption right of the image. Checked, ImageIndex and
 * ToolTipText changes raise their own events, and Checked, Image and the color setters repaint at
 * once.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

#endregion

namespace CustomForms
{
	public class FlatBarButton : FlatButtonBase, IFlatBarItem
	{
		private FlatBarButton.CheckedChangedEventHandler CheckedChangedEvent;
		private FlatBarButton.ImageIndexChangedEventHandler ImageIndexChangedEvent;
		private FlatBarButton.ToolTipChangedEventHandler ToolTipChangedEvent;

		private string mToolTipText = null;
		private bool mBeginGroup = false;
		private bool mChecked = false;
		private Image mImage = null;
		private int mImageIndex = 0;
		private Color mOutlineColor = Color.DarkBlue;
		private Color mSelectColor = Color.LightSteelBlue;
		private int mMergeOrder = 0;
		private System.ComponentModel.Container components = null;

		public event FlatBarButton.CheckedChangedEventHandler CheckedChanged
		{
			add
			{
				this.CheckedChangedEvent += value;
			}
			remove
			{
				this.CheckedChangedEvent -= value;
			}
		}

		internal event FlatBarButton.ImageIndexChangedEventHandler ImageIndexChanged
		{
			add
			{
				this.ImageIndexChangedEvent += value;
			}
			remove
			{
				this.ImageIndexChangedEvent -= value;
			}
		}

		internal event FlatBarButton.ToolTipChangedEventHandler ToolTipChanged
		{
			add
			{
				this.ToolTipChangedEvent += value;
			}
			remove
			{
				this.ToolTipChangedEvent -= value;
			}
		}

		public FlatBarButton()
		{
			//
			// This call is required by the Windows.Forms Designer.
			//
			InitializeComponent();

			Checked = false;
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
			this.Name = "FlatBarButton";
			this.Size = new System.Drawing.Size(12, 12);
		}

		#endregion

		public bool Checked
		{
			get
			{
				return mChecked;
			}
			set
			{
				// Only a real change repaints and raises CheckedChanged, so setting the same value
				// twice notifies once.
				if (mChecked != value)
				{
					mChecked = value;
					OnCheckedChanged(new EventArgs());
				}
			}
		}

		public Image Image
		{
			get
			{
				return mImage;
			}
			set
			{
				// While no image is held, any assignment stores and repaints, null included;
				// otherwise a value Equal to the current image is ignored.
				if (mImage == null || !mImage.Equals(value))
				{
					mImage = value;
					Refresh();
				}
			}
		}

		public int ImageIndex
		{
			get
			{
				return mImageIndex;
			}
			set
			{
				// Raises ImageIndexChanged without repainting; OnPaint draws only Image, never an
				// indexed image.
				if (value != mImageIndex)
				{
					mImageIndex = value;
					OnImageIndexChanged(new EventArgs());
				}
			}
		}

		public int MergeOrder
		{
			get
			{
				return mMergeOrder;
			}
			set
			{
				mMergeOrder = value;
			}
		}

		public Color SelectColor
		{
			get
			{
				return mSelectColor;
			}
			set
			{
				mSelectColor = value;
				Refresh();
			}
		}

		public Color OutlineColor
		{
			get
			{
				return mOutlineColor;
			}
			set
			{
				mOutlineColor = value;
				Refresh();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Brush TestBrush;
			Pen TestPen;
			Rectangle ImageRect = Rectangle.Empty;
			// The box is drawn when checked, hovered (Normal) or pressed (Pushed); a checked
			// button in Flat or Inactive state gets the lightest tint of SelectColor.
			if (mChecked || State == System.Windows.Forms.ButtonState.Normal || State == System.Windows.Forms.ButtonState.Pushed)
			{
				Rectangle ButtonRect = ClientRectangle;
				if (State == System.Windows.Forms.ButtonState.Normal)
				{
					TestBrush = new SolidBrush(mSelectColor);
					TestPen = new Pen(mOutlineColor);
				}
				else if (State == System.Windows.Forms.ButtonState.Pushed)
				{
					TestBrush = new SolidBrush(ControlPaint.Dark(mSelectColor, 0.001f));
					TestPen = new Pen(mOutlineColor);
				}
				else
				{
					TestBrush = new SolidBrush(ControlPaint.LightLight(mSelectColor));
					TestPen = new Pen(mOutlineColor);
				}
				// Shrinking by one pixel keeps the outline's right and bottom edges inside the
				// client area.
				ButtonRect.Width -= 1;
				ButtonRect.Height -= 1;
				e.Graphics.FillRectangle(TestBrush, ButtonRect);
				e.Graphics.DrawRectangle(TestPen, ButtonRect);

				TestBrush.Dispose();
				TestPen.Dispose();
			}

			if (mImage != null)
			{
				Bitmap TestMap = new Bitmap(mImage);
				Graphics gfx;
				Bitmap bmp = new Bitmap(mImage.Width + 4, mImage.Height + 4);
				ImageRect = new Rectangle(2, 2, Height - 1, Height - 1);


				// The image's top-left pixel is treated as its background; the copy is padded 2
				// pixels per side and filled with that color, which leaves room for the shadow and
				// lets MakeTransparent drop every background pixel.
				Color bkgrnd = TestMap.GetPixel(0, 0);
				TestMap.Dispose();
				gfx = Graphics.FromImage(bmp);
				gfx.Clear(bkgrnd);
				gfx.DrawImageUnscaled(mImage, new Point(2, 2));
				gfx.Dispose();

				if (State == ButtonState.Normal)
				{
					// Walking from bottom-right to top-left, each image pixel casts a shadow 2
					// down and 2 right onto background. Those targets were already visited, so
					// shadow pixels are never read back as image and don't cascade; the padding
					// keeps x+2 and y+2 inside the bitmap.
					for (int x = bmp.Width - 3; x >= 2; x--)
					{
						for (int y = bmp.Height - 3; y >= 2; y--)
						{
							if (!bmp.GetPixel(x, y).Equals(bkgrnd))
							{
								if (bmp.GetPixel(x + 2, y + 2).Equals(bkgrnd))
								{
									bmp.SetPixel(x + 2, y + 2, ControlPaint.Dark(mSelectColor, 0.001f));
								}
							}
						}
					}
					// Shifts everything drawn afterwards, the image and the caption, one pixel
					// up-left so the hovered image looks raised over its shadow.
					e.Graphics.TranslateTransform(-1.0f, -1.0f);
				}
				else if (State == ButtonState.Inactive)
				{
					int GrayShade;
					// Each image pixel becomes a gray from its luma, raised to at least 128, then
					// capped at BackColor's luma; a luma-50 pixel on a luma-200 back color becomes
					// 128, while on a luma-100 back color every pixel becomes 100.
					int Brightness = Convert.ToInt32(0.3 * this.BackColor.R + 0.59 * this.BackColor.G + 0.11 * this.BackColor.B);
					for (int x = 2; x <= bmp.Width - 3; x++)
					{
						for (int y = 2; y <= bmp.Height - 3; y++)
						{
							Color TestColor = bmp.GetPixel(x, y);
							if (!TestColor.Equals(bkgrnd))
							{
								GrayShade = Convert.ToInt32(0.3 * TestColor.R + 0.59 * TestColor.G + 0.11 * TestColor.B);
								GrayShade = Math.Min(Math.Max(GrayShade, 128), Brightness);

								bmp.SetPixel(x, y, Color.FromArgb(GrayShade, GrayShade, GrayShade));
							}
						}
					}
				}

				bmp.MakeTransparent(bkgrnd);

				// The box starts as a Height-1 square, is clipped to the padded bitmap and
				// centered by integer division; a 60x24 button with a 16x16 image gives a 20x20
				// bitmap, a 20x20 box, X = 20, Y = 2.
				ImageRect.Width = Math.Min(ImageRect.Width, bmp.Width);
				ImageRect.Height = Math.Min(ImageRect.Height, bmp.Height);
				ImageRect.X = Convert.ToInt32((this.Width - ImageRect.Width) / 2);
				ImageRect.Y = Convert.ToInt32((this.Height - ImageRect.Height) / 2);
				e.Graphics.DrawImageUnscaled(bmp, ImageRect);
				bmp.Dispose();
			}

			if (!this.Text.Equals(""))
			{
				// Text starts 4 pixels past the image's right edge, or at 4 when there is no image
				// because ImageRect stays empty; it is one line, trimmed with an ellipsis, aligned
				// middle.
				RectangleF TextRect = new Rectangle(ImageRect.Right + 4, 0, ClientRectangle.Width - ImageRect.Right + 4, ClientRectangle.Height);
				StringFormat TextFormat = new StringFormat(StringFormatFlags.NoWrap);
				SolidBrush TextBrush = new SolidBrush(this.ForeColor);
				TextFormat.Trimming = StringTrimming.EllipsisCharacter;
				TextFormat.Alignment = StringAlignment.Near;
				RALDAREN.Drawing.Text.DrawCaption(e.Graphics, this.Text, TextRect, this.Font, TextBrush, TextFormat, RALDAREN.Drawing.VerticalAlignment.Middle);

				TextBrush.Dispose();
				TextFormat.Dispose();
			}
		}

		protected virtual void OnCheckedChanged(EventArgs e)
		{
			// Repaints before notifying, so handlers run after the new checked look is drawn.
			this.Refresh();
			if (CheckedChangedEvent != null)
			{
				CheckedChangedEvent(this, e);
			}
		}

		protected virtual void OnImageIndexChanged(EventArgs e)
		{
			if (ImageIndexChangedEvent != null)
			{
				ImageIndexChangedEvent(this, e);
			}
		}

		protected virtual void OnToolTipChanged(EventArgs e)
		{
			if (ToolTipChangedEvent != null)
			{
				ToolTipChangedEvent(this, e);
			}
		}

		#region IFlatBarItem Members

		/// <summary>
		/// Enabled1, Size1 and Visible1 forward straight to the Control properties, as do the
		/// explicit IFlatBarItem members below.
		/// </summary>
		public bool Enabled1
		{
			get
			{
				return this.Enabled;
			}
			set
			{
				this.Enabled = value;
			}
		}

		public Rectangle Rectangle
		{
			get
			{
				return this.Bounds;
			}
			set
			{
				this.Bounds = value;
			}
		}

		public Size Size1
		{
			get
			{
				return this.Size;
			}
			set
			{
				this.Size = value;
			}
		}

		public string ToolTipText
		{
			get
			{
				return mToolTipText;
			}
			set
			{
				// Raises ToolTipChanged on every assignment, even an unchanged one.
				mToolTipText = value;
				OnToolTipChanged(new EventArgs());
			}
		}

		public bool Visible1
		{
			get
			{
				return this.Visible;
			}
			set
			{
				this.Visible = value;
			}
		}

		public bool BeginGroup
		{
			get
			{
				return mBeginGroup;
			}
			set
			{
				mBeginGroup = value;
			}
		}

		#endregion

		#region IFlatBarItem Members

		bool IFlatBarItem.Visible
		{
			get
			{
				return this.Visible;
			}
			set
			{
				this.Visible = value;
			}
		}

		bool IFlatBarItem.Enabled
		{
			get
			{
				return this.Enabled;
			}
			set
			{
				this.Enabled = value;
			}
		}

		System.Drawing.Size IFlatBarItem.Size
		{
			get
			{
				return this.Size;
			}
			set
			{
				this.Size = value;
			}
		}

		#endregion

		public delegate void CheckedChangedEventHandler(object sender, EventArgs e);
		internal delegate void ImageIndexChangedEventHandler(object sender, EventArgs e);
		internal delegate void ToolTipChangedEventHandler(object sender, EventArgs e);
	}
}
