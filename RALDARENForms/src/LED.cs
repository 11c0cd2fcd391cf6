using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using RALDAREN.Drawing;

namespace RALDAREN.Forms
{
	/// <summary>
	/// Round lamp colored TrueColor when Value is true, FalseColor when false, and ControlDark when
	/// disabled.
	/// </summary>
	public class LED : IndicatorBase
	{
		private System.ComponentModel.Container components = null;
		private Color _false_color = SystemColors.ControlDarkDark;
		private Color _true_color = Color.Red;

		private const double FORE_WIDTH_RATIO = 0.75;

		public LED() : base ()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		public Color FalseColor
		{
			get { return _false_color; }
			set
			{
				_false_color = value;
				Refresh ();
			}
		}

		public Color TrueColor
		{
			get { return _true_color; }
			set 
			{
				_true_color = value;
				Refresh ();
			}
		}

		private Rectangle _GetEllipseRectangle (Rectangle image_rect, bool fore_ground)
		{
			int diameter = System.Math.Min (image_rect.Width, image_rect.Height);
			// The inner highlight is 75% of the outer diameter. For a 16x16 image that is 12 px,
			// centered 2 px in.
			if (fore_ground) diameter = (int)(diameter * FORE_WIDTH_RATIO);
			return new Rectangle (new Point (image_rect.Left + (int)((image_rect.Width - diameter) / 2d),
				image_rect.Top + (int)((image_rect.Height - diameter) / 2d)),
				new Size (diameter - 1, diameter - 1));
		}

		protected override void PaintImage (PaintEventArgs pe, Rectangle image_rect)
		{
			Rectangle outer_rect = _GetEllipseRectangle (image_rect, false);
			Rectangle inner_rect = _GetEllipseRectangle (image_rect, true);

			// Get the inner color, if the control is disabled use the dark system color
			Color xinner_color = (Enabled ? (Value ? _true_color : _false_color) : SystemColors.ControlDark);

			// Create path for gradient painting
			GraphicsPath xpath_2d = new GraphicsPath ();
			xpath_2d.AddEllipse (outer_rect);

			// Create a glowing effect
			LinearGradientBrush xbrush1 = new LinearGradientBrush (outer_rect.Location, new Point (outer_rect.Right, outer_rect.Bottom), Color.White, Color.Black);

			ColorBlend xblend = new ColorBlend ();
			// White for the first 10%, lamp color at the middle, black at the far corner. This
			// lights the lamp from the top-left.
			xblend.Colors = new Color[] {Color.White, Color.White, xinner_color, Color.Black};
			xblend.Positions = new float[] {0f, .1f, .5f, 1f};
			xbrush1.InterpolationColors = xblend;

			// Paint over the whole rectangle
			pe.Graphics.SmoothingMode = SmoothingMode.HighQuality;
			pe.Graphics.FillPath (xbrush1, xpath_2d); 

			// The highlight is skipped when the inner diameter truncates to 1 or less, that is for
			// images under 3 px, because its ellipse would have no width.
			if (inner_rect.Width > 0)
			{
				GraphicsPath xpath_3d = new GraphicsPath ();
				xpath_3d.AddEllipse (inner_rect);
				// The brush is built on the outer ellipse but fills only the inner one, so the
				// highlight fades over the outer lamp's extent.
				PathGradientBrush xbrush2 = new PathGradientBrush (xpath_2d);

				// Create white area inside inner ellipse
				xbrush2.CenterPoint = new PointF (inner_rect.Left + inner_rect.Width / 4f, inner_rect.Top + inner_rect.Height / 4f);
				xbrush2.CenterColor = Color.White;
				xbrush2.SurroundColors = new Color[] {xinner_color};
				xbrush2.SetBlendTriangularShape (1f, .85f);

				pe.Graphics.FillPath (xbrush2, xpath_3d);
				xbrush2.Dispose ();
				xpath_3d.Dispose ();
			}

			xbrush1.Dispose();
			xpath_2d.Dispose ();
		}
	}
}
