using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALDAREN.Forms
{
	/// <summary>
	/// Combo box whose 3D edge is painted over: none (a grid cell editor) or a single flat line.
	/// </summary>
	public class FlatComboBox : ComboBox
	{
		private const int WM_PAINT = 0x000F;
		private BorderStyle _border_style = BorderStyle.Fixed3D;

		public BorderStyle BorderStyle
		{
			get { return _border_style; }
			set
			{
				_border_style = value;
				Invalidate();
			}
		}

		/// <summary>
		/// A new parent's binding context reaches the box, and binds its DataSource, even before the
		/// box has a handle: Mono passes it on only to created controls, and a grid column's editor
		/// stays hidden, so uncreated, until it edits.
		/// </summary>
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			OnBindingContextChanged(EventArgs.Empty);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (m.Msg == WM_PAINT && _border_style != BorderStyle.Fixed3D)
			{
				Graphics g = CreateGraphics();
				Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);
				Pen back = new Pen(BackColor);
				g.DrawRectangle(back, r);
				r.Inflate(-1, -1);
				g.DrawRectangle(back, r);
				if (_border_style == BorderStyle.FixedSingle)
					g.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
				back.Dispose();
				g.Dispose();
			}
		}
	}
}
