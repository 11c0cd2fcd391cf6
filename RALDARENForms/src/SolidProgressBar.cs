namespace RALDAREN.Forms
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;

	/// <summary>
	/// A ProgressBar control with additional styles.
	/// </summary>
	public class SolidProgressBar : Control
	{
		#region Private Fields

		private BorderStyle _border_style;
		private double _max;
		private double _min;
		private double _value;

		/// <summary>
		/// This is the pixel column where the fill ends. It must be recomputed whenever the value,
		/// the range or the size changes.
		/// </summary>
		private int _right;

		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#endregion




		#region Public Constructors

		/// <summary>
		/// Constructs a new SolidProgressBar.
		/// </summary>
		public SolidProgressBar ()
		{
			InitializeComponent ();

			this.BackColor = SystemColors.Window;
			this.ForeColor = Color.DarkGreen;

			_border_style = BorderStyle.FixedSingle;

			_max = 100;
			_min = 0;
			_SetValue (0);

			SetStyle (ControlStyles.UserPaint |
				/// Repaint if control size changes.
				ControlStyles.ResizeRedraw |
				/// All drawing and background processing occurs in OnPaint().
				ControlStyles.AllPaintingInWmPaint |
				/// Draw directly to video memory.
				ControlStyles.OptimizedDoubleBuffer,
				true);
		}

		#endregion
		#region Public Properties

		/// <summary>
		/// The border style of the edge of the control.
		/// </summary>
		[Category ("Appearance")]
		public BorderStyle BorderStyle
		{
			get { return _border_style; }
			set
			{
				_border_style = value;
				Refresh ();
			}
		}

		/// <summary>
		/// The value at which the filled region is at its rightmost point.
		/// </summary>
		[Category ("Behavior")]
		public double Max
		{
			get { return _max; }
			set
			{
				_max = value;
				// Lowering Max below Min pulls Min down with it, so Min <= Max always holds. The
				// value is then re-clamped to the new range.
				_min = System.Math.Min (_min, value);
				_SetValue (_value);
				Refresh ();
			}
		}

		/// <summary>
		/// The value at which the filled region is at its leftmost point.
		/// </summary>
		[Category ("Behavior")]
		public double Min
		{
			get { return _min; }
			set
			{
				_min = value;
				// Raising Min above Max pushes Max up with it, keeping Min <= Max.
				_max = System.Math.Max (_max, value);
				_SetValue (_value);
				Refresh ();
			}
		}

		/// <summary>
		/// The value at which the filled region will be at its calculated
		/// position between the minimum and maximum. The filled region is
		/// bounded by the minimum and maximum.
		/// </summary>
		[Category ("Behavior")]
		public double Value
		{
			get { return _value; }
			set
			{
				// _SetValue overwrites this with the clamped number, so Value reads back Max after
				// a larger value is set.
				_value = value;
				_SetValue (value);
				Refresh ();
			}
		}

		#endregion
		#region Protected Methods

		/// <summary>
		/// Event handler called whenever the control needs to be redrawn.
		/// </summary>
		protected override void OnPaint (PaintEventArgs pe)
		{
			base.OnPaint (pe);

			PaintProgressBar (pe.Graphics);

			// The border is painted after the bar so it sits on top of the fill. BorderStyle.None
			// draws nothing.
			PaintBorder (pe.Graphics, _border_style);
		}

		/// <summary>
		/// Event handler called whenever the control is resized.
		/// </summary>
		protected override void OnResize (EventArgs e)
		{
			// _right depends on the client width, so it is refreshed before the base raises Resize
			// and ResizeRedraw triggers the repaint.
			_SetValue (_value);

			base.OnResize (e);
		}

		/// <summary>
		/// Paints the border of the control based on the border style.
		/// </summary>
		/// <param name="g">The graphics surface on which to paint.</param>
		/// <param name="border_style">The style of border with which to paint.</param>
		protected virtual void PaintBorder (Graphics g, BorderStyle border_style)
		{
			switch (border_style)
			{
				case BorderStyle.FixedSingle:
					ControlPaint.DrawBorder (g, this.ClientRectangle,
						SystemColors.ControlDarkDark, ButtonBorderStyle.Solid);
					break;
				case BorderStyle.Fixed3D:
					ControlPaint.DrawBorder (g, this.ClientRectangle,
						SystemColors.ControlDarkDark, ButtonBorderStyle.Inset);
					break;
			}
		}

		/// <summary>
		/// Paints the progress bar.
		/// </summary>
		/// <param name="g">The graphics surface on which to paint.</param>
		protected virtual void PaintProgressBar (Graphics g)
		{
			Rectangle rect = this.ClientRectangle;
			// The +1 keeps the rectangle at least one pixel wide, so a column is filled even at
			// Min.
			rect.Width = _right + 1;

			// The gradient runs from white at the top to ForeColor at the bottom.
			LinearGradientBrush brush = new LinearGradientBrush (rect, Color.White,
				this.ForeColor, LinearGradientMode.Vertical);

			g.FillRectangle (brush, rect);
			brush.Dispose ();
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Calculates the position of the filled region.
		/// </summary>
		/// <param name="value">The value for which to calculate the position.
		/// </param>
		private void _SetValue (double value)
		{
			// The stored value is clamped into [Min, Max], and _right scales it across the client
			// width. For example, with Right 200, Min 0, Max 100 and value 25, _right is 50. When
			// Max equals Min, the bar fills the whole width.
			_value = System.Math.Max (_min, System.Math.Min (_max, value));
			if (_max > _min)
				_right = (int)(ClientRectangle.Right * (_value - _min) / (_max - _min));
			else
				_right = ClientRectangle.Right;
		}

		#endregion

		#region Dispose and InitializeComponent

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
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
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion
	}
	}
