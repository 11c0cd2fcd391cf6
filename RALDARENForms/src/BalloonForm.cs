/*
 * Draws a small tip window itself and sizes it once, from measured text, to hold an optional
 * 16-pixel icon, a bold title and a message. The constructor fixes the size, ShowBalloon places
 * the window and shows it, and OnShown starts a timer. Either that timer or a click closes the
 * window, and OnClosed then frees the timer and the bold font.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALDAREN.Forms
{
	/// <summary>
	/// Borderless tip shown under a control: an icon, a bold title and a message. It closes when
	/// clicked or after a few seconds.
	/// </summary>
	public class BalloonForm : Form
	{
		private const int MARGIN = 8;
		private const int TEXT_WIDTH = 240;
		private const int TIMEOUT = 6000;

		private string _title;
		private string _text;
		private Icon _icon;
		private Font _title_font;
		private Timer _timer;

		protected BalloonForm(string title, string text, MessageBoxIcon icon)
		{
			_title = title;
			_text = text;
			_icon = _GetIcon(icon);
			// This bold font belongs to the balloon and is disposed in OnClosed.
			_title_font = new Font(Font, FontStyle.Bold);
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			BackColor = SystemColors.Info;
			ForeColor = SystemColors.InfoText;
			// Painting is entirely custom and double-buffered, so the window draws without
			// flicker.
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);

			Graphics g = CreateGraphics();
			// The text starts after the icon slot: 8 + 16 + 8 = 32 with an icon, or 8 without one.
			int left = MARGIN + (_icon != null ? 16 + MARGIN : 0);
			Size title_size = g.MeasureString(_title, _title_font, TEXT_WIDTH).ToSize();
			Size text_size = g.MeasureString(_text, Font, TEXT_WIDTH).ToSize();
			g.Dispose();
			// Width is left + the wider text + 8 + 1, so with an icon, a 100-pixel title and a
			// 200-pixel message it is 32 + 200 + 9 = 241. The extra pixel leaves room for the
			// frame drawn at Width - 1 in OnPaint.
			ClientSize = new Size(left + System.Math.Max(title_size.Width, text_size.Width) + MARGIN + 1,
				MARGIN + title_size.Height + 4 + text_size.Height + MARGIN + 1);

			_timer = new Timer();
			_timer.Interval = TIMEOUT;
			_timer.Tick += new EventHandler(_timer_Tick);
		}

		/// <summary>
		/// Shows a balloon whose top left corner sits at the middle of the anchor's bottom edge.
		/// </summary>
		public static void ShowBalloon(Form owner, Control anchor, string title, string text, MessageBoxIcon icon)
		{
			BalloonForm balloon = new BalloonForm(title, text, icon);
			// Converts the middle of the anchor's bottom edge into screen coordinates, because a
			// top-level window's Location is in screen space.
			balloon.Location = anchor.PointToScreen(new Point(anchor.Width / 2, anchor.Height));
			balloon.Show(owner);
		}

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			// The 6000 ms timeout counts from when the balloon appears, not from when it was
			// built.
			_timer.Start();
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			Close();
		}

		protected override void OnClosed(EventArgs e)
		{
			_timer.Dispose();
			_title_font.Dispose();
			base.OnClosed(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int left = MARGIN;
			if (_icon != null)
			{
				e.Graphics.DrawIcon(_icon, new Rectangle(MARGIN, MARGIN, 16, 16));
				left += 16 + MARGIN;
			}
			Brush b = new SolidBrush(ForeColor);
			// The title is measured again here so that the message starts 4 pixels below the
			// title's wrapped height, the same layout the constructor used for sizing.
			SizeF title_size = e.Graphics.MeasureString(_title, _title_font, TEXT_WIDTH);
			e.Graphics.DrawString(_title, _title_font, b, new RectangleF(left, MARGIN, TEXT_WIDTH, title_size.Height));
			e.Graphics.DrawString(_text, Font, b, new RectangleF(left, MARGIN + title_size.Height + 4, TEXT_WIDTH, ClientSize.Height));
			b.Dispose();
			e.Graphics.DrawRectangle(SystemPens.WindowFrame, 0, 0, ClientSize.Width - 1, ClientSize.Height - 1);
		}

		private void _timer_Tick(object sender, EventArgs e)
		{
			Close();
		}

		private static Icon _GetIcon(MessageBoxIcon icon)
		{
			switch (icon)
			{
				case MessageBoxIcon.Error: return SystemIcons.Error;
				case MessageBoxIcon.Question: return SystemIcons.Question;
				case MessageBoxIcon.Warning: return SystemIcons.Warning;
				case MessageBoxIcon.Information: return SystemIcons.Information;
				// Any other MessageBoxIcon value gives no icon, and the text then moves left into
				// the icon's slot.
				default: return null;
			}
		}
	}
}
