/*
 * Abstract base for indicator controls that show an image area beside a caption. The sealed
 * OnPaint places an image rectangle from ImageAlign and ImageSize, or from the full client size
 * when ImageFill is set. It then derives the text rectangle from the space left beside, above or
 * below the image, and calls the subclass's PaintImage followed by the overridable PaintText.
 * Every appearance setter, and the enabled, font, color and text change handlers, call Refresh so
 * the control repaints immediately.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using RALDAREN.Drawing;

namespace RALDAREN.Forms
{
	public abstract class IndicatorBase : System.Windows.Forms.Control
	{
		private ContentAlignment _image_align = ContentAlignment.MiddleLeft;
		private Size _image_size = new Size (16, 16);
		private bool _image_fill;
		private ContentAlignment _text_align = ContentAlignment.MiddleLeft;
		private bool _value;
		private bool _initialized = true;

		private System.ComponentModel.Container components = null;

		protected IndicatorBase()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			SetStyle (ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			// Successfully initialized
			_initialized = true;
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

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.Size = new System.Drawing.Size(96, 24);
		}
		#endregion

		[Category ("Appearance")]
		public ContentAlignment ImageAlign
		{
			get { return _image_align; }
			set
			{
				_image_align = value;
				Refresh ();
			}
		}

		[Category ("Appearance")]
		public bool ImageFill
		{
			get { return _image_fill; }
			set
			{
				_image_fill = value;
				Refresh ();
			}
		}
		
		[Category ("Appearance")]
		public Size ImageSize
		{
			get { return _image_size; }
			set
			{
				_image_size = value;
				Refresh ();
			}
		}

		[Category ("Appearance")]
		public ContentAlignment TextAlign
		{
			get { return _text_align; }
			set
			{
				_text_align = value;
				Refresh ();
			}
		}

		[Category ("Appearance")]
		public bool Value
		{
			get { return _value; }
			set
			{
				_value = value;
				Refresh ();
			}
		}

		protected abstract void PaintImage (PaintEventArgs pe, Rectangle image_rect);

		protected virtual void PaintText (PaintEventArgs pe, RectangleF text_rect)
		{
			// Get an alignment
			Drawing.HorizontalAlignment halign = Drawing.Content.GetHorizontalAlignment (_text_align);
			VerticalAlignment valign = Drawing.Content.GetVerticalAlignment (_text_align);

			// Compute text heigth
			StringFormat string_format = new StringFormat ();
			// The horizontal value is cast straight to StringAlignment, whose Near, Center and Far
			// are 0, 1 and 2, so the result depends on the numeric values of the alignment enum.
			string_format.Alignment = (StringAlignment)halign;
			SizeF text_size = pe.Graphics.MeasureString (Text, Font, text_rect.Size, string_format);
			// The offset is the vertical enum's numeric value times half the unused height. For a
			// height of 24 and text 14 high, a value of 1 shifts the text down 5 pixels.
			text_rect.Offset (0, (float)valign * (text_rect.Height - text_size.Height) / 2f);

			// Draw the text inside the text rectangle
			if (Enabled)
			{
				SolidBrush xbrush = new SolidBrush (ForeColor);
				pe.Graphics.DrawString (Text, Font, xbrush, text_rect, string_format);
				xbrush.Dispose ();
			}
			else
				ControlPaint.DrawStringDisabled (pe.Graphics, Text, Font, Color.White, text_rect, string_format);
		}

		private Rectangle _GetImageRectangle (Size image_size)
		{
			Drawing.HorizontalAlignment halign = RALDAREN.Drawing.Content.GetHorizontalAlignment (_image_align);
			VerticalAlignment valign = RALDAREN.Drawing.Content.GetVerticalAlignment (_image_align);

			// The enum's numeric value scales half the spare space, with integer division after
			// the multiply. For 96×24 and a 16×16 image, horizontal values 0, 1 and 2 give x = 0,
			// 40 and 80.
			return new Rectangle ((int)halign * (ClientSize.Width - image_size.Width) / 2, 
				(int)valign * (ClientSize.Height - image_size.Height) / 2, 
				image_size.Width, image_size.Height);
		}

		private RectangleF _GetTextRectangle (Rectangle image_rect)
		{
			Drawing.HorizontalAlignment ha = RALDAREN.Drawing.Content.GetHorizontalAlignment (_image_align);
			VerticalAlignment va = (VerticalAlignment)RALDAREN.Drawing.Content.GetVerticalAlignment (_image_align);

			// No space is needed for image, text can be painted over the whole area
			if (_image_fill)
				return new RectangleF (0, 0, ClientSize.Width, ClientSize.Height);

			switch (ha)
			{
				// Image is to the left, so low down to the right border
				case Drawing.HorizontalAlignment.Left :
					// The text starts 8 pixels past the image's right edge. For a width of 96 and
					// a 16-pixel image, it starts at 24 and is 72 wide.
					return new RectangleF (image_rect.Right + 8, 0, ClientSize.Width - image_rect.Width - 8, ClientSize.Height);
				// Image is to the right, so rise up to the left border
				case Drawing.HorizontalAlignment.Right :
					return new RectangleF (0, 0, ClientSize.Width - image_rect.Width - 8, ClientSize.Height);
				// Image is centered, check if it is on top or bottom
				default :
					// A horizontally centered image takes no width, so the text keeps the full
					// width and only moves below or above the image. When the image is in the
					// middle, the text overlaps it.
					switch (va)
					{
						case Drawing.VerticalAlignment.Top :
							return new RectangleF (0, image_rect.Bottom + 8, ClientSize.Width, ClientSize.Height - image_rect.Height - 8);
						case Drawing.VerticalAlignment.Bottom :
							return new RectangleF (0, 0, ClientSize.Width, ClientSize.Height - image_rect.Height - 8);
						//image is centered middle, just give him everything
						default :
							return new RectangleF (0, 0, ClientSize.Width, ClientSize.Height);
					}
			}
		}

		/// <summary>
		/// Sealed, so subclasses change drawing only through PaintImage and PaintText, which are
		/// always called image first so the text lands on top.
		/// </summary>
		protected sealed override void OnPaint (PaintEventArgs pe)
		{
			if (_initialized)
			{
				// Get the image rectangle and the text rectangle, draw these areas
				Rectangle xitem_image_rect = _GetImageRectangle (_image_fill ? ClientSize : _image_size);
				RectangleF xitem_text_rect = _GetTextRectangle (xitem_image_rect);
				PaintImage (pe, xitem_image_rect);
				PaintText (pe, xitem_text_rect);
			}
			base.OnPaint (pe);
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			// Enabled state changes how both the text and a subclass's image are drawn, so the
			// control repaints before listeners run.
			Refresh ();
			base.OnEnabledChanged (e);
		}

		protected override void OnParentEnabledChanged(EventArgs e)
		{
			Refresh ();
			base.OnParentEnabledChanged (e);
		}

		protected override void OnFontChanged(EventArgs e)
		{
			Refresh ();
			base.OnFontChanged (e);
		}

		protected override void OnForeColorChanged(EventArgs e)
		{
			Refresh ();
			base.OnForeColorChanged (e);
		}

		protected override void OnTextChanged(EventArgs e)
		{
			Refresh ();
			base.OnTextChanged (e);
		}
	}
}
